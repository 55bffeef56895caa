/*
 * Drives a special attack through five stages in a fixed order. First three swords appear one by
 * one, then a character image slides onto the screen and back out, then the swords play their hide
 * clip. For five seconds after that, falling sword bullets spawn and nearby enemies are hit in
 * repeated volleys; finally the callback runs and the object despawns. Execute resets state and
 * starts the first stage; Update advances timers each frame and calls NextState, which steps
 * through stageSeq and sets up each new stage.
 */
using UnityEngine;
using DG.Tweening;

using PathologicalGames;
public class BelviriaSevenSword : BelviriaSkill 
{
	public enum SwordSeq
	{
		APPEAR,
		CG_SLIDE,
		UP_AWAY,
		STRIKE,
		END
	}
	public GameObject elenaCG;
	public tk2dSpriteAnimator[] appearSword;
	public BelviriaSevenSwordBullet swordBullet;
	
	public GameObject swordExplosion;
	
	private float skillElapsed;
	private float skillDelay;
	
	/// <summary>
	/// NextState advances an index into this array, so stage order is set here; it has five entries
	/// and nothing may advance past END.
	/// </summary>
	private SwordSeq[] stageSeq = { SwordSeq.APPEAR, SwordSeq.CG_SLIDE, SwordSeq.UP_AWAY, SwordSeq.STRIKE, SwordSeq.END};
	private SwordSeq curState;
	private int curStateIndex;

	private bool startUpdate;
	private System.Action callback;
	
	//Appearance
	private float appearDelay = 0.4f;
	private float appearElapsed;
	private int curAppearIndex;
	//CG Sliding
	private float xCGStartPos = -30f;
	private float xCGEndPos = 30f;
	private float xCGTargetPos;
	private Transform cgDisplay;
	
	private float showDelay = 0.2f;
	private bool startShowing;
	private bool isStaying;
	private bool startFading;
	private float showElapsed;
	private float stayDelay = 0.7f;
	private float stayElapsed;
	
	
	
	private bool startDamage;
	
	private float dotDelay = 0.15f;
	private float dotElapsed;
	
	private float afterSkillElapsed;
	private float afterSkillDelay;
	
	public AudioClip attackCrit;
	
	/// <summary>
	/// True while the current stage does its own work; when false, Update only counts down
	/// afterSkillDelay before moving on.
	/// </summary>
	private bool animating;
	
	protected override void Update()
	{
		if(BelviriaGamePlay.gamePaused)
			return;	
		
		if(IconMode)
			return;
		
		if(startUpdate)
		{
			if(animating)
			{
				if(curState == SwordSeq.APPEAR)
				{
					if(appearElapsed < appearDelay)
					{
						appearElapsed += Time.deltaTime;
						if(appearElapsed >= appearDelay)
						{
							appearElapsed = 0;
							
							BelviriaResource.instance.PlaySevenSword();
							
							// Swords appear at 0.4, 0.8 and 1.2 s; the array needs at least three
							// entries, since indexes 0 to 2 are used here and index 2 in UP_AWAY.
							appearSword[curAppearIndex].gameObject.SetActive(true);
							appearSword[curAppearIndex].Play("show");
							curAppearIndex++;
							if(curAppearIndex == 3)
							{
								curAppearIndex = 0;
								animating = false;
							}
						}
					}
				}
				else if(curState == SwordSeq.CG_SLIDE)
				{
					if(startShowing)
					{
						if(showElapsed < showDelay)
						{
							showElapsed += Time.deltaTime;
							Vector3 pos = cgDisplay.position;
							// Linear slide from the start x toward the target over showDelay; at
							// showElapsed 0.1 of 0.2 the image sits halfway.
							pos.x = xCGStartPos + (xCGTargetPos - xCGStartPos) * (showElapsed / showDelay);
							cgDisplay.position = pos;
							
							if(showElapsed >= showDelay)
							{
								// Snaps to the exact target because on the last frame the fraction
								// has reached or passed 1.
								pos.x = xCGTargetPos;
								cgDisplay.position = pos;
								isStaying = true;
								startShowing = false;
								stayElapsed = 0;
							}
						}
					}						
							
					// Checked in the same frame, so the 0.7 s hold starts counting as soon as the
					// slide-in ends.
					if(isStaying)
					{
						if(stayElapsed < stayDelay)
						{
							stayElapsed += Time.deltaTime;
							if(stayElapsed >= stayDelay)
							{
								startFading = true;
								isStaying = false;
								showElapsed = 0;
							}
						}
					}
					
					if(startFading)
					{
						if(showElapsed < showDelay)
						{
							showElapsed += Time.deltaTime;
							
							Vector3 pos = cgDisplay.position;
							pos.x = xCGTargetPos + (xCGEndPos - xCGTargetPos) * (showElapsed / showDelay);
							cgDisplay.position = pos;
							
							if(showElapsed >= showDelay)
							{
								pos.x = xCGEndPos;
								cgDisplay.position = pos;
								isStaying = true;
								startShowing = false;
								startFading = false;
								stayElapsed = 0;
								afterSkillDelay = 0f;
								animating = false;
								gamePool.Despawn(cgDisplay);
								NextState();
							}
						}					
					}
				}
				else if(curState == SwordSeq.UP_AWAY)
				{
					// Waits for the third sword's hide clip to end, treating it as the signal for
					// all swords, then hides every sword and moves to STRIKE.
					if(!appearSword[2].IsPlaying("hide"))
					{
						for(int ctr = 0; ctr < appearSword.Length; ctr++)
						{
							appearSword[ctr].gameObject.SetActive(false);
						}
						animating = false;
						afterSkillDelay = 0f;
						NextState();
					}
				}
				else if(curState == SwordSeq.STRIKE)
				{
					if(skillElapsed < skillDelay)
					{
						skillElapsed += Time.deltaTime;
						
						if(dotElapsed < dotDelay)
						{
							dotElapsed += Time.deltaTime;
							// Strict comparison plus a reset to zero lengthens each interval by
							// the frame overshoot, giving roughly 33 volleys across the 5 s stage.
							if(dotElapsed > dotDelay)
							{
								dotElapsed = 0f;
								
								BelviriaSevenSwordBullet bullet = gamePool.Spawn(swordBullet.transform, Vector3.zero, swordBullet.transform.rotation).GetComponent<BelviriaSevenSwordBullet>();
								bullet.Init(caster.transform.position);
								
								AttackTarget();
								BelviriaResource.instance.PlaySevenSword();
								// Disable Using Skill
								if(BelviriaGamePlay.UsingSpecialSkill)
								{
									BelviriaGamePlay.UsingSpecialSkill = false;
								}
							}
						}
						
						// After 5 s NextState moves to END, which calls Finish.
						if(skillElapsed >= skillDelay)
						{
							NextState();
						}
					}
				}
				else if(curState == SwordSeq.END)
				{
				}
			}
			// Only the appearance stage reaches this branch. It ends with animating false and
			// afterSkillDelay still 0.5 from Execute, so the slide starts 0.5 s after the third
			// sword.
			if(!animating)
			{
				if(afterSkillDelay > 0f)
				{
					if(afterSkillElapsed < afterSkillDelay)
					{
						afterSkillElapsed += Time.deltaTime;
						if(afterSkillElapsed >= afterSkillDelay)
						{
							NextState();
						}
					}
				}				
			}
		}
		
	}
	
	public override void DoDamage (BelviriaUnit unit)
	{
		// Rolls 75–125 % of curDamage for each enemy in each volley and calls ShowCombo once per
		// hit.
		int damageAmount = (int)Random.Range(curDamage * 0.75f, curDamage * 1.25f);
		unit.GetDamage(damageAmount, caster, 1, true, targetX, targetY);
		BelviriaGamePlay.ShowCombo();
	}

	public override void AttackTarget()
	{
		// Every object tagged Enemy is scanned each volley. Only living units without hit
		// protection within 23 units horizontally of the caster are hit, which matches the 23-unit
		// width of the bullet spread.
		GameObject[] enemyObjects = GameObject.FindGameObjectsWithTag("Enemy");
		int count = enemyObjects.Length;
		
		bool foundEnemy = false;
		for(int objCtr = 0; objCtr < count; objCtr++)
		{
				GameObject eachEnemy = enemyObjects[objCtr];
				BelviriaUnit unit = eachEnemy.GetComponent<BelviriaUnit>();
				if(unit != null)
				{
					float xDist = unit.transform.position.x - caster.transform.position.x;
					xDist = xDist > 0 ? xDist : -xDist;
					if(!unit.isDied && !unit.hitProtection && xDist <= 23f)
					{
						foundEnemy = true;
						DoDamage(unit);
					}
				}
		}
		
		// The hit sound plays once per volley, and only if at least one enemy was damaged.
		if(foundEnemy)
		{
			AfterDoDamage();
		}
		
		
	}
	
	protected override void AfterDoDamage()
	{
		BelviriaResource.instance.PlaySevenSwordHit();
	}
	
	
	private void Finish()
	{
		// The callback runs before despawning; with no caster the object stays spawned.
		if(callback != null)
		{
			callback();
		}
		
		if(caster != null)
		{
			if (BelviriaGameData.showLogs)
				Debug.Log("Seven Sword Finish!!");
			gamePool.Despawn(transform);
		}
	}
	
	private void NextState()
	{		
		curStateIndex++;
		skillElapsed = 0;
		curState = stageSeq[curStateIndex];
		
		if(curState == SwordSeq.APPEAR)
		{
		}
		else if(curState == SwordSeq.CG_SLIDE)
		{
			// Spawned at the start x and despawned when the slide-out completes in Update.
			cgDisplay = gamePool.Spawn(elenaCG.transform);
			Vector3 pos = new Vector3(xCGStartPos, 0f, 0f);
			cgDisplay.transform.position = pos;
			startShowing = true;
			showElapsed = 0f;
			stayElapsed = 0;
		}
		else if(curState == SwordSeq.UP_AWAY)
		{
			BelviriaResource.instance.PlaySevenSword();
			for(int ctr = 0; ctr < appearSword.Length; ctr++)
			{
				appearSword[ctr].Play("hide");
			}
		}
		else if(curState == SwordSeq.STRIKE)
		{			
			caster.SetState("cast_finish");
			// Five seconds of volleys; dotElapsed starts at zero, so the first volley lands after
			// one 0.15 s interval.
			skillDelay = 5f;
			skillElapsed = 0;
			dotElapsed = 0;
			startDamage = false;
		}
		else if(curState == SwordSeq.END)
		{
			Finish();
		}
		// Set after every stage change, so each new stage starts in its running branch.
		animating = true;
	}
	
	public override void Execute(BelviriaUnit unit, BelviriaSkill baseSkill)
	{
		BelviriaResource.instance.PlayElenaSevenSword();
				
		baseSkill.skillData.InitDamage();
		// Damage is a percentage of modified attack: 150 with ATK 200 gives 150 × 0.01 × 200 =
		// 300, and 10 % force mastery then adds 30 for 330.
		curDamage = (int)(baseSkill.skillData.curDamage * 0.01 * unit.attributes[BelviriaAttribute.ATK].GetModifiedValue());
		curDamage += (int)((unit.forceMasteryPercentageDamage * 0.01f) * curDamage);

		unit.IsUsingSkill = true;
		unit.attackCombo = 0;			
		InitializeData(baseSkill);
		damage[Level] = 50;	
		
		caster = unit;
		Vector3 pos = unit.transform.position;
		pos.y += 1.5f;
		pos.z -= 1.5f;
		
		transform.position = pos;
		
		curStateIndex = 0;
		curState = stageSeq[curStateIndex];
		startUpdate = true;
		
		skillElapsed = 0;
			
		appearElapsed = 0;
		curAppearIndex = 0;
		
		afterSkillElapsed = 0;
		// This 0.5 s is the pause between the third sword appearing and the image slide.
		afterSkillDelay = 0.5f;
		for(int ctr = 0; ctr < appearSword.Length; ctr++)
		{
			appearSword[ctr].gameObject.SetActive(false);
		}
		
		animating = true;
		
	}
	
	/// <summary>
	/// Must be set before the END stage, because Finish reads it only then.
	/// </summary>
	public void SetCallback(System.Action _cb)
	{
		callback = _cb;
	}
}
