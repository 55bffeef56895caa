/*
 * Runs one gameplay session. It puts the shared player unit into the game container, builds the
 * stage, and turns finger gestures into movement, attacks and skill-block use. Each frame it
 * drives the camera, the HP/mana bars, the timers, the portal checks and the end-of-stage result
 * flow. Create stores the component in the static instance, which the static helpers (damage,
 * effects, drops, minimap, UI) read; Destroy and OnDisable clear it. A stage change goes through
 * the "nextMap" message: Teleport fades out with "newStage", NextMap rebuilds the stage and fades
 * in with "stageTransFinish", and that second message unpauses play. The public static flags
 * gamePaused, unitPaused and changingMap gate most of the per-frame work.
 */
using System.Collections;
using DG.Tweening;
using PathologicalGames;
using UnityEngine;

public class BelviriaGamePlay : BelviriaMonoBehaviour
{
	private const float FRICTION = 0.95f;

	private const float VEL_FRICTION = 10f;

	private const float GAME_CAMERA_STEP = 50f;

	public Transform GAME_CONTAINER;

	public Camera gameCamera;

	public Camera gameBackCamera;

	public Camera gameBackCamera2;

	public Camera gameStaticCamera;

	public Camera uiCamera;

	public UILabel abnormalIndLabel;

	private float velocity;

	public BelviriaElena elena;

	public BelviriaChatStory gameStory;

	public BelviriaGameMgr gameMgr;

	public BelviriaGameController gameController;

	public BelviriaMiniMap miniMap;

	public BelviriaDamageMgr damageMgr;

	public BelviriaEffectMgr effectMgr;

	public BelviriaSkillPanel skillPanel;

	public BelviriaItemPanel itemPanel;

	public BelviriaComboMgr comboMgr;

	public BelviriaItemDropper itemDropper;

	public GameObject inGamePauseBtn;

	private float limitMapRight;

	public GameObject topUIContainer;

	public UISprite hpImg;

	public UISprite manaImg;

	public UISprite addImg;

	public UILabel NameTextField;

	public UILabel HPTextField;

	public UILabel ManaTextField;

	public UILabel HPValTextField;

	public UILabel ManaValTextField;

	public tk2dSpriteAnimator mapPortal;

	/// <summary>
	/// Cached values from the last HUD refresh. RefreshHPMPBar compares against them and skips UI
	/// writes while nothing has changed. The level starts at 1, so the level label is only written
	/// once the level differs from 1.
	/// </summary>
	private int lastCurLevel = 1;

	private int lastCurHP;

	private int lastCurMana;

	private int lastCurAdd;

	private bool gameIsOver;

	public GameObject hpRedInd;

	public static bool gamePaused;

	/// <summary>
	/// AnimateCamera clamps the camera's x to this range. ShowBossBar snaps the camera to the left
	/// bound before the boss slide tween.
	/// </summary>
	private float mapBoundLeft = 0.09566627f;

	private float mapBoundRight = 29.5f;

	public bool gameStarted;

	public static bool changingMap;

	private bool touchPortal;

	private bool lastStage;

	public static bool unitPaused;

	public BelviriaEnemy bossEnemy;

	public GameObject bossUI;

	public UISprite bossHPFront;

	private float lastHPBoss;

	private bool bossHPTweening;

	public float cameraXSlidePos;

	private bool bossCameraTweening;

	private bool isShaking;

	/// <summary>
	/// A shake lasts shakeDelay seconds in total. A new shake offset is picked each time
	/// shakeInElapsed reaches shakeInDelay.
	/// </summary>
	private float shakeDelay = 0.25f;

	private float shakeInDelay = 0.1f;

	private float shakeElapsed;

	private float shakeInElapsed;

	private Vector3 cameraPosBuffer = Vector3.zero;

	private Vector3 lastCameraPos;

	private float gameCameraZ = -16f;

	private bool usingSkill;

	private BelviriaSkillBlock curTouchSKill;

	/// <summary>
	/// Finger position when a skill block was pressed. OnFingerUp measures the swipe from here, and
	/// a Manhattan distance of at least minRangeToRotate rotates the skill set instead of firing
	/// the skill.
	/// </summary>
	private Vector2 lastRevolverPos = Vector2.zero;

	private float minRangeToRotate = 50f;

	/// <summary>
	/// Counts up from the skill-block press while the game is not paused. A release only fires the
	/// skill while this is still below touchSkillExecute, so a hold of a second or more does
	/// nothing.
	/// </summary>
	private float touchSkillElapsed;

	private float touchSkillExecute = 1f;

	private SpawnPool gamePool;

	public BelviriaPortalIndicator portalIndicator;

	private bool indicatorIsShowing;

	/// <summary>
	/// Once ShowPortalIndicator runs, Update hides the indicator after showPortalDelay seconds.
	/// </summary>
	private float showPortalDelay = 5f;

	private float showPortalElapsed;

	private float showPortalBlinkDelay = 0.4f;

	private float showPortalBlinkElapsed;

	public int killCount;

	public int flinchCount;

	public int goldObtained;

	public int second;

	public int minutes;

	public int miliseconds;

	/// <summary>
	/// After IsGameEnded is set, Update counts this toward openResultDelay and then opens the
	/// result. The count is cut short when the periodic item check finds no dropped items left.
	/// </summary>
	private float openResultElapsed;

	private float openResultDelay = 15f;

	private bool IsGameEnded;

	private float gameElapsed;

	public static bool UsingSpecialSkill;

	public BelviriaTransition transition;

	private BelviriaAbilityManager abilityManager;

	/// <summary>
	/// PlayerDied resets this to zero. While elena is dead, Update counts it up to afterDiedDelay
	/// and then calls DiedChoice once.
	/// </summary>
	private float afterDiedElapsed;

	private float afterDiedDelay = 1.5f;

	public static BelviriaGamePlay instance = null;

	private Vector3 elenaStartPos = new Vector3(0f, 0f, 0f);

	public UISprite hpBarWhite;

	/// <summary>
	/// HP bar tints picked by RefreshHPMPBar from the HP ratio. redWhiteHP is the tint of the
	/// trailing white bar above 20% HP.
	/// </summary>
	private UnityEngine.Color32 greenHP = new UnityEngine.Color32(0, byte.MaxValue, 23, byte.MaxValue);

	private UnityEngine.Color32 yellowHP = new UnityEngine.Color32(220, 244, 0, byte.MaxValue);

	private UnityEngine.Color32 redHP = new UnityEngine.Color32(byte.MaxValue, 0, 0, byte.MaxValue);

	private UnityEngine.Color32 redWhiteHP = new UnityEngine.Color32(byte.MaxValue, 114, 114, byte.MaxValue);

	/// <summary>
	/// The trailing white HP bar moves from lastHPRatio to targetHPRatio over whiteHPAnimDelay
	/// seconds after each HP change.
	/// </summary>
	private float lastHPRatio;

	private float targetHPRatio;

	private float whiteHPAnimElapsed;

	private float whiteHPAnimDelay = 0.4f;

	/// <summary>
	/// A value above zero means a teleport is pending. CheckPortal arms it with teleportDelay, and
	/// Update counts it down and then re-checks the portal with forceTeleport set.
	/// </summary>
	private float teleportElapsed;

	private float teleportDelay = 0.1f;

	/// <summary>
	/// While the end-of-stage countdown runs, the map is checked for remaining dropped items every
	/// checkItemDropDelay seconds.
	/// </summary>
	private float checkItemDropElapsed;

	private float checkItemDropDelay = 2.4f;

	public void Awake()
	{
		// The player unit comes from user data, not from this scene. It is enabled, put on layer 8
		// and parented under GAME_CONTAINER here in Awake, so it is ready before Start calls
		// Create.
		elena = BelviriaUserData.core.elena;
		elena.Enable();
		elena.gameObject.layer = 8;
		elena.transform.parent = GAME_CONTAINER;
		elena.InitEquipment();
		ResetResultSetting();
	}

	protected override void Start()
	{
		gamePaused = false;
		BelviriaFingerGesture.instance.ReInsertScreenRaycastGesture();
		BelviriaFingerGesture.instance.ChangeGestureMessageTarget(base.gameObject);
		damageMgr = GetComponent<BelviriaDamageMgr>();
		effectMgr = GetComponent<BelviriaEffectMgr>();
		comboMgr = GetComponent<BelviriaComboMgr>();
		itemDropper = GetComponent<BelviriaItemDropper>();
		// Falls back to the shared story component when none is assigned in the inspector.
		if (gameStory == null)
		{
			gameStory = BelviriaChatStory.core;
		}
		// Create must run before the static helpers are used, because it sets instance. Its
		// ShowPortal call already reads instance.
		Create();
		gamePool = PoolManager.Pools["Game"];
		BelviriaServiceAnalytic.core.Log("Game_Play");
		if (BelviriaGameData.InGameAds && !BelviriaUserData.core.AlreadyBuyIAP())
		{
			BelviriaServiceAds.core.CacheIntersitial();
		}
		NGUITools.SetActive(portalIndicator.gameObject, false);
		BelviriaGameData.IsInGamePlay = true;
		// If the "Game" pool sits under another transform, it is moved to the scene root with
		// layer 0 and unit scale.
		if (gamePool.transform.parent != null)
		{
			gamePool.transform.parent = null;
			gamePool.gameObject.layer = 0;
			gamePool.transform.localScale = Vector3.one;
		}
		abilityManager = new BelviriaAbilityManager();
		hpImg.color = greenHP;
		if (BelviriaGameData.isLastBoosBattle)
		{
			elena.transform.position = new Vector3(-7.97f, -3f, -3f);
		}
		// On the first map level this opens the how-to-play screen. Pause(true) toggles gamePaused
		// from false to true without hiding the cameras.
		if (BelviriaGameData.curMapLevel == 1)
		{
			Pause(true);
		}
	}

	public void PlayerDied()
	{
		afterDiedElapsed = 0f;
	}

	private void DiedChoice()
	{
		// CheckIfHasResurection also stores the matching skill block in curTouchSKill, and the
		// UseResurrection callback relies on that.
		if (CheckIfHasResurection())
		{
			BelviriaDialogController.core.AddDialog(2, "Confirmation", "You have Phoenix Feather in your shortcut, do you want to revive?\nYou will lose 50% gold obtained from the current stage if you quit without reviving.", 2, UseResurrection, StageFailed, "Revive", "Cancel");
		}
		else
		{
			StageFailed();
		}
	}

	public void EnemyDied(BelviriaUnit unit)
	{
		// Every enemy death is counted for the result screen. In the last boss battle, the boss is
		// also told about each death.
		killCount++;
		if (BelviriaGameData.isLastBoosBattle && bossEnemy != null)
		{
			bossEnemy.MonsterDied();
		}
		// A boss death starts the end-of-stage countdown in Update and clears any abnormal status
		// and blind effect still showing.
		if (unit.unitMode == "boss")
		{
			if (BelviriaGameData.showLogs)
			{
				Debug.Log("Boss Died !!");
			}
			openResultElapsed = 0f;
			IsGameEnded = true;
			if (elena != null && elena.abnormalStatus != null)
			{
				elena.abnormalStatus.Finish();
			}
			if (BelviriaSkillEffect.core.IsBlindShowing)
			{
				BelviriaSkillEffect.core.HideBlind();
			}
		}
	}

	public void GetFlinch()
	{
		flinchCount++;
	}

	public void ResetResultSetting()
	{
		killCount = 0;
		flinchCount = 0;
		goldObtained = 0;
		second = 0;
		minutes = 0;
		miliseconds = 0;
		openResultElapsed = 0f;
		IsGameEnded = false;
		gameElapsed = 0f;
	}

	public static void ShowDamage(int val, bool crit, BelviriaUnit unit, int type = 0)
	{
		instance.damageMgr.Show(val, crit, unit, type);
	}

	public static BelviriaEffectMgr EffectMgr()
	{
		return instance.effectMgr;
	}

	public void Destroy()
	{
		// The player unit is detached from the container before teardown. It is then
		// reinitialised, reset and disabled instead of being left in the session.
		elena.transform.parent = null;
		elena.Destroy();
		miniMap.Reset();
		gameController.Reset();
		gameController.ResetController();
		gameMgr.DespawnAllEnemy(true);
		gameMgr.DestroyFog();
		gameMgr.DestroyMap();
		itemDropper.DespawnAllItems();
		if (bossEnemy != null)
		{
			if (bossEnemy.abnormalStatus != null)
			{
				bossEnemy.abnormalStatus.Finish();
			}
			bossEnemy.RemoveFromStage();
		}
		unitPaused = false;
		gamePaused = false;
		gameMgr.Destroy();
		instance = null;
		elena.ReInitNewAttributes();
		elena.ResetUnit();
		elena.Disable();
		BelviriaGameData.IsInGamePlay = false;
		// Removes the SpawnPool component from the scene object named BelviriaPool, then asks
		// Unity to unload assets that are no longer referenced.
		GameObject poolObject = GameObject.Find("BelviriaPool");
		Object.Destroy(poolObject.GetComponent<SpawnPool>());
		Resources.UnloadUnusedAssets();
	}

	private void OnEnable()
	{
		// Paired with the RemoveListener in OnDisable, so a disabled component gets no
		// stage-change messages.
		Messenger.AddListener<string>("nextMap", NextMap);
	}

	private void OnDisable()
	{
		Messenger.RemoveListener<string>("nextMap", NextMap);
		instance = null;
	}

	public void ShakeCamera()
	{
		isShaking = true;
		shakeElapsed = 0f;
		// Starting shakeInElapsed at shakeInDelay makes the first AnimateCamera frame pick a shake
		// offset at once.
		shakeInElapsed = shakeInDelay;
		lastCameraPos = gameCamera.transform.position;
	}

	public void NextMap(string message)
	{
		// "newStage" arrives after Teleport's fade-out. The stage is rebuilt and changingMap stays
		// set until the fade-in finishes.
		if (message == "newStage")
		{
			RegenerateStage();
			HidePortalIndicator();
			changingMap = true;
		}
		else if (message == "stageTransFinish")
		{
			elena.sprite.Resume();
			gameController.ResetController();
			gamePaused = false;
			gameStarted = true;
			touchPortal = false;
			changingMap = false;
			// With a boss present, the HP bar grows from the zero width set by ShowBossBar to full
			// over 3 seconds. The camera slides to x 29.3 over 5 seconds and then back to the
			// saved x, and SlideLeftComplete shows the controller again.
			if (bossEnemy != null)
			{
				bossHPFront.transform.DOScaleX(1f, 3f).OnComplete(BossBarComplete);
				bossHPTweening = true;
				cameraXSlidePos = instance.gameCamera.transform.position.x;
				instance.gameCamera.transform.DOMoveX(29.3f, 5f).SetEase(Ease.OutCirc).OnComplete(SlideRightComplete);
				bossEnemy.PlayStartSound();
				gameController.HideController();
			}
		}
	}

	public void SetAbnormalInd(string abnormal)
	{
		abnormalIndLabel.text = abnormal;
	}

	public void Create()
	{
		// Set first, because the init steps below go through static members that read instance.
		instance = this;
		InitGameController();
		PoolObject();
		ShowPortal();
		InitGameUnit();
		InitBossHpBar();
		InitFakeData();
		StartStage();
	}

	private IEnumerator CUpdate()
	{
		Debug.Log(Time.deltaTime);
		yield return new WaitForSeconds(0.1f);
		StartCoroutine(CUpdate());
	}

	private void InitGameUnit()
	{
		elena.InitSprite(elena.transform.position.x, elena.transform.position.y);
		elena.ReInitNewAttributes();
		elena.ResetUnit();
		miniMap.AddIndicator(elena.gameObject, "Lucy");
	}

	private void PoolObject()
	{
	}

	public static void DropItem(Vector3 pos, int type, int additionalValue = 0)
	{
		instance.itemDropper.Drop(pos, type, additionalValue);
	}

	private void InitBossHpBar()
	{
	}

	public static void LastStage()
	{
		// Stops portal checks in Update, pauses units and hides the controller.
		instance.lastStage = true;
		unitPaused = true;
		instance.gameController.HideController(false);
	}

	public static void LastBoss()
	{
		instance.lastStage = true;
	}

	private void SlideRightComplete()
	{
		instance.gameCamera.transform.DOMoveX(cameraXSlidePos, 2f).SetEase(Ease.OutCirc).OnComplete(SlideLeftComplete);
	}

	private void SlideLeftComplete()
	{
		unitPaused = false;
		gameController.ShowController();
		bossCameraTweening = false;
	}

	public void ShowBossBar(BelviriaEnemy boss)
	{
		bossEnemy = boss;
		// The bar starts at zero width so the NextMap tween can fill it. Outside the last boss
		// battle, bossCameraTweening stops AnimateCamera from following the player until the slide
		// finishes.
		bossHPFront.transform.localScale = new Vector3(0f, 1f, 1f);
		if (!BelviriaGameData.isLastBoosBattle)
		{
			bossCameraTweening = true;
		}
		gameCamera.transform.position = new Vector3(mapBoundLeft, gameCamera.transform.position.y, gameCameraZ);
	}

	private void BossBarComplete()
	{
		bossHPTweening = false;
	}

	private void RefreshHPMPBar()
	{
		int maxHP = elena.attributes[BelviriaAttribute.HP].GetModifiedValue();
		int maxMana = elena.attributes[BelviriaAttribute.MP].GetModifiedValue();
		int expToLevel = elena.ExpToLevel;
		int curLevel = elena.Level;
		if (lastCurLevel != curLevel)
		{
			lastCurLevel = curLevel;
			NameTextField.text = lastCurLevel.ToString();
		}
		// Animates the trailing white bar on every call, before the change check. It can therefore
		// finish its motion on frames where the stats stayed the same.
		if (whiteHPAnimElapsed < whiteHPAnimDelay)
		{
			whiteHPAnimElapsed += Time.deltaTime;
			hpBarWhite.fillAmount = lastHPRatio + (targetHPRatio - lastHPRatio) * (whiteHPAnimElapsed / whiteHPAnimDelay);
			if (whiteHPAnimElapsed >= whiteHPAnimDelay)
			{
				hpBarWhite.fillAmount = targetHPRatio;
			}
		}
		// Nothing else is rewritten while HP, mana and experience all equal their cached values.
		if (lastCurHP == elena.curHP && lastCurMana == elena.curMana && lastCurAdd == elena.Exp)
		{
			return;
		}
		// Example: HP drops from 80 to 50 of 100. The front bar jumps from 0.8 to 0.5, while the
		// white bar moves from 0.8 through 0.65 at 0.2 seconds to 0.5 at 0.4 seconds.
		lastHPRatio = hpImg.fillAmount;
		lastCurHP = elena.curHP;
		lastCurMana = elena.curMana;
		lastCurAdd = elena.Exp;
		float hpRatio = (float)lastCurHP / maxHP;
		hpImg.fillAmount = hpRatio;
		manaImg.fillAmount = (float)lastCurMana / maxMana;
		addImg.fillAmount = (float)lastCurAdd / expToLevel;
		targetHPRatio = hpRatio;
		whiteHPAnimElapsed = 0f;
		// Tints by HP ratio: 20% or less is red with a white trail, 40% or less is yellow,
		// anything higher is green. A ratio of 0.3 picks yellow.
		if (hpRatio <= 0.2f)
		{
			if (hpImg.color != redHP)
			{
				hpImg.color = redHP;
			}
			if (hpBarWhite.color != Color.white)
			{
				hpBarWhite.color = Color.white;
			}
		}
		else if (hpRatio <= 0.4f)
		{
			if (hpImg.color != yellowHP)
			{
				hpImg.color = yellowHP;
			}
			if (hpBarWhite.color != redWhiteHP)
			{
				hpBarWhite.color = redWhiteHP;
			}
		}
		else
		{
			if (hpImg.color != greenHP)
			{
				hpImg.color = greenHP;
			}
			if (hpBarWhite.color != redWhiteHP)
			{
				hpBarWhite.color = redWhiteHP;
			}
		}
	}

	public static void ShowCombo()
	{
		instance.comboMgr.ShowCombo();
		instance.elena.TriggerCombo(instance.comboMgr.curCombo);
		// Only every 50th combo changes the bonus, using integer division. A combo of 100 gives
		// 100 / 50 = 2, so +10 ATK and +4 CRIT. The bonus stays until ComboEnded clears it.
		if (instance.comboMgr.curCombo % 50 == 0)
		{
			int damageBonus = instance.comboMgr.curCombo / 50 * 5;
			int critBonus = instance.comboMgr.curCombo / 50 * 2;
			instance.elena.attributes[BelviriaAttribute.ATK].comboValue = damageBonus;
			instance.elena.attributes[BelviriaAttribute.CRIT].comboValue = critBonus;
			instance.comboMgr.comboBonusText.text = "+" + damageBonus + " Damage\n+" + critBonus + " Critical";
		}
	}

	public void ComboEnded()
	{
		if (BelviriaUserData.core.swordParticle)
		{
			elena.swordSlash.HideParticle();
		}
		elena.attributes[BelviriaAttribute.ATK].comboValue = 0;
		elena.attributes[BelviriaAttribute.CRIT].comboValue = 0;
		comboMgr.comboBonusText.text = string.Empty;
	}

	public void ShowPortalIndicator()
	{
		indicatorIsShowing = true;
		showPortalElapsed = 0f;
		showPortalBlinkElapsed = 0f;
		NGUITools.SetActive(portalIndicator.gameObject, true);
		portalIndicator.Show();
	}

	public void HidePortalIndicator()
	{
		if (portalIndicator.gameObject.activeSelf)
		{
			NGUITools.SetActive(portalIndicator.gameObject, false);
		}
	}

	public static void ShowPortal()
	{
		instance.mapPortal.gameObject.SetActive(true);
		instance.miniMap.AddIndicator(instance.mapPortal.gameObject, "Portal");
	}

	public static void HidePortal()
	{
		instance.mapPortal.gameObject.SetActive(false);
		instance.miniMap.DeactiveIndicator(instance.mapPortal.gameObject);
	}

	private void RegenerateStage()
	{
		Vector3 position = elena.transform.position;
		// The player is put back at the left start x. Its z takes the value of its y.
		position.x = -11.15f;
		position.z = position.y;
		elena.transform.position = position;
		elena.SetState("idle");
		gameMgr.NextStage();
		// The fade-in ends by sending "stageTransFinish" on the "nextMap" channel, which NextMap
		// handles.
		TransitionManager.Instance.FadeInOnly("nextMap", "stageTransFinish");
	}

	private void StartStage()
	{
		gameMgr.GenerateMapData();
		gameStarted = true;
	}

	public static void LoadStory(string id)
	{
		// Hides the top UI, minimap and pause button but keeps the controller visible during the
		// story.
		HideUI(false);
		instance.gameStory.LoadStory(id);
	}

	private void InitGameController()
	{
		gameController.InitController(gameController.controllerMode);
	}

	public static void AddIndicator(BelviriaUnit unit, string type)
	{
		instance.miniMap.AddIndicator(unit.gameObject, type);
	}

	public static void RemoveIndicator(GameObject unit)
	{
		instance.miniMap.DeactiveIndicator(unit);
	}

	private void InitFakeData()
	{
	}

	protected override void OnTap(TapGesture gesture)
	{
		if (!unitPaused && !gamePaused)
		{
		}
	}

	public void Continue()
	{
		gameCamera.gameObject.SetActive(true);
		gameBackCamera.gameObject.SetActive(true);
		gameBackCamera2.gameObject.SetActive(true);
		gameStaticCamera.gameObject.SetActive(true);
		gamePaused = false;
	}

	protected override void OnFingerDown(FingerDownEvent evt)
	{
		if (gamePaused || elena.isDied)
		{
			return;
		}
		gameController.OnTouchBegan(evt);
		// -999 marks that no finger owns movement. The first finger down after that claims it, and
		// OnFingerUp releases it.
		if (gameController.moveFingerIndex == -999)
		{
			gameController.moveFingerIndex = evt.Finger.Index;
		}
		if (evt.Selection == null || !gameController.IsEnable() || gameStory.IsActive())
		{
			return;
		}
		if (evt.Selection.name == "controllerAttack")
		{
			// A tap on the attack button is ignored while the player is using a skill.
			if (!elena.IsUsingSkill)
			{
				gameController.attackFingerIndex = evt.Finger.Index;
				elena.Attack();
			}
		}
		else if (evt.Selection.name == "SkillBlock")
		{
			// A press on a skill block only records the finger, the block, the start position and
			// a fresh timer. OnFingerUp decides between swipe, use or nothing.
			gameController.skillFingerIndex = evt.Finger.Index;
			curTouchSKill = evt.Selection.gameObject.GetComponent<BelviriaSkillBlock>();
			usingSkill = true;
			lastRevolverPos = evt.Position;
			touchSkillElapsed = 0f;
		}
	}

	protected override void OnFingerMove(FingerMotionEvent evt)
	{
		if (!gamePaused && !elena.isDied && evt.Finger.Index == gameController.moveFingerIndex)
		{
			gameController.OnTouchMove(evt);
		}
	}

	public bool CheckIfHasResurection()
	{
		int i = 0;
		// Only the first block with category "special" decides the result. It returns true only
		// when its count is above zero, and later blocks are not checked.
		for (int count = gameController.skillBlocks.Count; i < count; i++)
		{
			BelviriaSkillBlock skillBlock = gameController.skillBlocks[i];
			if (skillBlock != null && skillBlock.skillData != null && skillBlock.skillData.category == "special")
			{
				curTouchSKill = skillBlock;
				if (skillBlock.skillData.count > 0)
				{
					return true;
				}
				return false;
			}
		}
		return false;
	}

	public void UseResurrection()
	{
		if (curTouchSKill != null)
		{
			BelviriaSkillData skillData = curTouchSKill.skillData;
			abilityManager.UseItem(skillData.id, elena, skillData);
			// Uses up one of the items, updates its count display and starts its cooldown.
			skillData.count--;
			curTouchSKill.ResetItemCount();
			gameController.CheckSkillUsage();
			curTouchSKill.SetCoolDown(skillData.coolingDown);
			BelviriaServiceAnalytic.core.Log("Game_Resurrection");
			// If the boss had already died when the player fell, open dialogs are closed and the
			// 15-second result countdown restarts. OpenSuccessResult then checks again whether the
			// player is dead.
			if (IsGameEnded)
			{
				BelviriaDialogController.core.RemoveAllDialog();
				openResultElapsed = 0f;
				IsGameEnded = true;
			}
			if (bossEnemy != null && !bossEnemy.isDied)
			{
				bossEnemy.PlayerResurrected();
			}
		}
	}

	public void StageSuccess()
	{
		// lapTime reads "mm:ss:cc" and timeStamp is the same digits with no separators. The
		// statistic value is 14.3% of the gold, truncated, so 1000 gold gives 143.
		string lapTime = GetStringTime(minutes) + ":" + GetStringTime(second) + ":" + GetStringTime(miliseconds);
		string timeStamp = GetStringTime(minutes) + string.Empty + GetStringTime(second) + string.Empty + GetStringTime(miliseconds);
		int statiscticValue = (int)(goldObtained * 0.143f);
		BelviriaResultController.core.Show(true, BelviriaGameData.curMapDifficulty, lapTime, timeStamp, killCount, flinchCount, goldObtained, statiscticValue);
		BelviriaServiceAnalytic.core.Log("Game_Clear");
		elena.SetState("idle");
		gamePaused = true;
		unitPaused = true;
		HideUI();
	}

	public void StageFailed()
	{
		BelviriaDialogController.core.RemoveAllDialog();
		// Setting openResultElapsed to the full delay stops Update's countdown from opening a
		// second result. IsGameEnded also makes Pause ignore further calls.
		IsGameEnded = true;
		openResultElapsed = openResultDelay;
		string lapTime = GetStringTime(minutes) + ":" + GetStringTime(second) + ":" + GetStringTime(miliseconds);
		string timeStamp = GetStringTime(minutes) + string.Empty + GetStringTime(second) + string.Empty + GetStringTime(miliseconds);
		int statiscticValue = (int)(goldObtained * 0.143f);
		BelviriaResultController.core.Show(false, BelviriaGameData.curMapDifficulty, lapTime, timeStamp, killCount, flinchCount, goldObtained, statiscticValue);
		BelviriaServiceAnalytic.core.Log("Game_Failed");
		gamePaused = true;
		unitPaused = true;
		HideUI();
	}

	public void Pause(bool showHowToPlay = false)
	{
		if (IsGameEnded)
		{
			return;
		}
		// Toggles the pause state. The normal menu path also disables the game cameras, and
		// Continue turns them back on.
		gamePaused = !gamePaused;
		if (!showHowToPlay)
		{
			BelviriaMenuController.core.Show();
			gameCamera.gameObject.SetActive(false);
			gameBackCamera.gameObject.SetActive(false);
			gameBackCamera2.gameObject.SetActive(false);
			gameStaticCamera.gameObject.SetActive(false);
		}
		else
		{
			BelviriaMenuController.core.ShowHowToPlay();
		}
	}

	protected override void OnFingerUp(FingerUpEvent evt)
	{
		if (evt.Selection != null && gameController.IsEnable() && !gameStory.IsActive())
		{
			if (unitPaused || UsingSpecialSkill)
			{
				return;
			}
			if (BelviriaDialogController.core.GetDialogLength() > 0)
			{
				return;
			}
			if (evt.Selection.name == "inGameMenuBtn")
			{
				Pause();
			}
		}
		// Releasing the movement finger ends movement even when the menu button was hit.
		if (evt.Finger.Index == gameController.moveFingerIndex)
		{
			gameController.OnTouchEnded(evt);
			gameController.moveFingerIndex = -999;
		}
		if (elena.IsImmobilized() || gamePaused || elena.isDied)
		{
			return;
		}
		bool isSpecialSkill = false;
		if (curTouchSKill != null && curTouchSKill.skillData != null && curTouchSKill.skillData.category == "special")
		{
			isSpecialSkill = true;
		}
		if (!usingSkill || gameController.skillFingerIndex != evt.Finger.Index)
		{
			return;
		}
		usingSkill = false;
		gameController.skillFingerIndex = -999;
		Vector2 position = evt.Position;
		// Manhattan distance from the press point. Example: a press at (100,200) and a release at
		// (140,230) give 40 + 30 = 70, which is at least 50, so the skill set rotates in direction
		// -1 because the finger moved right.
		float swipeDistance = Mathf.Abs(position.x - lastRevolverPos.x) + Mathf.Abs(position.y - lastRevolverPos.y);
		float rotateDirection = (position.x - lastRevolverPos.x > 0f) ? -1 : 1;
		if (swipeDistance >= minRangeToRotate)
		{
			gameController.RotateSkill(rotateDirection);
			return;
		}
		if (elena.isDied && !isSpecialSkill)
		{
			return;
		}
		if (elena.IsUsingSkill || (touchSkillElapsed >= touchSkillExecute))
		{
			return;
		}
		if (curTouchSKill != null)
		{
			BelviriaSkill skill = curTouchSKill.skill;
			BelviriaSkillData skillData = curTouchSKill.skillData;
			if (skillData != null)
			{
				if (skill != null)
				{
					skill.skillData = skillData;
				}
				if (!curTouchSKill.IsCoolDown && !curTouchSKill.IsDisabled && !curTouchSKill.Silenced)
				{
					int mana = skillData.mana;
					if (elena.curMana >= mana)
					{
						bool skillUsed = true;
						// Tapping an item consumes one from its count. Special items, such as the
						// one DiedChoice looks for, can't be used by tap and get no mana or
						// cooldown charge.
						if (skillData.type == "Item")
						{
							if (skillData.count > 0)
							{
								if (skillData.category == "special")
								{
									skillUsed = false;
								}
								else
								{
									abilityManager.UseItem(skillData.id, elena, skillData);
									skillData.count--;
									curTouchSKill.ResetItemCount();
								}
							}
							else
							{
								skillUsed = false;
							}
						}
						else if (skillData.type == "Sword")
						{
							// Sword skills are refused while the player is in the attack state.
							if (elena.GetState() == "attack")
							{
								skillUsed = false;
							}
							else
							{
								skillData.InitDamage();
								elena.SetSwordSkill(skillData);
								abilityManager.UseSwordSkill(skillData.id, elena, skillData);
							}
						}
						else if (skill != null)
						{
							elena.UseSkill(skill);
						}
						// Mana and cooldown are only charged when the skill actually went off.
						if (skillUsed)
						{
							elena.curMana -= mana;
							gameController.CheckSkillUsage();
							curTouchSKill.SetCoolDown(skillData.GetCoolDown());
						}
					}
				}
			}
		}
	}

	public void HealHP(int val)
	{
		effectMgr.Show(BelviriaResource.instance.E_useHPItem, elena);
		damageMgr.Show(val, false, elena, 1);
		BelviriaResource.instance.PlayHealSound();
		elena.curHP += val;
		int maxHP = elena.attributes[BelviriaAttribute.HP].GetModifiedValue();
		// Healing is capped at the modified maximum HP.
		if (elena.curHP > maxHP)
		{
			elena.curHP = maxHP;
		}
	}

	public void HealMana(int val)
	{
		effectMgr.Show(BelviriaResource.instance.E_useMPItem, elena);
		damageMgr.Show(val, false, elena, 2);
		BelviriaResource.instance.PlayHealSound();
		elena.curMana += val;
		int maxMana = elena.attributes[BelviriaAttribute.MP].GetModifiedValue();
		if (elena.curMana > maxMana)
		{
			elena.curMana = maxMana;
		}
		// Mana changed, so skill usability is checked again.
		gameController.CheckSkillUsage();
	}

	protected override void OnFingerHover(FingerHoverEvent evt)
	{
	}

	protected override void OnFingerStationary(FingerMotionEvent evt)
	{
	}

	public static void GetItemDrop(int type, int additionalValue = 0)
	{
		// Type 1 plays the diamond sound and shows a 1 with display type 6; it adds no gold.
		if (type != 1)
		{
			BelviriaResource.instance.PlaySE(BelviriaResource.instance.A_getItem);
			int baseGold = instance.gameMgr.goldRatio;
			baseGold += additionalValue;
			// Gold is goldRatio plus additionalValue, doubled for type 3 and tripled for type 0,
			// then scaled by a random factor from 0.4 to 1.7 and truncated. Example: goldRatio 10,
			// type 0 gives a base of 30 and a payout of 12 to 51.
			if (type == 3)
			{
				baseGold *= 2;
			}
			else if (type == 0)
			{
				baseGold *= 3;
			}
			int gold = (int)Random.Range(baseGold * 0.4f, baseGold * 1.7f);
			instance.damageMgr.Show(gold, false, instance.elena, 5);
			instance.goldObtained += gold;
		}
		else if (type == 1)
		{
			BelviriaResource.instance.PlaySE(BelviriaResource.instance.A_getDiamond);
			instance.damageMgr.Show(1, false, instance.elena, 6);
		}
	}

	private string GetStringTime(int val)
	{
		// Pads to two digits, so 7 becomes "07".
		if (val < 10)
		{
			return "0" + val;
		}
		return val.ToString();
	}

	private void OpenSuccessResult()
	{
		// Reached once the end countdown finishes. A dead player gets the revive dialog instead of
		// the success screen.
		if (!elena.isDied)
		{
			StageSuccess();
		}
		else
		{
			DiedChoice();
		}
	}

	protected override void Update()
	{
		// Runs every frame, even while paused, so the camera and parallax layers keep tracking.
		AnimateCamera();
		if (teleportElapsed > 0f)
		{
			teleportElapsed -= Time.deltaTime;
			if (teleportElapsed <= 0f)
			{
				teleportElapsed = 0f;
				CheckPortal(true);
			}
		}
		if (elena != null && elena.isDied && afterDiedElapsed < afterDiedDelay)
		{
			afterDiedElapsed += Time.deltaTime;
			if (afterDiedElapsed >= afterDiedDelay)
			{
				DiedChoice();
			}
		}
		if (BelviriaSkillEffect.core != null)
		{
			// The minimap is hidden by alpha while paused or while the blind effect shows, and
			// only when its alpha is exactly 0 or 1.
			if (BelviriaUserData.core.showMiniMap && !gamePaused && !BelviriaSkillEffect.core.IsBlindShowing)
			{
				if (miniMap.rootPanel.alpha == 0f)
				{
					miniMap.rootPanel.alpha = 1f;
				}
			}
			else if (miniMap.rootPanel.alpha == 1f)
			{
				miniMap.rootPanel.alpha = 0f;
			}
			// The controller is hidden while paused or during the boss camera slide.
			if (gamePaused || bossCameraTweening)
			{
				if (gameController.IsEnable())
				{
					gameController.HideController();
				}
			}
			else if (!gameController.IsEnable())
			{
				gameController.ShowController();
			}
			if (!gamePaused)
			{
				gameElapsed += Time.deltaTime;
				if (IsGameEnded)
				{
					// Every 2.4 seconds the map is checked for dropped items. If none are left,
					// the result opens at once and the rest of this frame is skipped; otherwise it
					// opens when the full 15 seconds have passed.
					if (openResultElapsed < openResultDelay)
					{
						openResultElapsed += Time.deltaTime;
						if (checkItemDropElapsed < checkItemDropDelay)
						{
							checkItemDropElapsed += Time.deltaTime;
							if (checkItemDropElapsed >= checkItemDropDelay)
							{
								checkItemDropElapsed = 0f;
								if (itemDropper.CheckDroppedItemsLeft() == 0)
								{
									Debug.Log("No Item Found on the Map!!");
									openResultElapsed = openResultDelay;
									OpenSuccessResult();
									return;
								}
							}
						}
						if (openResultElapsed >= openResultDelay)
						{
							Debug.Log("There are Item Left, Opening Result Screen !!");
							OpenSuccessResult();
						}
					}
				}
				else
				{
					// The clock stops once the game has ended. Example: 125.37 seconds gives 2
					// minutes, 5 seconds and 37 hundredths.
					second = (int)(gameElapsed % 60f);
					miliseconds = (int)(gameElapsed * 100f % 100f);
					minutes = (int)(gameElapsed / 60f % 60f);
				}
				if (!unitPaused)
				{
					RefreshHPMPBar();
					if (bossEnemy != null) UpdateGameBoss();
				}
				if (touchSkillElapsed < touchSkillExecute)
				{
					touchSkillElapsed += Time.deltaTime;
				}
				if (indicatorIsShowing && showPortalElapsed < showPortalDelay)
				{
					showPortalElapsed += Time.deltaTime;
					if (showPortalElapsed >= showPortalDelay)
					{
						indicatorIsShowing = false;
						HidePortalIndicator();
					}
				}
				// Portal checks are skipped on the last stage and while a teleport is already
				// pending.
				if (!lastStage && mapPortal.gameObject.activeSelf && teleportElapsed == 0f)
				{
					CheckPortal();
				}
			}
		}
	}

	private void AnimateCamera()
	{
		float shakeY = 0f;
		if (isShaking && shakeElapsed < shakeDelay)
		{
			shakeElapsed += Time.deltaTime;
			if (shakeInElapsed <= shakeInDelay)
			{
				shakeInElapsed += Time.deltaTime;
				if (shakeInElapsed >= shakeInDelay)
				{
					shakeInElapsed = 0f;
					shakeY = lastCameraPos.y + Random.Range(1, 1);
				}
			}
			if (shakeElapsed >= shakeDelay)
			{
				isShaking = false;
			}
		}
		cameraPosBuffer = Vector3.zero;
		if (!bossCameraTweening)
		{
			Vector3 position = elena.transform.position;
			position.z = gameCameraZ;
			if (shakeY == 0f)
			{
				position.y += 4f;
			}
			else
			{
				position.y = shakeY;
			}
			// Eases toward a point 4 above the player at a rate of 5 × deltaTime, then clamps x to
			// the map bounds.
			gameCamera.transform.position = Vector3.Slerp(gameCamera.transform.position, position, 5f * Time.deltaTime);
			cameraPosBuffer = gameCamera.transform.position;
			cameraPosBuffer.x = Mathf.Clamp(cameraPosBuffer.x, mapBoundLeft, mapBoundRight);
			cameraPosBuffer.y = shakeY;
			gameCamera.transform.position = cameraPosBuffer;
		}
		// Parallax: the back cameras follow the main camera at a quarter and half of its x, at z
		// -5. A main x of 20 puts them at 5 and 10.
		cameraPosBuffer.x = gameCamera.transform.position.x * 0.25f;
		cameraPosBuffer.z = -5f;
		gameBackCamera.transform.position = cameraPosBuffer;
		cameraPosBuffer.x = gameCamera.transform.position.x * 0.5f;
		gameBackCamera2.transform.position = cameraPosBuffer;
	}

	private void UpdateGameBoss()
	{
		float curHP = bossEnemy.curHP;
		// The bar fill is only rewritten when the boss HP changed.
		if (lastHPBoss != curHP)
		{
			lastHPBoss = curHP;
			bossHPFront.fillAmount = curHP / bossEnemy.maxHP;
		}
	}

	private void CheckPortal(bool forceTeleport = false)
	{
		// Triggers when the player is at x 43.7 or more, has a scale x of -1 or less and is in the
		// "run" state. The first hit only arms the delay, and Update re-checks after 0.1 seconds
		// before forcing the teleport.
		if (!(elena.transform.position.x < 43.7f) && elena.transform.localScale.x <= -1f && elena.GetState() == "run")
		{
			if (forceTeleport)
			{
				Teleport();
			}
			else
			{
				teleportElapsed = teleportDelay;
			}
		}
	}

	private void Teleport()
	{
		// touchPortal blocks repeat triggers until NextMap clears it after the fade-in.
		if (!touchPortal)
		{
			gameStarted = false;
			touchPortal = true;
			gamePaused = true;
			elena.sprite.Pause();
			changingMap = true;
			if (BelviriaGameData.showLogs)
			{
				Debug.Log("Move to the next Stage");
			}
			TransitionManager.Instance.FadeOutOnly("nextMap", "newStage");
		}
	}

	public static void HideUI(bool hideController = true)
	{
		instance.topUIContainer.SetActive(false);
		if (hideController)
		{
			instance.gameController.HideController();
		}
		instance.miniMap.gameObject.SetActive(false);
		instance.inGamePauseBtn.SetActive(false);
	}

	public static void ShowUI()
	{
		// Does nothing when no session is active, unlike HideUI.
		if (instance != null)
		{
			instance.topUIContainer.SetActive(true);
			instance.gameController.ShowController();
			instance.miniMap.gameObject.SetActive(true);
			instance.inGamePauseBtn.SetActive(true);
		}
	}
}
