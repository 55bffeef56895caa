// The "GamePlay" scene: the game play object with its managers, the cameras, the stage container
// with the portal, the HUD (bars, level, status, combo, boss bar, mini map, portal indicator, menu
// button, joystick, attack button and skill wheel), the screen effects and the game resources
// (Elena and the enemy prefabs). The scene's own prefabs are made once.
using UnityEngine;
using static Belviria.Host.Build;

namespace Belviria.Host {
	/// <summary>
	/// The prefabs live in static fields. Once texts is set, Prefabs returns at once, so every
	/// later Build of the scene reuses the same prefab objects.
	/// </summary>
	public static class GamePlayScene {
		static tk2dTextMesh[] texts;
		static BelviriaItemDrop[] drops;
		static BelviriaSkillBlock skillBlock;
		static BelviriaIndicatorData indicator;

		static void Prefabs() {
			if(texts != null) return;
			texts = new tk2dTextMesh[8];
			// Index order here must match the BelviriaDamageMgr assignments below: 0 =
			// NORMAL_DAMAGE through 7 = MP_DAMAGE.
			string[] names = { "NORMAL_DAMAGE", "CRIT_DAMAGE", "NORMAL_EN_DAMAGE", "CRIT_EN_DAMAGE", "GOLD_DAMAGE", "DIAMOND_DAMAGE", "HP_DAMAGE", "MP_DAMAGE" };
			for(int i = 0; i < 8; i++) texts[i] = Prefab<tk2dTextMesh>(names[i], t => { });
			drops = new BelviriaItemDrop[4];
			string[] kinds = { "gold", "diamond", "chopper", "silver" };
			// Each drop prefab gets a 1×1 animator with a looping four-frame "idle" clip. The
			// kinds order matches the dropper fields: gold, diamond, chopper, silver.
			for(int i = 0; i < 4; i++) drops[i] = Prefab<BelviriaItemDrop>(kinds[i], d => Animator(d.gameObject, 1, 1, "idle:4:loop"));
			skillBlock = Prefab<BelviriaSkillBlock>("SkillBlock", b => {
				b.gameObject.AddComponent<BoxCollider>();
				b.gameObject.AddComponent<UISprite>();
				b.coolDown = Sprite("coolDown", b.gameObject);
				b.skillIcon = Sprite("skillIcon", b.gameObject);
				b.silenceIcon = Sprite("silenceIcon", b.gameObject);
				b.silenceIcon.gameObject.SetActive(false);
				b.skillLabel = Label("skillLabel", b.gameObject);
			});
			indicator = Prefab<BelviriaIndicatorData>("indicator", d => d.uiSprite = d.gameObject.AddComponent<UISprite>());
		}

		public static void Build() {
			Prefabs();
			BelviriaGameResource gr = Go("BelviriaGameResource").AddComponent<BelviriaGameResource>();
			// BelviriaResource.instance must already exist, because its elena prefab is reused
			// rather than built here.
			gr.elena = BelviriaResource.instance.elenaPrefab;
			gr.allEnemy = Units.Enemies();
			gr.indData = indicator;

			GameObject container = Go("GameContainer");
			BelviriaGamePlay gp = Go("GamePlay").AddComponent<BelviriaGamePlay>();
			gp.GAME_CONTAINER = container.transform;
			// The portal sits at (43, -5, 0) inside the stage container, with a 4×6 renderer and a
			// looping six-frame "portal" clip.
			gp.mapPortal = Animator(Go("portal", container, 43f, -5f), 4, 6, "portal:6:loop");
			gp.gameCamera = Camera("gameCamera", null);
			// This overrides the 300 that Build.Camera sets.
			gp.gameCamera.orthographicSize = 10f;
			gp.gameBackCamera = Camera("gameBackCamera", null);
			gp.gameBackCamera2 = Camera("gameBackCamera2", null);
			gp.uiCamera = Camera("uiCamera", null);

			// The HUD, seen and touched through the static camera.
			GameObject hud = Go("HUD");
			// gameStaticCamera is the only camera in this scene tagged main, so taps and drags are
			// placed through it.
			gp.gameStaticCamera = Camera("gameStaticCamera", hud, true);
			gp.topUIContainer = Go("topUI", hud, 0, 260);
			gp.hpImg = Sprite("hpBar", gp.topUIContainer, "hpBar");
			gp.hpBarWhite = Sprite("hpBarWhite", gp.topUIContainer, "hpBarWhite");
			gp.manaImg = Sprite("mpBar", gp.topUIContainer, "mpBar");
			gp.addImg = Sprite("expBar", gp.topUIContainer, "expBar");
			gp.NameTextField = Label("level", gp.topUIContainer, "1");
			gp.abnormalIndLabel = Label("status", gp.topUIContainer);
			gp.bossUI = Go("bossUI", gp.topUIContainer);
			gp.bossHPFront = Sprite("bossHP", gp.bossUI, "bossHP");
			gp.inGamePauseBtn = Button("inGameMenuBtn", hud);
			gp.inGamePauseBtn.transform.localPosition = new Vector3(400, 260, 0);

			gp.miniMap = Go("miniMap", hud, 0, 200).AddComponent<BelviriaMiniMap>();
			gp.miniMap.rootPanel = gp.miniMap.gameObject.AddComponent<UIPanel>();
			gp.miniMap.minimapBG = Go("minimapBG", gp.miniMap.gameObject);

			gp.portalIndicator = Go("portalIndicator", hud, 300, 0).AddComponent<BelviriaPortalIndicator>();
			gp.portalIndicator.rootPanel = gp.portalIndicator.gameObject.AddComponent<UIPanel>();
			gp.portalIndicator.indLabel = Label("portalLabel", gp.portalIndicator.gameObject, "Portal Opened");
			gp.portalIndicator.indArrow = Sprite("portalArrow", gp.portalIndicator.gameObject, "arrow");

			BelviriaGameController gc = Go("GameController", hud).AddComponent<BelviriaGameController>();
			gp.gameController = gc;
			gc.rootPanel = gc.gameObject.AddComponent<UIPanel>();
			gc.rootController = Go("rootController", gc.gameObject);
			// The joystick background and stick share (-330, -200). The attack button and skill
			// wheel mirror them at (330, -200).
			gc.controllerBG = Button("controllerSCBG", gc.rootController);
			gc.controllerBG.transform.localPosition = new Vector3(-330, -200, 0);
			gc.controllerSC = Button("controllerSC", gc.rootController);
			gc.controllerSC.transform.localPosition = new Vector3(-330, -200, 0);
			gc.controllerAttack = Button("controllerAttack", gc.rootController);
			gc.controllerAttack.transform.localPosition = new Vector3(330, -200, 0);
			gc.controllerUI = Go("controllerUI", gc.rootController, 330, -200);
			gc.skillBlock = skillBlock;
			gc.skillAnimCurve = Curve();

			BelviriaSkillEffect fx = Go("skillEffect", hud).AddComponent<BelviriaSkillEffect>();
			fx.rootPanel = fx.gameObject.AddComponent<UIPanel>();
			fx.blindEffect = Units.SpriteR("blind", fx.gameObject, 20, 20);
			// The flash texture starts inactive and is shown only when the effect runs.
			fx.flashEffect = Add<UITexture>("flash", fx.gameObject, false);

			// The managers live on the game play object.
			BelviriaDamageMgr dm = gp.gameObject.AddComponent<BelviriaDamageMgr>();
			dm.NORMAL_DAMAGE = texts[0];
			dm.CRIT_DAMAGE = texts[1];
			dm.NORMAL_EN_DAMAGE = texts[2];
			dm.CRIT_EN_DAMAGE = texts[3];
			dm.GOLD_DAMAGE = texts[4];
			dm.DIAMOND_DAMAGE = texts[5];
			dm.HP_DAMAGE = texts[6];
			dm.MP_DAMAGE = texts[7];
			gp.gameObject.AddComponent<BelviriaEffectMgr>();
			BelviriaComboMgr combo = gp.gameObject.AddComponent<BelviriaComboMgr>();
			GameObject comboUI = Go("comboUI", hud, 350, 120);
			combo.comboBarBG = Sprite("comboBarBG", comboUI, "comboBarBG");
			combo.comboBarImg = Sprite("comboBar", comboUI, "comboBar");
			combo.comboText = Label("combo", comboUI);
			combo.comboBonusText = Label("comboBonus", comboUI);
			BelviriaItemDropper dropper = gp.gameObject.AddComponent<BelviriaItemDropper>();
			dropper.GOLD = drops[0];
			dropper.DIAMOND = drops[1];
			dropper.CHOPPER = drops[2];
			dropper.SILVER = drops[3];
			gp.gameMgr = gp.gameObject.AddComponent<BelviriaGameMgr>();
		}
	}
}
