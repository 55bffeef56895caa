/*
 * Bullet that swings its heading in a sine wave while moving forward. When inflictAbnormal is set,
 * it deals randomized water damage and freezes the target.
 */
using UnityEngine;
using Opencoding.CommandHandlers;
using Opencoding.Console;

public class BelviriaSinWaveBullet : BelviriaBullet {

	public AudioClip hitSound;
	
	private float baseDistanceFromProjectile;
	private float velDist = - 0.5f;
	
	/// <summary>
	/// Pooled bullets are reused, so each ReInit restarts the phase at 0 and recaptures the base
	/// distance.
	/// </summary>
	public override void ReInit ()
	{
		base.ReInit ();
		
		velDist = -0.5f;
		baseDistanceFromProjectile = distanceFromProjectile;
		
		radians = 0;
	}
	
	protected override void AddEffect ()
	{
		base.AddEffect ();
		
		if(inflictAbnormal) {
			if(hitSound != null) {
				BelviriaRootController.instance.GetComponent<AudioSource>().PlayOneShot(hitSound);		
			}
			
			target.InflictFreeze(target, 8f);
		}
	}
	
	protected override void GetDamage ()
	{
		if(inflictAbnormal == true) {
			// Integer Random.Range excludes the top value, so damage 100 gives 75 to 124.
			int hitDamage = Random.Range((int)(damage * 0.75f), (int)(damage * 1.25f));
			
			target.GetDamage(hitDamage, owner, BelviriaUnit.DMG_WATER, false, 0, 0f, null, 0);
		} else {
			base.GetDamage ();
		}
	}
	
	protected override void Update ()
	{
		
		ChangingMapCheck();		
		
		if(!alive) return;
		
		if (BelviriaGamePlay.gamePaused || BelviriaGamePlay.UsingSpecialSkill)
			return;
			
		AttackTarget();
		
		if(!CheckBeforeMoveDelay()) {
			return;
		}	
		
		// dir 0 advances the phase and any other dir reverses it, at 6 radians per second, so the
		// two paths mirror. The z angle is sin(radians) times radius in degrees, and translating
		// along local x bends the path.
		if(dir == 0) {
			radians += Time.deltaTime * 6;	
		} else {
			radians -= Time.deltaTime * 6;
		}
		
		float dist = 0f;
		float hereY = 0f;
		
		dist = speed * Time.deltaTime;
		
		transform.eulerAngles = new Vector3(0, 0, Mathf.Sin(radians) * radius);
		
		transform.Translate(dist, 0, 0);
		
		CheckLifeSpan();
	}
	
}
