/*
 * Homing projectile that always targets its owner. Its GetDamage heals the owner instead of
 * dealing damage, then shows the heal effect and number.
 */
using UnityEngine;

public class BelviriaSoulAbsorb : BelviriaHomingBullet {
	
	public AudioClip gettedSfx;
	
	protected override void FindTarget ()
	{
		target = owner;
		
		if(target != null && target.isDied) target = null;
	}
	
	protected override void GetDamage ()
	{
		// Healing is capped at maxHP. 90 of 100 HP plus 20 gives 100.
		owner.curHP += damage;
		if(owner.curHP > owner.maxHP) {
			owner.curHP = owner.maxHP;
		}
		
		BelviriaResource.instance.PlaySE(gettedSfx);
		
		BelviriaGamePlay.instance.effectMgr.Show(BelviriaResource.instance.E_useHPItem, null,
			target.colTarget.position.x, target.colTarget.position.y, true, 0, 0, null, 0, false, target);

		BelviriaGamePlay.instance.damageMgr.Show(damage, false, target, 1);
	}
}
