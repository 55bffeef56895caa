/*
 * Holds scene-wide unit, enemy and indicator references behind a static instance set in Awake.
 * GetUnit answers only "elena", and GetEnemy returns the first enemy with a matching name or null.
 */
using UnityEngine;
using System.Collections.Generic;

public class BelviriaGameResource : MonoBehaviour {
	
	public BelviriaUnit elena;
	public List<BelviriaEnemy> allEnemy;
	public BelviriaIndicatorData indData;
	
	public static BelviriaGameResource instance;
	 void Awake () {
		instance = this;
	}
	
	public BelviriaUnit GetUnit (string id) {
		if (id == "elena") {
			elena.name = id;
			return elena;
		}
		return null;
	}
	
	public BelviriaEnemy GetEnemy (string id) {
		for (int i = 0, iLen = allEnemy.Count; i < iLen; i++) {
			if (allEnemy[i].name == id) {
				return allEnemy[i];
			}
		}
		return null;
	}
}
