/*
 * Adds a timed attack buff to the caster and keeps its visual positioned on the caster. Execute
 * adds a percentage of the caster's base ATK to ATK's buffValue. Update follows the caster and,
 * after effectDuration, subtracts the stored amount and despawns.
 */
using UnityEngine;

public class BelviriaPowerThrust : BelviriaSkill
{
	public override void Execute(BelviriaUnit unit, BelviriaSkill baseSkill)
	{
		InitializeData(baseSkill);
		baseSkill.skillData.InitDamage();
		skillDurationElapsed = 0F;
		skillDuration = baseSkill.skillData.effectDuration;
		IsActive = true;
		caster = unit;
		// Uses ATK's baseValue, so other buffs do not increase this one. For example, a curDamage
		// of 30 with a base ATK of 40 gives (int)(0.3 * 40) = 12.
		curDamage = (int)(baseSkill.skillData.curDamage*0.01*caster.attributes[BelviriaAttribute.ATK].baseValue);
		
		caster.attributes[BelviriaAttribute.ATK].buffValue += curDamage;
		
		Vector3 initPos = unit.transform.position;
		initPos.z -= 1;
		this.transform.position = initPos;
		if(appearanceSound != null)
			BelviriaRootController.instance.GetComponent<AudioSource>().PlayOneShot(appearanceSound);
	}
	
	protected override void Update()
	{
		if(!IsActive || caster == null)
			return;
		// Keeps the visual on the caster even while the game is paused.
		Vector3 initPos = caster.transform.position;
		initPos.z -= 1;
		this.transform.position = initPos;
		if(BelviriaGamePlay.gamePaused)
			return;
		if(!IconMode)
		{
			if(skillDurationElapsed < skillDuration)
			{
				skillDurationElapsed += Time.deltaTime;
				if(skillDurationElapsed >= skillDuration)
				{
					if(IsActive)
					{
						IsActive = false;
						gamePool.Despawn(transform);
						// Subtracts the same stored amount that Execute added, which returns ATK
						// to its value before the buff.
						caster.attributes[BelviriaAttribute.ATK].buffValue -= curDamage;
					}
				}
			}
		}
	}
	
}
