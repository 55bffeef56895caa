/*
 * Holds one stage's spawn limits, story ID and enemy spawners, plus a link back to its map.
 */
using UnityEngine;
using System.Collections.Generic;

public class BelviriaGameStage {
	
	public BelviriaMapData mapData;
	public string stageID;
	public string storyID = string.Empty;
	public List<BelviriaGameSpawner> stageEnemy = new List<BelviriaGameSpawner>();
	public int maxSpawn;
	public int maxMonster;
	public int openPortal;
}
