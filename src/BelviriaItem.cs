/*
 * Loads every equipment entry from one XML text asset into the static allEqData list, then links
 * each entry to its next upgrade. Init reads Weapon, Armor, Acc and Talisman elements in that
 * order, each with the same attributes, and scales each price. Only after all four passes does it
 * set nextEq through GetNextLevelEquipmentData, so an upgrade is found even if it appears later in
 * the file. GetEquipmentData and GetNextLevelEquipmentData both scan the shared list in order and
 * return the first match, or null.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Linq;
using System.Collections.Generic;

/// <summary>
/// Main class for Item (Equipment).
/// </summary>
public class BelviriaItem: BelviriaEntity {

/* Function to initialize us all item data with its equipment datas */

	public static List<BelviriaItem> allItemData = new List<BelviriaItem>();
	/// <summary>
	/// Every lookup here scans this list, so Init must fill it first. A second Init call appends a
	/// second copy of every entry.
	/// </summary>
	public static List<BelviriaEquipmentData> allEqData = new List<BelviriaEquipmentData>();

	public static void Init(TextAsset itemData) {
		// This should be called only once before the game start.
		// The allItemData will act as a container of list of item in the game.
		
		XDocument xmlData = XDocument.Parse(itemData.text);
		// This local is added to BelviriaGameData.InAppRatio in each price step, and at 0 it
		// leaves the factor equal to InAppRatio.
		float inAppRatio;
		inAppRatio = 0f;

// process weapon data
		IEnumerable<XElement> weaponData = xmlData.Descendants("Weapon");
		foreach (XElement weaponNode in weaponData) {
			BelviriaEquipmentData eq = new BelviriaEquipmentData();
			// Attribute returns null when an attribute is absent, so any missing attribute makes
			// .Value throw and stops the whole load.
			eq.id = weaponNode.Attribute("id").Value;
			eq.name = weaponNode.Attribute("name").Value;
			eq.desc = weaponNode.Attribute("desc").Value;
			eq.cat = weaponNode.Attribute("cat").Value;
			eq.upgradeLevel = int.Parse(weaponNode.Attribute("upgradeLvl").Value);
			eq.GenerateEquipmentStat(weaponNode.Attribute("att").Value);
			
			eq.price = int.Parse(weaponNode.Attribute("price").Value);
			// The int cast truncates: price 100 with InAppRatio 1.25 gives 125, and with 1.234
			// gives 123.
			eq.price = (int)(eq.price * (BelviriaGameData.InAppRatio + inAppRatio));
			allEqData.Add (eq);
			
		}

// process armor data
		IEnumerable<XElement> armorData = xmlData.Descendants("Armor");
		foreach (XElement armorNode in armorData) {
			BelviriaEquipmentData eq = new BelviriaEquipmentData();
			eq.id = armorNode.Attribute("id").Value;
			eq.name = armorNode.Attribute("name").Value;
			eq.desc = armorNode.Attribute("desc").Value;
			eq.cat = armorNode.Attribute("cat").Value;
			eq.upgradeLevel = int.Parse(armorNode.Attribute("upgradeLvl").Value);
			eq.GenerateEquipmentStat(armorNode.Attribute("att").Value);
			
			eq.price = int.Parse(armorNode.Attribute("price").Value);
			eq.price = (int)(eq.price * (BelviriaGameData.InAppRatio + inAppRatio));
			allEqData.Add (eq);
			
		}

// process accessory data
		IEnumerable<XElement> accData = xmlData.Descendants("Acc");
		foreach (XElement accNode in accData) {
			BelviriaEquipmentData eq = new BelviriaEquipmentData();
			eq.id = accNode.Attribute("id").Value;
			eq.name = accNode.Attribute("name").Value;
			eq.desc = accNode.Attribute("desc").Value;
			eq.cat = accNode.Attribute("cat").Value;
			eq.upgradeLevel = int.Parse(accNode.Attribute("upgradeLvl").Value);
			eq.GenerateEquipmentStat(accNode.Attribute("att").Value);
			
			eq.price = int.Parse(accNode.Attribute("price").Value);
			eq.price = (int)(eq.price * (BelviriaGameData.InAppRatio + inAppRatio));
			allEqData.Add (eq);
			
		}
		
// process talisman data
		IEnumerable<XElement> talismanData = xmlData.Descendants("Talisman");
		foreach (XElement talismanNode in talismanData) {
			BelviriaEquipmentData eq = new BelviriaEquipmentData();
			eq.id = talismanNode.Attribute("id").Value;
			eq.name = talismanNode.Attribute("name").Value;
			eq.desc = talismanNode.Attribute("desc").Value;
			eq.cat = talismanNode.Attribute("cat").Value;
			eq.upgradeLevel = int.Parse(talismanNode.Attribute("upgradeLvl").Value);
			eq.GenerateEquipmentStat(talismanNode.Attribute("att").Value);
			
			eq.price = int.Parse(talismanNode.Attribute("price").Value);
			eq.price = (int)(eq.price * (BelviriaGameData.InAppRatio + inAppRatio));
			allEqData.Add (eq);
			
		}


		// Linking waits until all four categories are loaded, because a lookup only sees entries
		// already in the list.
		int itemCount = allEqData.Count;
		
		for (int i = 0; i < itemCount; i++) {
			// Entries at the highest level of their category get null here.
			allEqData[i].nextEq = GetNextLevelEquipmentData (allEqData[i]);
		}
		
	}

	public static BelviriaEquipmentData GetNextLevelEquipmentData(BelviriaEquipmentData eq) {
		int allEqCount = allEqData.Count;

		// The match uses cat and level only, not the element kind. In a category with levels 1, 2
		// and 3, an entry at 2 links to the first entry at 3, and several entries at the same
		// level resolve to the earliest in the list.
		int nextLevel = eq.upgradeLevel + 1;
		for (int i = 0; i < allEqCount; i++) {
			if (allEqData[i].cat == eq.cat && allEqData[i].upgradeLevel == nextLevel) {
				return allEqData[i];
			}
		}

		return null;

	}

	public static BelviriaEquipmentData GetEquipmentData(string id) {

		int eqCount = allEqData.Count;
		
		for (int i = 0; i < eqCount; i++) {
			// The id must match exactly. With duplicate ids the first wins, so weapons beat armor,
			// armor beats accessories, and accessories beat talismans.
			if (allEqData[i].id == id) {
				return allEqData[i];
			}
		}
		
		return null;
		
	}
	
}
