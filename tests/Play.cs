// Starts the program as the host does, on a save folder of its own, and plays command lines.
using System;
using System.IO;
using Belviria.Host;

namespace Belviria.Tests {
	public static class Play {
		public static string NewSaveFolder() {
			string dir = Path.Combine(Path.GetTempPath(), "belviria-test-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}

		public static Game Start(string saveFolder = null) {
			Environment.SetEnvironmentVariable("BELVIRIA_DATA_PATH", saveFolder ?? NewSaveFolder());
			return Game.Start(new StringWriter());
		}

		/// <summary>Runs the command lines, one after another.</summary>
		public static Game Do(this Game game, params string[] lines) {
			foreach(string line in lines) game.Run(line);
			return game;
		}

		public static string Log(this Game game) { return game.Out.ToString(); }
	}
}
