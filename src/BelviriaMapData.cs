/*
 * Parses the stage XML into the static allMaps list, one entry per Map element with its stages and
 * enemy spawners, and finds maps by id. Every attribute read must exist and numeric ones must
 * parse; otherwise Init throws partway, and the maps added so far stay in the list. Enemy chances
 * are stored as running totals within each stage.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;

public class BelviriaMapData {
	
	public const string NORMAL = "normal";
	
	public int Level;
	public string id;
	public string mapName;
	public string desc;
	public Vector2 pos;
	public int goldRatio = -1;
	public string boss;
	public string mode;
	public string fog;
	public string type;
	public string bgm;
	public int curStage;
	public int maxStage;
	public List<BelviriaGameStage> mapStage;

	public static XDocument stageDataXML;
	
	public static List<BelviriaMapData> allMaps = new List<BelviriaMapData>();
	
	public static void Init (TextAsset xmlData) {
		// Descendants finds Map elements at any depth of the document.
		stageDataXML = XDocument.Parse (xmlData.text);
		foreach (XElement mapNode in stageDataXML.Descendants("Map")) {
			BelviriaMapData map = new BelviriaMapData ();
			map.Level = int.Parse (mapNode.Attribute("level").Value);
			map.id = mapNode.Attribute ("id").Value;
			map.mapName = mapNode.Attribute ("name").Value;
			string[] vals = mapNode.Attribute ("pos").Value.Split (',');
			// pos is "x,y" parsed with the invariant culture, so "1.5,2" reads as (1.5, 2) on any
			// device locale.
			map.pos = new Vector2 (float.Parse (vals[0], CultureInfo.InvariantCulture), float.Parse (vals[1], CultureInfo.InvariantCulture));
			map.mode = mapNode.Attribute ("mode").Value;
			map.goldRatio = int.Parse (mapNode.Attribute ("goldRatio").Value);
			map.boss = mapNode.Attribute ("boss").Value;
			map.bgm = mapNode.Attribute ("bgm").Value;
			map.fog = mapNode.Attribute ("fog").Value;
			map.type = mapNode.Attribute ("type").Value;
			map.mapStage = new List<BelviriaGameStage>();
			// Stages are gathered from any depth under the map, and maxStage ends equal to their
			// count.
			foreach (XElement stageNode in mapNode.Descendants ("Stage")) {
			
				BelviriaGameStage stage = new BelviriaGameStage ();
				stage.mapData = map;
				stage.stageID = stageNode.Attribute ("id").Value;
				stage.maxMonster = int.Parse (stageNode.Attribute ("maxMonster").Value);
				stage.maxSpawn = int.Parse (stageNode.Attribute ("maxSpawn").Value);
				stage.storyID = stageNode.Attribute ("story").Value;
				stage.openPortal = int.Parse (stageNode.Attribute ("openPortal").Value);
				
				stage.stageEnemy = new List<BelviriaGameSpawner>();
				int chanceTotal = 0;
				foreach (XElement enemyNode in stageNode.Descendants("Enemy")) {
					BelviriaGameSpawner gameSpawner = new BelviriaGameSpawner();
					gameSpawner.enemyID = enemyNode.Attribute ("id").Value;
					// Chance becomes a cumulative threshold: chances of 30, 50 and 20 are stored
					// as 30, 80 and 100.
					gameSpawner.chance = chanceTotal + int.Parse (enemyNode.Attribute ("chance").Value);
					gameSpawner.stage = stage;
					stage.stageEnemy.Add (gameSpawner);
					chanceTotal = gameSpawner.chance;
				}
				
				
				map.maxStage ++;
				map.mapStage.Add (stage);
			}
			// Calling Init again appends a second copy of every map; GetMapData then returns the
			// first match.
			allMaps.Add (map);
		}
	}
	
	public static BelviriaMapData GetMapData (string mapID) {
		for (int i = 0, iLen = allMaps.Count; i < iLen; i++) {
			if (allMaps[i].id == mapID) {
				return allMaps[i];	
			}
		}
		return null;
	}
}
