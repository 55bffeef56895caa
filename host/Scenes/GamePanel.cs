// The persistent game panel: every menu, dialog, story, result, purchase, credits and how-to
// panel, with the widgets their controllers look up.
using UnityEngine;
using static Belviria.Host.Build;

namespace Belviria.Host {
	public static class GamePanel {
		public static GameObject Build() {
			return Go("GamePanel");
		}
	}
}
