/*
 * Runs the title flow through the host's command lines: the title screen and its menu, the start
 * data of a new game, the prologue played or skipped, a save continued in a second run, and the
 * epilogue ending on the credits. Each test passes a '|' separated script to the local Play, which
 * starts the game on a save folder and runs the commands in order. The continue test runs FirstRun
 * and SecondRun through Isolated.Run on one save folder, which is shared through the environment
 * variable.
 */
using System;
using Belviria.Host;
using UnityEngine;
using Xunit;

namespace Belviria.Tests {
	// Jobs 1 to 4: the title, a new game, the prologue and a continued save.
	public class TitleTest {
		const string NewGame = "wait 2|tap MMBG|wait 1|tap NewGame|wait 3";

		/// <summary>
		/// This Play shadows the Play class, which is why the class is reached as Tests.Play.
		/// </summary>
		static Game Play(string script, string save = null) {
			return Tests.Play.Start(save).Do(script.Split('|'));
		}

		[Fact]
		public void TitleShowsItsButtonsAfterATouch() {
			if(Isolated.Outside(this)) return;
			Game game = Play("wait 2");
			Assert.Contains("touchie: Touch The Screen", game.Show());
			Assert.Equal(16, BelviriaMapData.allMaps.Count);
			string menu = game.Do("tap MMBG", "wait 2").Show();
			Assert.Contains("NewGame: New Game", menu);
			Assert.Contains("HowTo: How to Play", menu);
			// With a fresh save folder there is nothing to continue, so the Continue button is
			// shown dimmed.
			Assert.Contains("Continue: Continue (dimmed)", menu);
			Assert.DoesNotContain("Exception", game.Log());
		}

		[Fact]
		public void NewGameStartsFromTheStartingDataAndPlaysThePrologue() {
			if(Isolated.Outside(this)) return;
			Play(NewGame);
			Assert.Equal("BelviriaPrologue", Application.loadedLevelName);
			BelviriaUserData user = BelviriaUserData.core;
			Assert.Equal(1000, user.userGold);
			// The starting equipment is expected in this order, with bowlingBash at level 1 and
			// five health potions.
			Assert.Equal(new[] { "appswrd", "plainClothes", "bronzeRing", "talisman1" }, user.elena.equipment.ConvertAll(e => e.id).ToArray());
			Assert.Equal(1, BelviriaSkill.GetSkillData("bowlingBash").Level);
			Assert.Equal(5, BelviriaSkill.GetSkillData("healthPotion").count);
			// A new game is expected to write this PlayerPrefs key right away.
			Assert.True(PlayerPrefs.HasKey("qs87172heuwh"));
		}

		[Fact]
		public void PrologueTypesItsLinesThenLeavesForTheWorldMap() {
			if(Isolated.Outside(this)) return;
			Game game = Play(NewGame);
			Assert.Contains("cutsceneText: Long ago", game.Show());
			string chat = null;
			// Taps through at most 12 times while the prologue scene is loaded and keeps the first
			// screen on which the Elder speaks.
			for(int i = 0; i < 12 && Application.loadedLevelName == "BelviriaPrologue"; i++) {
				game.Do("tap chatBG", "wait 2");
				if(chat == null && game.Show().Contains("chatName: Elder")) chat = game.Show();
			}
			Assert.Contains("chatText: Elena, the monsters", chat);
			game.Do("wait 8");
			Assert.Equal("BelviriaWorldMap", Application.loadedLevelName);
		}

		[Fact]
		public void SkipEndsThePrologue() {
			if(Isolated.Outside(this)) return;
			Play(NewGame + "|tap skipButton|wait 7");
			Assert.Equal("BelviriaWorldMap", Application.loadedLevelName);
		}

		[Fact]
		public void ContinueInTheNextProgramLoadsTheSave() {
			// Both runs read the folder back from this variable, so SecondRun sees what FirstRun
			// saved.
			Environment.SetEnvironmentVariable("BELVIRIA_DATA_PATH", Tests.Play.NewSaveFolder());
			Isolated.Run(typeof(TitleTest), nameof(FirstRun));
			Isolated.Run(typeof(TitleTest), nameof(SecondRun));
		}

		static void FirstRun() {
			Play(NewGame, Environment.GetEnvironmentVariable("BELVIRIA_DATA_PATH"));
			BelviriaUserData user = BelviriaUserData.core;
			user.userGold = 1234;
			user.elena.Level = 15;
			user.elena.Exp = 500;
			BelviriaSkill.GetSkillData("healthPotion").count = 7;
			// SaveData writes the changed gold, level, experience and potion count, and the second
			// run expects to read them back.
			user.SaveData();
		}

		static void SecondRun() {
			Game game = Play("wait 2|tap MMBG|wait 1|tap Continue|wait 3|tap profileButton|wait 2", Environment.GetEnvironmentVariable("BELVIRIA_DATA_PATH"));
			Assert.Equal("BelviriaWorldMap", Application.loadedLevelName);
			string profile = game.Show();
			// 1234 gold is expected to show as "1.234", with a dot between the thousands.
			foreach(string line in new[] { "level: 15", "exp: 500/", "attack: 100", "critical: 29", "Gold : 1.234" })
				Assert.Contains(line, profile);
			Assert.Equal(7, BelviriaSkill.GetSkillData("healthPotion").count);
			Assert.Equal("bowlingBash", BelviriaUserData.core.elena.gameSkill[0]);
		}
	
		[Fact]
		public void EpilogueEndsOnTheCreditsWhoseBackLeavesForTheWorldMap() {
			if(Isolated.Outside(this)) return;
			Game game = Play(NewGame + "|tap skipButton|wait 7");
			// The flag makes the prologue scene, loaded next, play the epilogue.
			BelviriaGameData.showEpilogue = true;
			BelviriaRootController.instance.ShowTransitionSceneLoading("BelviriaPrologue");
			game.Do("wait 4");
			Assert.Contains("Az", game.Show());
			// Taps through at most 12 times, stopping once the credits controller reports it is
			// showing.
			for(int i = 0; i < 12 && !BelviriaCreditsController.IsInMe; i++) game.Do("tap chatBG", "wait 2");
			game.Do("wait 6");
			Assert.True(BelviriaCreditsController.IsInMe);
			Assert.Contains("Credits", game.Show());
			game.Do("tap creditsBack", "wait 3");
			Assert.Equal("BelviriaWorldMap", Application.loadedLevelName);
		}
	}
}
