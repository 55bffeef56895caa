// The unit, skill and effect prefabs the shared resources hold (Elena and the shared bars,
// shadow and effects), built with blank art.
using UnityEngine;
using static Belviria.Host.Build;

namespace Belviria.Host {
	public static class Units {
		public static void Fill(BelviriaResource res) {
			res.elenaPrefab = Prefab<BelviriaElena>("elena", e => {
				Go("target", e.gameObject, 0, 3);
				Audio(e.gameObject);
			});
			res.allSkills = new System.Collections.Generic.List<BelviriaSkill>();
		}
	}
}
