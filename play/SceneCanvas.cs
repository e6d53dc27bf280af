using UnityEngine;

public static partial class Scene {

	// the Canvas with UIController and the children it finds by name
	static void Canvas() {
		Object("Canvas", null, typeof(UIController));
	}
}
