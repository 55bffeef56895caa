/*
 * Bullet whose hit effect also blinds the target, passing 10 to ShowBlind.
 */
using UnityEngine;

public class BelviriaBlindBullet : BelviriaBullet {

	protected override void AddEffect () {
		base.AddEffect ();
		BelviriaSkillEffect.core.ShowBlind(this.target, 10f);
	}

	protected override void AttackTarget () {
		base.AttackTarget ();
	}
}
