/*
 * Fast melee enemy whose HP is cut by 10% after difficulty is applied. ProduceSoul spawns two
 * pooled projectiles on the target, turned to either side according to facing, each using attack
 * power 2.
 */
using UnityEngine;

public class BelviriaBat : BelviriaEnemy 
{
	public BelviriaSoulAbsorb soul;
	private int totalSoul = 2;

	protected override void Start()
	{
		base.Start();		
		audio = GetComponent<AudioSource>();
	}

	protected override void OnSpawned()
	{
		base.OnSpawned();
		
		RunSpeed = 5;
		startAttackRange[1] = 4;		
		attackRange[1] = 2;			
		
		randomMinDelay = 1000;
		randomMaxDelay = 3000;
		
		InitDifficulty();
		
		// Taken after InitDifficulty, so the cut uses the adjusted HP: 250 loses (int)25 = 25,
		// leaving 225.
		maxHP -= (int)(maxHP * 0.1F);
	}
	
	protected override void AdditionalAttackEffect ()
	{
		base.AdditionalAttackEffect ();
	}
	
	protected void ProduceSoul()
	{
		// Without a target there is no position to spawn at, so nothing is produced.
		if(targetUnit == null)
		{
			return;
		}
		
		float [] offsetAngle = new float[] {-90,90};
		
		for(int i = 0; i < totalSoul; i++)
		{
			BelviriaBullet spawnedSoul = gamePool.Spawn(soul.transform).GetComponent<BelviriaBullet>();
			spawnedSoul.transform.localScale = transform.localScale;
			Vector3 pos = targetUnit.transform.position;
			pos.z = -9f;
			// A positive x scale gives angles 90 and 270 (180 - 90, 180 + 90); otherwise the
			// angles are -90 and 90.
			if(transform.localScale.x > 0f)
			{
				spawnedSoul.transform.eulerAngles = new Vector3(0f,0f, 180f + offsetAngle[i]);
			}
			else
			{
				spawnedSoul.transform.eulerAngles = new Vector3(0f,0f,offsetAngle[i]);
			}
			spawnedSoul.transform.position = pos;
			spawnedSoul.InitBullet(20f,5f,attackPowers[2],this,targetUnit);
		}
	}
	
}
