/*
 * Holds achievement definitions loaded from XML in one static list, which the controller searches
 * by id and type.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Linq;

public class BelviriaAchievementData {
	
	public string id;
	public string name;
	public string desc;
	public int targetValue;
	public int currentValue;
	public bool collected;
	public string type;
	public int score;
	
	public static List<BelviriaAchievementData> allAcvData = new List<BelviriaAchievementData>();
	
	public static void Init(TextAsset acvData) {
		 // Every Achievement element at any depth needs id, name, desc, type, score and target
		 // attributes, and score and target must parse as integers; otherwise parsing throws.
		 XDocument xDoc = XDocument.Parse(acvData.text);
		
		foreach (XElement itemElement in xDoc.Descendants("Achievement"))
		{			
			BelviriaAchievementData data = new BelviriaAchievementData();
			data.id = itemElement.Attribute("id").Value;
			data.name = itemElement.Attribute("name").Value;
			data.desc = itemElement.Attribute("desc").Value;
			data.type = itemElement.Attribute("type").Value;
			data.score = int.Parse(itemElement.Attribute("score").Value);
			data.targetValue = int.Parse(itemElement.Attribute("target").Value);
			
			// Entries are appended, so a second Init duplicates them and lookups return the first
			// copy.
			allAcvData.Add(data);
		}	
	}
	
	public void LoadAchievementData() {
		
	}
	
	public static BelviriaAchievementData GetAchievementData(string id) {
		for(int i=0,length=allAcvData.Count;i<length;i++) {
			if(allAcvData[i].id == id) {
				return allAcvData[i];
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Expects a loaded id; it sets the flag without showing the popup or saving.
	/// </summary>
	public void Unlock(string id) {
		GetAchievementData(id).collected = true;
	}
}
