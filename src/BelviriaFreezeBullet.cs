/*
 * Bullet whose hit freezes the target and deals damage randomized around its base value, tagged
 * DMG_TUNDHER, then plays an optional one-shot hit sound.
 */
using UnityEngine;

public class BelviriaFreezeBullet : BelviriaBullet {
	
		public AudioClip hitSound;
		
		protected override void AddEffect () {
				base.AddEffect ();
				this.target.InflictFreeze(this.target, 8f);
		}
		
		protected override void GetDamage () {
				// A damage of 100 gives Range(75, 125), so 75 to 124; the rolled value replaces
				// damage afterwards.
				int finalDamage = Random.Range((int) (this.damage * 0.75f), (int) (this.damage * 1.25f));
		
				this.target.GetDamage(finalDamage, this.owner, BelviriaUnit.DMG_TUNDHER, false, 0f, 0f, null, 0f);
		
				this.damage = finalDamage;
		
				if(hitSound != null ){
						BelviriaRootController.instance.GetComponent<AudioSource>().PlayOneShot(hitSound);
				}
		}
}
