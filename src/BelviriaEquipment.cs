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
	public string attDesc = string.Empty;

	public void GenerateEquipmentStat(string att) {
		if(att == string.Empty) {
			return;
		}
		//+1d+1:-2r+3
		//+1d
		if(att.IndexOf(':') != -1) {
			string[] stats = att.Split(':');
			int len = stats.Length;
			for(int i = 0; i < len; i ++) {
				char comb = GetMidCombination(stats[i]);
				int pre = GetIntMidCombination(stats[i]);
				string[] sts = stats[i].Split(comb);
				GenerateEquipmentStat(sts, pre, comb);
			}
		} else {
			char comb = GetMidCombination(att);
			int pre = GetIntMidCombination(att);
			string[] sts = att.Split(comb);
			GenerateEquipmentStat(sts, pre, comb);
		}
	}

	public void GenerateStatToChar(BelviriaUnit unit) {
		if(unit == null) {
			return;
		}
		int len = this.stats.Count;
		for(int i = 0; i < len; i ++) {
			unit.attributes[stats[i].statIndex].eqValue += stats[i].value;
		}
	}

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

	public BelviriaEquipmentStat GenerateEquipmentStat(string[] _val, int pre, char comb) {
		BelviriaEquipmentStat es = new BelviriaEquipmentStat();
		es.statIndex = int.Parse(_val[0][1].ToString());
		es.type = _val[0][0].ToString();
		es.value = int.Parse(_val[1].ToString()) * pre;
		int value = (es.value > 0) ? es.value : -es.value;
		this.attDesc += comb + string.Empty + value + " " + BelviriaAttribute.attributeData[es.statIndex].name + "\n";
		this.stats.Add(es);
		return es;
	}
}

public class BelviriaEquipmentStat {
	public int statIndex;
	public string type;
	public int value;
}
