/*
 * Base MonoBehaviour for combat units, both friends and enemies, driven as a state machine keyed
 * by strings. SetState maps a state name to a per-frame handler stored in curStateFc and starts
 * the matching sprite clip. Update then advances the knockback tween, power-up and abnormal
 * status, pauses enemies during special skills, runs that handler, and clamps the unit into its
 * bounds. GetDamage applies defense, effects, flinch and knockback, and can call Died. Died
 * credits experience to the attacker through KillAUnit, and after the fade in ManageDied,
 * OnDiedComplete drops loot and despawns the unit into the "Game" pool. Attribute lists must be
 * filled, as InitStatAndAttribute does, before ResetUnit, GetDamage or LevelUp index them.
 */
using UnityEngine;
using System.Collections.Generic;
using Common.Utils;

public class BelviriaUnit : BelviriaMonoBehaviour {

	//Define something from BelviriaUnit	
	protected const float MAX_DAMAGE_REDUCTION = 0.5f;
	protected const float MAX_DEFENSE = 200.0f;

	public const int MELEE = 0;
	public const int RANGE = 1;
	public const int MAGIC = 2;
	
	/// <summary>
	/// Values of unitClan. FRIEND units build stats in InitStatAndAttribute, take their defense
	/// from the DEF attribute, lower the combo counter on normal hits and get hit protection; any
	/// other clan drops items on death.
	/// </summary>
	public const int FRIEND = 0;
	public const int ENEMY = 1;
		
	/// <summary>
	/// Values of unitMode. BOSS units never enter FLINCH from a hit, take half knockback and run
	/// ManageBlink every frame; BOSS and MINI_BOSS always drop silver or gold.
	/// </summary>
	public const string DEFAULT = "default";
	public const string MINI_BOSS = "miniBoss";
	public const string BOSS = "boss";
	
	//States
	public const string IDLE = "idle";
	/// <summary>
	/// State names used by SetState. Any name containing "attack" is treated as ATTACK plus a combo
	/// suffix, so "attack2" runs ManageAttack and plays the clip "attack2".
	/// </summary>
	public const string RUN = "run";
	public const string ATTACK = "attack";
	public const string WAIT = "wait";
	public const string SKILL = "skill";
	public const string DIED = "dead";
	public const string CAST = "cast";
	public const string CAST_FINISH = "cast_finish";
	public const string FLINCH = "flinch";
	public const string STEP_AWAY = "stepAway";
	public const string DEACTIVATE = "deactivate";

	public const int MOVE_STEP = 30;

	/// <summary>
	/// Indices into attackPowers; OnSpawned copies the SPLASH value into SPECIAL, CRITICAL and
	/// CONT_4. GetDamage also compares attackMode with CRITICAL, so an attackMode of 3 takes that
	/// branch.
	/// </summary>
	public const int NORMAL = 0;
	public const int SPLASH = 1;
	public const int SPECIAL = 2;
	public const int CRITICAL = 3;
	public const int CONT_4 = 4;
	public const int BLAST = 5;

	/// <summary>
	/// Element codes passed to GetDamage as attackMode, where -1 also means a plain hit. Modes up
	/// to DMG_NORMAL show the enemy slash effect, and only -1, DMG_NORMAL and DMG_FIRE get
	/// knockback.
	/// </summary>
	public const int DMG_NORMAL = 0;
	public const int DMG_FIRE = 1;
	public const int DMG_WATER = 2;
	public const int DMG_WIND = 3;
	public const int DMG_TUNDHER = 4;
	public const int DMG_EARTH = 5;
	public const int DMG_POISON = 6;

	/// <summary>
	/// Per-state frame rates that SetState copies into curFPS.
	/// </summary>
	protected int IDLE_FPS = 9;
	protected int SKILL_FPS = 11;
	protected int RUN_FPS = 9;
	protected int ATTACK_FPS = 14;
	protected int FLINCH_FPS = 9;
	
	/// <summary>
	/// Base knockback distance. GetDamage moves the unit by facing * ATTACK_STEP * knockbackPower,
	/// halved for bosses; an attackMode of CRITICAL moves it by 2 * ATTACK_STEP, which is 2.8
	/// units.
	/// </summary>
	protected float ATTACK_STEP = 1.4f;
	public int COMBO_DELAY = 1;//Delay for attack animation

	public AnimationCurve StatisticData;

	public BelviriaSwordSlash swordSlash;

	protected AudioSource audio;
	public int Level = 1;
    public int Exp = 0;
	public int curHP = 0;
	public int curMana = 0;	
	public int ExpToLevel = 0;
	public int maxHP ;
	
	public List<BelviriaStat> stats = new List<BelviriaStat>();
	public List<BelviriaAttribute> attributes = new List<BelviriaAttribute>();
	public List<BelviriaSkill> skills = new List<BelviriaSkill>();
	
	public List<BelviriaStatus> allStatus = new List<BelviriaStatus>();
	
	/// <summary>
	/// Handler Update calls every frame, chosen by SetState. DEACTIVATE and OnDiedComplete set it
	/// to null, after which Update runs no state logic.
	/// </summary>
	protected System.Action curStateFc;
	protected string curState = IDLE;
	protected string prevState = IDLE;
	protected string curStatus;
		
	protected int curFPS = 8;
		
	//Only Enemy
	public string unitMode = DEFAULT;
	
	public string unitID;
	
	public int unitIndex;//for boss only

	public int unitClan;
		
	protected int RunSpeed = 10;
		
	// Sprite
	public tk2dSpriteAnimator sprite;

	// Start BelviriaMonster Data
	protected Vector2 direction = new Vector2(0f,0f);
	
	/// <summary>
	/// Cleared on every state change so that ManageRun calls StartMoving once per RUN entry.
	/// </summary>
	protected bool startMoving = false;
	
	protected Vector2 startPosition = new Vector2(0f,0f);
	
	protected Vector2 targetPosition = new Vector2(0f,0f);
	
	protected float travelTime = 0f;
	
	protected float travelledTime = 0f;
	
	protected float moveDistance = 0f;
	
	protected float pxMove = 0f;
	
	/// <summary>
	/// Reset to 0 by SetState and advanced at the end of Update, so it holds the time spent in the
	/// current state.
	/// </summary>
	protected float stateElapsed;
	
	public float movementXSpeed = 0f;
	
	public float movementYSpeed = 0f;
			
	public bool isAttacking = false;	

	/// <summary>
	/// Index into attackModifier when Resurrection computes attackPower. UseSkill, SkillFinish and
	/// ManageCastFinish set it to 1, and ResetUnit sets it to 0.
	/// </summary>
	public int attackCombo = 1;
		
	public int totalAttack = 3;
		
	protected int[] attackMode = new int[7] {-1,0,0,1,4,2,2};
		
	protected float[] attackModifier = new float[9] {0.0f,1.0f, 1.0f,1.0f, 0.8f, 1.3f, 1.5f, 2.0f, 0.5f};
	
	protected float[] attackRange = new float[8] {0.0f,4.0f, 4.0f, 5.0f, 5.0f, 5.0f, 5.0f, 4.0f};
	
	protected float[] startAttackRange = new float[8] {0.0f,4.0f, 4.0f, 5.0f, 5.0f, 5.0f, 5.0f, 4.0f};
	
	protected int[] attackAngle = new int[8] {0,40, 40, 40, 40, 40, 40, 40};
	
	public List<AudioClip> attackSounds = new List<AudioClip>();
	
	public int isHitting = 0;
		
	public int isVoice = 0;
		
	public AudioClip castingSound = null;
	
	public List<AudioClip> voiceSounds = new List<AudioClip>();
	
	public bool isDied = false;
		
	//For knockback
	public BelviriaUnit attackingUnit = null;
		
	public BelviriaUnit targetUnit = null;
	
	// position
	public Vector3 position = new Vector3(0f,0f,0f);
		
	/// <summary>
	/// SetState draws a new randomDelay between these bounds on every state change.
	/// </summary>
	protected float randomMinDelay = 500f;
		
	protected float randomMaxDelay = 3000f;
		
	protected float randomDelay = 1000f;	
		
	protected int stepAwayDistance = 7;	

	public int totalAdd = 100;
	public int curAdd = 10;
	
	public float unitScale = 1f;		
	
	protected int footStepFrame;
	
	protected int[] attackPowers = new int[7];
	
	public int attackPower = 0;
	/// <summary>
	/// For friends, GetDamage reloads this from the DEF attribute on each hit. Other units keep
	/// whatever value they were given.
	/// </summary>
	public int defensePower = 0;//defensepower is read as a % of MAX_DEFENSE
	
	public bool visible = true;

	protected bool spawned = false;

	protected string lastAttackCombo = "";

	/// <summary>
	/// Used as bounds, not as a true rect: x is the minimum x, width the maximum x, y the ceiling
	/// for friends and height the floor. Update clamps position against them every frame.
	/// </summary>
	protected Rect unitBound = new Rect(-13.9f, -1f,43.7f,-9f);
	protected Vector3 swordPosition = new Vector3(0f, 0f, -1);	

	protected Color normal = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	protected Color hitted = new Color(1.0f, 0f, 0f, .5f);
	protected Color32 beforeAttack = new Color32(255, 62, 62, 255);

	/// <summary>
	/// Faded colour that hit protection blinks between, alternating with normal.
	/// </summary>
	protected Color protection = new Color(1.0f,1.0f,1.0f,0.3f);

	protected bool executeNextAttack = false;

	protected GameObject shadowGO;
	protected tk2dSprite shadowSprite;
	protected GameObject weaponShadowGO;

	public tk2dSpriteAnimator shadow;
	public tk2dSpriteAnimator weaponShadow;
	
	protected BelviriaSword weapon;
	public tk2dSpriteAnimator weaponAnim;
	public tk2dSpriteAnimator weaponShadowAnim;

	// used when attack taken
	protected float delayAfterHit = 1.0f;
	protected float delayAfterHitElapsed = 0f;
	
	/// <summary>
	/// Friend-only invulnerability blink; GetDamage (except poison) and Resurrection start it, and
	/// Update runs it for hitProtectionDelay.
	/// </summary>
	public bool hitProtection = false;

	protected float hitProtectionDelay = 1.0f;
	protected float hitProtectionElapsed = 0f;

	/// <summary>
	/// Update switches between protection and normal colour each time this 0.08 s interval elapses.
	/// </summary>
	protected float blinkProtectDelay = .08f;
	protected float blinkProtectElapsed = 0f;

	protected float blinkDelay = .06f;
	protected float blinkElapsed = 0f;

	/// <summary>
	/// Death fade length. ManageDied advances the fade only while startFadeOut is true, and Died
	/// clears that flag.
	/// </summary>
	protected float diedDelay = 2.0f;
	protected float diedElapsed = 0;
	
	public bool extendsBounds = false;
	
	protected bool startFadeOut = false;

	protected Color shadowColor = new Color(0, 0, 0, .3f);

	/// <summary>
	/// Despite its name, CreateShadow uses this as the shadow's local z offset.
	/// </summary>
	protected const float shadowAlpha = 0.3f;
	
	//For Skills
	public List<string> gameSkill = new List<string>(8);
	public List<BelviriaEquipmentData> equipment = new List<BelviriaEquipmentData>(4);
	
	// casting skill
	protected BelviriaSkill curCastSkill;
	/// <summary>
	/// Cast timer: UseSkill loads castDelay from the skill's cast time, and ManageCast counts
	/// castElapsed up to it.
	/// </summary>
	protected float castElapsed = 0f;
	protected float castDelay = 0f;
	
	protected float enableDamageDelay = 0.2f;
	protected float enableDamageElapsed = 0f;
	
	protected PathologicalGames.SpawnPool gamePool;

    public bool IsUsingSkill = false;

	public Transform colTarget = null;
    /// <summary>
    /// Guards InitStatAndAttribute so it runs at most once per instance.
    /// </summary>
    private bool statAndAttributeInited = false;
    protected BelviriaAchievementController acvController;

	public BelviriaAbnormal abnormalStatus;
	public BelviriaPowerUp powerUpStatus;
	protected bool lockSound = false;
	
	//for beyond skill
	public bool canBeInterupted = false;
	
	protected Color32 freezeColor = new Color32(122, 122, 227, 255);
	
	// for race skill
	
	public bool IsUsingSpecialSkill = false;

	protected BelviriaCastManager castBar;
	
	//For mastery system
	public int swordMasteryDamage = 0;
	public int forceMasteryPercentageDamage = 0;	
	
	protected Vector3 scaleVector = Vector3.one;
	
	/// <summary>
	/// Knockback tween state. Tween fills these fields, and Update interpolates x linearly from
	/// startXTweenPos to endXTweenPos over kbTweenDelay seconds.
	/// </summary>
	private bool kbTweening = false;
	private float kbTweenDelay = 0.2f;
	private float kbTweenElapsed = 0f;
	private float startXTweenPos;
	private float endXTweenPos;	
	
	//For the result, reporting
	protected int additionalItemValue = 0;
	protected int goldPercentage = 0;
	protected int silverPercentage = 0;
	
	//For Armor Skin
	protected float shadowYOffset = 0f;

	protected int executeSkillFrame = 2;
	protected int skillFrame = -1;

	/// <summary>
	/// Tint kept during the death fade; ManageDied only lowers alpha.
	/// </summary>
	protected float red = 1.0f;
	protected float green = 1.0f;
	protected float blue = 1.0f;
	
	/// <summary>
	/// Shadow size relative to the sprite's scale, applied in CreateShadow.
	/// </summary>
	protected float shadowScale = 0.7f;

	// variable for recheck defense
    private static Dictionary<string, int> recheckDefenseValues;

	/// <summary>
	/// Sets up only when no animator was assigned beforehand; OnSpawned repeats this setup but
	/// without the scale step. The new x scale keeps any excess over 1 and adds the screen ratio,
	/// so a scale of 1.2 with a ratio of 1.5 becomes 1.7.
	/// </summary>
	protected override void Start () {
		if(sprite == null) {
			sprite = GetComponent<tk2dSpriteAnimator>();
		  sprite.AnimationCompleted = AnimationComplete;
			CreateShadow();
			position = transform.position;
			InitEquipment();

            float spriteSx = sprite.Sprite.scale.x - 1.0f;
            sprite.Sprite.scale = new Vector3(BelviriaGameData.GetRatio() + spriteSx, 1.0f, 1.0f);
            if(BelviriaGameData.showLogs) { Debug.Log("Scale Ratio : " + BelviriaGameData.GetRatio()); }
		}
		
		if(gamePool == null) gamePool = PathologicalGames.PoolManager.Pools["Game"];
		if(colTarget == null) colTarget = transform.FindChild("target");
	}

    /// <summary>
    /// Loads the current map level's experience reward, max HP and attack into every unit, whatever
    /// its clan; all four attack slots share the same value.
    /// </summary>
    protected virtual void OnSpawned()
    {

        Exp = BelviriaGameData.GetCurObtainedExp(BelviriaGameMgr.instance.curMapData.Level);

        maxHP = BelviriaGameData.GetCurEnemyHP(BelviriaGameMgr.instance.curMapData.Level);

        attackPowers[SPLASH] = BelviriaGameData.GetCurEnemyAttack(BelviriaGameMgr.instance.curMapData.Level);
        attackPowers[SPECIAL] = attackPowers[SPLASH];
        attackPowers[CRITICAL] = attackPowers[SPLASH];
        attackPowers[CONT_4] = attackPowers[SPLASH];

        if (sprite == null)
        {
            sprite = GetComponent<tk2dSpriteAnimator>();
            sprite.AnimationCompleted = AnimationComplete;
            CreateShadow();
            position = transform.position;
            InitEquipment();
        }

        if (gamePool == null) gamePool = PathologicalGames.PoolManager.Pools["Game"];

        // Puts the sprite on the same layer CreateShadow gives the shadow.
        sprite.gameObject.layer = 8;
    }


    /// <summary>
    /// The previous status is finished before the dead check, so a dead unit loses its old status
    /// but gets no new one. The GetAbnormal hook runs before Execute, and FinishAbnormal is
    /// registered as the end callback. A skill in progress is ended if the new status freezes or
    /// stuns.
    /// </summary>
    public virtual void SetAbnormal(BelviriaAbnormal abnormal)
	{
		if(abnormalStatus != null)
		{
			abnormalStatus.Finish();
		}
		
		if(curHP <= 0) return;
		
		abnormalStatus = abnormal;
		
		GetAbnormal(abnormalStatus);
		
		abnormalStatus.Execute();
		abnormalStatus.SetCallback(FinishAbnormal);
		
		if(IsImmobilized() && IsUsingSkill)
		{
			SkillFinish();
		}
	}

	/// <summary>
	/// End callback for abnormal statuses: it restores the normal colour and resumes the animation
	/// that Update may have paused.
	/// </summary>
	public virtual void FinishAbnormal()
	{
		abnormalStatus = null;
		sprite.Sprite.color = normal;
		ResumeSprite();
	}
		
	/// <summary>
	/// Finishes any active power-up before storing the new one, so at most one runs; Update ticks
	/// it.
	/// </summary>
	public void SetPowerUp(BelviriaPowerUp powerUp)
	{
		if(powerUpStatus != null)
		{
			powerUpStatus.Finish();
		}
		
		powerUpStatus = powerUp;
	}
	
	public void FinishPowerUp()
	{
		powerUpStatus = null;
	}

	public virtual void InitEquipment() {
		
	}
	
	/// <summary>
	/// Zeroes every attribute's eqValue, then lets each non-null equipment entry write its stats
	/// into this unit.
	/// </summary>
	public void GenerateAttributeFromEquipment() {
		for(int i=0;i<attributes.Count;i++) {
			attributes[i].eqValue = 0;
		}
		for(int i=0;i<equipment.Count;i++) {
			if(equipment[i] != null) {
				equipment[i].GenerateStatToChar(this);
			}
		}
	}

	/// <summary>
	/// Reads sprite.Sprite.scale, so the sprite must be assigned first, as Start and OnSpawned do.
	/// The shadow is parented to the unit and sits 0.5 + shadowYOffset below it.
	/// </summary>
	protected void CreateShadow() {
		shadowGO = GameObject.Instantiate(BelviriaResource.instance.unitShadow) as GameObject;
		shadowGO.transform.parent = transform;
		shadowGO.layer = 8;
		shadowGO.transform.localPosition = new Vector3(0, 0.5f+shadowYOffset, shadowAlpha);
		shadowGO.transform.localScale = new Vector3(sprite.Sprite.scale.x*shadowScale,sprite.Sprite.scale.y*shadowScale, 1);
		shadowSprite = shadowGO.GetComponent<tk2dSprite>();
	}

	protected void CreateWeaponShadow(tk2dSpriteAnimator anim) {
	}

	protected virtual void AnimationComplete(tk2dSpriteAnimator arg1, tk2dSpriteAnimationClip arg2) {
	}

	/// <summary>
	/// Depth z is set equal to y, as Update also does. Friends get their stats before
	/// SetState(IDLE), and subclasses add extra objects last.
	/// </summary>
	public void InitSprite(float _x, float _y)
	{
		GenerateSprite();

		position.x = _x;
		position.y = _y;
		position.z = _y;
		transform.position = position;
		if(unitClan == FRIEND) {
            InitStatAndAttribute();
        }

		SetState(IDLE);
		
		AdditionalObject();
	}
	
	protected virtual void AdditionalObject()
	{
	}

	public virtual void Spawn(float spawnX, float spawnY, bool respawn = false)
	{
		transform.position = new Vector3(spawnX, spawnY, spawnY);
	}
	
	/// <summary>
	/// Refills HP and MP from the modified attribute values, clears skill, combo and death flags,
	/// returns to IDLE and zeroes buffs. Attributes must already hold at least attributeData.Count
	/// entries, since they are indexed directly.
	/// </summary>
	public virtual void ResetUnit()
	{
		curHP = attributes[BelviriaAttribute.HP].GetModifiedValue();
		curMana = attributes[BelviriaAttribute.MP].GetModifiedValue();

		//Reset Flinch
		diedElapsed = 0;
		blinkElapsed = 0;
		castElapsed = 0;
        
        IsUsingSkill = false;
		IsUsingSpecialSkill = false;
		
		lastAttackCombo = "";
		attackCombo = 0;
		isHitting = 0;
		isAttacking = false;
		
		isDied = false;
		SetState(IDLE);
		
		int modCount = BelviriaAttribute.attributeData.Count;
		for(int i=0;i<modCount;i++) {
			attributes[i].buffValue = 0;
		}
	}

    /// <summary>
    /// Creates stats and attributes from the static tables only when the lists are empty, so
    /// pre-filled lists are kept. ResetUnit then refills HP and MP, and ReInitNewAttributes writes
    /// the level-based base values.
    /// </summary>
    public void InitStatAndAttribute() {
        if(statAndAttributeInited) {
            return;
        }
        statAndAttributeInited = true;

        int statCount = BelviriaStat.statData.Count;
        if(stats.Count == 0) {
            for (int i = 0; i < statCount; i++)
            {
                BelviriaStat tmpStat = new BelviriaStat(i);
                tmpStat.name = BelviriaStat.statData[i].name;
                tmpStat.desc = BelviriaStat.statData[i].desc;
                tmpStat.baseValue = BelviriaStat.statData[i].baseValue;
                tmpStat.minValue = BelviriaStat.statData[i].minValue;
                tmpStat.maxValue = BelviriaStat.statData[i].maxValue;

                stats.Add(tmpStat);
            }
        }

        int attributeCount = BelviriaAttribute.attributeData.Count;
        if(attributes.Count == 0) {
            for (int i = 0; i < attributeCount; i++)
            {
                BelviriaAttribute tmpAttribute = new BelviriaAttribute(i);
                tmpAttribute.name = BelviriaAttribute.attributeData[i].name;
                tmpAttribute.desc = BelviriaAttribute.attributeData[i].desc;
                tmpAttribute.baseValue = BelviriaAttribute.attributeData[i].baseValue;
                tmpAttribute.eqValue = 0;
                tmpAttribute.buffValue = 0;
				tmpAttribute.titleValue = 0;
                attributes.Add(tmpAttribute);
            }
        }

        ExpToLevel = BelviriaGameData.GetCurEXP(Level);

        ResetUnit();
        //check new attributes here, when upgrading with the same level.
        ReInitNewAttributes();
    }

    protected virtual void CustomEnterState() {
    }

    protected virtual void GenerateSprite() {
    }
    
    public virtual void LoadSkill(TextAsset skillXML) {
	}
	
	public virtual void LoadGameSkill() {
	}
	
	public virtual void LoadEquipment() {
	}
	
	public virtual void LoadAttributes() {
	}
	
	public virtual BelviriaSkill GetSkill(string id) {
		return null;
	}

	/// <summary>
	/// A StayIdle abnormal on a living unit blocks every state except FLINCH and IDLE. Repeating
	/// the same non-attack state does nothing, except FLINCH, which restarts. Attack states are
	/// deduplicated by name plus combo, so "attack2" twice in a row is ignored but "attack3" after
	/// it runs.
	/// </summary>
	public virtual void SetState(string newState){
		
		if(abnormalStatus != null)
		{
			if(abnormalStatus.StayIdle)
			{
				if(newState != FLINCH && curHP > 0 && newState != IDLE)
				{
					return;
				}
			}
		}
		
		string combo = ""; // combo string for attack animation
		// The combo is the text after the first six characters, so "attack3" yields "3".
		int attackPos = newState.IndexOf(ATTACK);
		if(attackPos != -1) {
			combo = newState.Substring(ATTACK.Length);
			newState = ATTACK; 
			if(lastAttackCombo == newState+""+combo) {
				return;
			}
			lastAttackCombo = newState+""+combo;
		}
		else {
			lastAttackCombo = "";
			executeNextAttack = false;
			if(newState == curState && newState != FLINCH) return;
		}
		
		prevState = curState;
		curState = newState;
		// DEACTIVATE stops state logic and starts no animation; randomDelay, startMoving and
		// stateElapsed are left unchanged.
		if(curState == DEACTIVATE) {
			curStateFc = null;
			return;
		}
				
		randomDelay = UnityEngine.Random.Range(randomMinDelay, randomMaxDelay);
		
		startMoving = false;

		switch(curState){

		case IDLE:
			curFPS = IDLE_FPS;
			curStateFc = ManageIdle;
		break;
		
		case RUN:
			curFPS = RUN_FPS;
			curStateFc = ManageRun;
		break;
		
		case ATTACK:
			curFPS = ATTACK_FPS;
			curStateFc = ManageAttack;
		break;

		case FLINCH:
			curFPS = FLINCH_FPS;
			curStateFc = ManageFlinch;
		break;
		
		case SKILL:
			curFPS = SKILL_FPS;
			curStateFc = ManageSkill;
		break;
		
		case CAST:
			curFPS = SKILL_FPS;
			curStateFc = ManageCast;
		break;
		
		case CAST_FINISH:
			curFPS = SKILL_FPS;
			curStateFc = ManageCastFinish;
		break;
		
		case WAIT:
			curStateFc = ManageWait;
			OnWaitEnter();
		break;

		case STEP_AWAY:
			curFPS = RUN_FPS;
			curStateFc = ManageStepAway;
		break;

		case DIED:
			curStateFc = ManageDied;
		break;


		}

		//Set Animation Here
		sprite.SetFrame(0);
		
		if (weaponAnim != null)
		{
			weaponAnim.SetFrame(0);
		}
		
		if(curState != WAIT)
		{
			if(curState == STEP_AWAY)
			{
				sprite.Play("run");			
			}
			else
			{
				// Combos 5 to 7 play the clips "special1" to "special3" instead of "attack5" to
				// "attack7". curState is put back to ATTACK so that ManageAttack still drives
				// them.
				string savedState = curState;
				//for silver boss
				if(combo == "5")
				{
					curState = "special1";
					combo = "";
				}
				else
				if(combo == "6")
				{
					curState = "special2";
					combo = "";
				}
				else
				if(combo == "7")
				{
					curState = "special3";
					combo = "";
				}
					
				sprite.Play(curState + "" + combo);			
				
				if (weapon != null)
				{
					weaponAnim.Play(curState + "" + combo);
				}
				
				curState = savedState;
			}
		}
		else
		{
			// WAIT plays the idle clip.
			sprite.Play(IDLE);
		}
		
		stateElapsed = 0f;
		
	}
	
	protected virtual void ManageStepAway()
	{
	}
	
	/// <summary>
	/// Starts a skill sequence: SKILL, then CAST when the "skill" clip ends, then CAST_FINISH once
	/// castDelay has passed and the skill has spawned, then IDLE after "cast_finish". A pooled cast
	/// bar runs for the same delay and despawns through CastBarFinish.
	/// </summary>
	public virtual void UseSkill(BelviriaSkill skill)
	{
		isHitting = 0;
		attackCombo = 1;
		isAttacking = false;
		
		canBeInterupted = true;
		
		curCastSkill = skill;
		
		//Use Attack Method Here
		BelviriaGamePlay.EffectMgr().Show(BelviriaResource.instance.E_magicAura, this, 0, 0, false, 0, 0.5f);
		

		castDelay = skill.skillData.GetCastTime();// cast delay
		castElapsed = 0f;

		castBar = gamePool.Spawn(BelviriaResource.instance.castBar.transform).GetComponent<BelviriaCastManager>();
		Vector3 castPos = transform.position;
		// Offsets the cast bar above and slightly in front of the unit.
		castPos.x -= 2.3f;
		castPos.y += 6.2f;
		castPos.z -= 1;
		castBar.Init(castDelay, castPos, CastBarFinish);

		SetState(SKILL);
		
		IsUsingSkill = true;
		((BelviriaRootController)BelviriaRootController.instance).GetComponent<AudioSource>().PlayOneShot(castingSound);

	}
	
	/// <summary>
	/// Cast bar callback; also clears the reference so a later call does nothing.
	/// </summary>
	protected void CastBarFinish()
	{
		if(castBar != null) {
            castBar.Disable();
		}
		
		castBar = null;
	}
	
	protected virtual void OnWaitEnter()
	{
	}
		
	/// <summary>
	/// Once "cast_finish" ends, clears the unit's skill flags and the global UsingSpecialSkill flag
	/// that makes Update pause enemies. Update keeps running CAST_FINISH even while the game is
	/// paused, so this can complete.
	/// </summary>
	protected virtual void ManageCastFinish()
	{
		//cast animation
		if(!sprite.IsPlaying("cast_finish"))
		{
			SetState(IDLE);
			curCastSkill = null;
			IsUsingSkill = false;
			IsUsingSpecialSkill = false;

            BelviriaGamePlay.UsingSpecialSkill = false;
            attackCombo = 1;
			
			lockSound = false;
		}
	}
	
	/// <summary>
	/// Alpha falls linearly to 0 over diedDelay: at 1 s of 2 s the sprite and shadow are at 0.5.
	/// When the delay ends, OnDiedComplete(false) drops loot and despawns the unit.
	/// </summary>
	protected virtual void ManageDied()
	{
		if(startFadeOut && diedElapsed < diedDelay)
		{
			diedElapsed += Time.deltaTime;
			float diedPer = diedElapsed/diedDelay;
			
			sprite.Sprite.color = new Color(red, green, blue, 1-diedPer);
			
			if(shadowSprite != null)
			{
				shadowSprite.color = new Color(1,1,1,1-diedPer);
			}
			
			if(diedElapsed >= diedDelay)
			{
				OnDiedComplete(false);				
			}
		}
	}
	
	/// <summary>
	/// When the timer crosses castDelay, it spawns a fresh pooled copy of the skill from
	/// curCastSkill.rootTransform and runs it from this unit, then moves to CAST_FINISH whether or
	/// not a skill was stored.
	/// </summary>
	protected virtual void ManageCast() {
		if(castElapsed < castDelay) {
			castElapsed += Time.deltaTime;
			if(castElapsed >= castDelay) {

				if(curCastSkill != null) {
					BelviriaSkill castSkill = gamePool.Spawn(curCastSkill.rootTransform).gameObject.GetComponent<BelviriaSkill>();
					castSkill.SetIconMode(false);
					castSkill.skillMode = 0;
					castSkill.Execute(this, curCastSkill);
				}
				
				SetState(CAST_FINISH);
			}
		}
	}
	
	protected virtual void ManageWait()
	{
	}
	
	protected virtual void ManageSkill() {
		
		if(!sprite.IsPlaying("skill"))
		{
			SetState(CAST);			
		}
	}
	
	protected virtual void ManageFlinch() {
		ManageBlink();
    }
    
	/// <summary>
	/// Does nothing while frozen, so the freeze tint stays. After a hit, the normal colour returns
	/// after 0.06 s, and after 1 s non-boss units go back to IDLE. Bosses run this from Update each
	/// frame, so they only get the colour reset.
	/// </summary>
	protected virtual void ManageBlink() {
		if(abnormalStatus != null) if(abnormalStatus.aType == BelviriaAbnormal.FREEZE) return;
		
		if(delayAfterHitElapsed < delayAfterHit) {
			delayAfterHitElapsed += Time.deltaTime;
			
			if(blinkElapsed < blinkDelay) {
				blinkElapsed += Time.deltaTime;
				if(blinkElapsed >= blinkDelay) {					 
					sprite.Sprite.color = normal;
				}
			}
			
			if(delayAfterHitElapsed >= delayAfterHit) {
				if(unitMode != BOSS) SetState(IDLE);
				
				if(sprite.Sprite.color != normal)
					sprite.Sprite.color = normal;
			}
		}
	}
	
	protected virtual void ManageAttack() {		
	}
	
	protected virtual void ManageRun(){
		if(!startMoving) {
			StartMoving();
		}
	}
	
	protected virtual void StartMoving() {
		startMoving = true;
	}
	
	protected virtual void ManageIdle(){
	}

	public string GetPrevState() {
		return prevState;
	}

	public string GetState() {
		return curState;
	}

	/// <summary>
	/// Adds a status only if none with the same id exists; a null list is recreated first.
	/// </summary>
	public void AddStatus(string newStatus) {
		if(allStatus == null) allStatus = new List<BelviriaStatus>();
		
		if(!CheckStatusExist(newStatus))
		{
			BelviriaStatus status = new BelviriaStatus(newStatus);
			allStatus.Add(status);	
		}
	}
	
	protected virtual void GetAbnormal(BelviriaAbnormal abnormal)
	{
	}
	
	/// <summary>
	/// Heals through the game-play controller, finishes any abnormal, resets the unit and gives it
	/// hit protection. It then re-adds the minimap marker and deals fire damage of 5 to 8 times
	/// attackPower to each living enemy-clan unit tagged "Enemy". The hit sound plays once if any
	/// was found.
	/// </summary>
	public void Resurrection() {
		
		isDied = false;
		
		BelviriaGamePlay.instance.HealHP(attributes[BelviriaAttribute.HP].GetModifiedValue());
		BelviriaGamePlay.instance.HealMana(attributes[BelviriaAttribute.MP].GetModifiedValue());
		
		BelviriaResource.instance.PlayResurrectionSound();		
		BelviriaGamePlay.EffectMgr().Show(BelviriaResource.instance.E_resurection, this, 0, 0, false, 0, 0f);
		
		if(abnormalStatus != null) abnormalStatus.Finish();
		
		ResetUnit();
		
		hitProtection = true;
		hitProtectionElapsed = 0.0f;
		
		BelviriaGamePlay.instance.miniMap.AddIndicator(this.gameObject, BelviriaMiniMap.PLAYER);
		
		//PowUp Enemies
		GameObject[] enemyObjects = GameObject.FindGameObjectsWithTag("Enemy");
		int enemyCount = enemyObjects.Length;
		bool found = false;
		for(int i=0;i<enemyCount;i++) {
			BelviriaUnit enemyUnit = enemyObjects[i].GetComponent<BelviriaUnit>();
			if(enemyUnit != null) {
				if(!enemyUnit.isDied) {
					if(enemyUnit.unitClan == ENEMY) {
						found = true;
						attackPower = (int)(attributes[BelviriaAttribute.ATK].GetModifiedValue() * attackModifier[attackCombo]);
						int blastDamage = (int)UnityEngine.Random.Range(attackPower*5f, attackPower*8f);
						enemyUnit.GetDamage(blastDamage, this, DMG_FIRE, true);
						BelviriaGamePlay.ShowCombo();
					}
				}
			}
		}
		if(found) {
			BelviriaResource.instance.PlaySE(BelviriaResource.instance.A_smack01);
		}
		
	}
	
	public bool CheckStatusExist(string status)
	{
		int statusCount = allStatus.Count;
		for(int i=0;i<statusCount;i++)
		{
			if(allStatus[i].id == status)
				return true;
		}
		return false;
	}
	
	/// <summary>
	/// Damage steps, in order: combo drop, hit effects, defense reduction, HP loss, freeze cleanse,
	/// element effects, chance stun, tint, flinch and protection, then knockback or turning. Damage
	/// of 0 or less skips all of these, but ShowDamage and the death check still run.
	/// </summary>
	public virtual void GetDamage(int damage, BelviriaUnit _attackingUnit = null, int attackMode = -1,
        bool crit = false,float targetX = 0, float targetY = 0, BelviriaSkillData skillData = null,
        float knockbackPower = 0f){
		if(damage > 0)
		{
			//Only clan 0
			if(unitClan == FRIEND)
			{
				if(attackMode == DMG_NORMAL || attackMode == -1)
				{
					BelviriaGamePlay.instance.comboMgr.DecreaseVal();
				}
			}
			
			if(crit) {
				if(unitClan == FRIEND) {
					BelviriaGamePlay.EffectMgr().Show(BelviriaResource.instance.E_slash2, this, 0, 0, true, 0, 2.0f);
					BelviriaResource.instance.PlaySE(BelviriaResource.instance.A_smack01);
				}
				else {
					if(attackMode <= DMG_NORMAL) {
						BelviriaGamePlay.EffectMgr().Show(BelviriaResource.instance.E_slash1, this, 0, 0, true, 0, 2.0f, null, 0, false, null, false, 3, 3);
					}
				}
			}
			else {
				if(unitClan == FRIEND) {
					if(attackMode == DMG_POISON) {
						BelviriaGamePlay.EffectMgr().Show(BelviriaResource.instance.E_PoisonDamage, this, 0, 0, true, 0, 2.0f, null, 0, false, null, true);
					}
					else {
						BelviriaGamePlay.EffectMgr().Show(BelviriaResource.instance.E_slash2, this, 0, 0, true, 0, 2.0f);
						BelviriaResource.instance.PlaySE(BelviriaResource.instance.A_punch05);
					}
				}
				else {
					if(attackMode <= DMG_NORMAL) {
						BelviriaGamePlay.EffectMgr().Show(BelviriaResource.instance.E_slash1, this, 0, 0, true, 0, 2.0f, null, 0, false, null, false, 1.7f, 1.7f);
					}
				}
			}
			if(unitClan == FRIEND) { defensePower = attributes[BelviriaAttribute.DEF].GetModifiedValue(); }
			if(defensePower > 0) {
				// Example: defense 100 and damage 80 give 100 / 200 * 0.5 = 0.25, so 80 - 20 = 60
				// is taken. A reduced hit never drops below 1.
				damage -= (int)(((defensePower/MAX_DEFENSE)*MAX_DAMAGE_REDUCTION) * damage);
				if(damage <= 0) damage = 1;
			}
			
			curHP -= damage;
			
			bool cleanse = false;
			// Any damaging hit breaks a freeze. When it does, the frost vortex check below is
			// skipped, so the same hit cannot freeze the unit again.
			if(abnormalStatus != null) if(abnormalStatus.aType == BelviriaAbnormal.FREEZE) {
				abnormalStatus.Finish();
				cleanse = true;
			}

			if(attackMode == DMG_FIRE) {
				BelviriaGamePlay.EffectMgr().Show(BelviriaResource.instance.E_fireHit, this, 0, 0, true, 0, 2.0f);
			}
			else if(attackMode == DMG_WATER) {
				BelviriaGamePlay.EffectMgr().Show(BelviriaResource.instance.E_waterHit, this, 0, 0, true, 0, 2.0f);
				if(!cleanse && skillData != null) {
					if(skillData.id == N_Skills.Skill.frostVortex.ToString()) {
						BelviriaAbnormal freezeAbnormal = new BelviriaAbnormal();
						freezeAbnormal.SetFreeze(skillData.effectDuration, this);
					}
				}
			}
			else if(attackMode == DMG_TUNDHER) {
				BelviriaGamePlay.EffectMgr().Show(BelviriaResource.instance.E_ElectricHit, this, 0, 0, true, 0, 2.0f);
			}
			else if(attackMode == CRITICAL)
			{
				BelviriaGamePlay.EffectMgr().Show(BelviriaResource.instance.E_slash2, this, 0, 0, true, 0, 2.0f);

				Tween(transform.position.x + ((transform.localScale.x*ATTACK_STEP) * 2.0f), 0.2f);
			}
			
			if(skillData != null) {
				if(skillData.id == N_Skills.Skill.bowlingBash.ToString()) {
					// Range(0,100) returns 0 to 99, so a chance of 30 stuns on 30 of the 100
					// rolls.
					int rand = UnityEngine.Random.Range(0,100);
					if(rand < skillData.chance) {
						BelviriaAbnormal stunedAbnormal = new BelviriaAbnormal();
						
						if(skillData != null) {
							stunedAbnormal.SetStunned(skillData.effectDuration, this);
						}
					}
				}
			}

			if(attackMode == DMG_POISON) {
				sprite.Sprite.color = Color.green;
			}
			else if(attackMode == DMG_WATER) {
      				sprite.Sprite.color = freezeColor;
			}
			else {
				sprite.Sprite.color = hitted;
      		}
			// Poison ticks only tint the unit: they do not break spells, cause a flinch or start
			// hit protection.
			if(attackMode != DMG_POISON) {
				BreakAnySpell();
				AdditionalFlinchAction();
				if(unitClan == FRIEND) {
					hitProtection = true;
					hitProtectionElapsed = 0.0f;
				}
			}
			delayAfterHitElapsed = 0f;
			blinkElapsed = 0;

			if(unitMode != BOSS) {
				// Non-boss units flinch unless they are in a skill that cannot be interrupted.
				if(!IsUsingSkill || (IsUsingSkill && canBeInterupted)) {
					if(attackMode != DMG_POISON) {
						SetState(FLINCH);
					}
				}
			}
		
			attackingUnit = _attackingUnit;
			if (attackingUnit != null)
			{
				// The unit's facing becomes the opposite of the attacker's, and the push follows
				// that sign. Example: an attacker with x scale -1 gives +1.4 * knockbackPower, and
				// the default knockbackPower of 0 starts a tween that does not move.
				float knockbackMod = attackingUnit.transform.localScale.x * -1;
				
				if(!IsUsingSpecialSkill)
				{
					scaleVector.x = knockbackMod;
					transform.localScale = scaleVector;
				}
	
				float curStep = ATTACK_STEP;
				if(unitMode == BOSS) curStep *= 0.5f;
				
				if(!IsUsingSpecialSkill && attackMode < DMG_WATER)
				{
					float knockbackStep = knockbackMod * curStep;
					Tween(transform.position.x + (knockbackStep * knockbackPower), 0.1f);
				}
				
			}
			else
			{
				if(attackMode != DMG_POISON)
				{
					float distToTargetX = targetX - transform.position.x;
					// With no attacker, the unit faces targetX: a target to the right gives x
					// scale -1.
					transform.localScale = distToTargetX > 0 ? new Vector3(-1.0f, 1.0f, 1.0f) : Vector3.one; 
				}
			}
		}
		BelviriaGamePlay.ShowDamage(damage, crit, this);
		
			
		if(curHP <= 0) {
			Died();
		}
	}
		
	/// <summary>
	/// Starts or restarts the x tween from the current position. Update moves the unit there over
	/// delay seconds; y is untouched.
	/// </summary>
	protected void Tween(float targetX, float delay = 0.1f)
	{
		kbTweening = true;
		kbTweenElapsed = 0f;
		startXTweenPos = transform.position.x;
		endXTweenPos = targetX;
		kbTweenDelay = delay;
	}
	
	/// <summary>
	/// A target already poisoned has its duration refreshed and is not poisoned a second time.
	/// </summary>
	public void InflictPoison(BelviriaUnit target, int damage, float duration = 20) {
		if(target == null) return;
		if(target.isDied) {return;}
		
		if(target.abnormalStatus != null) {
			if(target.abnormalStatus.aType == BelviriaAbnormal.POISONED) {
				target.abnormalStatus.ResetDuration();
				return;
			}
		}
		
		BelviriaAbnormal abnormal = new BelviriaAbnormal();
		abnormal.SetPoisoned(target, damage, duration, 2.0f);
	}
	
	/// <summary>
	/// Stun and silence below are skipped when the same type is already active.
	/// </summary>
	public void InflictStun(BelviriaUnit target, float duration = 3) {
		if(target == null) return;
		if(target.isDied) {return;}
		
		if(target.abnormalStatus != null) {
			if(target.abnormalStatus.aType == BelviriaAbnormal.STUNNED) {
				return;
			}
		}
		
		BelviriaAbnormal abnormal = new BelviriaAbnormal();
		abnormal.SetStunned(duration, target);
	}
	
	/// <summary>
	/// Freezing an already frozen target ends the freeze instead of renewing it.
	/// </summary>
	public void InflictFreeze(BelviriaUnit target, float duration = 5)	{
		if(target == null) return;
		if(target.isDied) {return;}
		
		if(target.abnormalStatus != null) {
			if(target.abnormalStatus.aType == BelviriaAbnormal.FREEZE) {
				target.abnormalStatus.Finish();
				return;
			}
		}
		
		BelviriaAbnormal abnormal = new BelviriaAbnormal();
		abnormal.SetFreeze(duration, target);
	}
	
	public void InflictSilence(BelviriaUnit target, float duration = 5)	{
		if(target == null) return;
		if(target.isDied) {return;}
		
		if(target.abnormalStatus != null) {
			if(target.abnormalStatus.aType == BelviriaAbnormal.SILENCE) {
				return;
			}
		}
		
		BelviriaAbnormal abnormal = new BelviriaAbnormal();
		abnormal.SetSilence(duration, target);
	}
	
	protected virtual void AdditionalFlinchAction()
	{
	}
	
	protected virtual void BreakAnySpell()
	{
    }
	
	//Experience.
	protected virtual void KillAUnit(BelviriaUnit unit) {
		if(isDied) return;
		if(unit != null) {
		  Exp += unit.Exp;
		}
		if(unitClan == FRIEND) { if(BelviriaGameData.showLogs) Debug.Log("Game System : Obtained "+unit.Exp+" Exp."); }
		
		bool isLevelFinal = false;
		int extraLevels = 10;
				
		do {
			if(Level == BelviriaGameData.MAX_LEVEL + extraLevels) isLevelFinal = true;
			if(Exp >= BelviriaGameData.GetCurEXP(Level)) {
				if(!isLevelFinal) {
					Exp -= BelviriaGameData.GetCurEXP(Level);
					LevelUp();
				}
				else {
					Exp = BelviriaGameData.GetCurEXP(Level);
				}
			}
		} while(Exp >= BelviriaGameData.GetCurEXP(Level) && !isLevelFinal);
		
		// The kill counter is global, and the achievement key is "kill" plus the new count, such
		// as "kill10".
		BelviriaUserData.core.killCount++;
        acvController.CheckAchievement("kill" + BelviriaUserData.core.killCount, "Kill");
	}

	/// <summary>
	/// Reports the level achievement, plays effects, rewrites base attributes for the new level,
	/// refills a friend's HP and MP, and asks the game controller to recheck skill use.
	/// </summary>
	protected void LevelUp() {
		Level++;
        acvController.CheckAchievement("lvl" + Level, "Level");
        if(Level == BelviriaGameData.MAX_LEVEL) {
            BelviriaServiceCenterNative.core.ReportAchievement("ACHIEVEMENT_ID_FINAL_LEVEL");
        }
        else {
            BelviriaServiceCenterNative.core.ReportAchievement("ACHIEVEMENT_ID_LEVEL_UP");
        }

        BelviriaGamePlay.EffectMgr().Show(BelviriaResource.instance.E_levelUp, this, 0, 0, false, 0, -1, null, 0, false, null, true);
		BelviriaResource.instance.PlaySE(BelviriaResource.instance.A_levelUp);
		//check new attributes here, when upgrading with the same level.
		ReInitNewAttributes();
		if(unitClan == FRIEND) {
			curHP = attributes[BelviriaAttribute.HP].GetModifiedValue();
			curMana = attributes[BelviriaAttribute.MP].GetModifiedValue();
		}

        BelviriaGamePlay.instance.gameController.CheckSkillUsage();
	}

    /// <summary>
    /// Sets the experience threshold and the base ATK, CRIT, HP, MP and DEF values for the current
    /// Level. Buff and equipment parts are left as they are.
    /// </summary>
    public void ReInitNewAttributes() {
		ExpToLevel = BelviriaGameData.GetCurEXP(Level);
		attributes[BelviriaAttribute.ATK].baseValue = BelviriaGameData.GetCurAttack(Level);
		attributes[BelviriaAttribute.CRIT].baseValue = BelviriaGameData.GetCurCrit(Level);
		attributes[BelviriaAttribute.HP].baseValue = BelviriaGameData.GetCurHP(Level);
		attributes[BelviriaAttribute.MP].baseValue = BelviriaGameData.GetCurMana(Level);
		attributes[BelviriaAttribute.DEF].baseValue = BelviriaGameData.GetCurDef(Level);
	}
	
	/// <summary>
	/// Forced removal: OnDiedComplete(true) skips the loot drop and the EnemyDied report.
	/// </summary>
	public virtual void RemoveFromStage() {
		isDied = true;
		if (attackingUnit != null) attackingUnit.targetUnit = null;
		targetUnit = null;
		BelviriaGamePlay.RemoveIndicator(this.gameObject);
		OnDiedComplete(true);
	}
	
	/// <summary>
	/// Bosses are reported to the game manager here and non-bosses later in OnDiedComplete, so each
	/// is reported there once. The attacker gets the kill before its target link is cleared.
	/// </summary>
	public virtual void Died() {
		if(isDied) { return; }
		
		startFadeOut = false;

		SetState(DIED);
		
		if(unitMode == BOSS) {
			BelviriaGameMgr.instance.EnemyDied(this);
            if(BelviriaGameData.InGameAds && !BelviriaUserData.core.AlreadyBuyIAP()) { BelviriaServiceAds.core.ShowBannerAds(true); }
		}
		if(unitClan != FRIEND) {
			BelviriaGamePlay.instance.EnemyDied(this);
		}
		BelviriaGamePlay.RemoveIndicator(this.gameObject);

		if(abnormalStatus != null) {
			abnormalStatus.Finish();
		}
		abnormalStatus = null;
				
		curHP = 0;
		isDied = true;

		if(attackingUnit != null) attackingUnit.KillAUnit(this);
		if (attackingUnit != null) attackingUnit.targetUnit = null;
		targetUnit = null;
	}
	
	/// <summary>
	/// Roll is 0 to 99. Bosses and mini-bosses drop silver when it is below 80, otherwise gold.
	/// Other units roll again below 83: gold if goldChance beats a new 1 to 99 roll, else silver
	/// against another roll, else a chopper; from 83 up nothing drops.
	/// </summary>
	protected void DropItem() {
		float roll = UnityEngine.Random.Range(0,100);
		float silverChance = BelviriaGameData.globalSilverPercentage + silverPercentage;
		float goldChance = BelviriaGameData.globalSGoldPercentage + goldPercentage;
		
		bool done = false;


		if(unitMode == BOSS || unitMode == MINI_BOSS) {
			if(roll < 80) {
				BelviriaGamePlay.DropItem(position, BelviriaItemDrop.SILVER, additionalItemValue);
			}
			else {
				BelviriaGamePlay.DropItem(position, BelviriaItemDrop.GOLD, additionalItemValue);
			}
			done = true;
		}

		if(roll < -1) {
			BelviriaGamePlay.DropItem(position, BelviriaItemDrop.DIAMOND, 0);
		}
		else if(roll < 83) {
			roll = UnityEngine.Random.Range(1,100);
			if(goldChance > roll && !done) {
                Debug.Log("Drop Gold !!");
                done = true;
				BelviriaGamePlay.DropItem(position, BelviriaItemDrop.GOLD, additionalItemValue);
			}
			
			roll = UnityEngine.Random.Range(1,100);
			if(silverChance > roll && !done) {
				done = true;
				BelviriaGamePlay.DropItem(position, BelviriaItemDrop.SILVER, additionalItemValue);
			}
			
			if(!done) {
				done = true;
				BelviriaGamePlay.DropItem(position, BelviriaItemDrop.CHOPPER, additionalItemValue);
			}
			
		}
	}
	
	/// <summary>
	/// A natural death of a non-friend drops loot first. The unit is deactivated and despawned only
	/// if the pool still tracks it. Non-boss natural deaths are reported to the game manager here.
	/// </summary>
	public void OnDiedComplete(bool forceDied = false) {
		if(unitClan != FRIEND && !forceDied) {
			DropItem();
		}
		
		
		SetState(DEACTIVATE);
		curStateFc = null;

		if (gamePool == null) gamePool = PathologicalGames.PoolManager.Pools["Game"];
		if (gamePool.IsSpawned(transform)) {
			gamePool.Despawn(transform);
		}

		if(!forceDied) {
			if(unitMode != BOSS) BelviriaGameMgr.instance.EnemyDied(this);	
		}
	}
	public void Destroy() {
		gamePool.Despawn(transform);
	}
	
	public bool IsEnemy() {
		return unitClan == ENEMY;
	}

	public void SetStatus(string newStatus) {
		curStatus = newStatus;
	}

	public string GetStatus() {
		return curStatus;
	}
	
	private void PauseSprite()
	{
		sprite.Pause();

		if (null != weaponAnim) 
		{
			weaponAnim.Pause();
		}
	}
	
	private void ResumeSprite()
	{
		sprite.Resume();
		if (null != weaponAnim)
			weaponAnim.Resume();
	}
	
	/// <summary>
	/// True only for freeze or stun.
	/// </summary>
	public bool IsImmobilized()
	{
		bool immobilized = false;
		if(abnormalStatus != null)
		{
			if(abnormalStatus.aType == BelviriaAbnormal.FREEZE || abnormalStatus.aType == BelviriaAbnormal.STUNNED)
			{
				immobilized = true;
			}
		}
		
		return immobilized;
	}
	
	/// <summary>
	/// Runs at the end of every Update. While a StayIdle abnormal is active, the unit is alive and
	/// not flinching, it forces the idle clip and state and the normal colour.
	/// </summary>
	protected bool IsAbnormalStayIdle()
	{
		if(abnormalStatus != null) if(abnormalStatus.StayIdle)
		if(curState != FLINCH)
		if(curHP > 0)
		{
			if(sprite.CurrentClip.name != IDLE)
			{
				sprite.Play(IDLE);
				SetState(IDLE);
			}
			
			if(sprite.Sprite.color != normal)
			{
				sprite.Sprite.color = normal;
			}
			
			return true;
		}
		return false;
	}
	
	public virtual void Attack() {}
	
	/// <summary>
	/// While paused, only CAST_FINISH keeps running. The knockback tween and statuses update before
	/// enemies freeze during a special skill. A PauseUpdate abnormal skips the state handler and
	/// pauses animation unless the unit is flinching or dead.
	/// </summary>
	protected override void Update () {
		if(BelviriaGamePlay.gamePaused || BelviriaGamePlay.unitPaused){
			if(curState != CAST_FINISH) return;
		}
        
        if(kbTweening) {
			if(kbTweenElapsed < kbTweenDelay) {
				kbTweenElapsed += Time.deltaTime;
				Vector3 newPos = transform.position;
				// Example: from x 0 toward 1.4 over 0.1 s, at 0.05 s the unit is at 0.7.
				newPos.x = startXTweenPos + (endXTweenPos - startXTweenPos)*(kbTweenElapsed/kbTweenDelay);
				transform.position = newPos;
				
				if(kbTweenElapsed >= kbTweenDelay) {
					kbTweening = false;
				}
			}
		}
		
		if(powerUpStatus != null)
		{
			powerUpStatus.Update();
		}
		
		if(abnormalStatus != null) {
			abnormalStatus.Update();
		}
		
		if(unitClan != FRIEND) {
			if(BelviriaGamePlay.UsingSpecialSkill) {
				PauseSprite();
				return;
			}
			else {
				ResumeSprite();
			}
		}

		if(curStateFc != null) {
			if(abnormalStatus != null)
			{
				if(abnormalStatus.PauseUpdate && curState != FLINCH && curHP > 0)
				{
					PauseSprite();
				}
				else
				{
					curStateFc();
					ResumeSprite();
				}
			}
			else
			{
				curStateFc();
			}
		}
		
		if(unitMode == BOSS) {
			ManageBlink();
		}
		
		//Handling Hit protection
		bool isPoisoned = false;
		if(abnormalStatus != null) if(abnormalStatus.aType == BelviriaAbnormal.POISONED) isPoisoned = true;
		// Poison keeps a friend blinking like hit protection, but only GetDamage and Resurrection
		// restart the 1 s timer.
		if(unitClan == FRIEND) {
			if(hitProtection || isPoisoned) {
				if(hitProtectionElapsed < hitProtectionDelay) {
					hitProtectionElapsed += Time.deltaTime;
					
					if(blinkProtectElapsed < blinkProtectDelay) {
						blinkProtectElapsed += Time.deltaTime;
						if(blinkProtectElapsed >= blinkProtectDelay) {
							blinkProtectElapsed = 0;
                            if(sprite.Sprite.color != protection) {                                
                                sprite.Sprite.color = protection;
							}
							else {
                                sprite.Sprite.color = normal;
							}
						}
					}
					
					if(hitProtectionElapsed >= hitProtectionDelay) {
						hitProtection = false;
						sprite.Sprite.color = normal;
					}
				}
			}
		}
		position.x = transform.position.x;
		position.y = transform.position.y;
		
		// Keeps x between -13.9 and 43.7 and y at or above -9; friends also cannot rise above
		// -1.16.
		if(position.x < unitBound.x) position.x = unitBound.x;
		if(position.x > unitBound.width) position.x = unitBound.width;
		if(unitClan == FRIEND) {
			if(position.y > unitBound.y-0.16f) position.y = unitBound.y-0.16f;
			else if(position.y > unitBound.y) position.y = unitBound.y;
			
		}
		if(position.y < unitBound.height) position.y = unitBound.height;

		// z follows y so that units lower on screen sort in front.
		position.z = position.y;
		transform.position = position;
			
		stateElapsed += Time.deltaTime;
		IsAbnormalStayIdle();
	}
	
	/// <summary>
	/// Ends a skill early, as SetAbnormal does for immobilizing statuses.
	/// </summary>
	protected virtual void SkillFinish()
	{
		IsUsingSkill = false;
		attackCombo = 1;
	}
}
