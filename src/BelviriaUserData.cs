/*
 * Holds the player's progress, options and hero state, and saves them to PlayerPrefs under fixed
 * keys. List data is packed into comma-separated strings of id, id:value or id:value:flag fields.
 * The constructor publishes the instance as core. Init must run next, because it spawns elena and
 * sizes the equipment and shortcut lists that the loaders and savers index into. LoadData and
 * SaveData call the per-section loaders and savers in a set order, while LoadInitialData builds a
 * new game from built-in defaults and saves it.
 */
using UnityEngine;
using System.Collections.Generic;

public class BelviriaUserData
{
	public static BelviriaUserData core;
	
	/// <summary>
	/// This value is the marker key written by SaveElenaData, and it also prefixes the keys for
	/// skills, items, shortcuts, achievements, equipment, level and experience.
	/// </summary>
	private string charName = "qs87172heuwh";
	public bool muteBGM, muteSfx, gameFinish;
	/// <summary>
	/// The field is static and shared by every instance. HinolanguageMgr.GetText uses it as the
	/// column index for its output, so 1 selects English.
	/// </summary>
	public static int language = 1;
	public float bgmVolume = 1, sfxVolume = 1;
	public bool swordParticle = true, showGameFog = true;
	public bool showMiniMap = true, showDamage = true, showEffect = true;
	public float controllerTranparancy = 1;
	public int userGold, userDiamond, killCount, MaxCombo;
	public int MaxCritical;
	public string userID = string.Empty, userName = string.Empty;
	public string userCurrentSelectedStage = "map1";
	public int userLastMapLevel = 1;
	public int elenaLevel = 1, elenaExp = 1;
	public int totalScore;
	public bool userFinishTheLevel = false; // check whether the user only played until a certain map or completed the game
	
	public List<BelviriaSkill> gameSkill = new List<BelviriaSkill>(8);
	public List<BelviriaItem> equipment = new List<BelviriaItem>(4);
	public List<BelviriaStat> stats = new List<BelviriaStat>();
	public List<BelviriaAttribute> attributes = new List<BelviriaAttribute>();
	public BelviriaElena elena;
	
	/// <summary>
	/// Each construction replaces the static core. A forced BGM mute overrides the default before
	/// any saved options are read.
	/// </summary>
	public BelviriaUserData ()
	{
		core = this;
		
		if(BelviriaGameData.forceMuteBGM)
		{
			muteBGM = true;
		}
	}
		
	/// <summary>
	/// Must run before any load, because the loaders assign elena.gameSkill[i] and
	/// elena.equipment[i] by index. Both lists are therefore pre-filled with placeholders up to
	/// TOTAL_GAME_SKILL and TOTAL_EQUIPMENT slots.
	/// </summary>
	public void Init()
	{
		elena = BelviriaResource.instance.SpawnElena(true);
		elena.InitStatAndAttribute();
		elena.Disable();
		
		elena.gameSkill = new List<string>();
		elena.equipment = new List<BelviriaEquipmentData>();
		
		for(int i = 0; i < BelviriaGameData.TOTAL_EQUIPMENT; i++)
		{
			elena.equipment.Add(null);
		}
		for(int i = 0; i < BelviriaGameData.TOTAL_GAME_SKILL; i++)
		{
			elena.gameSkill.Add("empty");
		}		
	}
	
	public void RateAction(string result){
		PlayerPrefs.SetString ("RateAction", result);
	}
	
	/// <summary>
	/// Returns an empty string until RateAction has stored a value.
	/// </summary>
	public string GetRateAction(){
		if (PlayerPrefs.HasKey ("RateAction")){
			return PlayerPrefs.GetString ("RateAction");
		}
		return string.Empty;
	}
	/// <summary>
	/// Appends the id to the comma-separated purchase list. With nothing stored, buying "a" stores
	/// "a", and buying "b" next stores "a,b".
	/// </summary>
	public void BuyIAP(string id)
	{
		string purchasedIAP = string.Empty;
		if(PlayerPrefs.HasKey("jasduy892q3"))
		{
			purchasedIAP = PlayerPrefs.GetString("jasduy892q3");
		}
		
		if(purchasedIAP == string.Empty)
			purchasedIAP += id;
		else
			purchasedIAP = (purchasedIAP + "," + id);
		
		Save("jasduy892q3", purchasedIAP);
	}
	
	/// <summary>
	/// Searches the stored purchase list for the lowercase gold substring, so any id that contains
	/// it counts, such as "purchasegoldtypea" written by LoadMODData. A missing key reads as an
	/// empty string and gives false.
	/// </summary>
	public bool AlreadyBuyIAP()
	{
		string purchasedIAP = PlayerPrefs.GetString("jasduy892q3");
		string buyGold = "purchaseGoldType";
		
		// for ios only
		buyGold = "purchasegoldtype";
		
		if(purchasedIAP.IndexOf(buyGold) != -1)
			return true;
		return false;
	}
	
	/// <summary>
	/// Each difficulty gets its own key by appending the number, so diff 2 saves under the prefix
	/// followed by "2".
	/// </summary>
	public void SaveMapLapTime(int diff, string val)
	{
		Save("ma18eyuhqeo" + diff, val);
	}
	
	public string LoadMapLapTime(int diff)
	{
		// Without the save marker this returns empty, even if a lap-time key exists.
		if(PlayerPrefs.HasKey(charName))
		{
			return PlayerPrefs.GetString("ma18eyuhqeo" + diff);
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Wipes every PlayerPrefs key, including the rating choice and the purchase list, but only
	/// when a save marker exists. In either case it then rebuilds and saves a new game.
	/// </summary>
	public void ResetData()
	{
		if(PlayerPrefs.HasKey(charName))
		{
			PlayerPrefs.DeleteAll();
		}
		
		LoadInitialData();
	}
	
	
	/// <summary>
	/// Needs elena from Init. Resets the counters, every skill and every achievement, then sets the
	/// starting equipment, skills, items and shortcuts through the loaders' initial path before
	/// saving everything.
	/// </summary>
	public void LoadInitialData()
	{
		elena.Level = 1;
		elena.Exp = 0;
		elena.ReInitNewAttributes();
		userGold = 1000;
		userDiamond = 0;
		userCurrentSelectedStage = "map1";
		userLastMapLevel = 1;
		killCount = 0;
		MaxCombo = 0;
		MaxCritical = 0;
		totalScore = 0;
		
		// A new game starts every skill, item and achievement from nothing.
		for(int i = 0, c = BelviriaSkill.allSkillData.Count; i < c; ++i)
		{
			BelviriaSkill.allSkillData[i].Level = 0;
			BelviriaSkill.allSkillData[i].count = 0;
		}
		for(int i = 0, c = BelviriaAchievementData.allAcvData.Count; i < c; ++i)
		{
			BelviriaAchievementData.allAcvData[i].currentValue = 0;
			BelviriaAchievementData.allAcvData[i].collected = false;
		}
		
		LoadEquipmentData(true);
		LoadSkill(true);
		LoadItemData(true);
		LoadGameSkillData(true);
		
		elena.GenerateAttributeFromEquipment();
		
		// reset our menu equpment's inited to false
		BelviriaMenuEquipment.core.inited = false;
		
		if(BelviriaGameData.showLogs)
		{
			Debug.Log("Initial Data Loaded Successfully !!");
		}
		
		SaveData();
		
		// With cheats on, LoadData overrides the new save straight away, and its loaders
		// substitute their cheat values.
		if(BelviriaGameData.cheatON)
		{
			LoadData();
		}
	}
	
	public void Save(string id, int val)
	{
		PlayerPrefs.SetInt(id, val);
	}
	
	public void Save(string id, string val)
	{
		PlayerPrefs.SetString(id, val);
	}
	
	public void Save(string id, float val)
	{
		PlayerPrefs.SetFloat(id, val);
	}
	
	/// <summary>
	/// Booleans are stored as 1 for true and 0 for false, and are read back by comparing with 1.
	/// </summary>
	public void Save(string id, bool val)
	{
		PlayerPrefs.SetInt(id, val == true? 1: 0);
	}
	
	/// <summary>
	/// SaveAchievementData runs before SaveUserData because it refreshes BelviriaGameData.acvScore,
	/// which SaveUserData adds into totalScore.
	/// </summary>
	public void SaveData()
	{	
		SaveElenaData();
		SaveSkill();
		SaveEquipmentData();
		SaveGameSkillData();
		SaveItemData();
		SaveAchievementData();
		SaveOptions();
		SaveUserData();
		
		if (BelviriaGameData.showLogs){
			Debug.Log("Data Saved !!");
		}
	}
	
	/// <summary>
	/// LoadElenaData rebuilds the level-based attributes before LoadEquipmentData generates the
	/// attributes from equipment.
	/// </summary>
	public void LoadData()
	{
		LoadOptions();
		LoadUserData();
		LoadElenaData();
		LoadSkill();
		LoadEquipmentData();
		LoadGameSkillData();
		LoadItemData();
		LoadAchievementData();
	}
	
	// data options
	public void LoadOptions()
	{
		// Skipped when no save marker exists, which leaves the field defaults in place.
		if(PlayerPrefs.HasKey(charName))
		{
			language = PlayerPrefs.GetInt("g61723ey2");
			// The mute flags are stored inverted, with 1 meaning sound on, so a stored 1 loads as
			// not muted.
			muteBGM = PlayerPrefs.GetInt("j8d2qh38rh") == 1? false: true;
			muteSfx = PlayerPrefs.GetInt("h78fh182he") == 1? false: true;
			showEffect = PlayerPrefs.GetInt("h7812eh1e") == 1? true: false;
			showDamage = PlayerPrefs.GetInt("871h28ehuqh") == 1? true: false;
			showGameFog = PlayerPrefs.GetInt("8h71whehw") == 1? true: false;
			showMiniMap = PlayerPrefs.GetInt("b782137hwe") == 1? true: false;
			swordParticle = PlayerPrefs.GetInt("b7182e7gqb") == 1? true: false;
		}
	}
	
	public void SaveOptions()
	{
		Save("g61723ey2", language);
		Save("j8d2qh38rh", !muteBGM); // j8d2qh38rh as MuteBGM
		Save("h78fh182he", !muteSfx); // h78fh182he as MuteSfx
		Save("h7812eh1e", showEffect);
		Save("871h28ehuqh", showDamage);
		Save("8h71whehw", showGameFog);
		Save("b782137hwe", showMiniMap);
		Save("b7182e7gqb", swordParticle);
	}
	
	
	// data user
	public void LoadUserData()
	{
		userGold = PlayerPrefs.GetInt("bwegr7qwer");
		userDiamond = PlayerPrefs.GetInt("b18273ohu");
		userCurrentSelectedStage = PlayerPrefs.GetString("fuawa23dfhi");
		userLastMapLevel = PlayerPrefs.GetInt("t78owouhqw");
		killCount = PlayerPrefs.GetInt("b18723hqwe");
		MaxCombo = PlayerPrefs.GetInt("fasdfo7823wr");
		MaxCritical = PlayerPrefs.GetInt("8aosdh123d");
		gameFinish = PlayerPrefs.GetInt("g8712937yhuq") == 1? true: false;
		// Difficulty is kept in shared game data rather than on this object, but it is saved and
		// loaded with the user section.
		BelviriaGameData.curMapDifficulty = PlayerPrefs.GetInt("g8172hhqjwbe");
		totalScore = PlayerPrefs.GetInt("t98qsdhjh12d");
		
		// Cheat mode replaces the gold after it is read, so the stored value is ignored.
		if(BelviriaGameData.cheatON)
		{
			userGold = 1000000;
		}
	}
	
	public void SaveUserData()
	{
		Save("bwegr7qwer", userGold);
		Save("b18273ohu", userDiamond);
		Save("fuawa23dfhi", userCurrentSelectedStage);
		Save("t78owouhqw", userLastMapLevel);
		Save("b18723hqwe", killCount);
		Save("fasdfo7823wr", MaxCombo);
		Save("8aosdh123d", MaxCritical);
		Save("g8712937yhuq", gameFinish);
		Save("g8172hhqjwbe", BelviriaGameData.curMapDifficulty);
		
		// totalScore is recomputed from the achievement and map scores rather than accumulated. It
		// is then submitted to the score service and stored.
		totalScore = BelviriaGameData.acvScore + BelviriaGameData.gameMapScore;
		
		BelviriaServiceCenterNative.core.SubmitScore(totalScore, string.Empty);
		
		if (BelviriaGameData.showLogs){
			Debug.Log ("Total Score : " + totalScore);
		}
		
		Save("t98qsdhjh12d", totalScore);
	}
	
	// data skills
	public void LoadSkill(bool initial = false)
	{
		// The source string is the built-in starter when initial is set, a fixed set in cheat
		// mode, and otherwise the saved string. Entries are "id:level" pairs separated by commas.
		string s = string.Empty;
		
		if(!initial)
		{
			if(BelviriaGameData.cheatON)
			{
				s = 		
				"swordMastery:2,"+
				"fireBall:2,"+
				"frostVortex:2,"+
				"sevenSword:2,"+
				"powerThrust:2,"+
				"ironBody:2,"+		
				"hurricane:2,"+		
				"windCutter:2,"+		
				"iceSlash:2,"+		
				"cleavySlash:2";
			}
			else
			{
				s = PlayerPrefs.GetString(charName + "fqsyd8h1hj2e");
			}
		}
		else
		{
			s = "bowlingBash:1";
		}
		
		// Each pair sets the level of the matching skill, so "fireBall:2" sets fireBall's Level to
		// 2. Ids without skill data are skipped, and skills not listed keep their current level.
		string[] split = s.Split(',');
		for(int i = 0, c = split.Length; i < c; ++i)
		{
			string[] fields = split[i].Split(':');
			BelviriaSkillData sk = BelviriaSkill.GetSkillData(fields[0]);
			if(sk != null)
			{
				sk.Level = int.Parse(fields[1]);
			}
		}
	}
	
	/// <summary>
	/// Skills and items share allSkillData, and entries of type "Item" are left to SaveItemData.
	/// Skills at levels 2 and 0 give "swordMastery:2,fireBall:0" once the trailing comma is cut. If
	/// any entry is null, nothing is written.
	/// </summary>
	public void SaveSkill()
	{
		int c = BelviriaSkill.allSkillData.Count;
		
		bool canSave  = true;
		string str = string.Empty;
		
		for(int i = 0; i < c; i++)
		{
			BelviriaSkillData sd = BelviriaSkill.allSkillData[i];
			
			if(sd != null)
			{
				if(sd.type != "Item")
				{
					str += sd.id + ":" + sd.Level + ",";
				}
			}
			else
			{
				canSave = false;
			}
		}
		str = str.Substring(0, str.Length - 1);
		
		if(canSave)
		{
			Save(charName + "fqsyd8h1hj2e", str);
		}
	}
	
	
	
	
	// item skills
	public void LoadItemData(bool initial = false)
	{
		// Uses the same format and sources as LoadSkill, but the number after the colon is an item
		// count. A new game grants five health potions.
		string s = string.Empty;
		
		if(!initial)
		{
			if(BelviriaGameData.cheatON)
			{
				s = 		"healthPotion:20,"+
									"manaPotion:7,"+
									"phoenixFeather:5,"+
									"elixir:99,"+
									"tearDrop:5,"+
									"echoNectar:5,"+
									"antiToxinPowder:5,"+
									"elmFruit:5,"+
									"elmExtract:5";
			}
			else
			{
				s = PlayerPrefs.GetString(charName + "itiwrnawdr23");
			}
		}
		else
		{
			s = "healthPotion:5";
		}
			
		string[] split = s.Split(',');
		for(int i = 0, c = split.Length; i < c; ++i)
		{
			string[] fields = split[i].Split(':');
			BelviriaSkillData sk = BelviriaSkill.GetSkillData(fields[0]);
			if(sk != null)
			{
				sk.count = int.Parse(fields[1]);
			}
		}
	}
	
	/// <summary>
	/// Writes only the entries of type "Item", as id:count pairs.
	/// </summary>
	public void SaveItemData()
	{
		int c = BelviriaSkill.allSkillData.Count;
		
		string str = string.Empty;
		
		for(int i = 0; i < c; i++)
		{
			BelviriaSkillData sd = BelviriaSkill.allSkillData[i];
			
			if(sd.type == "Item")
			{
				str += sd.id + ":" + sd.count + ",";
			}
		}
		str = str.Substring(0, str.Length - 1);
		Save(charName + "itiwrnawdr23", str);
	}
	
	
	
	// game skill data
	public void LoadGameSkillData(bool initial = false)
	{
		string s = string.Empty;
		
		if(!initial)
		{
			if(BelviriaGameData.cheatON)
			{
				s = 		"hurricane,"+
									"frostVortex,"+
									"iceSlash,"+
									"phoenixFeather,"+
									"elixir,"+
									"sevenSword,"+
									"windCutter,"+
									"seismicStrain"
									;
			}
			else
			{
				s = PlayerPrefs.GetString(charName + "gans812ye8h");
			}
		}
		else
		{
			s = "bowlingBash,healthPotion,empty,empty,empty,empty,empty,empty";
		}
			
		
		// Shortcuts are plain ids placed by position, with split[i] filling slot i. The string
		// therefore needs at least TOTAL_GAME_SKILL entries, and "empty" marks an unused slot.
		string[] split = s.Split(',');
		for(int i = 0; i < BelviriaGameData.TOTAL_GAME_SKILL; i++)
		{
			elena.gameSkill[i] = split[i];
		}
	}
	
	/// <summary>
	/// Writes the shortcut slots in order, so LoadGameSkillData can restore them by position.
	/// </summary>
	public void SaveGameSkillData()
	{
		if(elena.gameSkill != null)
		{
			string s = string.Empty;
			for(int i = 0, c = elena.gameSkill.Count; i < c; ++i)
			{
				s += elena.gameSkill[i] + ",";
			}
			s = s.Substring(0, s.Length - 1);
			Save(charName + "gans812ye8h", s);
		}
	}
	
	
	
	
	
	// achievement data
	public void LoadAchievementData()
	{
		string s = string.Empty;
		
		s = PlayerPrefs.GetString(charName + "g78qgs87g123");
		
		// Entries are id:currentValue:collected triples. The flag is written by bool's ToString as
		// True or False, and bool.Parse reads it back. Unknown ids are skipped.
		string[] split = s.Split(',');
		for(int i = 0, c = split.Length; i < c; ++i)
		{	
			string[] fields = split[i].Split(':');			
			BelviriaAchievementData ad = BelviriaAchievementData.GetAchievementData(fields[0]);
			if(ad != null)
			{
				ad.currentValue = int.Parse(fields[1]);
				ad.collected = bool.Parse(fields[2]);
			}
		}
	}
	
	/// <summary>
	/// Overwrites progress with a fixed setup: gold, map 14, level 40, item counts, equipment and
	/// skill levels. It also records a gold purchase, so AlreadyBuyIAP returns true afterwards. It
	/// then saves the user, hero, item, equipment and skill sections, but not the options,
	/// shortcuts or achievements.
	/// </summary>
	public void LoadMODData()
	{
		if (BelviriaGameData.showLogs){
			Debug.Log ("MOD DATA IS BEING LOADED!");
		}
		
		userGold = 50000;
		userLastMapLevel = 14;
		userCurrentSelectedStage = "map14";
		elena.Level = 40;
		
		string s = "healthPotion:10,manaPotion:5,phoenixFeather:3,elixir:3,tearDrop:5,echoNectar:5,antiToxinPowder:5,elmFruit:5,elmExtract:5";
		string[] split = s.Split(',');
		int c = split.Length;
		for(int i = 0; i < c; ++i)
		{
			string[] fields = split[i].Split(':');
			BelviriaSkillData sk = BelviriaSkill.GetSkillData(fields[0]);
			if(sk != null)
			{
				sk.count = int.Parse(fields[1]);
			}
		}
		
		s = "runic blade" + "," +
					"valkyrieBattleGarb" + "," +
					"goldRing" + "," +
					"talisman10";
					
		split = s.Split(',');
		for(int i = 0; i < BelviriaGameData.TOTAL_EQUIPMENT; i++)
		{
			elena.equipment[i] = BelviriaItem.GetEquipmentData(split[i]);
		}
		elena.GenerateAttributeFromEquipment();
		// reset our menu equpment's inited to false
		BelviriaMenuEquipment.core.inited = false;
		
		s = "swordMastery:3,"+
			"forceMastery:3,"+
			"bowlingBash:1,"+
			"powerThrust:3,"+
			"ironBody:3,"+
			"tripleStrike:1,"+
			"cleavySlash:1,"+
			"fireBall:1,"+
			"seismicStrain:1,"+
			"sevenSword:3,"+
			"iceSlash:3";
					
		split = s.Split(',');
		c = split.Length;
		for(int i = 0; i < c; ++i)
		{
			string[] fields = split[i].Split(':');
			BelviriaSkillData sk = BelviriaSkill.GetSkillData(fields[0]);
			if(sk != null)
			{
				sk.Level = int.Parse(fields[1]);
			}
		}
		
		
		BuyIAP("purchasegoldtypea");
		
		this.SaveUserData();
		this.SaveElenaData();
		this.SaveItemData();
		this.SaveEquipmentData();
		this.SaveSkill();
		
		if(BelviriaGameData.showLogs)
		{
			Debug.Log("MOD DATA LOADED SUCCESSFULLY!");
		}
	}
		
	/// <summary>
	/// Besides writing every achievement, this sums the score of the collected ones into
	/// BelviriaGameData.acvScore. Collected achievements worth 10 and 25 plus an uncollected one
	/// give 35.
	/// </summary>
	public void SaveAchievementData()
	{
		int c = BelviriaAchievementData.allAcvData.Count;
		
		string str = string.Empty;
		
		int tempScore = 0;
		
		for(int i = 0; i < c; i++)
		{
			BelviriaAchievementData acv = BelviriaAchievementData.allAcvData[i];
			str += acv.id + ":" + acv.currentValue + ":" + acv.collected + ",";
			
			if(acv.collected)
				tempScore += acv.score;
		}
		
		str = str.Substring(0, str.Length - 1);
		
		//get the total achievement score for this player
		if (BelviriaGameData.showLogs){
			Debug.Log ("Total Achievement Score : " + tempScore);
		}
		
		BelviriaGameData.acvScore = tempScore;
		Save(charName + "g78qgs87g123", str);
	}
	
	
	
	// equipment data
	public void LoadEquipmentData(bool initial = false)
	{
		string s = string.Empty;
		
		if(!initial)
		{
			if(BelviriaGameData.cheatON)
			{
				s = "runic blade" + "," + 
						"mageCoat" + "," + 
						"metalRing" + "," + 
						"talisman6";
			}
			else
			{
				s = PlayerPrefs.GetString(charName + "12b87gq7hge");
			}
		}
		else
		{
			s = "appswrd" + "," + 
					"plainClothes" + "," + 
					"bronzeRing" + "," + 
					"talisman1";
		}
		// Ids are matched to slots by position, so the string needs one id for each of the
		// TOTAL_EQUIPMENT slots. Attributes are rebuilt from the new set right after.
		string[] split = s.Split(',');
		for(int i = 0; i < BelviriaGameData.TOTAL_EQUIPMENT; i++)
		{
			elena.equipment[i] = BelviriaItem.GetEquipmentData(split[i]);
		}
		elena.GenerateAttributeFromEquipment();
		// reset our menu equpment's inited to false
		BelviriaMenuEquipment.core.inited = false;
	}
	
	/// <summary>
	/// Writes each slot's item id in slot order, the order LoadEquipmentData reads back.
	/// </summary>
	public void SaveEquipmentData()
	{
		if(elena.equipment != null)
		{
			string s = string.Empty;
			for(int i = 0, c = elena.equipment.Count; i < c; ++i)
			{
				s += elena.equipment[i].id + ",";
			}
			s = s.Substring(0, s.Length - 1);
			Save(charName + "12b87gq7hge", s);
		}
	}
							  
	public void LoadElenaData()
	{
		// Level and experience are restored only when a save marker exists. ReInitNewAttributes
		// then recomputes the attributes for that level.
		if(PlayerPrefs.HasKey(charName))
		{
			elena.Level = PlayerPrefs.GetInt(charName + "l128y39ihda");
			elena.Exp = PlayerPrefs.GetInt(charName + "qd1h2e8hlqw");
			
			if(BelviriaGameData.cheatON)
			{
				elena.Level = 20;
				elena.Exp = 10000;
			}
			elena.ReInitNewAttributes();
		}
	}
	
	public void SaveElenaData()
	{
		// Writes the marker key whose presence LoadOptions, LoadElenaData, LoadMapLapTime and
		// ResetData test for.
		Save(charName, "fh981h2qwek");
		Save(charName + "l128y39ihda", elena.Level);
		Save(charName + "qd1h2e8hlqw", elena.Exp);
	}
}
