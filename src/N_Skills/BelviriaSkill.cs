/*
 * Loads all skill definitions from XML into a static list and provides the base behaviour of a
 * pooled in-game skill object. The static Init and GetSkillData work on allSkillData. Instances
 * come from the "Game" spawn pool, Execute places them beside the caster, AttackTarget and
 * SplashTarget make them hit, and AfterDoDamage returns them to the pool. skillMode picks the
 * side: friend-mode skills search objects tagged Enemy, while enemy-mode skills test only
 * BelviriaGamePlay.instance.elena. Icon mode swaps the visible effect for a HUD icon whose cover
 * shows the cooldown that Update counts down.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Globalization;

using N_Skills;
using PathologicalGames;
using Random=UnityEngine.Random;

namespace N_Skills {
		public class C_Skill {

		}
}

public class BelviriaSkill : BelviriaEntity {

	/// <summary>
	/// This list is filled by Init and searched by GetSkillData.
	/// </summary>
	public static List<BelviriaSkillData> allSkillData = new List<BelviriaSkillData>();

	public static void Init(TextAsset skillData) {
		// This should be called only once during the game initialization
		// This method is used to initialize all skill data

		XDocument xmlData = XDocument.Parse(skillData.text);

		IEnumerable<XElement> skillNodes = xmlData.Descendants("GameSkill");
		foreach (XElement node in skillNodes) {
			BelviriaSkillData skilldata = new BelviriaSkillData();

			skilldata.id = node.Attribute("id").Value;
			skilldata.name = node.Attribute("name").Value;
			skilldata.desc = node.Attribute("desc").Value;
			skilldata.type = node.Attribute("type").Value;
			skilldata.MaxLevel = int.Parse(node.Attribute("maxLevel").Value);
			skilldata.initialValue = int.Parse(node.Attribute("initialValue").Value);
			// Float attributes are parsed with invariant culture, so '.' decimals read the same on
			// any device locale.
			skilldata.upgradeRatio = float.Parse(node.Attribute("upgradeRatio").Value, CultureInfo.InvariantCulture);
			// Both the cast-time and cooldown strings need three ':'-separated values, or parsing
			// throws.
			skilldata.SetCastTime(node.Attribute("castTime").Value);

			skilldata.SetCoolDown(node.Attribute("coolDown").Value);
			skilldata.effect = node.Attribute("effect").Value;
			skilldata.effectDuration = float.Parse(node.Attribute("effectDuration").Value, CultureInfo.InvariantCulture);
			skilldata.reqLevel = int.Parse(node.Attribute("reqLevel").Value);
			skilldata.attributeDesc = node.Attribute("aDesc").Value;

			skilldata.mana = int.Parse(node.Attribute("mana").Value);
			skilldata.chance = int.Parse(node.Attribute("skillChance").Value);

			skilldata.price = int.Parse(node.Attribute("price").Value);
			skilldata.diamond = int.Parse(node.Attribute("diamond").Value);

			// Only Item entries read att and cat, and other types keep their empty defaults.
			if (skilldata.type == "Item") {
				skilldata.att = node.Attribute("att").Value;
				skilldata.category = node.Attribute("cat").Value;
				// Item prices are scaled by InAppRatio minus 0.1 and truncated: price 100 with
				// ratio 1.2 gives 110.
				skilldata.price = (int)(skilldata.price * (BelviriaGameData.InAppRatio - 0.1f));
				if (skilldata.category == "premiumItem") {
					// Premium items drop the last character of their id, so "abc1" becomes "abc",
					// and they keep the unscaled XML price. GetSkillData must then be given the
					// shortened id, and an empty id throws here.
					skilldata.id = skilldata.id.Substring(0, skilldata.id.Length - 1);
					skilldata.price = int.Parse(node.Attribute("price").Value);
				}
			}

			allSkillData.Add(skilldata);
		}
	}

public	const int SKILL_FRIEND = 0; // Aimed/Used to friendly/neutral (Elena) characters
public	const int SKILL_ENEMY = 1;  // Aimed/Used to ennemy characters (ie: monster), 
	                            // a monster, a meteor shower that affect everyone will be FRIEDNLY

	//The sprite should be infront of icon sprite
	public	UISprite icon;      
	/// <summary>
	/// The cover's fillAmount shows the remaining fraction of the cooldown, where 1 is just used
	/// and 0 is ready.
	/// </summary>
	public	UISprite cover;
	public	GameObject effect;
	public	Transform rootTransform;
	public	AudioClip appearanceSound;
	public	AudioClip hitSound;
	public	int   skillMode;
	public	int   curDamage;
	public	float curCoolDown;
	public	int   curManaCost;
	public	float curCastTime;
	protected			float targetX;
	protected			float targetY;
	public	int   maxLevel = 1;
	public	int   Level = 1;
	/// <summary>
	/// This is the hit radius for AttackTarget in world units, compared against a distance
	/// truncated to an int.
	/// </summary>
	protected			float targetRadius = 2f;
	
	/// <summary>
	/// These per-level tables are indexed by Level, so Level must stay within 0 to 3.
	/// </summary>
	protected int[]   damage = new int[4];
	protected int[]   manaCost = new int[4];
	protected int[]   effect1 = new int[4];
	protected int[]   effect2 = new int[4];
	protected int[]   effect3 = new int[4];
	protected int[]   infectDuration = new int[4];
	
	private			float coolDownElapsed;
	public	bool  IsCoolDown;
	public	BelviriaUnit caster;
	
	public	bool IconMode;
	
	protected	SpawnPool gamePool;
	public BelviriaSkillData skillData;
	protected float skillDuration;
	protected	float skillDurationElapsed;
	protected BelviriaUnit currentTriggerTarget;	
	
	/// <summary>
	/// Copies level, cooldown, mana cost and cast time from a base skill so a pooled instance uses
	/// those values. With no base skill, no field changes.
	/// </summary>
	public void InitializeData(BelviriaSkill baseSkill=null)
	{
		if (baseSkill != null) {
			Level = baseSkill.Level;
			
			curCoolDown = baseSkill.curCoolDown;
			
			curManaCost = baseSkill.curManaCost;
			curCastTime = baseSkill.curCastTime;
		} else {
			if (Level == 0) {
				return;
			}
		}
	}
	
	void Awake () {
		// Looks up the pool named Game once, and AfterDoDamage later despawns into this same pool.
		gamePool = PoolManager.Pools["Game"];   
	}
	
	/// <summary>
	/// Icon mode is applied first and then the icon is hidden, leaving the object active with both
	/// effect and icon off.
	/// </summary>
	public void SetStanby() {
		SetIconMode(true);
		NGUITools.SetActive(icon.gameObject, false); 
		NGUITools.SetActive(gameObject, true); 
	}
	
	public virtual void SetIconMode(bool cond=true) {
		IconMode = cond;
		
		if (cond == true) {
			if (effect.activeSelf == true) {
				effect.SetActive(false);
			}
			
			if (icon.gameObject.activeSelf != true) {
				NGUITools.SetActive(icon.gameObject, true);
			}
			
			if (cover.gameObject.activeSelf != true) {
				NGUITools.SetActive(cover.gameObject, true);
			}
			
			// The cover starts empty, meaning ready, and SetCoolDown later fills it to 1.
			cover.fillAmount = 0f;
			// The icon sprite name comes from the GameObject name, so the atlas needs a sprite
			// with that name.
			icon.spriteName  = gameObject.name;
			
		} else {
			if (effect.activeSelf != true) {
				effect.SetActive(true);
			}
			
			if (cover.gameObject.activeSelf == true) {
				cover.gameObject.SetActive(false);
			}
				
			if (icon.gameObject.activeSelf == true)  {
				icon.gameObject.SetActive(false);
			}
		}
		
		// Cover depth 13 sits above icon depth 11 in either mode, so the cooldown overlay draws
		// over the icon.
		cover.depth= 13;
		icon.depth = 11;
	}
	
	public virtual void DoDamage(BelviriaUnit unit) {
		// Damage varies by plus or minus 25%: damage[Level] 100 gives a float from 75 to 125,
		// truncated to an int.
		int actualDamage = (int)Random.Range(damage[Level] * 0.75f, damage[Level] * 1.25f);
		unit.GetDamage(actualDamage, caster, -1, false, targetX, targetY);
	}
	
	public void SetCoolDown() {
		coolDownElapsed = 0;
		// From here Update counts coolDownElapsed up to curCoolDown.
		IsCoolDown = true;
		cover.fillAmount = 1f;
	}
	
	public virtual void Execute(BelviriaUnit unit, BelviriaSkill baseSkill) {

		// Data is copied before anything else so every later step uses the base skill's level.
		InitializeData (baseSkill);
		caster = unit;
		if (BelviriaGameData.showLogs) {
			Debug.Log ("Skill Executed !!");
		}
		// Setting up target and stuff
		Vector3 newLocation = unit.transform.position;
		
		
		// The skill appears 3.3 above and 1.5 lower on z than the caster. Its x shifts by -2 times
		// the caster's localScale.x, so scale 1 puts it 2 units left and a mirrored scale of -1
		// puts it 2 units right.
		newLocation.y += 3.3f;
		newLocation.z -= 1.5f;
		newLocation.x += unit.transform.localScale.x * -2f;
		transform.position = newLocation;
		
		if (appearanceSound != null) {
			BelviriaRootController.instance.GetComponent<AudioSource>().PlayOneShot (appearanceSound);
		}
	}
	
	protected virtual void Update() {
		// While paused, cooldown time does not advance.
		if (BelviriaGamePlay.gamePaused == true) {
			return;
		}
		if (IsCoolDown == true) {
			coolDownElapsed += Time.deltaTime;
			// The fill falls from 1 to 0: with curCoolDown 4 and 1 second elapsed, it is 0.75.
			cover.fillAmount = (1f - coolDownElapsed/curCoolDown);
			// At the end the flag clears and the fill snaps to 0, since the last frame can
			// overshoot.
			if (coolDownElapsed >= curCoolDown) {
				IsCoolDown = false;
				cover.fillAmount = 0f;
			}
		}
	}
	
	protected virtual void CustomUpdate() {
		
	}
	
	public virtual void SplashTarget(float area, BelviriaUnit triggerTarget, float xPos=0, float yPos=0) {
		Vector3 currentTargetPoint;
		
		// With no trigger unit the splash centres on xPos and yPos; otherwise it centres on that
		// unit's collision point.
		if (triggerTarget == null) {
			currentTargetPoint = new Vector3(xPos, yPos, 0);
		} else {
			currentTargetPoint = triggerTarget.colTarget.position;
		}
		
		bool foundEnemy = false;
		
		if (skillMode == SKILL_FRIEND) {
			GameObject[] allEnemy = GameObject.FindGameObjectsWithTag("Enemy");
			int enemyLength = allEnemy.Length;

			for (int i = 0; i < enemyLength; i++) {
				BelviriaUnit enemy = allEnemy[i].GetComponent<BelviriaUnit>();
				
				if (enemy == null || enemy.isDied == true || enemy.hitProtection == true) {
					continue;
				}
				// The trigger unit itself is skipped, so the splash damages only the units around
				// it.
				if (enemy == triggerTarget) {
					continue;
				}

				int xDist, yDist, distance;
				
				
				
				// Components are truncated to ints before squaring, so the distance is coarse: dx
				// and dy of 2.9 become 2 and 2, giving (int)sqrt(8) = 2, which is inside area 2.
				xDist = (int)(enemy.colTarget.position.x - currentTargetPoint.x);
				yDist = (int)(enemy.colTarget.position.y - currentTargetPoint.y);
				distance = (int)Mathf.Sqrt((xDist*xDist) + (yDist*yDist));
				
				if (distance <= area) {
					foundEnemy = true;
					DoDamage (enemy);
				}
			}
		} else {
			
			BelviriaUnit target = BelviriaGamePlay.instance.elena;
			
			if (target!= null && target.isDied == false) {
				// This compares against currentTriggerTarget, set by AttackTarget, not against the
				// triggerTarget argument.
				if (target != currentTriggerTarget) {
					int xDist, yDist, distance;
					
					
					
					xDist = (int)(target.colTarget.position.x - currentTargetPoint.x);
					yDist = (int)(target.colTarget.position.y - currentTargetPoint.y);
					distance = (int)Mathf.Sqrt((xDist*xDist) + (yDist*yDist));
					
					if (distance <= area) {
						foundEnemy = true;
						DoDamage (target);
					}
				}
			}
			
		}
		
		// The hook runs once per splash, however many units were hit.
		if (foundEnemy == true) {
			SlashDamageEnemyFound ();
		}
		
	}

	protected virtual void SlashDamageEnemyFound() {

	}

	/// <summary>
	/// In friend mode this hits at most one unit: the first, in FindGameObjectsWithTag order,
	/// within targetRadius of the skill's own position.
	/// </summary>
	public virtual void AttackTarget() {
		GameObject[] allEnemy = GameObject.FindGameObjectsWithTag("Enemy");
		int allEnemyCount;
		allEnemyCount = allEnemy.Length;
		
		bool foundEnemy = false;
		
		if (skillMode == SKILL_FRIEND) {
			for (int i = 0; i < allEnemyCount; i++) {
				BelviriaUnit target = allEnemy[i].GetComponent<BelviriaUnit>();

				if (target != null && target.isDied == false && target.hitProtection == false) {
					int xDist, yDist, distance;

					xDist = (int)(target.colTarget.position.x - transform.position.x);
					yDist = (int)(target.colTarget.position.y - transform.position.y);
					distance = (int)Mathf.Sqrt((xDist*xDist) + (yDist*yDist));
					
					if (distance <= targetRadius) {
						foundEnemy = true;
						DoDamage (target);
						currentTriggerTarget = target;
						break;
					}
				}
			}
		} else {

			BelviriaUnit target = BelviriaGamePlay.instance.elena;
			
			if (target!= null && target.isDied == false) {
				// The unit in BelviriaGamePlay.instance.elena is hit only while its unitClan is
				// FRIEND.
				if (target.unitClan == BelviriaUnit.FRIEND) {
					int xDist, yDist, distance;
					
					xDist = (int)(target.colTarget.position.x - transform.position.x);
					yDist = (int)(target.colTarget.position.y - transform.position.y);
					distance = (int)Mathf.Sqrt((xDist*xDist) + (yDist*yDist));
					
					if (distance <= targetRadius) {
						foundEnemy = true;
						DoDamage (target);
						currentTriggerTarget = target;
					}
				}
			}

		}
		
		// Without a hit nothing else runs, and the skill stays spawned.
		if (foundEnemy == true) {
			AfterDoDamage ();
		}
	}

	protected virtual void AfterDoDamage() {
		
		if (hitSound != null) {
			BelviriaRootController.instance.GetComponent<AudioSource>().PlayOneShot (hitSound);
		}
		// Returns this object to the Game pool, and subclasses that override this method take over
		// that step.
		gamePool.Despawn(transform);
	}

	public static BelviriaSkillData GetSkillData(string id) {
		
		int dataCount;
		dataCount = allSkillData.Count;

		for (int i = 0; i < dataCount; i++) {
			// Returns the first exact id match, and premium item ids are stored without their last
			// character.
			if (allSkillData[i].id == id) {
				return allSkillData[i];
			}
		}
		
		return null;
		
	}
	
	
}
