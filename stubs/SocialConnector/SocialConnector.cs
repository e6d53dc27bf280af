// Stand-in for the SocialConnector share plug-in (not on any registry): it adds a notice of what
// would be shared, for the start to print; nothing leaves the machine.
namespace SocialConnector {
	public static class SocialConnector {

		public static void Share(string text, string url, string textureUrl) {
			string t = text.Trim().Replace("\n\n", "\n").Replace("\n", " / ");
			UnityEngine.Application.notices.Add("share \"" + t + "\" " + url + " image " + textureUrl);
		}
	}
}
