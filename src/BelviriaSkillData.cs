/*
 * Holds one skill's parsed settings and derives damage, price, cast time and cooldown from its
 * Level. Cast time and cooldown are stored per level in slots 1 to 3 of four-slot arrays, and the
 * setters never write slot 0.
 */
using UnityEngine;
using System.Globalization;

public class BelviriaSkillData {
	public int Level;
	public string id;
	public string name;
	public string desc;
	public string attributeDesc;
	public string type;
	public string att = string.Empty;
	public string effect = string.Empty;
	
	public int mana;
	public int price;
	public int diamond;
	public int count;
	public int initialValue;
	
	public float upgradeRatio;
	public float coolingDown;
	public float castingTime;
	public float effectDuration;
	public int reqLevel;
	public int chance;
	public int curDamage;
	
	public float[] castTime = new float[4];
	public float[] coolDown = new float[4];
	
	public int MaxLevel = 1;
	public string category = string.Empty;
	
	public int InitDamage() {
		// Damage grows linearly from initialValue: with initialValue 100, upgradeRatio 0.2 and
		// Level 3, this gives 100 + 2*0.2*100 = 140, and the cast drops fractions.
		curDamage = (int)(initialValue + ((this.Level-1) * upgradeRatio * initialValue));
		return curDamage;
	}

	public int InitDamage(int _level) {
		curDamage = (int)(initialValue + ((_level-1) * upgradeRatio * initialValue));
		return curDamage;
	}
	
	public int GetPrice() {
		int curPrice;
		
		// Price 50 at Level 2 gives 50 + 100 = 150, and Level 0 gives the base price.
		curPrice = price + (Level * price);
		
		return curPrice;
	}
	
	public void SetCoolDown(string _cd) {
		string[] splitCD = _cd.Split(':');
		
		// The string needs at least three ':'-separated numbers, parsed with invariant culture so
		// '.' is the decimal point on any locale. Part k goes to slot k+1, and fewer parts throw.
		for (int i = 1; i <= 3; i++) {
			coolDown[i] = float.Parse(splitCD[i-1], CultureInfo.InvariantCulture);
		}
	}
	public void SetCastTime(string _ct) {
		string[] splitCT = _ct.Split(':');
		
		for (int i = 1; i <= 3; i++) {
			castTime[i] = float.Parse(splitCT[i-1], CultureInfo.InvariantCulture);
		}
	}
	
	public float GetCastTime() {
		int index;
		
		// Level 0 reads slot 1. Level must stay within 0 to 3 or the array index throws.
		index = (Level == 0) ? 1:Level;
		
		return castTime[index];
	}
	public float GetCoolDown() {
		int index;
		
		index = (Level == 0) ? 1:Level;
		
		return coolDown[index];
	}
}
