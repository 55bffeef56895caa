// The scenes the game loads, each built as the editor's scene file holds it: the persistent
// objects once (root controller, shared resources, transitions, gestures, services, the "Game"
// pool and the game panel with every menu), then the scene's own objects.
using System.IO;
using UnityEngine;
using PathologicalGames;
using static Belviria.Host.Build;

namespace Belviria.Host {
	public static class Scenes {
		/// <summary>The persistent objects come first and start, as the player's first scene
		/// holds them; then the title scene loads.</summary>
		public static void Start() {
			// Each scene name is tied to the method that builds it before anything loads, so the
			// LoadNow call below can find "MainMenu" by name.
			PlayerLoop.RegisterScene("MainMenu", MainMenu);
			PlayerLoop.RegisterScene("BelviriaPrologue", Prologue);
			PlayerLoop.RegisterScene("BelviriaWorldMap", WorldMapScene.Build);
			PlayerLoop.RegisterScene("GamePlay", GamePlayScene.Build);
			// The persistent objects are built and given one frame before the title scene exists,
			// so they have run before the title's objects are built.
			PlayerLoop.Build(Persistent);
			PlayerLoop.Frame();
			PlayerLoop.LoadNow("MainMenu");
		}

		static TextAsset Data(string name) {
			// Reads the text of <base directory>/Data/<name>.xml; for example, "gameMapXML" reads
			// Data/gameMapXML.xml. The asset's name is set to the name passed in.
			return new TextAsset(File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "Data", name + ".xml"))) { name = name };
		}

		static void Persistent() {
			GameObject root = Go("BelviriaRoot");
			Audio(root);
			BelviriaRootController rc = root.AddComponent<BelviriaRootController>();
			rc.loadingSprite = Prefab("StaticLoading", go => go.AddComponent<UISprite>());
			rc.chatDialogXML = Data("chatDialogXML");
			rc.gameDataXML = Data("gameDataXML");
			rc.gameMapXML = Data("gameMapXML");
			rc.gameSpawnerXML = Data("gameSpawnerXML");
			rc.gameMonsterXML = Data("gameMonsterXML");
			rc.gameSkillXML = Data("gameSkillXML");
			rc.gameItemXML = Data("gameItemXML");
			rc.gameAchievementXML = Data("gameAchievementXML");
			BelviriaGlobalData global = root.AddComponent<BelviriaGlobalData>();
			// This is a chained assignment, so all seven tables share one Curve instance.
			global.expTable = global.hpTable = global.manaTable = global.attackTable = global.defenseTable = global.critTable = global.blockTable = Curve();
			Units.Fill(root.AddComponent<BelviriaResource>());
			root.AddComponent<MessengerHelper>();
			// Any name asked for under the music folder gets a clip built on demand with 120f.
			// Sound effects use Clip's default.
			Resources.RegisterFolder(BelviriaGameData.Path_Music, name => Clip(name, 120f));
			Resources.RegisterFolder(BelviriaGameData.Path_Sfx, name => Clip(name));

			GameObject transition = Go("TransitionManager");
			TransitionManager tm = transition.AddComponent<TransitionManager>();
			tm.fader = Sprite("fader", transition);
			// The fader and the loading page both start hidden until a transition shows them.
			tm.fader.gameObject.SetActive(false);
			tm.loadingPage = Label("loadingPage", transition, "Loading...").gameObject;
			tm.loadingPage.SetActive(false);

			Go("FingerGestures").AddComponent<BelviriaFingerGesture>();

			GameObject services = Go("Services");
			services.AddComponent<BelviriaServiceAds>();
			services.AddComponent<BelviriaServiceVideoAds>();
			services.AddComponent<BelviriaServiceAnalytic>();
			// Only the services object is marked here. The pool below keeps itself through its own
			// dontDestroyOnLoad flag.
			Object.DontDestroyOnLoad(services);

			SpawnPool pool = Go("BelviriaPool").AddComponent<SpawnPool>();
			// Bullets and cast bars look up this pool name through PoolManager.Pools["Game"].
			pool.poolName = "Game";
			pool.dontDestroyOnLoad = true;

			// The credits button in MainMenu reads BelviriaCreditsController.core.gameObject. That
			// reference must be set by the time that scene is built, or the call throws.
			GamePanel.Build();
		}

		static void MainMenu() {
			Camera("MainCamera", null, true);
			BelviriaMainMenu menu = Go("MainMenu").AddComponent<BelviriaMainMenu>();
			Button("MMBG", menu.gameObject);
			menu.touchieBtn = Label("touchie", menu.gameObject);
			menu.buttonFrame = Sprite("buttonFrame", menu.gameObject);
			// The button frame starts empty.
			menu.buttonFrame.fillAmount = 0f;
			menu.MMButton = Go("MMButton", menu.gameObject, false);
			menu.newGameButton = Button("NewGame", menu.MMButton).AddComponent<UILabel>();
			menu.continueButton = Button("Continue", menu.MMButton).AddComponent<UILabel>();
			menu.howToButton = Button("HowTo", menu.MMButton).AddComponent<UILabel>();
			menu.optionsButton = Button("Options", menu.MMButton).AddComponent<UILabel>();
			menu.creditsButton = Button("Credits", menu.MMButton, BelviriaCreditsController.core.gameObject, "Show").AddComponent<UILabel>();
			Button("Leaderboard", menu.MMButton).AddComponent<UILabel>().text = "Leaderboard";
			menu.shareBtn = Button("shareBtn", menu.gameObject);
			Button("facebookBtn", menu.gameObject);
		}

		static void Prologue() {
			Camera("MainCamera", null, true);
			BelviriaPrologueController pc = Go("PrologueController").AddComponent<BelviriaPrologueController>();
			pc.storyPanel = Go("storyPanel", pc.gameObject);
			pc.skipButton = Button("skipButton", pc.gameObject, pc.gameObject, "Skip", "Skip");
		}
	}
}
