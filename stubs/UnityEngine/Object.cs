// Stand-in for Unity's scene objects (UnityEngine is not rebuilt): Object, GameObject, Component,
// Transform, Behaviour and MonoBehaviour, with the rules the game's scripts rely on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		public string name;
		internal bool destroyed;

		// a destroyed object compares equal to null, as in Unity
		public static bool operator ==(Object a, Object b) {
			bool an = ReferenceEquals(a, null) || a.destroyed;
			bool bn = ReferenceEquals(b, null) || b.destroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return this == (o as Object); }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static Object Instantiate(Object original) {
			return Engine.Clone(original, null);
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			return Engine.Clone(original, (GameObject go) => { go.transform.position = position; go.transform.rotation = rotation; });
		}
		public static void Destroy(Object obj, float t = 0f) {
			Engine.Destroy(obj, t);
		}
	}

	public class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;
		internal bool asset;
		public string tag = "Untagged";
		public Transform transform { get; private set; }

		public GameObject(string name = "New Game Object") {
			this.name = name;
			transform = new Transform();
			Attach(transform);
			Engine.objects.Add(this);
		}

		internal void Attach(Component c) {
			c.gameObject = this;
			components.Add(c);
		}

		public T AddComponent<T>() where T : Component, new() {
			T c = new T();
			Attach(c);
			Engine.Awaken(this);
			return c;
		}

		public T GetComponent<T>() where T : class {
			foreach (Component c in components) {
				if (c is T t) return t;
			}
			return null;
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy {
			get { return active && !asset && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>
		/// Only Awake is called here when an object is activated; Unity also calls OnEnable, and
		/// OnDisable on deactivation, and this stub calls neither.
		/// </summary>
		public void SetActive(bool value) {
			if (active == value) return;
			active = value;
			if (value) Engine.Awaken(this);
		}

		// calls the named method on every behaviour of this object, as SendMessage does
		public void SendMessage(string methodName, object value) {
			foreach (Component c in components.ToArray()) {
				if (c is MonoBehaviour) Engine.Call(c, methodName, value);
			}
		}

		public static GameObject Find(string name) {
			foreach (GameObject go in Engine.objects) {
				if (go.name == name && go.activeInHierarchy) return go;
			}
			return null;
		}
		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) {
			foreach (GameObject go in Engine.objects) {
				if (go.tag == tag && go.activeInHierarchy) return go;
			}
			return null;
		}
	}

	public class Component : Object {
		GameObject m_gameObject;
		public GameObject gameObject { get { return m_gameObject; } internal set { m_gameObject = value; name = value.name; } }
		public Transform transform { get { return m_gameObject.transform; } }
		public T GetComponent<T>() where T : class { return m_gameObject.GetComponent<T>(); }
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken;
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine) {
			return Engine.StartCoroutine(this, routine);
		}
		public Coroutine StartCoroutine(string methodName) {
			// A name with no such method throws a NullReferenceException here; Unity instead logs
			// an error that the coroutine could not be started.
			MethodInfo m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, null));
		}
		public static void print(object message) { Debug.Log(message); }
	}

	public class Transform : Component, IEnumerable {
		Vector3 m_localPosition = Vector3.zero;
		Quaternion m_localRotation = Quaternion.identity;
		Vector3 m_localScale = Vector3.one;
		Transform m_parent;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
		public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }
		public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }
		public Vector3 localEulerAngles { get { return m_localRotation.eulerAngles; } set { m_localRotation = Quaternion.Euler(value); } }

		public Quaternion rotation {
			get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
			set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

		public Vector3 lossyScale {
			get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); }
		}

		public Vector3 position {
			get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
			set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}

		Vector3 TransformPoint(Vector3 p) {
			return position + rotation * Vector3.Scale(lossyScale, p);
		}
		Vector3 InverseTransformPoint(Vector3 p) {
			Vector3 s = lossyScale;
			Vector3 l = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(s.x != 0 ? l.x / s.x : 0, s.y != 0 ? l.y / s.y : 0, s.z != 0 ? l.z / s.z : 0);
		}

		public Transform parent {
			get { return m_parent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform p, bool worldPositionStays) {
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scl = lossyScale;
			if (m_parent != null) m_parent.children.Remove(this);
			m_parent = p;
			if (p != null) p.children.Add(this);
			if (worldPositionStays) {
				position = pos;
				rotation = rot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				m_localScale = new Vector3(ps.x != 0 ? scl.x / ps.x : 0, ps.y != 0 ? scl.y / ps.y : 0, ps.z != 0 ? scl.z / ps.z : 0);
			}
		}

		/// <summary>
		/// Only direct children are matched, by exact name; Unity's Transform.Find also follows a
		/// path such as "a/b" down the hierarchy.
		/// </summary>
		public Transform FindChild(string name) {
			foreach (Transform t in children) {
				if (t.gameObject.name == name) return t;
			}
			return null;
		}

		public void SetSiblingIndex(int index) {
			// Here an object without a parent is not moved; Unity also reorders root objects.
			if (m_parent == null) return;
			m_parent.children.Remove(this);
			m_parent.children.Insert(Math.Min(Math.Max(index, 0), m_parent.children.Count), this);
		}

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal float resumeAt;
		internal int resumeFrame;
		internal Coroutine waitFor;
		internal bool done;
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : Attribute {
		public readonly string header;
		public HeaderAttribute(string header) { this.header = header; }
	}
}
