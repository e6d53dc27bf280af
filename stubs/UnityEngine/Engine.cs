// Stand-in for Unity's player loop (UnityEngine is not rebuilt): the scene's objects, prefab copies,
// Awake/Start/Update called by reflection as Unity does, coroutines and delayed Destroy.
// The start (play/) builds the scene, then calls Frame() once a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

	public static class Engine {
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static bool loading;

		// a fresh, empty world: the tests start each game in one
		public static void Reset() {
			foreach (GameObject go in objects.ToArray()) Kill(go);
			coroutines.Clear();
			destroyQueue.Clear();
			Time.Reset();
			Input.Reset();
			Resources.Reset();
			PlayerPrefs.Reset();
			Application.Reset();
			loading = false;
		}

		// while the scene is built, Awake waits until EndScene, in the order the objects were made
		public static void BeginScene() { loading = true; }
		public static void EndScene() {
			loading = false;
			foreach (GameObject go in objects.ToArray()) Awaken(go);
		}

		// one frame of dt seconds: Start, Update, coroutines, then what was destroyed
		public static void Frame(float dt) {
			Time.Advance(dt);
			MonoBehaviour[] all = Behaviours();
			foreach (MonoBehaviour b in all) {
				if (!b.started && Runs(b)) {
					b.started = true;
					Call(b, "Start", null);
				}
			}
			foreach (MonoBehaviour b in all) {
				if (b.started && Runs(b)) Call(b, "Update", null);
			}
			foreach (Coroutine c in coroutines.ToArray()) {
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) {
					coroutines.Remove(c);
				} else if (c.waitFor != null ? c.waitFor.done : Time.frameCount >= c.resumeFrame && Time.time >= c.resumeAt) {
					Step(c);
				}
			}
			foreach (KeyValuePair<Object, float> d in destroyQueue.ToArray()) {
				if (Time.time >= d.Value) {
					destroyQueue.Remove(d);
					Kill(d.Key);
				}
			}
			Input.EndFrame();
		}

		static bool Runs(MonoBehaviour b) {
			return !b.destroyed && b.awoken && b.enabled && b.gameObject.activeInHierarchy;
		}

		static MonoBehaviour[] Behaviours() {
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in objects) {
				foreach (Component c in go.components) {
					if (c is MonoBehaviour m) list.Add(m);
				}
			}
			return list.ToArray();
		}

		// Awake for the behaviours of an object (and its children) that have become active
		internal static void Awaken(GameObject go) {
			if (loading || !go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray()) {
				if (c is MonoBehaviour m && !m.awoken && !m.destroyed) {
					m.awoken = true;
					Call(m, "Awake", null);
				}
			}
			foreach (Transform t in go.transform.children.ToArray()) Awaken(t.gameObject);
		}

		// calls a message by name, private ones included; nothing if the behaviour lacks it
		internal static void Call(Component c, string name, object arg) {
			Type type = c.GetType();
			if (!methods.TryGetValue((type, name), out MethodInfo m)) {
				m = null;
				for (Type t = type; t != null && m == null; t = t.BaseType) {
					foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (mi.Name == name && mi.GetParameters().Length == (arg == null ? 0 : 1)) m = mi;
					}
				}
				methods[(type, name)] = m;
			}
			if (m == null) return;
			try {
				m.Invoke(c, arg == null ? null : new object[] { Convert.ChangeType(arg, m.GetParameters()[0].ParameterType) });
			} catch (TargetInvocationException e) {
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
			Coroutine c = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c) {
			c.waitFor = null;
			if (!c.routine.MoveNext()) {
				c.done = true;
				coroutines.Remove(c);
				return;
			}
			// yield null waits a frame; WaitForSeconds at least a frame and its scaled seconds
			object y = c.routine.Current;
			c.resumeFrame = Time.frameCount + 1;
			c.resumeAt = y is WaitForSeconds w ? Time.time + w.seconds : Time.time;
			c.waitFor = y as Coroutine;
		}

		// Instantiate: a fresh copy of the object and its children, references inside it pointing at the copy
		internal static Object Clone(Object original, Action<GameObject> place) {
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy = Copy(src, map);
			foreach (Object o in map.Values) {
				if (o is Component c && !(c is Transform)) Remap(c, map);
			}
			copy.name = src.name + "(Clone)";
			place?.Invoke(copy);
			Awaken(copy);
			return original is GameObject ? copy : map[original];
		}

		static GameObject Copy(GameObject src, Dictionary<Object, Object> map) {
			GameObject go = new GameObject(src.name);
			go.tag = src.tag;
			go.active = src.active;
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			foreach (Component c in src.components) {
				if (c is Transform) continue;
				Component n = (Component)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, null);
				if (n is MonoBehaviour m) { m.awoken = false; m.started = false; }
				go.Attach(n);
				map[c] = n;
			}
			foreach (Transform t in src.transform.children) {
				GameObject child = Copy(t.gameObject, map);
				child.transform.SetParent(go.transform, false);
			}
			return go;
		}

		static void Remap(Component c, Dictionary<Object, Object> map) {
			for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					object v = f.GetValue(c);
					if (v is Object o && map.TryGetValue(o, out Object n)) f.SetValue(c, n);
					else if (v is ICloneable copy && !(v is string)) f.SetValue(c, copy.Clone());
				}
			}
		}

		internal static void Destroy(Object obj, float t) {
			if (ReferenceEquals(obj, null)) return;
			destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		static void Kill(Object obj) {
			if (obj.destroyed) return;
			if (obj is GameObject go) {
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
				foreach (Transform t in go.transform.children.ToArray()) Kill(t.gameObject);
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				objects.Remove(go);
			} else if (obj is Component c) {
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
		}

		// objects registered as prefabs leave the scene: they are not found, updated or awoken
		internal static void MakeAsset(GameObject go) {
			go.asset = true;
			objects.Remove(go);
			foreach (Transform t in go.transform.children) MakeAsset(t.gameObject);
		}
	}
}
