// The "GamePlay" scene.
using UnityEngine;
using static Belviria.Host.Build;

namespace Belviria.Host {
	public static class GamePlayScene {
		public static void Build() {
			Camera("MainCamera", null, true);
		}
	}
}
