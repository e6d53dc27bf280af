// One game session: runs the frames, hands typed input to the game and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class Game {
	readonly TextWriter output;
	readonly Dictionary<Text, string> shown = new Dictionary<Text, string>();
	string status = "";

	public Game(string saveDir, TextWriter output) {
		this.output = output;
		Scene.Build(saveDir);
		Frame();
		Print(false, true);
	}

	public bool Quit { get { return Application.quitRequested; } }

	// frames last 1/60 s, or 1/targetFrameRate when the game asks for another rate
	static float FrameTime { get { return Application.targetFrameRate > 0 ? 1f / Application.targetFrameRate : 1f / 60f; } }

	static void Frame() { Engine.Frame(FrameTime); }

	public void Wait(float seconds) {
		for (float t = 0f; t < seconds && !Quit; t += FrameTime) Frame();
	}

	// one typed command: press X Y | drag X Y | release | tap [X Y] | key NAME | click NAME | wait SECONDS | show
	public void Command(string line) {
		string[] w = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0 || w[0].StartsWith("#")) return;
		try {
			Run(w);
		} catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException) {
			output.WriteLine("? commands: press X Y, drag X Y, release, tap [X Y], key NAME, click NAME, wait SECONDS, show");
		}
	}

	void Run(string[] w) {
		switch (w[0]) {
			case "press":
				Input.PressMouse(Point(w, 1));
				Data.playercontroller.ClickAreaDown();
				Frame();
				break;
			case "drag":
				Input.mousePosition = Point(w, 1);
				Frame();
				break;
			case "release":
				Data.playercontroller.ClickAreaUp();
				Frame();
				break;
			case "tap":
				Command("press " + (w.Length > 2 ? w[1] + " " + w[2] : ""));
				Command("release");
				break;
			case "key":
				Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true));
				Frame();
				break;
			case "click":
				Click(w.Length > 1 ? w[1] : "");
				Frame();
				break;
			case "wait":
				Wait(w.Length > 1 ? float.Parse(w[1], CultureInfo.InvariantCulture) : 1f);
				break;
			case "show":
				Print(true, true);
				return;
			default:
				throw new FormatException();
		}
		// mid-step the hero's tile flickers: the status waits for a command that lets time pass
		Print(false, w[0] != "press" && w[0] != "drag" && w[0] != "release");
	}

	// a screen position in pixels, origin bottom-left; none given is the centre
	static Vector3 Point(string[] w, int i) {
		if (w.Length < i + 2) return new Vector3(Screen.width / 2, Screen.height / 2, 0);
		return new Vector3(float.Parse(w[i], CultureInfo.InvariantCulture), float.Parse(w[i + 1], CultureInfo.InvariantCulture), 0);
	}

	void Click(string name) {
		foreach (Button b in Buttons()) {
			if (b.gameObject.name == name) {
				b.onClick.Invoke();
				return;
			}
		}
		output.WriteLine("(no button " + name + " on the screen)");
	}

	// the buttons a player can press now
	static List<Button> Buttons() {
		List<Button> list = new List<Button>();
		foreach (Button b in Find<Button>()) {
			if (b.enabled && b.interactable) list.Add(b);
		}
		return list;
	}

	static List<T> Find<T>() where T : Component {
		List<T> list = new List<T>();
		GameObject canvas = GameObject.Find("Canvas");
		if (canvas != null) Collect(canvas.transform, list);
		return list;
	}

	static void Collect<T>(Transform t, List<T> list) where T : Component {
		if (!t.gameObject.activeSelf) return;
		T c = t.gameObject.GetComponent<T>();
		if (c != null) list.Add(c);
		foreach (Transform child in t) Collect(child, list);
	}

	// the texts that changed (all of them with everything), what the device was asked, and the game's status
	void Print(bool everything, bool withStatus) {
		StringBuilder sb = new StringBuilder();
		HashSet<Text> seen = new HashSet<Text>();
		foreach (Text t in Find<Text>()) {
			if (!t.enabled || t.text == null) continue;
			string text = string.Join(" / ", t.text.Replace("\r", "").Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries));
			if (everything || !shown.TryGetValue(t, out string old) || old != text) {
				if (text.Length > 0 || everything) sb.Append("  ").Append(t.gameObject.name).Append(": ").Append(text).Append('\n');
			}
			shown[t] = text;
			seen.Add(t);
		}
		// a text that left the screen is printed again when it comes back
		foreach (Text t in new List<Text>(shown.Keys)) {
			if (!seen.Contains(t)) shown.Remove(t);
		}
		foreach (string n in Application.notices) sb.Append("  >> ").Append(n.Replace("\n", " / ")).Append('\n');
		Application.notices.Clear();
		string s = Status();
		if (withStatus && (everything || s != status)) {
			sb.Append("  [").Append(s).Append("]\n");
			status = s;
		}
		if (everything) {
			sb.Append("  buttons:");
			foreach (Button b in Buttons()) sb.Append(' ').Append(b.gameObject.name);
			sb.Append('\n');
		}
		output.Write(sb.ToString());
		output.Flush();
	}

	static string Status() {
		string s = "tile " + Data.PosX + "," + Data.PosY + "  " + Data.is_state;
		if (Data.is_state == STATE.BATTLE || Data.is_state == STATE.BATTLE_START) s += "  enemies left " + Data.nEnemyCount;
		if (AudioSource.music != null && AudioSource.music.isPlaying) s += "  music " + AudioSource.music.clip.name;
		return s;
	}
}
