/*
 * Holds level-scaling curves and publishes the instance as core in Awake; BelviriaGameData's
 * formulas sample expTable.
 */
using UnityEngine;

public class BelviriaGlobalData : MonoBehaviour {

	public static BelviriaGlobalData core = null;

	public AnimationCurve expTable;
	public AnimationCurve hpTable;
	public AnimationCurve manaTable;
	public AnimationCurve attackTable;
	public AnimationCurve defenseTable;
	public AnimationCurve critTable;
	public AnimationCurve blockTable;

	public void Awake(){
		core = this;
	}
}
