// The start does Unity's part: it builds the scene objects and prefabs that the game's scripts look up
// by name, tag or component, and wires what the Unity scene wired in the Inspector.
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public static partial class Scene {

	// a fresh world with its saves in saveDir; Awake runs once everything stands, as at a scene load
	public static void Build(string saveDir) {
		FreshStatics();
		Engine.Reset();
		Application.persistentDataPath = saveDir;
		Engine.BeginScene();

		// scales as the scripts reset them: blocks 20.2, effects 20; an enemy's 10 becomes 1.2 x its SIZE
		Prefab("Prefabs/Block00", false, typeof(SpriteRenderer), typeof(BlockController)).transform.localScale = new Vector3(20.2f, 20.2f, 1f);
		Prefab("Prefabs/EffDot", false, typeof(SpriteRenderer), typeof(EffectController)).transform.localScale = new Vector3(20f, 20f, 1f);
		Prefab("Prefabs/parts", false, typeof(SpriteRenderer), typeof(PartsMove));
		Prefab("Prefabs/Map00", true, typeof(SpriteRenderer), typeof(MapController));
		Prefab("Prefabs/Map01", true, typeof(SpriteRenderer), typeof(MapController));
		Prefab("Enemys/mon0", true, typeof(SpriteRenderer), typeof(BlockRoot)).transform.localScale = new Vector3(10f, 10f, 1f);
		Prefab("Enemys/mon_Shadow", true, typeof(SpriteRenderer));

		GameObject cam = Object("Main Camera", "MainCamera", typeof(Camera), typeof(ScreenOverlay), typeof(CameraController));
		GameObject back = Object("Battle_BackBmp", null, typeof(SpriteRenderer));
		back.transform.SetParent(cam.transform, false);

		GameObject player = Object("Player", "Player", typeof(TrailRenderer), typeof(PlayerController));
		player.transform.localScale = new Vector3(7f, 7f, 7f);
		GameObject body = Object("body", null, typeof(SpriteRenderer));
		body.transform.SetParent(player.transform, false);

		Object("SunCamera", "SunCamera");
		Object("MapBase", null);
		Object("back", null);
		Canvas();
		Object("Effect", null, typeof(EffectRoot));

		GameObject main = Object("GameMain", null, typeof(EventRoot), typeof(TMXLoader), typeof(UnityAdsController), typeof(Data));
		main.GetComponent<EventRoot>().Battle_BackBmp = back;

		Engine.EndScene();
	}

	static Dictionary<FieldInfo, object> firstValues;

	// as at a launch, the game's static fields start from their first values (the tests start many games in one process)
	static void FreshStatics() {
		if (firstValues == null) {
			firstValues = new Dictionary<FieldInfo, object>();
			foreach (System.Type t in typeof(Data).Assembly.GetTypes()) {
				if (t.Namespace != null || t.ContainsGenericParameters || t == typeof(Scene)) continue;
				RuntimeHelpers.RunClassConstructor(t.TypeHandle);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)) {
					if (!f.IsLiteral && !f.IsInitOnly) firstValues[f] = f.GetValue(null);
				}
			}
		}
		foreach (KeyValuePair<FieldInfo, object> v in firstValues) v.Key.SetValue(null, v.Value);
	}

	static GameObject Object(string name, string tag, params System.Type[] components) {
		GameObject go = new GameObject(name);
		if (tag != null) go.tag = tag;
		foreach (System.Type t in components) go.Attach((Component)System.Activator.CreateInstance(t));
		return go;
	}

	static GameObject Prefab(string path, bool active, params System.Type[] components) {
		GameObject go = Object(System.IO.Path.GetFileName(path), null, components);
		go.SetActive(active);
		Resources.AddPrefab(path, go);
		return go;
	}
}
