// The "BelviriaWorldMap" scene.
using UnityEngine;
using static Belviria.Host.Build;

namespace Belviria.Host {
	public static class WorldMapScene {
		public static void Build() {
			Camera("MainCamera", null, true);
		}
	}
}
