using UnityEngine;

public class BelviriaPoisonBullet : BelviriaBullet {
	
	/// <summary>
	/// Poisons the hit target. Ordinary owners give 20% of damage with 20f; boss owners give 30%
	/// with 30f. Damage 100 gives 20 or 30.
	/// </summary>
	protected override void AddEffect ()
	{
		base.AddEffect ();
		
		if(owner.unitMode != "boss") {
			target.InflictPoison(target, (int)(damage * 0.2f), 20f);
		} else {
			target.InflictPoison(target, (int)(damage * 0.3f), 30f);	
		}
	}
}
