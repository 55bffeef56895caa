// The start: plays the Unity player's part. Loads the title scene, then reads the player's
// commands (see README) from standard input, one a line, until its end or `quit`.
using System;

namespace Belviria.Host {
	public static class Program {
		public static int Main(string[] args) {
			Game game = Game.Start(Console.Out);
			string line;
			while((line = Console.ReadLine()) != null) {
				if(!game.Run(line)) break;
			}
			return 0;
		}
	}
}
