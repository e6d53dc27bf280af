// Stand-in for the Standard Assets image effect ScreenOverlay: the game only sets its intensity
// (a white flash above 0, a dark tint below); nothing is drawn.
namespace UnityStandardAssets.ImageEffects {
	public class ScreenOverlay : UnityEngine.Behaviour {
		public float intensity = 1.0f;
	}
}
