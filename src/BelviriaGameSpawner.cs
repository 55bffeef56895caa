/*
 * Pairs one enemy ID with its stage and a cumulative spawn-chance threshold.
 */
using UnityEngine;

public class BelviriaGameSpawner {
	public BelviriaGameStage stage;
	public string enemyID;
	public int chance;
}
