using UnityEngine;
using System;
using System.Xml;

public class BelviriaGameData {

	public enum EQUIMENT_TYPE { WEAPON, ARMOR, ACCESSORY, TALISMAN }

	public static bool enableBackButton;
	public static string BUNDLE_ID = "com.pellarix.kitariaforcebenderandroid";

	//Achievements
	public const string ACV_MAXUPGRADE = "ACHIEVEMENT_ID_MAXUPGRADE";
	public const string ACV_LVL30 = "ACHIEVEMENT_ID_LVL30";
	public const string ACV_AZ1 = "ACHIEVEMENT_ID_AZ1";
	public const string ACV_AZ2 = "ACHIEVEMENT_ID_AZ2";
	public const string ACV_AZ3 = "ACHIEVEMENT_ID_AZ3";
	public const string ACV_LEVELUP = "ACHIEVEMENT_ID_LEVELUP";
	public const string ACV_FIRSTUPGRADE = "ACHIEVEMENT_ID_FIRSTUPGRADE";
	public const string ACV_NEWMAPEXPLORE = "ACHIEVEMENT_ID_NEWMAPEXPLORE";
	public const string ACV_GOLDPURCHASE = "ACHIEVEMENT_ID_GOLDPURCHASE";

	//FLAGS
	public static bool InGameAds = true;
	public static bool IsInGamePlay = false;
	public static bool InAppPurchase = true;
	public static bool TutorialMode;

	public static float InAppRatio = 0.6f;

	//DEBUG and CHEAT Flags
	public static bool forceMuteBGM = false;
	public static bool cheatON = false;
	public static bool modON = false;
	public static bool skipPrologue = false;
	public static bool openAllPortal = false;
	public static bool openAllMap = false;
	public static bool showLogs = false;

	//Level UP animation
	public static bool noMenuAnimation = true;


	///--global data
	public static XmlDocument gameDataXML;

	//Game Distribution TYPE ID
	public static int GAME_TYPE = NORMAL;
	public const int NORMAL = 0;
	public const int KONGREGATE = 1;
	public const int NEWGROUND = 2;
	public const int OTHER = 3;

	//Saving Curren Status
	public static bool FULL_SCREEN = false;
	public static bool BGM_CONF = true;
	public static bool SFX_CONF = true;

	/**DEMO VERSION SETTING**/
	public static bool demoVersion = true;
	public static int demoLastStage = 6;
	public static bool useLeaderboard = true;
	

	//AspectRatio
	public const float GAME_WIDTH = 900f;
	public const float GAME_HEIGHT = 600f;
	public const float ASPECT_RATIO = 1.5f;
	public static float PROJECTION_WIDTH = 900f;
	public static float PROJECTION_HEIGHT = 600f;

	//UI Resources
	public static float gameScale = 1f;

	//Global Flag for Story Mode
	public static bool BGMSound = true;
	public static bool SESound = true;
	public static bool showEpilogue = true;
	public static BelviriaMapData curMapData;
	public static int curMapDifficulty;

	//Path
	public const string Path_Map = "Stages";
	public const string Path_Enemy = "Monsters";
	public const string Path_Skill = "Skill";
	public const string Path_Particle = "Particle";
	public const string Path_Music = "Music";
	public const string Path_Cutscene = "Cutscene";
	public const string Path_Sfx = "Sfx";
	public const string Path_Dialog = "Dialog";

	//Game Static Variable
	public const int MAX_LEVEL = 30;
	
	public const int START_EXP_LEVEL = 900;
	public const int MAX_EXP_LEVEL = 44000;
	
	public const int ATTACK = 30;
	public const int M_ATTACK = 0;
	public const int DEF = 0;
	public const int M_DEF = 0;
	public const int HP = 1800;
	public const int MANA = 350;

	public const int CRIT = 3;
	public const int REGEN_HP = 0;
	public const int REGEN_MANA = 0;

	public const int ADD_ATTACK = 120;
	public const int ADD_M_ATTACK = 0;
	public const int ADD_DEF = 0;
	public const int ADD_M_DEF = 0;
	public const int ADD_HP = 14000;
	public const int ADD_MANA = 800;
	public const int ADD_CRIT = 50;
	public const int ADD_REGEN_HP = 0;
	public const int ADD_REGEN_MANA = 0;

	public const int EN_ATTACK = 150;
	public const int EN_HP = 180;
	public const int EN_ADD_ATTACK = 1200;
	public const int EN_ADD_HP = 8000;


	/* NORMAL GAME PALRAM */
	//DROP RATE - RANDOM RATE (DIVIDE BY 100.0f)
	public const float GOLD_DROP_CHANCE = 83;
	public const float GEM_DROP_CHANCE = -1;


	//MIN-MAX GOLD
	public const int GOLD = 23;
	public const int ADD_GOLD = 90;

	//Additional Drop Chance
	public const float SILVER_DROP_CHANCE = 0.0f;
	public const float SGOLD_DROP_CHANCE = 0;

	public const float ADD_SILVER_CHANCE = 40f;
	public const float ADD_SGOLD_CHANCE = 10f;
	

	//WORLD MAP INFO
	public static int curMapLevel = -1;

	//Earned rewards
	public static int TOTAL_GAME_SKILL =8;
	public static float globalSilverPercentage = 0.0f;
	public static float globalSGoldPercentage = 0.0f;
	public  static bool isLastBoosBattle = false;

	//EQUIPMENTS -- 
	public static int TOTAL_EQUIPMENT = 4;

	//STAGE
	public const int MAX_STAGE = 16;
	public const int STAGE_EXP = 20;
	public const int ADD_STAGE_EXP = 130;


	//Screen Aspect Ratio
	public static float GetRatio()
	{
		float curAspectRatio = ((float)Screen.width / Screen.height);

		unitScaleRatio = ASPECT_RATIO / curAspectRatio;
		return unitScaleRatio;
	}

	public static string curLastLapTime = string.Empty;
	public static float unitScaleRatio;


	public static int gameMapScore = 0;
	public static int acvScore = 0;
	public static int rateCounter = 0;
	public static int rateDisplayRate = 3;

	public static int GetCurEXP(int level)
	{
		return (int)(START_EXP_LEVEL + (GetEvaluate(level) * MAX_EXP_LEVEL));
	}

	//Evaluate current max attack according to level
	public static int GetCurAttack(int level)
	{
		return (int)(ATTACK + (GetEvaluate(level) * ADD_ATTACK));
	}

	//Evaluate current critchance according to level
	public static int GetCurCrit(int level)
	{
		return (int)(CRIT + (GetEvaluate(level) * ADD_CRIT));
	}
	//Evaluate current max defense according to level
	public static int GetCurDef(int level)
	{
		return (int)(DEF + (GetEvaluate(level) * ADD_DEF));
	}
	//Evaluate current max hitpoints according to level
	public static int GetCurHP(int level)
	{
		return (int)(HP + (GetEvaluate(level) * ADD_HP));
	}
	//Evaluate current max mana according to level
	public static int GetCurMana(int level)
	{
		return (int)(MANA + (GetEvaluate(level) * ADD_MANA));
	}
	//Evaluate current obtained exp from enemy according to stage level
	public static int GetCurObtainedExp(int stageLevel)
	{
		return (int)(STAGE_EXP + (BelviriaGlobalData.core.expTable.Evaluate((float)stageLevel / MAX_STAGE) * ADD_STAGE_EXP));
	}
	//Evaluate current enemy's hitpoints according to stage level
	public static int GetCurEnemyHP(int stageLevel)
	{
		return (int)(EN_HP + (BelviriaGlobalData.core.expTable.Evaluate((float)stageLevel / MAX_STAGE) * EN_ADD_HP));
	}
	//Evaluate current enemy's attack according to stage level
	public static int GetCurEnemyAttack(int stageLevel)
	{
		return (int)(EN_ATTACK + (BelviriaGlobalData.core.expTable.Evaluate((float)stageLevel / MAX_STAGE) * EN_ADD_ATTACK));
	}
	//Evaluate current obtained Gold from enemy according to stage level
	public static int GetCurObtainedGold(int stageLevel)
	{
		return (int)(GOLD + (BelviriaGlobalData.core.expTable.Evaluate((float)stageLevel / MAX_STAGE) * ADD_GOLD));
	}
	//Evaluate current rate of getting Silver from enemy according to stage level
	public static float GetCurObtainedSilverPercent(int stageLevel)
	{
		return SILVER_DROP_CHANCE + (BelviriaGlobalData.core.expTable.Evaluate((float)stageLevel / MAX_STAGE) * ADD_SILVER_CHANCE);
	}
	//Evaluate current rate of getting SGold from enemy according to stage level
	public static float GetCurObtainedSGoldPercent(int stageLevel)
	{
		return SGOLD_DROP_CHANCE + (BelviriaGlobalData.core.expTable.Evaluate((float)stageLevel / MAX_STAGE) * ADD_SGOLD_CHANCE);
	}

	private static float GetEvaluate(int level)
	{
		return (BelviriaGlobalData.core.expTable.Evaluate((float)level / MAX_LEVEL));
	}
}
