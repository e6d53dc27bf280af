// Starts SelleVia: dotnet run -- [--save DIR] [SCRIPT]
// Reads commands one a line from SCRIPT or standard input; saves go to DIR (default ./save).
using System;
using System.IO;

public static class Program {
	public static int Main(string[] args) {
		string save = "save";
		string script = null;
		for (int i = 0; i < args.Length; i++) {
			if (args[i] == "--save" && i + 1 < args.Length) save = args[++i];
			else script = args[i];
		}
		TextReader input = script != null ? new StreamReader(script) : Console.In;
		bool echo = script != null || Console.IsInputRedirected;
		Game game = new Game(Path.GetFullPath(save), Console.Out);
		string line;
		while (!game.Quit && (line = input.ReadLine()) != null) {
			if (echo && line.Trim().Length > 0) Console.WriteLine("> " + line.Trim());
			game.Command(line);
		}
		return 0;
	}
}
