/*
 * Holds equipment records and turns a compact attribute string into stat entries that can be added
 * to a unit's attributes. The string overload of GenerateEquipmentStat splits on ':', and the
 * array overload parses each entry and appends a readable line to attDesc. GenerateStatToChar
 * later adds every stored value to the unit.
 */
using UnityEngine;

public class BelviriaEquipment : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}

public class BelviriaEquipmentData {
	public string id;
	public string name;
	public string desc;
	public string type;
	public string cat;
	public int upgradeLevel;
	public BelviriaEquipmentData nextEq;
	public int price;
	public System.Collections.Generic.List<BelviriaEquipmentStat> stats = new System.Collections.Generic.List<BelviriaEquipmentStat>();
	/// <summary>
	/// Collects one "+5 Name" style line per parsed stat across all calls.
	/// </summary>
	public string attDesc = string.Empty;

	/// <summary>
	/// Entries take the form type letter, one stat digit, sign, value. "a3+5" splits on '+' into
	/// "a3" and "5", giving type "a", index 3 and value 5.
	/// </summary>
	public void GenerateEquipmentStat(string att) {
		if(att == string.Empty) {
			return;
		}
		//+1d+1:-2r+3
		//+1d
		if(att.IndexOf(':') != -1) {
			string[] entries = att.Split(':');
			int len = entries.Length;
			for(int i = 0; i < len; i ++) {
				char signChar = GetMidCombination(entries[i]);
				int sign = GetIntMidCombination(entries[i]);
				string[] parts = entries[i].Split(signChar);
				GenerateEquipmentStat(parts, sign, signChar);
			}
		} else {
			char signChar = GetMidCombination(att);
			int sign = GetIntMidCombination(att);
			string[] parts = att.Split(signChar);
			GenerateEquipmentStat(parts, sign, signChar);
		}
	}

	/// <summary>
	/// Adds onto eqValue without clearing it, so each call stacks the stats again.
	/// </summary>
	public void GenerateStatToChar(BelviriaUnit unit) {
		if(unit == null) {
			return;
		}
		int len = this.stats.Count;
		for(int i = 0; i < len; i ++) {
			unit.attributes[stats[i].statIndex].eqValue += stats[i].value;
		}
	}

	/// <summary>
	/// An entry containing '+' is treated as positive even if it also holds '-', and one with no
	/// sign defaults to '+'; GetIntMidCombination uses the same rules.
	/// </summary>
	public char GetMidCombination(string id) {
		if(id.IndexOf("+") != -1) {
			return '+';
		} else if(id.IndexOf("-") != -1) {
			return '-';
		}
		return '+';
	}

	public int GetIntMidCombination(string id) {
		if(id.IndexOf("+") != -1) {
			return 1;
		} else if(id.IndexOf("-") != -1) {
			return -1;
		}
		return 1;
	}

	public BelviriaEquipmentStat GenerateEquipmentStat(string[] parts, int sign, char signChar) {
		BelviriaEquipmentStat stat = new BelviriaEquipmentStat();
		// Only the single character after the type letter is read, so stat indices are limited to
		// 0..9.
		stat.statIndex = int.Parse(parts[0][1].ToString());
		stat.type = parts[0][0].ToString();
		stat.value = int.Parse(parts[1].ToString()) * sign;
		int value = (stat.value > 0) ? stat.value : -stat.value;
		// Prepending signChar to string.Empty forces string concatenation instead of char
		// arithmetic. The absolute value follows, so -5 prints as "-5".
		this.attDesc += signChar + string.Empty + value + " " + BelviriaAttribute.attributeData[stat.statIndex].name + "\n";
		this.stats.Add(stat);
		return stat;
	}
}

public class BelviriaEquipmentStat {
	public int statIndex;
	public string type;
	public int value;
}
