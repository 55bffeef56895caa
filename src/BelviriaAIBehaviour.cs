/*
 * A serializable Unity record of one enemy AI behaviour, held as parallel arrays and counts, with
 * a difficulty multiplier that defaults to 1.
 */
using System;
using UnityEngine;
using Random=UnityEngine.Random;

[System.Serializable]
public class BelviriaAIBehaviour {
	public string behaviourName;
	
	public int distCount = 0;
	public int chanceCount = 0;
	
	public string[] states;
	public int[] stateIds;
	public float[] distances;
	public float[] chances;
	public float[] incrementChances;
	public string[] pattern;
	
	public float difficultMultiplier = 1f;
}
