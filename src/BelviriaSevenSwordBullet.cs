/*
 * Sword projectile for the strike stage. Init drops it at a random x within 23 units to the left
 * of the caster, high above the ground, and it travels until a random 0.3–0.43 s timer ends. At
 * that point it spawns an explosion animation and hides itself; once that animation stops, both go
 * back to the "Game" pool.
 */
using UnityEngine;
using PathologicalGames;
public class BelviriaSevenSwordBullet : MonoBehaviour 
{
	public tk2dSpriteAnimator explosion;
	
	private float showElapsed;
	private float showDelay;
	private bool startFalling;
	
	private SpawnPool sp;
		
	private tk2dSpriteAnimator anim;
	
	private bool activate;
	
	private void Update()
	{
		if(!activate)
			return;
			
		if(showElapsed < showDelay)
		{
			showElapsed += Time.deltaTime;
			if(showElapsed >= showDelay)
			{
				anim = sp.Spawn(explosion.transform, transform.position, Quaternion.identity).GetComponent<tk2dSpriteAnimator>();
				anim.Play();
				GetComponent<Renderer>().enabled = false;
				return;
			}
		}
		if(anim != null)
		{
			// Both objects return together, and clearing activate stops Update until Init runs
			// again.
			if(!anim.IsPlaying("anim"))
			{
				activate = false;
				sp.Despawn(transform);
				sp.Despawn(anim.transform);
				anim = null;
			}

		}

		if(startFalling)
		{
			transform.Translate(80f * Time.deltaTime, 0f, 0f);
		}
	}
	
	public void Init(Vector3 casterPosition)
	{
		
		if(sp == null)
		{
			sp = PathologicalGames.PoolManager.Pools["Game"];
		}
		showElapsed = 0;
		startFalling = false;
		showDelay = Random.Range(0.3f, 0.43f);
		float xPos = Random.Range( casterPosition.x - 23f, casterPosition.x);
		float yPos = 17f;
		
		
		Vector3 pos = transform.position;
		pos.x = xPos;
		pos.y = yPos;
		pos.z = -10f;
		
		transform.position = pos;		
		startFalling = true;
		
		activate = true;		
		GetComponent<Renderer>().enabled = true;
	}
}
