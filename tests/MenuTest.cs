/*
 * Drives the game through scripted taps, drags, key presses and waits, then checks what the screen
 * shows, the log, the user's data and what PlayerPrefs holds. Every test first calls
 * Isolated.Outside, which reruns that test in a new load context and returns true in the outer
 * run, so each test starts from a freshly started game with fresh static state. Thirteen of the
 * fifteen tests start from the WorldMap script. ClearMap wins a map by calling StageSuccess
 * directly, then closes the result and the profile that it opens.
 */
using System;
using Belviria.Host;
using UnityEngine;
using Xunit;

namespace Belviria.Tests {
	// Jobs 5 and 13 to 23 reached from the world map and the title.
	public class MenuTest {
		/// <summary>
		/// Steps from the title to the world map, separated by '|'. The waits let each screen
		/// finish before the next tap, and the first test shows that this path leaves exactly one
		/// BelviriaMap.
		/// </summary>
		const string WorldMap = "wait 2|tap MMBG|wait 1|tap NewGame|wait 3|tap skipButton|wait 7";

		/// <summary>
		/// Each step is an action word followed by its arguments, such as "tap NewGame", "wait 7"
		/// or "drag WorldRoot -300 -100". The returned Game takes further steps through Do.
		/// </summary>
		static Game Play(string script) {
			return Tests.Play.Start().Do(script.Split('|'));
		}

		/// <summary>
		/// Reads BelviriaUserData.core on every access rather than caching it, so the tests always
		/// check the current user object.
		/// </summary>
		static BelviriaUserData User { get { return BelviriaUserData.core; } }

		/// <summary>From the world map, map N started and won: its result's OK, then the profile it opens closed.</summary>
		static Game ClearMap(Game game, int level) {
			game.Do("tap map" + level, "wait 4", "tap howToBack", "wait 1");
			// The stage is won by calling StageSuccess rather than by playing it, so only the
			// screens around the win are scripted: howToBack is tapped after the map loads, and
			// resultOK and menuBack after the win.
			BelviriaGamePlay.instance.StageSuccess();
			return game.Do("wait 4", "tap resultOK", "wait 4", "tap menuBack", "wait 1");
		}

		[Fact]
		public void WorldMapSelectsCyclesDragsAndOpensTheNextMapOnceOneIsCleared() {
			if(Isolated.Outside(this)) return;
			Game game = Play(WorldMap);
			Assert.Single(UnityEngine.Object.FindObjectsOfType<BelviriaMap>());
			int[] cycle = new int[3];
			// Each tap is scored 1 when the Hard label shows, 2 when a Nightmare label shows and 0
			// otherwise. The expected {1, 2, 0} therefore means Hard, then Nightmare, then back to
			// the starting setting.
			for(int i = 0; i < 3; i++) cycle[i] = game.Do("tap difficultyButton", "wait 0.5").Show().Contains("difficultyHard: Hard") ? 1 : game.Show().Contains("difficultyNightmare") ? 2 : 0;
			Assert.Equal(new[] { 1, 2, 0 }, cycle);
			Transform container = BelviriaWorldMap.core.WMContainer.transform;
			Vector3 before = container.position;
			// A drag of -300, -100 must move the container left and down, so both its x and its y
			// end below where they started.
			game.Do("drag WorldRoot -300 -100", "wait 0.5");
			Assert.True(container.position.x < before.x && container.position.y < before.y);
			ClearMap(game, 1);
			Assert.Contains("newInd: NEW", game.Show());
			// The first tap on map2 only selects it and shows its name. After the profile is
			// opened and closed, a second tap on map2 loads GamePlay with map2 as the current map.
			Assert.Contains("mapNameLabel: Green Land", game.Do("tap map2", "wait 1").Show());
			Assert.Contains("ProfileLabel: Profile", game.Do("tap profileButton", "wait 1").Show());
			game.Do("tap menuBack", "wait 1", "tap map2", "wait 3");
			Assert.Equal("GamePlay", Application.loadedLevelName);
			Assert.Equal("map2", BelviriaGameData.curMapData.id);
			// The string saved under this key must also read map2 once the map is started.
			Assert.Equal("map2", PlayerPrefs.GetString("fuawa23dfhi"));
		}

		[Fact]
		public void ProfileShowsElenasValues() {
			if(Isolated.Outside(this)) return;
			string profile = Play(WorldMap + "|tap profileButton|wait 1").Show();
			// Each line is matched as a substring, so "exp: 0/" and "health: " check only the
			// start of values whose rest is left open.
			foreach(string line in new[] { "level: 1", "title: Rookie Swordman", "exp: 0/", "attack: 40", "health: ", "mana: ", "defense: ", "critical: 4" })
				Assert.Contains(line, profile);
		}

		[Fact]
		public void EquipmentUpgradePaysSwapsAndSaves() {
			if(Isolated.Outside(this)) return;
			// Gold falls from the starting 1000, which the locked-skill and unpaid-purchase tests
			// keep, to 400, so this upgrade costs 600. Attack rises from the profile's 40 to 55
			// with ironSword in slot 0.
			Game game = Play(WorldMap + "|tap profileButton|wait 1|tap EquipmentIcon|wait 1|tap weaponSlot|tap eqUpgrade|wait 0.5|tap leftButton|wait 1");
			Assert.Equal(400, User.userGold);
			Assert.Equal("ironSword", User.elena.equipment[0].id);
			Assert.Equal(55, User.elena.attributes[BelviriaAttribute.ATK].GetModifiedValue());
			// The value saved under this key must now begin with the new weapon's id.
			Assert.StartsWith("ironSword,", PlayerPrefs.GetString("qs87172heuwh12b87gq7hge"));
			// A second upgrade with only 400 gold left is refused with a message and costs
			// nothing.
			game.Do("tap eqUpgrade", "wait 0.5", "tap leftButton", "wait 1");
			Assert.Contains("You don't have enough Gold", game.Show());
			Assert.Equal(400, User.userGold);
		}

		[Fact]
		public void EquipmentMasterPopsItsAchievement() {
			if(Isolated.Outside(this)) return;
			Game game = Play(WorldMap + "|tap profileButton|wait 1|tap EquipmentIcon|wait 1|tap weaponSlot");
			// Gold is set high enough to pay for three upgrades in a row; after them the Weapon
			// Master achievement pops and is reported to the services.
			User.userGold = 20000;
			for(int i = 0; i < 3; i++) game.Do("tap eqUpgrade", "wait 0.5", "tap leftButton", "wait 1");
			Assert.Contains("acvText: Weapon Master", game.Show());
			Assert.True(BelviriaAchievementData.GetAchievementData("weaponMaster").collected);
			Assert.Contains("[services] report achievement", game.Log());
			// After the pop-up's 4 s, the achievement list shows Weapon Master as Done.
			Assert.Contains("DoneIndicator: Done", game.Do("wait 4", "tap AchievementIcon", "wait 1").Show());
		}

		[Fact]
		public void LearningASkillPaysSavesAndGoesOnTheWheel() {
			if(Isolated.Outside(this)) return;
			// Learning fireBall to level 1 costs 250 gold: 1000 - 750.
			Game game = Play(WorldMap + "|tap profileButton|wait 1|tap SkillIcon|wait 1|tap SkillfireBall|tap skillUpgrade|wait 0.5|tap leftButton|wait 1");
			Assert.Equal(750, User.userGold);
			Assert.Equal(1, BelviriaSkill.GetSkillData("fireBall").Level);
			Assert.Contains("fireBall:1", PlayerPrefs.GetString("qs87172heuwhfqsyd8h1hj2e"));
			// Tapping SkillBlock#2 on the wheel puts fireBall at index 1 of gameSkill. The saved
			// value then starts with bowlingBash, which holds index 0, followed by fireBall.
			game.Do("tap leftButton", "wait 1", "tap SkillBlock#2", "wait 0.5", "tap skillWheelBack", "wait 1");
			Assert.Equal("fireBall", User.elena.gameSkill[1]);
			Assert.StartsWith("bowlingBash,fireBall", PlayerPrefs.GetString("qs87172heuwhgans812ye8h"));
		}

		[Fact]
		public void LockedSkillsCannotBeLearned() {
			if(Isolated.Outside(this)) return;
			// cleavySlash is locked, so the same steps as for fireBall leave gold at 1000 and its
			// level at 0.
			Play(WorldMap + "|tap profileButton|wait 1|tap SkillIcon|wait 1|tap SkillcleavySlash|tap skillUpgrade|wait 0.5|tap leftButton|wait 1");
			Assert.Equal(1000, User.userGold);
			Assert.Equal(0, BelviriaSkill.GetSkillData("cleavySlash").Level);
		}

		[Fact]
		public void ShopBuysOneItem() {
			if(Isolated.Outside(this)) return;
			// One mana potion costs 60 gold: 1000 - 940.
			Play(WorldMap + "|tap profileButton|wait 1|tap ShopIcon|wait 1|tap ItemmanaPotion|tap shopUpgrade|wait 0.5|tap leftButton|wait 1");
			Assert.Equal(940, User.userGold);
			Assert.Equal(1, BelviriaSkill.GetSkillData("manaPotion").count);
			Assert.Contains("manaPotion:1", PlayerPrefs.GetString("qs87172heuwhitiwrnawdr23"));
		}

		[Fact]
		public void OptionsSaveAndTakeEffect() {
			if(Isolated.Outside(this)) return;
			AudioSource music = null;
			Game game = Play(WorldMap + "|tap profileButton|wait 1|tap OptionIcon|wait 1");
			music = BelviriaRootController.instance.GetComponent<AudioSource>();
			// The music is playing before the options switch it off, so the later isPlaying false
			// shows the switch took effect at once.
			Assert.True(music.isPlaying);
			game.Do("tap bgmOFF", "tap damageOFF", "tap minimapOFF", "wait 0.5", "tap menuBack", "wait 1");
			Assert.False(music.isPlaying);
			Assert.True(User.muteBGM);
			Assert.False(User.showDamage);
			// Both switched-off options are saved as 0 under their keys.
			Assert.Equal(0, PlayerPrefs.GetInt("j8d2qh38rh"));
			Assert.Equal(0, PlayerPrefs.GetInt("871h28ehuqh"));
		}

		[Fact]
		public void GoldPurchaseIsAnsweredUnpaid() {
			if(Isolated.Outside(this)) return;
			// With the default billing the purchase is not completed, so gold stays at 1000 and
			// AlreadyBuyIAP stays false.
			Game game = Play(WorldMap + "|tap profileButton|wait 1|tap addGold|wait 1|tap IAPItem(Clone)#2|wait 0.5|tap leftButton|wait 1");
			Assert.Equal(1000, User.userGold);
			Assert.False(User.AlreadyBuyIAP());
			Assert.Contains("message: Store - Payment not completed", game.Show());
		}

		/// <summary>
		/// Billing that reports every purchase and every consume as successful, immediately, with
		/// the SKU that was asked for.
		/// </summary>
		class PaidStore : BelviriaServiceBilling {
			public override void Purchase(string sku, Action<BillingResult> onPurchase, Action<BillingResult> onConsume) {
				onPurchase(new BillingResult { isSuccess = true, purchase = new BillingPurchase { SKU = sku } });
			}
			public override void Consume(string sku, Action<BillingResult> onConsume) {
				onConsume(new BillingResult { isSuccess = true, purchase = new BillingPurchase { SKU = sku } });
			}
		}

		[Fact]
		public void PaidPurchaseAddsItsGoldAndRecordsIt() {
			if(Isolated.Outside(this)) return;
			BelviriaServiceBilling.core = new PaidStore();
			Play(WorldMap + "|tap profileButton|wait 1|tap addGold|wait 1|tap IAPItem(Clone)#2|wait 0.5|tap leftButton|wait 1");
			// The same item as in the unpaid test adds 30000 gold once paid: 1000 + 30000 = 31000.
			Assert.Equal(31000, User.userGold);
			Assert.True(User.AlreadyBuyIAP());
		}

		[Fact]
		public void FreeGoldVideoAddsABonusFromItsList() {
			if(Isolated.Outside(this)) return;
			// The video's bonus is whatever gold rose above 1000. It must be one of the listed
			// amounts, be saved under this key as the full gold value, and be shown in the
			// message.
			Game game = Play(WorldMap + "|tap profileButton|wait 1|tap freeGoldBtn|wait 3");
			int bonus = User.userGold - 1000;
			Assert.Contains(bonus, new[] { 150, 170, 190, 220, 250, 270, 300 });
			Assert.Equal(User.userGold, PlayerPrefs.GetInt("bwegr7qwer"));
			Assert.Contains("Free " + bonus + " Golds", game.Show());
		}

		[Fact]
		public void CreditsFromTheTitleAndHowToPagesTurnAndGoBack() {
			if(Isolated.Outside(this)) return;
			Game game = Play("wait 2|tap MMBG|wait 1|tap Credits|wait 1");
			Assert.Contains("creditsText: Credits", game.Show());
			game.Do("tap NewGame", "wait 1", "tap creditsBack", "wait 1");
			Assert.Equal("MainMenu", Application.loadedLevelName);
			Assert.False(BelviriaCreditsController.IsInMe);
			Assert.Contains("howToCount: 1/4", game.Do("tap HowTo", "wait 1").Show());
			Assert.Contains("howToCount: 2/4", game.Do("tap howToNext", "wait 1").Show());
			// Dragging the how-to page left by 100 turns to the next page, just as howToNext does,
			// taking it from 2/4 to 3/4.
			Assert.Contains("howToCount: 3/4", game.Do("drag howToBG -100 0", "wait 1").Show());
			Assert.Contains("howToCount: 2/4", game.Do("tap howToPrev", "wait 1").Show());
			game.Do("tap howToCredits", "wait 1");
			Assert.True(BelviriaCreditsController.IsInMe);
			// Escape closes the credits that were opened from the how-to pages and leaves the
			// title scene loaded.
			game.Do("key Escape", "wait 1");
			Assert.False(BelviriaCreditsController.IsInMe);
			Assert.Equal("MainMenu", Application.loadedLevelName);
		}

		[Fact]
		public void EscapeLeavesTheWorldMapThenAsksToExit() {
			if(Isolated.Outside(this)) return;
			Game game = Play(WorldMap);
			// The free-gold test shows that this key holds userGold. Deleting it here means the
			// 1000 read after leaving the map must have been saved by that leaving.
			PlayerPrefs.DeleteKey("bwegr7qwer");
			// The title loads after its 1 s delay, which the back key's debounce does not hold up.
			game.Do("key Escape", "wait 1.1");
			Assert.Equal("MainMenu", Application.loadedLevelName);
			Assert.Equal(1000, PlayerPrefs.GetInt("bwegr7qwer"));
			// A second Escape, on the title, asks before exiting: NO leaves Quit false, and YES
			// sets it.
			game.Do("wait 1", "key Escape", "wait 1");
			Assert.Contains("dialog: Confirmation - Are you sure you want to Exit? [YES] [NO]", game.Show());
			game.Do("tap NO", "wait 1");
			Assert.False(game.Quit);
			game.Do("key Escape", "wait 1", "tap YES");
			Assert.True(game.Quit);
		}
	
		[Fact]
		public void ServicesReachTheirStandIns() {
			if(Isolated.Outside(this)) return;
			// One walk through the title's leaderboard and share buttons, a new game and the
			// profile. Each service call must appear as a tagged line in the log.
			string log = Play("wait 2|tap MMBG|wait 1|tap Leaderboard|wait 1|tap shareBtn|wait 1|tap NewGame|wait 3|tap skipButton|wait 7|tap profileButton|wait 1").Log();
			foreach(string line in new[] { "[ads] banner shown", "[ads] banner hidden", "[services] show leaderboard", "[social] share image", "[services] submit score", "[analytics] event Game/Open_Menu" })
				Assert.Contains(line, log);
		}
	
		[Fact]
		public void DemoOpensNoMapAfterItsLastOne() {
			if(Isolated.Outside(this)) return;
			// Escape from the world map returns to the title, so Continue can load the save that
			// is set below.
			Game game = Play(WorldMap + "|key Escape|wait 3|tap MMBG|wait 1");
			// A save that has reached map 7, the demo's last.
			PlayerPrefs.SetInt("t78owouhqw", 7);
			game.Do("tap Continue", "wait 4", "tap map7", "wait 1");
			Assert.Equal(7, UnityEngine.Object.FindObjectsOfType<BelviriaMap>().Length);
			ClearMap(game, 7);
			// Clearing the demo's last map logs the demo's end but neither raises userLastMapLevel
			// past 7 nor adds an eighth map.
			Assert.Contains("Demo Version Finish", game.Log());
			Assert.Equal(7, User.userLastMapLevel);
			Assert.Equal(7, UnityEngine.Object.FindObjectsOfType<BelviriaMap>().Length);
		}
	}
}
