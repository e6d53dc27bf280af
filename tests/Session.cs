using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A game as a player runs it: play/'s scene, frames and typed commands, saving into its own folder.
sealed class Session : IDisposable {
	/// <summary>
	/// all sessions share the static Data, so the tests of this assembly run one at a time
	/// </summary>
	public readonly string Dir;
	readonly bool own;
	readonly StringWriter screen = new StringWriter();
	readonly Game game;

	public Session(string dir = null) {
		// only a folder this session made is deleted, so a second start over the same save leaves
		// it to the outer session
		own = dir == null;
		Dir = dir ?? Path.Combine(Path.GetTempPath(), "sellevia-" + Guid.NewGuid().ToString("N"));
		game = new Game(Dir, screen);
	}

	public string Screen { get { return screen.ToString(); } }

	// runs typed commands; returns what they printed
	public string Do(params string[] commands) {
		// the screen keeps all output, so only the text past this point is returned
		int from = screen.GetStringBuilder().Length;
		foreach (string c in commands) game.Command(c);
		return screen.ToString().Substring(from);
	}

	// one drag from the centre: "up", "down", "left" or "right" is one tile on the map
	public string Walk(params string[] dirs) {
		string printed = "";
		foreach (string d in dirs) {
			// each step is a 100-pixel drag from 360,640
			int dx = d == "right" ? 100 : d == "left" ? -100 : 0;
			int dy = d == "up" ? 100 : d == "down" ? -100 : 0;
			printed += Do("press 360 640", "drag " + (360 + dx) + " " + (640 + dy), "release", "wait 1");
		}
		return printed;
	}

	// taps through the texts of an event, each read for a while first; the hero stands still a second after
	public string Taps(int n) {
		string printed = "";
		for (int i = 0; i < n; i++) printed += Do("wait 1", "tap", "wait 1");
		return printed;
	}

	// taps through an event's texts until the hero is free on the field again
	public string TapsToField() {
		string printed = "";
		// at most ten taps, so an event that never frees the hero cannot hang the test
		for (int i = 0; i < 10 && Data.is_state != STATE.FIELD; i++) printed += Taps(1);
		return printed + Do("wait 1");
	}

	// claims the town's cat medal n times: it pays gold at every second claim
	public void CatMedals(int n) {
		for (int i = 0; i < n; i++) Do("click Town", "click Quest5", "click Close");
	}

	// launches the hero at the enemies and fires the skill until the battle is won, and reads the win
	public string Fight() {
		string printed = "";
		for (int i = 0; i < 60 && !printed.Contains("All enemies defeated"); i++) {
			// (i * 37) % 120 moves the aim between x 300 and 419, so a missed launch is not
			// repeated: i = 4 gives 148 % 120 = 28, so x 328
			printed += Do("press 360 640", "drag " + (300 + i * 37 % 120) + " 800", "release", "wait 0.6", "tap", "wait 0.6");
		}
		return printed + Do("wait 5");
	}

	// clicks the menu row that shows these words, as a player reads the screen first
	public string Choose(string words) {
		foreach (string line in Do("show").Split('\n')) {
			int colon = line.IndexOf(": ");
			if (colon < 0 || !line.Contains(words)) continue;
			// the name runs from the third character to the colon; a Text or Info end is cut, so
			// "Quest2Text" clicks Quest2
			string name = line.Substring(2, colon - 2);
			if (name.EndsWith("Text") || name.EndsWith("Info")) name = name.Substring(0, name.Length - 4);
			return Do("click " + name);
		}
		// no matching row fails the test instead of clicking nothing
		throw new Xunit.Sdk.XunitException("no row shows " + words);
	}

	// the town menu's row that shows these words, opening the menu first
	public string Menu(string words) {
		// Town is clicked only when the menu is closed; an open menu is used as it is
		if (!Do("show").Contains("TownMenu:")) Do("click Town");
		return Choose(words);
	}

	public void Dispose() {
		if (own && Directory.Exists(Dir)) Directory.Delete(Dir, true);
	}
}
