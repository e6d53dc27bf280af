// Stand-in for the SocialConnector share plug-in (not on any registry): it records what would be
// shared, for the start to print; nothing leaves the machine.
using System.Collections.Generic;

namespace SocialConnector {
	public static class SocialConnector {
		internal static readonly List<string> shared = new List<string>();

		public static void Share(string text, string url, string textureUrl) {
			shared.Add(text + "\n" + url + "\n" + textureUrl);
		}
	}
}
