// Small working replacement of the iTween tween asset (not on any registry), written from the game's calls:
// each tween is a component on its target that moves, turns, scales, shakes, colours or counts it frame
// by frame, with delay, ease and loop; a new tween of the same kind replaces a running one, as in iTween.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour {

	/// <summary>
	/// Only these nine of iTween's ease curves exist here; a cast of any other number lands in the
	/// easeOutExpo default branch of Ease.
	/// </summary>
	public enum EaseType { linear, easeInOutQuad, easeInBounce, easeInOutCubic, easeOutCubic, easeInCubic, easeOutBounce, easeInOutBack, easeOutExpo }
	public enum LoopType { none, loop, pingPong }

	string type;
	string method;
	Hashtable args;
	float time;
	float delay;
	EaseType ease;
	LoopType loop;
	bool isLocal;
	bool running;
	bool reverse;
	float elapsed;
	Vector3 from;
	Vector3 to;
	float valueFrom;
	float valueTo;
	readonly List<KeyValuePair<Renderer, Color>> colorsFrom = new List<KeyValuePair<Renderer, Color>>();
	static readonly System.Random shake = new System.Random();

	public static Hashtable Hash(params object[] args) {
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) h[((string)args[i]).ToLower()] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move", "to"); }
	public static void MoveAdd(GameObject target, Hashtable args) { Launch(target, args, "move", "add"); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, "rotate", "to"); }
	public static void RotateAdd(GameObject target, Hashtable args) { Launch(target, args, "rotate", "add"); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, "scale", "to"); }
	public static void ScaleAdd(GameObject target, Hashtable args) { Launch(target, args, "scale", "add"); }
	public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, args, "shake", "position"); }
	public static void ShakeScale(GameObject target, Hashtable args) { Launch(target, args, "shake", "scale"); }
	public static void PunchPosition(GameObject target, Hashtable args) { Launch(target, args, "punch", "position"); }
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, "value", "float"); }
	public static void ColorTo(GameObject target, Color color, float time) {
		Launch(target, Hash("color", color, "time", time), "color", "to");
	}

	static void Launch(GameObject target, Hashtable args, string type, string method) {
		// Callback keys such as oncomplete and onstart are never called in this stub, unlike
		// iTween; only onupdate is used, and only by a value tween.
		iTween t = target.AddComponent<iTween>();
		t.type = type;
		t.method = method;
		t.args = args;
		t.time = args.ContainsKey("time") ? F(args["time"]) : 1f;
		t.delay = args.ContainsKey("delay") ? F(args["delay"]) : 0f;
		// Ease and loop kinds must be enum values here; a string name, which iTween also accepts,
		// fails the cast and throws.
		t.ease = args.ContainsKey("easetype") ? (EaseType)args["easetype"] : EaseType.easeOutExpo;
		t.loop = args.ContainsKey("looptype") ? (LoopType)args["looptype"] : LoopType.none;
		t.isLocal = args.ContainsKey("islocal") && (bool)args["islocal"];
	}

	static float F(object o) { return System.Convert.ToSingle(o); }

	void Update() {
		if (!running) {
			delay -= Time.deltaTime;
			if (delay > 0f) return;
			if (!Begin()) return;
			running = true;
		}
		elapsed += Time.deltaTime;
		float p = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
		Apply(Ease(reverse ? 1f - p : p), p);
		if (p < 1f) return;
		if (loop == LoopType.none) {
			Destroy(this);
		} else {
			elapsed = 0f;
			if (loop == LoopType.pingPong) reverse = !reverse;
		}
	}

	// takes the start values; a running tween of the same kind gives way (or this one, if it is the same)
	bool Begin() {
		foreach (Component c in gameObject.components.ToArray()) {
			iTween o = c as iTween;
			if (o == null || o == this || !o.running || o.type != type || type == "value") continue;
			if (o.method != method) break;
			if (Same(o.args, args)) { Destroy(this); return false; }
			Destroy(o);
			o.running = false;
		}
		Transform tr = transform;
		switch (type) {
			case "move":
			case "shake" when method == "position":
			case "punch":
				from = isLocal ? tr.localPosition : tr.position;
				break;
			case "rotate":
				from = isLocal ? tr.localEulerAngles : tr.eulerAngles;
				break;
			case "scale":
			case "shake":
				from = tr.localScale;
				break;
			case "value":
				// Only float from and to values convert; iTween's ValueTo also tweens vectors and
				// colours, which throw in this conversion.
				valueFrom = F(args["from"]);
				valueTo = F(args["to"]);
				break;
			case "color":
				foreach (Renderer r in Renderers(gameObject, new List<Renderer>())) colorsFrom.Add(new KeyValuePair<Renderer, Color>(r, r.material.color));
				break;
		}
		// Targets come only from the x, y and z keys; iTween's position and amount keys and its
		// speed key are not read, so such a call keeps the current value or uses zero.
		Vector3 amount = new Vector3(Arg("x", 0f), Arg("y", 0f), Arg("z", 0f));
		if (method == "to" && type == "rotate") {
			to = new Vector3(from.x + Mathf.DeltaAngle(from.x, Arg("x", from.x)), from.y + Mathf.DeltaAngle(from.y, Arg("y", from.y)), from.z + Mathf.DeltaAngle(from.z, Arg("z", from.z)));
		} else if (method == "to") {
			to = new Vector3(Arg("x", from.x), Arg("y", from.y), Arg("z", from.z));
		} else {
			to = method == "add" ? from + amount : amount;
		}
		return true;
	}

	float Arg(string key, float fallback) { return args.ContainsKey(key) ? F(args[key]) : fallback; }

	static bool Same(Hashtable a, Hashtable b) {
		if (a.Count != b.Count) return false;
		foreach (DictionaryEntry e in b) {
			if (!a.ContainsKey(e.Key) || !a[e.Key].Equals(e.Value)) return false;
		}
		return true;
	}

	static List<Renderer> Renderers(GameObject go, List<Renderer> list) {
		Renderer r = go.GetComponent<Renderer>();
		if (r != null) list.Add(r);
		foreach (Transform t in go.transform) Renderers(t.gameObject, list);
		return list;
	}

	void Apply(float e, float p) {
		Transform tr = transform;
		Vector3 v = from + (to - from) * e;
		switch (type) {
			case "move":
				if (isLocal) tr.localPosition = v; else tr.position = v;
				break;
			case "rotate":
				if (isLocal) tr.localEulerAngles = v; else tr.eulerAngles = v;
				break;
			case "scale":
				tr.localScale = v;
				break;
			case "shake":
				Vector3 s = p < 1f ? Vector3.Scale(to, new Vector3(Rnd(), Rnd(), Rnd())) * (1f - p) : Vector3.zero;
				if (method == "scale") tr.localScale = from + s;
				else if (isLocal) tr.localPosition = from + s;
				else tr.position = from + s;
				break;
			case "punch":
				tr.position = from + to * (Mathf.Sin(p * Mathf.PI * 4f) * (1f - p));
				break;
			case "value":
				if (args.ContainsKey("onupdate")) gameObject.SendMessage((string)args["onupdate"], valueFrom + (valueTo - valueFrom) * e);
				break;
			case "color":
				Color target = (Color)args["color"];
				foreach (KeyValuePair<Renderer, Color> c in colorsFrom) {
					if (c.Key != null) c.Key.material.color = Color.Lerp(c.Value, target, e);
				}
				break;
		}
	}

	static float Rnd() { return (float)(shake.NextDouble() * 2.0 - 1.0); }

	static float Ease(EaseType ease, float t) {
		switch (ease) {
			case EaseType.linear: return t;
			case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
			case EaseType.easeInCubic: return t * t * t;
			case EaseType.easeOutCubic: return 1f - (1f - t) * (1f - t) * (1f - t);
			case EaseType.easeInOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - 4f * (1f - t) * (1f - t) * (1f - t);
			case EaseType.easeOutBounce: return Bounce(t);
			case EaseType.easeInBounce: return 1f - Bounce(1f - t);
			case EaseType.easeInOutBack:
				float s = 1.70158f * 1.525f;
				return t < 0.5f ? (2f * t) * (2f * t) * ((s + 1f) * 2f * t - s) / 2f
					: ((2f * t - 2f) * (2f * t - 2f) * ((s + 1f) * (2f * t - 2f) + s) + 2f) / 2f;
			default: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
		}
	}

	float Ease(float t) { return Ease(ease, t); }

	static float Bounce(float t) {
		if (t < 1f / 2.75f) return 7.5625f * t * t;
		if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
		if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
		t -= 2.625f / 2.75f;
		return 7.5625f * t * t + 0.984375f;
	}
}
