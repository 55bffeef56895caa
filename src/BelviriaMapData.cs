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
		stageDataXML = XDocument.Parse (xmlData.text);
		foreach (XElement el in stageDataXML.Descendants("Map")) {
			BelviriaMapData map = new BelviriaMapData ();
			map.Level = int.Parse (el.Attribute("level").Value);
			map.id = el.Attribute ("id").Value;
			map.mapName = el.Attribute ("name").Value;
			string[] vals = el.Attribute ("pos").Value.Split (',');
			map.pos = new Vector2 (float.Parse (vals[0], CultureInfo.InvariantCulture), float.Parse (vals[1], CultureInfo.InvariantCulture));
			map.mode = el.Attribute ("mode").Value;
			map.goldRatio = int.Parse (el.Attribute ("goldRatio").Value);
			map.boss = el.Attribute ("boss").Value;
			map.bgm = el.Attribute ("bgm").Value;
			map.fog = el.Attribute ("fog").Value;
			map.type = el.Attribute ("type").Value;
			map.mapStage = new List<BelviriaGameStage>();
			foreach (XElement el2 in el.Descendants ("Stage")) {
			
				BelviriaGameStage stage = new BelviriaGameStage ();
				stage.mapData = map;
				stage.stageID = el2.Attribute ("id").Value;
				stage.maxMonster = int.Parse (el2.Attribute ("maxMonster").Value);
				stage.maxSpawn = int.Parse (el2.Attribute ("maxSpawn").Value);
				stage.storyID = el2.Attribute ("story").Value;
				stage.openPortal = int.Parse (el2.Attribute ("openPortal").Value);
				
				stage.stageEnemy = new List<BelviriaGameSpawner>();
				int cur = 0;
				foreach (XElement el3 in el2.Descendants("Enemy")) {
					BelviriaGameSpawner gameSpawner = new BelviriaGameSpawner();
					gameSpawner.enemyID = el3.Attribute ("id").Value;
					gameSpawner.chance = cur + int.Parse (el3.Attribute ("chance").Value);
					gameSpawner.stage = stage;
					stage.stageEnemy.Add (gameSpawner);
					cur = gameSpawner.chance;
				}
				
				
				map.maxStage ++;
				map.mapStage.Add (stage);
			}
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
