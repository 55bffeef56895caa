// The persistent game panel: every menu, dialog, story, result, purchase, credits and how-to
// panel, with the widgets their controllers look up.
using UnityEngine;
using static Belviria.Host.Build;

namespace Belviria.Host {
	/// <summary>
	/// Each sub-builder makes one panel under the root and fills the fields its controller reads.
	/// The returned UIPanel is stored on BelviriaGamePanel.
	/// </summary>
	public static class GamePanel {
		public static GameObject Build() {
			GameObject root = Go("GamePanel");
			BelviriaGamePanel gp = root.AddComponent<BelviriaGamePanel>();
			// panelBGRoot has no parent and starts inactive, so it is a separate scene root rather
			// than a child of GamePanel. The menu controller is handed the same object.
			gp.panelBGRoot = Go("panelBGRoot", null, false);
			gp.panelBGRoot.AddComponent<BelviriaPanelBGRoot>();
			Sprite("panelBG", gp.panelBGRoot);
			// panelCamera is not tagged main, so Game's screen positions never come from it.
			Camera cam = Camera("panelCamera", root);
			BelviriaUIParticleController particles = Go("UIParticleController", root).AddComponent<BelviriaUIParticleController>();
			// The particle lives in asset scope and exists in the scene only as clones the
			// controller makes.
			particles.buyUpgradeParticle = Prefab<BelviriaUIParticle>("buyUpgradeParticle", p => p.gameObject.AddComponent<UISprite>());
			gp.cutscenePanel = Cutscene(root);
			gp.chatPanel = Chat(root);
			// Menu is given panelBGRoot and panelCamera, so both must be built before this call.
			gp.gamePanel = Menu(root, gp.panelBGRoot, cam);
			gp.resultPanel = Result(root);
			gp.howToPanel = HowTo(root);
			gp.creditPanel = Credits(root);
			gp.iapPanel = Iap(root);
			gp.achievementPanel = AchievementPopup(root);
			gp.dialogPanel = Dialogs(root);
			return root;
		}

		static UIPanel Cutscene(GameObject root) {
			// Most panels start inactive, so Find and Show ignore them until a controller shows
			// them.
			UIPanel p = Panel("cutscenePanel", root, false);
			BelviriaCutscene c = p.gameObject.AddComponent<BelviriaCutscene>();
			c.rootPanel = p;
			c.cutsceneSprite = Sprite("cutsceneSprite", p.gameObject);
			c.cutsceneText = Label("cutsceneText", p.gameObject);
			return p;
		}

		static UIPanel Chat(GameObject root) {
			UIPanel p = Panel("chatPanel", root);
			// chatPanel stays active but at alpha 0, which keeps its labels out of Show until the
			// panel fades in.
			p.alpha = 0f;
			BelviriaChatStory c = p.gameObject.AddComponent<BelviriaChatStory>();
			c.chatPanel = p;
			c.chatStoryGO = Go("chatStory", p.gameObject, false);
			c.cinematicUP = Sprite("cinematicUP", c.chatStoryGO).gameObject;
			c.cinematicDown = Sprite("cinematicDown", c.chatStoryGO).gameObject;
			c.chatBG = Sprite("chatBG", c.chatStoryGO);
			c.chatSprite = Sprite("chatSprite", c.chatStoryGO);
			c.chatName = Label("chatName", c.chatStoryGO);
			c.chatText = Label("chatText", c.chatStoryGO);
			return p;
		}

		static UIPanel Dialogs(GameObject root) {
			UIPanel p = Panel("dialogPanel", root);
			BelviriaDialogController dc = p.gameObject.AddComponent<BelviriaDialogController>();
			// This curve runs from 1 at time 0 down to 0 at time 1, the reverse of Curve's
			// default.
			dc.dialogCurveAnim = Curve(1f, 0f);
			dc.overlay = Go("overlay", p.gameObject, false);
			dc.overlay.AddComponent<UISprite>();
			dc.rootPanel = Panel("dialogRoot", p.gameObject, false);
			// Both buttons target the dialog prefab itself. Each clone's buttons therefore send
			// CallLeftCallback or CallRightCallback to their own dialog. The button fields keep
			// the UISprite that Button added.
			dc.rootDialog = Prefab<BelviriaDialog>("BelviriaDialog", d => {
				d.bg = d.gameObject.AddComponent<UISprite>();
				d.dialogTitle = Label("dialogTitle", d.gameObject);
				d.dialogText = Label("dialogText", d.gameObject);
				// The input field starts inactive and is shown only for dialogs that need it.
				d.dialogInput = Add<UIInput>("dialogInput", d.gameObject, false);
				d.leftButton = Button("leftButton", d.gameObject, d.gameObject, "CallLeftCallback").GetComponent<UISprite>();
				d.leftButtonText = Label("leftButtonText", d.leftButton.gameObject);
				d.rightButton = Button("rightButton", d.gameObject, d.gameObject, "CallRightCallback").GetComponent<UISprite>();
				d.rightButtonText = Label("rightButtonText", d.rightButton.gameObject);
			});
			return p;
		}

		static UIPanel Menu(GameObject root, GameObject bgRoot, Camera cam) {
			UIPanel p = Panel("gamePanel", root, false);
			GameObject go = p.gameObject;
			BelviriaMenuController mc = go.AddComponent<BelviriaMenuController>();
			mc.panelCamera = cam;
			mc.panelBGRoot = bgRoot;
			mc.inGameItemAnimationCurve = Curve();
			mc.goldIcon = Sprite("goldIcon", go);
			mc.goldLabel = Label("goldLabel", go);
			mc.chapterLabel = Label("chapterLabel", go);
			// A button given text gets a child label named after it, here "menuBackLabel" reading
			// "Close". Its message goes to the menu panel object holding BelviriaMenuController.
			mc.backButton = Button("menuBack", go, go, "OnBack", "Close").GetComponent<UISprite>();
			mc.goldAddBtn = Button("addGold", go, go, "OnAddGold", "+ Gold");
			// The gold buttons are built and then hidden. Tapping them by name fails until the
			// controller activates them.
			mc.goldAddBtn.SetActive(false);
			mc.freeGoldCont = Go("freeGold", go);
			mc.freeGold = mc.freeGoldCont.AddComponent<BelviriaFreeGold>();
			mc.freeGold.button = Button("freeGoldBtn", mc.freeGoldCont, mc.freeGoldCont, "GetFreeGold", "Free Gold");
			mc.freeGold.button.SetActive(false);

			// icons and handlers are parallel by index, and idx records that index. For example,
			// "ShopIcon" is 5 and sends OnShop. These buttons get no text, so each label is added
			// separately.
			string[] icons = { "Profile", "Equipment", "Skill", "Option", "Achievement", "Shop", "Exit" };
			string[] handlers = { "OnProfile", "OnEq", "OnSkill", "OnOption", "OnAchievement", "OnShop", "OnBackToMainMenu" };
			mc.allIcon = new BelviriaInGameIcon[icons.Length];
			for(int i = 0; i < icons.Length; i++) {
				GameObject b = Button(icons[i] + "Icon", go, go, handlers[i]);
				BelviriaInGameIcon icon = mc.allIcon[i] = b.AddComponent<BelviriaInGameIcon>();
				icon.idx = i;
				icon.bg = Sprite("bg", b);
				icon.icon = Sprite("icon", b);
				icon.label = Label(icons[i] + "Label", b, icons[i]);
			}

			// The skill wheel the skill and shop pages put shortcuts on (each page has its own
			// container with the wheel's back button).
			UIPanel wheelRoot = Panel("controllerRootPanel", go, false);
			// mc.gameController is set here, before any SkillPage call reads it.
			BelviriaGameController gc = mc.gameController = wheelRoot.gameObject.AddComponent<BelviriaGameController>();
			gc.rootPanel = Panel("controllerPanel", wheelRoot.gameObject);
			gc.rootController = gc.rootPanel.gameObject;
			gc.controllerBG = Sprite("controllerSCBG", gc.rootController).gameObject;
			gc.controllerSC = Sprite("controllerSC", gc.rootController).gameObject;
			gc.controllerAttack = Sprite("controllerAttack", gc.rootController).gameObject;
			gc.controllerUI = Go("controllerUI", gc.rootController);
			gc.skillAnimCurve = Curve();
			gc.skillBlock = Prefab<BelviriaSkillBlock>("SkillBlock", b => {
				b.gameObject.AddComponent<UISprite>();
				b.gameObject.AddComponent<BoxCollider>();
				b.coolDown = Sprite("coolDown", b.gameObject);
				// fillAmount 0 starts each cloned block with an empty cooldown overlay.
				b.coolDown.fillAmount = 0f;
				b.skillIcon = Sprite("skillIcon", b.gameObject);
				b.silenceIcon = Add<UISprite>("silenceIcon", b.gameObject, false);
				b.skillLabel = Label("skillLabel", b.gameObject);
			});

			// Page adds the component to a new inactive panel under the menu and links it back to
			// the menu controller.
			BelviriaMenuProfile prof = Page<BelviriaMenuProfile>("ProfileMenu", go, mc);
			prof.level = Label("level", prof.gameObject);
			prof.title = Label("title", prof.gameObject);
			prof.exp = Label("exp", prof.gameObject);
			prof.attack = Label("attack", prof.gameObject);
			prof.hp = Label("health", prof.gameObject);
			prof.mana = Label("mana", prof.gameObject);
			prof.defense = Label("defense", prof.gameObject);
			prof.critical = Label("critical", prof.gameObject);

			BelviriaMenuEquipment eq = Page<BelviriaMenuEquipment>("EquipmentMenu", go, mc);
			string[] slots = { "weaponSlot", "armorSlot", "accSlot", "talismanSlot" };
			eq.eqSlot = new BelviriaInGameEq[slots.Length];
			for(int i = 0; i < slots.Length; i++) {
				// Slot index i is cast to EQUIMENT_TYPE, so the slots array must follow the enum's
				// order. The slot buttons carry no message, and bg reuses the sprite Button added.
				BelviriaInGameEq s = eq.eqSlot[i] = Button(slots[i], eq.gameObject).AddComponent<BelviriaInGameEq>();
				s.eqType = (BelviriaGameData.EQUIMENT_TYPE)i;
				s.idx = i;
				s.bg = s.GetComponent<UISprite>();
				s.icon = Sprite("icon", s.gameObject);
				s.eqName = Label("eqName", s.gameObject);
				s.eqDesc = Label("eqDesc", s.gameObject);
			}
			eq.eqNameLabel = Label("eqNameLabel", eq.gameObject);
			eq.eqDescLabel = Label("eqDescLabel", eq.gameObject);
			eq.upgradeButton = Button("eqUpgrade", eq.gameObject, eq.gameObject, "OnUpgrade").GetComponent<UISprite>();
			eq.upgradeLabel = Label("eqUpgradeLabel", eq.upgradeButton.gameObject, "Upgrade");

			// Prefix "skill" yields objects such as "skillList", "skillUpgrade" and
			// "skillWheelBack". Its upgrade label text is empty, while the shop page uses "Buy".
			BelviriaMenuSkill skill = SkillPage<BelviriaMenuSkill>("SkillMenu", "skill", "", go, mc, wheelRoot);

			BelviriaMenuOption opt = Page<BelviriaMenuOption>("OptionMenu", go, mc);
			// names, types and captions are parallel. For example, row "fog" shows "Fog" and holds
			// buttons "fogON" and "fogOFF" of type "Fog".
			string[] names = { "bgm", "sfx", "visual", "minimap", "damage", "fog", "swordParticle" };
			string[] types = { "BGM", "SFX", "Visual", "MiniMap", "Damage", "Fog", "SwordParticle" };
			string[] captions = { "BGM", "SFX", "Visual Effects", "Minimap", "Damage Numbers", "Fog", "Sword Particle" };
			BelviriaOnOffButton[] on = new BelviriaOnOffButton[names.Length], off = new BelviriaOnOffButton[names.Length];
			for(int i = 0; i < names.Length; i++) {
				GameObject row = Label(names[i], opt.gameObject, captions[i]).gameObject;
				on[i] = OnOff(names[i] + "ON", row, types[i], opt, "ON");
				off[i] = OnOff(names[i] + "OFF", row, types[i], opt, "OFF");
			}
			// These assignments depend on the array order above, from 0 = bgm to 6 =
			// swordParticle.
			opt.bgmButtonON = on[0]; opt.bgmButtonOff = off[0];
			opt.sfxButtonON = on[1]; opt.sfxButtonOff = off[1];
			opt.visualButtonON = on[2]; opt.visualButtonOff = off[2];
			opt.minimapButtonON = on[3]; opt.minimapButtonOff = off[3];
			opt.damageButtonON = on[4]; opt.damageButtonOff = off[4];
			opt.fogButtonON = on[5]; opt.fogButtonOff = off[5];
			opt.swordParticleON = on[6]; opt.swordParticleOFF = off[6];

			BelviriaInGameAchievement acv = Page<BelviriaInGameAchievement>("AchievementMenu", go, mc);
			acv.acvPanel = Add<UIScrollView>("acvList", acv.gameObject);
			acv.rootViewParent = Add<UIGrid>("acvGrid", acv.acvPanel.gameObject);
			acv.acvRoot = Prefab<BelviriaInGameAchievementList>("acvRow", a => {
				a.bg = a.gameObject.AddComponent<UISprite>();
				a.acvName = Label("acvName", a.gameObject);
				a.acvDesc = Label("acvDesc", a.gameObject);
				a.DoneIndicator = Label("DoneIndicator", a.gameObject, "Done");
				// Each cloned row starts with its Done label hidden.
				a.DoneIndicator.gameObject.SetActive(false);
			});

			BelviriaInGameShop shop = SkillPage<BelviriaInGameShop>("ShopMenu", "shop", "Buy", go, mc, wheelRoot);
			// The pages are listed in the same order as the first six icons. The Exit icon has no
			// page.
			mc.allMenu = new BelviriaMenu[] { prof, eq, skill, opt, acv, shop };
			return p;
		}

		static T Page<T>(string name, GameObject menu, BelviriaMenuController mc) where T : BelviriaMenu {
			T page = Panel(name, menu, false).gameObject.AddComponent<T>();
			page.menuController = mc;
			return page;
		}

		/// <summary>
		/// The constraint means the shop component must derive from BelviriaMenuSkill. Both pages
		/// share the single wheel under mc.gameController.
		/// </summary>
		static T SkillPage<T>(string name, string prefix, string upgrade, GameObject menu, BelviriaMenuController mc, UIPanel wheelRoot) where T : BelviriaMenuSkill {
			T s = Page<T>(name, menu, mc);
			GameObject go = s.gameObject;
			s.gameController = mc.gameController;
			s.controllerRootPanel = wheelRoot;
			s.controllerPanel = mc.gameController.rootPanel;
			s.skillPanel = Add<UIScrollView>(prefix + "List", go);
			s.rootViewParent = Add<UIGrid>(prefix + "Grid", s.skillPanel.gameObject);
			s.skillRoot = Prefab<BelviriaInGameSkill>(prefix + "Row", r => {
				r.bg = r.gameObject.AddComponent<UISprite>();
				r.gameObject.AddComponent<BoxCollider>();
				r.icon = Sprite("icon", r.gameObject);
				r.skillName = Label("skillName", r.gameObject);
				r.skillDesc = Label("skillDesc", r.gameObject);
				r.lockImg = Add<UISprite>("lockImg", r.gameObject, false);
			});
			s.rightContainer = Go(prefix + "Detail", go);
			s.skillNameLabel = Label(prefix + "NameLabel", s.rightContainer);
			s.skillDescLabel = Label(prefix + "DescLabel", s.rightContainer);
			s.upgradeButton = Button(prefix + "Upgrade", s.rightContainer, go, "OnUpgrade").GetComponent<UISprite>();
			s.upgradeLabel = Label(prefix + "UpgradeLabel", s.upgradeButton.gameObject, upgrade);
			s.shortcutButton = Button(prefix + "Shortcut", s.rightContainer, go, "OnShortcut").GetComponent<UISprite>();
			s.shortcutLabel = Label(prefix + "ShortcutLabel", s.shortcutButton.gameObject, "Set Shortcut");
			// Each page's wheel container starts hidden. Its back button sends OnShortcutBack to
			// that page.
			s.skillControllerContainer = Go(prefix + "Wheel", go, false);
			Label(prefix + "WheelHint", s.skillControllerContainer, "Tap a slot to set the shortcut");
			Button(prefix + "WheelBack", s.skillControllerContainer, go, "OnShortcutBack", "Back");
			return s;
		}

		/// <summary>
		/// The on/off button carries no UIButtonMessage. It holds its option type and the option
		/// controller instead.
		/// </summary>
		static BelviriaOnOffButton OnOff(string name, GameObject parent, string type, BelviriaMenuOption opt, string text) {
			BelviriaOnOffButton b = Button(name, parent).AddComponent<BelviriaOnOffButton>();
			b.type = type;
			b.optionController = opt;
			b.label = Label(name + "Label", b.gameObject, text);
			return b;
		}

		static UIPanel AchievementPopup(GameObject root) {
			UIPanel p = Panel("achievementPanel", root, false);
			BelviriaAchievementController ac = p.gameObject.AddComponent<BelviriaAchievementController>();
			ac.rootPanel = p;
			ac.acvImage = Sprite("acvImage", p.gameObject);
			Label("acvCaption", p.gameObject, "Achievement Unlocked");
			ac.acvText = Label("acvText", p.gameObject);
			return p;
		}

		static UIPanel Result(GameObject root) {
			UIPanel p = Panel("resultPanel", root, false);
			GameObject go = p.gameObject;
			BelviriaResultController rc = go.AddComponent<BelviriaResultController>();
			rc.rootPanel = p;
			rc.resultBG = Sprite("resultBG", go);
			rc.resultLabel = Label("resultLabel", go);
			rc.newRecordLabel = Label("newRecordLabel", go, "New Record!");
			// The New Record label is hidden until the result controller shows it.
			rc.newRecordLabel.gameObject.SetActive(false);
			string[] names = { "difficulty", "time", "kill", "flinch", "gold", "bonusGold" };
			string[] captions = { "Difficulty", "Time", "Kill", "Flinch", "Gold", "Bonus Gold" };
			rc.allTextLabel = new BelviriaResultList[names.Length];
			rc.allTextResult = new BelviriaResultList[names.Length];
			for(int i = 0; i < names.Length; i++) {
				// The mode is cast from the row index, so names must follow ResultMode's order,
				// from 0 = difficulty to 5 = bonusGold. Result rows start with empty text, which
				// Show skips.
				rc.allTextLabel[i] = ResultRow(names[i] + "Caption", go, captions[i], BelviriaResultList.ResultType.LABEL, (BelviriaResultList.ResultMode)i);
				rc.allTextResult[i] = ResultRow(names[i] + "Result", go, string.Empty, BelviriaResultList.ResultType.RESULT, (BelviriaResultList.ResultMode)i);
			}
			// The OK button also gets a BelviriaResultList. Its label is the "resultOKLabel" child
			// that Button created from the text.
			rc.button = Button("resultOK", go, go, "OnResultOK", "OK").AddComponent<BelviriaResultList>();
			rc.button.label = rc.button.GetComponentInChildren<UILabel>();
			rc.shareCont = Go("shareCont", go);
			// The Facebook and Twitter buttons are not stored; only the screenshot button is kept
			// on the controller.
			Button("fbShare", rc.shareCont, go, "OnFBShare");
			Button("twitterShare", rc.shareCont, go, "OnTwitterShare");
			rc.shareBtn = Button("screenshotShare", rc.shareCont, go, "OnScreenshotShare");
			rc.shareText = Label("shareText", rc.shareCont, "Share").gameObject;
			return p;
		}

		static BelviriaResultList ResultRow(string name, GameObject parent, string text, BelviriaResultList.ResultType type, BelviriaResultList.ResultMode mode) {
			UILabel label = Label(name, parent, text);
			BelviriaResultList row = label.gameObject.AddComponent<BelviriaResultList>();
			row.label = label;
			row.type = type;
			row.mode = mode;
			return row;
		}

		static UIPanel Iap(GameObject root) {
			UIPanel p = Panel("iapPanel", root, false);
			BelviriaIAPController ic = p.gameObject.AddComponent<BelviriaIAPController>();
			ic._panel = p;
			Label("iapTitle", p.gameObject, "Buy Gold");
			ic._parent = Go("iapGrid", p.gameObject);
			ic.itemGO = Prefab<BelviriaIAPItem>("IAPItem", it => {
				it.gameObject.AddComponent<BoxCollider>();
				it.bg = it.gameObject.AddComponent<UISprite>();
				it.name = Label("iapName", it.gameObject);
				it.price = Label("iapPrice", it.gameObject);
			});
			Button("iapClose", p.gameObject, p.gameObject, "OnClose", "Close");
			return p;
		}

		static UIPanel Credits(GameObject root) {
			UIPanel p = Panel("creditPanel", root, false);
			BelviriaCreditsController cc = p.gameObject.AddComponent<BelviriaCreditsController>();
			cc.rootPanel = p;
			Label("creditsText", p.gameObject, "Credits\nGame Design, Programming, Art, Music\nThank you for playing!");
			Button("creditsBack", p.gameObject, p.gameObject, "OnBack", "Back");
			return p;
		}

		static UIPanel HowTo(GameObject root) {
			UIPanel p = Panel("howToPanel", root, false);
			GameObject go = p.gameObject;
			BelviriaHowToController hc = go.AddComponent<BelviriaHowToController>();
			hc.rootPanel = p;
			// With no handler, this background is a bare collider, sprite and scale.
			Button("howToBG", go);
			hc.container = Go("howToContainer", go);
			string[] pages = {
				"Drag the pad at the left to move Elena.",
				"Tap the attack button again and again to chain her combo.",
				"Tap a skill on the wheel to cast it; swipe the wheel to turn it.",
				"Walk into the portal to reach the next stage and defeat the boss."
			};
			hc.items = new BelviriaHowToPlayItem[pages.Length];
			for(int i = 0; i < pages.Length; i++) {
				// Only the first page starts active. Pages sit 31.6 units apart on x, so page 3 is
				// at 63.2.
				hc.items[i] = Add<BelviriaHowToPlayItem>("howToPage" + (i + 1), hc.container, i == 0);
				hc.items[i].transform.localPosition = new Vector3(i * 31.6f, 0, 0);
				Label("howToText", hc.items[i].gameObject, pages[i]);
			}
			hc.countLabel = Label("howToCount", go);
			// The arrow buttons get no text, so they have no child label.
			hc.leftArrow = Button("howToPrev", go, go, "PrevIndex");
			hc.rightArrow = Button("howToNext", go, go, "NextIndex");
			hc.creditBtn = Button("howToCredits", go, go, "OnCredits", "Credits");
			Button("howToBack", go, go, "OnBack", "Back");
			return p;
		}
	}
}
