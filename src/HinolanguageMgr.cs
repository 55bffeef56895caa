/*
 * Translates UI strings through a fixed table. Each row holds a key followed by English,
 * Indonesian and Japanese text, and the language constants double as column indices. GetText finds
 * a row by matching one column and returns the column chosen by BelviriaUserData.language. When
 * nothing matches, it returns the input unchanged.
 */
using UnityEngine;

public class HinolanguageMgr 
{
	public const int ENGLISH = 1;
	public const int INDONESIAN = 2;
	public const int JAPAN = 3;
	
	/// <summary>
	/// Column 0 is the lookup key, and columns 1 to 3 follow ENGLISH, INDONESIAN and JAPAN, so
	/// every row must keep that order.
	/// </summary>
	private static string[,] language = 
	{
		{ "newgame", 		"New Game", 				"Mulai Main", 						"新しいゲーム"},
		{ "continue", 		"Continue", 				"Lanjutkan", 						"続ける"},
		{ "howto", 			"How to Play", 				"Cara Bermain", 					"プレイ方法"},
		{ "credits", 		"Credits", 					"Credits", 							"クレジット"},
		{ "options", 		"Options", 					"Pengaturan", 						"オプション"},
		{ "touchie", 		"Touch The Screen", 		"Sentuh Layar Untuk Bermain", 		"どこかに触れ"},
		
		{ "selectMap", 		"Map Selection",			"Pilih Map", 						"マップ選択"},
		{ "menu", 			"Menu",						"Menu", 							"メニュー"},
		{ "profile", 		"Profile",					"Profil", 							"プロフィール"},
		{ "level", 			"Level",					"Level", 							"レベル"},
		{ "exp", 			"Experience",				"Experience", 						"経験"},
		{ "title", 			"Title",					"Title", 							"タイトル"},
		{ "attack", 		"Attack",					"Power", 							"攻撃"},
		{ "health", 		"Health",					"Darah", 							"健康"},
		{ "mana", 			"Mana",						"Mana", 							"マナ"},
		{ "critical", 		"Critical",					"Critical", 						"批判的"},
		{ "defense", 		"Defense",					"Pertahanan", 						"防衛"},
		{ "eq", 			"Equipment",				"Perlengkapan", 					"機器"},
		{ "chapter", 		"Chapter",					"Chapter", 							"章"},
		{ "weapon", 		"Weapon",					"Senjata", 							"武器"},
		{ "armor", 			"Armor",					"Baju", 							"鎧"},
		{ "acc", 			"Accessory",				"Aksesoris", 						"アクセサリー"},
		{ "upgrade", 		"Upgrade",					"Tingkatkan", 						"アップグレード"},
		{ "ok", 			"OK",						"OK", 								"オーケー"},
		{ "cancel", 		"Cancel",					"Batal", 							"キャンセル"},
		{ "back", 			"Back",						"Kembali", 							"バック"},
		{ "skill", 			"Skill",					"Jurus", 							"スキル"},
		{ "shop", 			"Shop",						"Toko", 							"ショップ"},
		{ "acv", 			"Achievement",				"Achievement", 						"成果"},
		{ "buy", 			"Buy",						"Beli", 							"買う"},
		{ "setShortcut", 	"Set Shortcut",				"Set Shortcut", 						"ショートカット"},
		{ "bgm", 			"Background Music",			"Suara Latar Belakang", 			"音楽"},
		{ "damage", 		"Show Damage",				"Tampilkan Damage", 				"損傷があって"},
		{ "fog", 			"In Game Fogs",				"Kabut", 							"ゲーム霧中"},
		{ "minimap", 		"Mini Map",					"Mini Map", 						"ミニ地図"},
		{ "swordparticle", 	"Sword Particle",			"Detail Senjata", 					"剣粒子"},
		{ "sfx", 			"Sound Effect",				"Suara efek", 						"効果音"},
		{ "visual", 		"Visual Effect",			"Efek Visual", 						"視覚効果"},
		{ "on", 			"ON",						"Hidup", 							"上の"},
		{ "off", 			"OFF",						"Mati", 							"オフ"},
		{ "exitGame", 		"Exit Game",				"Keluar", 							"ゲーム終了"},
		{ "exit", 			"Exit",						"Keluar", 							"出口"},
		{ "forceBender", 	"Force Bender", 			"Force Bender", 					"フォース·ベンダー"},
		{ "gameMenu", 		"Game Menu", 				"Menu Permainan", 					"ゲームメニュー"},
		{ "gold",			"Gold",						"Uang",								"ゴールド"},
		{ "apprenticeGuardian", "Apprentice Guardian", "Apprentice Guardian", "見習いガーディアン"},
	};
	
	/// <summary>
	/// fromLanguage picks the column to search and defaults to 0, the keys. GetText("Batal",
	/// INDONESIAN) finds the cancel row and returns "Cancel" when the language is ENGLISH.
	/// </summary>
	public static string GetText(string id, int fromLanguage = 0)
	{
		int c = language.GetLength(0);
		for(int i = 0; i < c; i++)
		{
			// Rows are scanned in order and the first match wins. "Keluar" appears for both
			// exitGame and exit, so searching the Indonesian column for it returns the exitGame
			// text.
			if(language[i, fromLanguage] == id)
			{
				return language[i, BelviriaUserData.language];
			}
		}
		// Unknown ids come back unchanged, so text with no entry is shown as given.
		return id;
	}
	
}
