/*
 * Drives map 1 of a new game through the host's command lines and checks fighting, stage progress,
 * the boss, the result screen, the skill wheel, status effects, death and the pause menu. Enter
 * brings each test from the title through the prologue skip to the world map, applies a setup
 * step, and then opens map 1. Until repeats steps of play until a condition holds, and Walk turns
 * a target point into a joystick drag. Most of the checks read the shared singletons
 * (BelviriaGamePlay.instance, BelviriaUserData.core and the "Game" pool) between commands.
 */
using System;
using System.Linq;
using Belviria.Host;
using PathologicalGames;
using UnityEngine;
using Xunit;

namespace Belviria.Tests {
	// Jobs 6 to 12 on map 1: fighting, stage progress and the boss, the result, skills and items,
	// status effects, death and pause.
	public class StageTest {
		/// <summary>
		/// Kept as one string and split on '|' into separate commands.
		/// </summary>
		const string WorldMap = "wait 2|tap MMBG|wait 1|tap NewGame|wait 3|tap skipButton|wait 7";

		static BelviriaGamePlay Gp { get { return BelviriaGamePlay.instance; } }
		static BelviriaElena Elena { get { return BelviriaUserData.core.elena; } }

		/// <summary>A new game to the world map, the save set up, map 1 started and its How to Play closed.</summary>
		static Game Enter(Action setup = null) {
			Game game = Play.Start();
			// Seeding Unity's random generator after the start and before the stage makes the
			// spawns and drops repeat from one run to the next.
			UnityEngine.Random.InitState(7);
			game.Do(WorldMap.Split('|'));
			// The setup runs on the world map, before map 1 is tapped, so its changes to skills,
			// level or experience are already in place when the stage loads.
			if(setup != null) setup();
			return game.Do("tap map1", "wait 4", "tap howToBack", "wait 1");
		}

		/// <summary>The instances the "Game" pool has out.</summary>
		static Transform[] Spawned() {
			// Gathers the spawned instances of every prefab pool under "Game". The tests capture
			// this list before leaving the stage and later check that none is still active.
			return PoolManager.Pools["Game"].prefabPools.Values.SelectMany(p => p.spawned).ToArray();
		}

		/// <summary>The joystick held toward the point while Elena runs there (at most the given distance).</summary>
		static string Walk(Vector3 point, float most = 60f) {
			Vector3 to = point - Elena.transform.position;
			// The drag vector is ten times the offset, and the last argument is the distance
			// capped at most, divided by 15. A target 30 units away gives 2 with the default cap
			// of 60, but 1/15 with a cap of 1.
			return FormattableString.Invariant($"drag controllerSC {to.x * 10} {to.y * 10} {Mathf.Min(to.magnitude, most) / 15}");
		}

		/// <summary>Until done: taps through stories, else runs the command or, by default, steps toward
		/// the nearest living enemy (or, with none left, a drop) and attacks.</summary>
		static void Until(Game game, Func<bool> done, string command = null) {
			// The loop is capped at 150 rounds, each ending with a 0.3-second wait, so it gives up
			// instead of hanging if done never becomes true.
			for(int i = 0; i < 150 && !done(); i++) {
				// Picks the living enemy closest by squared distance. If no enemy is left, it
				// takes any item drop, and if there is none of either, the round only waits.
				Component near = UnityEngine.Object.FindObjectsOfType<BelviriaEnemy>().Where(e => !e.isDied)
					.OrderBy(e => (e.transform.position - Elena.transform.position).sqrMagnitude).FirstOrDefault();
				if(near == null) near = UnityEngine.Object.FindObjectOfType<BelviriaItemDrop>();
				// An open story dialog always takes the round, so a story that interrupts the
				// fight is tapped through first.
				if(BelviriaChatStory.core.IsActive()) game.Do("tap chatBG");
				else if(command != null) game.Do(command);
				else game.Do(near == null ? "wait 0" : Walk(near.transform.position, 1f), "tap controllerAttack");
				game.Do("wait 0.3");
			}
		}

		[Fact]
		public void IdleElenaIsHitAndHerAttacksKillForExpLevelAndGold() {
			if(Isolated.Outside(this)) return;
			// With Exp one below the level-1 threshold, the first kill is expected to lift Elena
			// to level 2, leaving Exp at 21 per kill minus one, so one kill leaves 20.
			Game game = Enter(() => Elena.Exp = BelviriaGameData.GetCurEXP(1) - 1);
			// Spawn chances are running totals.
			Assert.Equal(new[] { 70, 100 }, BelviriaMapData.GetMapData("map1").mapStage[1].stageEnemy.Select(e => e.chance).ToArray());
			// Standing idle for five seconds lets enemies reach her, which is why her HP and the
			// HP bar fill are expected to drop.
			game.Do("wait 5");
			Assert.True(Elena.curHP < Elena.attributes[1].GetModifiedValue());
			Assert.True(Gp.hpImg.fillAmount < 1f);
			Until(game, () => Gp.killCount > 0);
			Assert.Equal(2, Elena.Level);
			Assert.Equal(21 * Gp.killCount - 1, Elena.Exp);
			Assert.Equal(Gp.killCount, BelviriaUserData.core.killCount);
			string hud = game.Show();
			Assert.Contains("level: 2", hud);
			Assert.Matches(@"combo: x\d+", hud);
			game.Do("wait 3");
			// Three seconds after the kill, she runs onto a drop, which is expected to add gold.
			game.Do(Walk(UnityEngine.Object.FindObjectOfType<BelviriaItemDrop>().transform.position));
			Assert.True(Gp.goldObtained > 0);
			float x = Elena.transform.position.x;
			game.Do("drag controllerSC 120 0 1");
			Assert.True(Elena.transform.position.x > x + 10);
			// The keyboard's keys mean nothing to the touch controller.
			game.Do("key W 0.5");
			Assert.DoesNotContain("Exception", game.Log());
		}

		[Fact]
		public void PortalsLeadToTheBossWhoseDeathClearsThePaidResult() {
			if(Isolated.Outside(this)) return;
			// Level 20 keeps her alive through three stages, and showLogs turns on the "Game Mgr"
			// log lines that the stage checks read.
			Game game = Enter(() => { Elena.Level = 20; BelviriaGameData.showLogs = true; });
			Until(game, () => Gp.portalIndicator.gameObject.activeSelf);
			Assert.True(Gp.killCount >= 3);
			Assert.Contains("portalLabel: Portal Opened", game.Do("wait 0.5").Show());
			// Holding the joystick right for a long drag carries her into the open portal.
			game.Do("drag controllerSC 120 0 4", "wait 3");
			Assert.Contains("Game Mgr : map1 stage 2/3", game.Log());
			Until(game, () => Gp.portalIndicator.gameObject.activeSelf);
			game.Do("drag controllerSC 120 0 4", "wait 8");
			Assert.Contains("Game Mgr : map1 stage 3/3", game.Log());
			BelviriaEnemy boss = Gp.bossEnemy;
			Assert.Equal("kelinciBoss", boss.unitID);
			Assert.Equal(1f, Gp.bossHPFront.transform.localScale.x);
			// Cutting the boss to 100 HP shortens the fight and lets the bar be checked: its fill
			// should equal 100 divided by maxHP to three decimals.
			boss.curHP = 100;
			game.Do("wait 0.1");
			Assert.Equal(100f / boss.maxHP, Gp.bossHPFront.fillAmount, 3);
			Until(game, () => boss.isDied);
			Until(game, () => game.Show().Contains("resultLabel: Stage Clear"));
			game.Do("wait 3");
			// The bonus is the gold times 0.143, truncated, so 100 gold gives 14.
			int gold = Gp.goldObtained, bonus = (int)(gold * 0.143f);
			string result = game.Show(), time = BelviriaGameData.curLastLapTime;
			foreach(string row in new[] { "resultLabel: Stage Clear", "killResult: " + Gp.killCount, "goldResult: " + gold, "bonusGoldResult: " + bonus, "timeResult: " + time })
				Assert.Contains(row, result);
			// A new game starts with 1000 gold, so the stored total is 1000 plus the gold and the
			// bonus.
			Assert.Equal(1000 + gold + bonus, BelviriaUserData.core.userGold);
			Assert.Equal(1000 + gold + bonus, PlayerPrefs.GetInt("bwegr7qwer"));
			Transform[] spawned = Spawned();
			Assert.NotEmpty(spawned);
			game.Do("tap resultOK", "wait 4", "tap menuBack", "wait 1");
			Assert.DoesNotContain(spawned, t => t != null && t.gameObject.activeInHierarchy);
			Assert.Equal("BelviriaWorldMap", Application.loadedLevelName);
			// The record saved for the stage begins with "1-" and the lap time, followed by an
			// underscore.
			Assert.StartsWith("1-" + time + "_", PlayerPrefs.GetString("ma18eyuhqeo0"));
			Assert.Equal(2, BelviriaUserData.core.userLastMapLevel);
			Assert.Contains("[ads] interstitial shown", game.Log());
		}

		[Fact]
		public void DeathWithoutAFeatherFailsTheStageForHalfTheGold() {
			if(Isolated.Outside(this)) return;
			Game game = Enter();
			// A gold coin falls at her feet, as from a killed enemy.
			BelviriaGamePlay.DropItem(Elena.transform.position, BelviriaItemDrop.GOLD);
			game.Do("wait 1");
			int gold = Gp.goldObtained;
			Assert.True(gold > 1);
			Elena.curHP = 1;
			// Waiting instead of attacking lets enemies finish her from 1 HP.
			Until(game, () => Elena.isDied, "wait 0.2");
			game.Do("wait 4");
			string result = game.Show();
			Assert.Contains("resultLabel: Stage Failed", result);
			// Half the gold uses integer division, so 7 gold would pay 3.
			Assert.Contains("goldResult: " + gold / 2, result);
			Assert.DoesNotContain("Phoenix Feather", result);
			Assert.Equal(1000 + gold / 2, BelviriaUserData.core.userGold);
			Assert.Equal(1000 + gold / 2, PlayerPrefs.GetInt("bwegr7qwer"));
		}

		[Fact]
		public void PhoenixFeatherOnTheWheelRevivesElena() {
			if(Isolated.Outside(this)) return;
			BelviriaSkillData feather = null;
			Game game = Enter(() => {
				feather = BelviriaSkill.GetSkillData("phoenixFeather");
				feather.count = 1;
				// Index 2 of gameSkill is the third wheel block, tapped as "SkillBlock#3" in the
				// other tests.
				Elena.gameSkill[2] = "phoenixFeather";
			});
			Elena.curHP = 1;
			Until(game, () => Elena.isDied, "wait 0.2");
			game.Do("wait 2");
			Assert.Contains("dialogText: You have Phoenix Feather in your shortcut", game.Show());
			// The dialog's left button uses the feather. She is expected back at full HP, with the
			// count and the wheel label at zero.
			game.Do("tap leftButton", "wait 0.5");
			Assert.False(Elena.isDied);
			Assert.Equal(Elena.attributes[1].GetModifiedValue(), Elena.curHP);
			Assert.Equal(0, feather.count);
			Assert.Contains("skillLabel: x0", game.Show());
		}

		[Fact]
		public void SkillWheelCastsMagicUsesItemsAndSwordSkills() {
			if(Isolated.Outside(this)) return;
			Game game = Enter(() => {
				BelviriaSkill.GetSkillData("fireBall").Level = 1;
				Elena.gameSkill[2] = "fireBall";
			});
			int mana = Elena.curMana;
			game.Do("tap SkillBlock#3");
			Assert.Equal("skill", Elena.GetState());
			// Fire Ball at level 1 is expected to cost 30 mana and to put her in the "skill"
			// state. A second tap 2.5 seconds later finds her out of it.
			Assert.Equal(mana - 30, Elena.curMana);
			game.Do("wait 2.5", "tap SkillBlock#3");
			Assert.NotEqual("skill", Elena.GetState());
			Assert.True(Elena.curMana >= mana - 30);
			Assert.Contains(UnityEngine.Object.FindObjectsOfType<BelviriaEnemy>(), e => e.curHP < e.maxHP);
			Elena.curHP = 100;
			// From 100 HP the potion is expected to bring her to 500 and to take one of the five
			// starting potions.
			game.Do("tap SkillBlock#2");
			Assert.Equal(500, Elena.curHP);
			Assert.Equal(4, BelviriaSkill.GetSkillData("healthPotion").count);
			Assert.Contains("skillLabel: x4", game.Show());
			mana = Elena.curMana;
			// The unnumbered block is the first one, which holds bowlingBash in a new game. It is
			// expected to set the attack combo to 5 and cost 20 mana.
			game.Do("tap SkillBlock");
			Assert.Equal(5, Elena.attackCombo);
			Assert.Equal(mana - 20, Elena.curMana);
			float turn = Gp.gameController.controllerUI.transform.eulerAngles.z;
			// Dragging the fourth block left should turn the wheel by 180 degrees, within one
			// degree.
			game.Do("drag SkillBlock#4 -100 0", "wait 0.5");
			Assert.Equal(180f, Mathf.Abs(Mathf.DeltaAngle(turn, Gp.gameController.controllerUI.transform.eulerAngles.z)), 1);
			// Short of mana after a cast, Fire Ball greys out until regenerated mana pays for it.
			BelviriaSkillBlock fireBall = Gp.gameController.skillBlocks[2];
			game.Do("wait 4");
			// From 58 mana, one 30-mana cast leaves 28, below Fire Ball's cost. The block should
			// stay grey until eight seconds of regeneration bring her back to 30 or more.
			Elena.curMana = 58;
			game.Do("tap SkillBlock#3", "wait 1");
			Assert.True(fireBall.IsDisabled);
			game.Do("wait 8");
			Assert.True(Elena.curMana >= 30);
			Assert.False(fireBall.IsDisabled);
			game.Do("tap SkillBlock#3");
			Assert.Equal("skill", Elena.GetState());
		}

		[Fact]
		public void FrostVortexFreezesAnEnemyAFreezeBulletFreezesElenaAndAPumpkinHandStunsHer() {
			if(Isolated.Outside(this)) return;
			Game game = Enter(() => {
				BelviriaSkill.GetSkillData("frostVortex").Level = 1;
				Elena.gameSkill[2] = "frostVortex";
			});
			BelviriaEnemy enemy = UnityEngine.Object.FindObjectOfType<BelviriaEnemy>();
			// Runs her to one unit right of where she stands, at the enemy's height, so the vortex
			// cast next reaches the enemy.
			game.Do(Walk(new Vector3(Elena.transform.position.x + 1, enemy.transform.position.y)));
			game.Do("tap SkillBlock#3", "wait 2");
			Assert.Contains(UnityEngine.Object.FindObjectsOfType<BelviriaEnemy>(), e => e.abnormalStatus != null && e.abnormalStatus.aType == BelviriaAbnormal.FREEZE);
			BelviriaBullet prefab = ((BelviriaKingGoblin)BelviriaGameResource.instance.GetEnemy("kingGoblin")).bullet;
			BelviriaBullet bullet = PoolManager.Pools["Game"].Spawn(prefab.transform).GetComponent<BelviriaBullet>();
			// The bullet is placed on her collider target so it hits her within the next 0.1
			// seconds.
			bullet.transform.position = Elena.colTarget.position;
			bullet.InitBullet(40, 2, 100, enemy, Elena);
			game.Do("wait 0.1");
			Assert.Equal(BelviriaAbnormal.FREEZE, Elena.abnormalStatus.aType);
			Assert.Contains("status: FROZEN", game.Show());
			float x = Elena.transform.position.x;
			// While she is frozen, moving and attacking are expected to leave her position
			// unchanged and the freeze in place.
			game.Do("wait 1.5", "drag controllerSC 120 0 0.5", "tap controllerAttack");
			Assert.Equal(x, Elena.transform.position.x);
			Assert.Equal(BelviriaAbnormal.FREEZE, Elena.abnormalStatus.aType);
			// Thawed, she is stunned by a pumpkin's hand, which flies at its own speed.
			game.Do("wait 5");
			BelviriaPumpkinBullet hand = PoolManager.Pools["Game"].Spawn(((BelviriaPumpkin)BelviriaGameResource.instance.GetEnemy("pumpkin")).missile.transform).GetComponent<BelviriaPumpkinBullet>();
			hand.transform.position = Elena.colTarget.position + new Vector3(12, 0, 0);
			hand.InitBullet(-10, 5, 10, enemy, Elena);
			game.Do("wait 0.6");
			// The hand starts 12 units to her right and is expected to be 7 to her right after 0.6
			// seconds, checked to one decimal.
			Assert.Equal(Elena.colTarget.position.x + 7, hand.transform.position.x, 1);
			game.Do("wait 1");
			Assert.Equal(BelviriaAbnormal.STUNNED, Elena.abnormalStatus.aType);
			Transform stun = Spawned().First(t => t.name.StartsWith("E_Stun"));
			// The stun effect is expected to sit 3 units above her collider target.
			Assert.Equal(Elena.colTarget.position.y + 3, stun.position.y, 2);
		}

		[Fact]
		public void PauseMenuStopsTheStageAndExitLeavesForTheWorldMap() {
			if(Isolated.Outside(this)) return;
			Game game = Enter();
			game.Do("tap inGameMenuBtn", "wait 0.5");
			// Pausing stops the stage's seconds counter, which is unchanged after two seconds and
			// moves again once the menu is closed.
			Assert.True(BelviriaGamePlay.gamePaused);
			Assert.Contains("menuBackLabel: Close", game.Show());
			int second = Gp.second;
			game.Do("wait 2");
			Assert.Equal(second, Gp.second);
			game.Do("tap menuBack", "wait 2");
			Assert.False(BelviriaGamePlay.gamePaused);
			Assert.NotEqual(second, Gp.second);
			// The Escape key opens the same pause as the menu button.
			game.Do("key Escape", "wait 0.5");
			Assert.True(BelviriaGamePlay.gamePaused);
			game.Do("tap ExitIcon", "wait 0.5");
			Assert.Contains("dialogTitle: Exit Game", game.Show());
			Transform[] spawned = Spawned();
			Assert.NotEmpty(spawned);
			game.Do("tap leftButton", "wait 4");
			Assert.Equal("BelviriaWorldMap", Application.loadedLevelName);
			Assert.DoesNotContain(spawned, t => t != null && t.gameObject.activeInHierarchy);
			// Leaving through the exit dialog pays nothing, so the gold stays at the 1000 a new
			// game starts with.
			Assert.Equal(1000, BelviriaUserData.core.userGold);
		}
	}
}
