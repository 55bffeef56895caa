/*
 * Bullet that turns its heading toward the player character each frame before the base bullet
 * update runs.
 */
using UnityEngine;

public class BelviriaHomingBullet : BelviriaBullet {
	public float homingSpeed =3f;
	
	/// <summary>
	/// Acquires a target only when none is held. It takes the living player unit if that unit lies
	/// ahead: an x scale of 1 or more means ahead is to the right, anything lower means to the
	/// left.
	/// </summary>
	protected virtual void FindTarget()
	{
		if (target == null) {
			BelviriaUnit unit = BelviriaGamePlay.instance.elena;
			if (unit != null && !unit.isDied)
			{
				float dir = transform.localScale.x;
				
				float posX = unit.colTarget.position.x - transform.position.x;
				float posY = unit.colTarget.position.y - transform.position.y;
					
				bool detected = true;
					
				if(dir >= 1) {
					if(posX <= 0) {
						detected = false;
					}
				} else {
					if(posX >= 0) {
						detected = false;
					}					
				}
					
				if(detected == true) {
					target = unit;
				}
			}
		}
	}

	protected override void Update () 
	{
		ChangingMapCheck();

		
		if(!alive) return;
				
		if (BelviriaGamePlay.gamePaused || BelviriaGamePlay.UsingSpecialSkill)
			return;
		
		Vector3 vect = Vector3.zero; 
		
		float speed = 20;
		float posX = 0;
		float posY = 0;
		
		// A dead target is dropped first so FindTarget can pick again this frame.
		if (target != null && target.isDied) target = null;
		
		FindTarget();
		
		if (target != null) {
					
			Vector3 rotation = transform.eulerAngles;
		
			posX = target.colTarget.position.x - transform.position.x;
			posY = target.colTarget.position.y - transform.position.y;
		
			// Moves the z rotation toward the target's angle by homingSpeed times deltaTime of the
			// gap. With 3 at 60 fps, that is about 5 percent per frame.
			float angle = Mathf.Atan2(posY, posX) * 180 / Mathf.PI;
		
			rotation.z = Mathf.LerpAngle(rotation.z, angle, homingSpeed * Time.deltaTime);
		
			transform.eulerAngles = rotation;
		}
		
		base.Update();
	}
}
