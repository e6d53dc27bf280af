// Stand-in for Unity's uGUI (UnityEngine.UI is not rebuilt): Text, Image and Button keep what the game
// sets; the start prints them and presses buttons by name.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events {
	public delegate void UnityAction();

	public class UnityEvent : System.ICloneable {
		List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
		// Instantiate gives the copy its own event, so listeners added to one copy stay on it
		public object Clone() { UnityEvent e = (UnityEvent)MemberwiseClone(); e.listeners = new List<UnityAction>(listeners); return e; }
	}
}

namespace UnityEngine.UI {

	public class Graphic : Behaviour {
		public Color color = Color.white;
	}

	public class Text : Graphic {
		public string text = "";
		public int fontSize = 14;
	}

	public class Image : Graphic {
		public Sprite sprite;
		public float fillAmount = 1f;
	}

	public class Button : Behaviour {
		public class ButtonClickedEvent : UnityEvent { }
		public bool interactable = true;
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}
}
