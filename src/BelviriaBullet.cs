/*
 * Base of the pooled enemy projectiles. A shooter spawns the bullet from Pools["Game"], places and
 * rotates it, then calls InitBullet, which arms it on its own; shooters that set dir, radius,
 * damage or inflictAbnormal afterwards call ReInit again. Each frame Update tests the hit, waits
 * out a short delay after spawn, then moves the bullet speed units a second along its own x axis
 * (the sign of speed gives the direction, the rotation the heading) and counts its life span.
 * A hit calls GetDamage then AddEffect, which the subclasses extend, and returns the bullet to
 * the pool.
 */
using UnityEngine;
using PathologicalGames;

public class BelviriaBullet : MonoBehaviour {
	public int damage;
	/// <summary>
	/// Index of the bullet in a volley; the sine-wave bullet swings one way for 0, the other way
	/// otherwise.
	/// </summary>
	public float dir;
	/// <summary>
	/// Swing of the sine-wave bullet in degrees.
	/// </summary>
	public float radius;
	public bool inflictAbnormal;
	public BelviriaUnit owner;
	public BelviriaUnit target;
	
	protected bool alive;
	protected float speed;
	protected float radians;
	/// <summary>
	/// Reach of the hit: the target is struck once its colTarget is this close to the bullet.
	/// </summary>
	protected float distanceFromProjectile = HIT_DISTANCE;
	
	private const float HIT_DISTANCE = 2f;
	
	private float lifeSpan;
	private float lifeElapsed;
	private float moveDelay = 0.1f;
	private float moveDelayElapsed;
	
	/// <summary>
	/// Arms the bullet: a negative speed flies toward −x of its rotation. Resets the timers through
	/// ReInit, so a shooter needs no further call.
	/// </summary>
	public void InitBullet(float speed, float lifeSpan, int damage, BelviriaUnit owner, BelviriaUnit target) {
		this.speed = speed;
		this.lifeSpan = lifeSpan;
		this.damage = damage;
		this.owner = owner;
		this.target = target;
		
		distanceFromProjectile = HIT_DISTANCE;
		alive = true;
		
		ReInit();
	}
	
	/// <summary>
	/// Restarts the life span and the delay before moving.
	/// </summary>
	public virtual void ReInit() {
		lifeElapsed = 0f;
		moveDelayElapsed = 0f;
	}
	
	protected virtual void Update() {
		ChangingMapCheck();
		
		if(!alive) return;
		
		if(BelviriaGamePlay.gamePaused || BelviriaGamePlay.UsingSpecialSkill)
			return;
		
		AttackTarget();
		
		if(!CheckBeforeMoveDelay()) {
			return;
		}
		
		transform.Translate(speed * Time.deltaTime, 0, 0);
		
		CheckLifeSpan();
	}
	
	/// <summary>
	/// Strikes the target, or Elena when an enemy's bullet has none, once it is within reach.
	/// </summary>
	protected virtual void AttackTarget() {
		if(!alive) return;
		
		BelviriaUnit unit = target;
		if(unit == null && (owner == null || owner.unitClan != BelviriaUnit.FRIEND)) {
			if(BelviriaGamePlay.instance != null) unit = BelviriaGamePlay.instance.elena;
		}
		
		if(unit == null || unit.isDied || unit.hitProtection) return;
		
		Transform point = unit.colTarget != null ? unit.colTarget : unit.transform;
		float distX = point.position.x - transform.position.x;
		float distY = point.position.y - transform.position.y;
		
		if(Mathf.Sqrt(distX*distX + distY*distY) > distanceFromProjectile) return;
		
		target = unit;
		
		GetDamage();
		AddEffect();
		
		Despawn();
	}
	
	protected virtual void GetDamage() {
		target.GetDamage(damage, owner, -1, false, 0f, 0f, null, 0f);
	}
	
	/// <summary>
	/// Extra effect of the hit. The target's GetDamage already shows the hit and plays its sound,
	/// so the plain bullet adds nothing; the subclasses add their status effects here.
	/// </summary>
	protected virtual void AddEffect() {
	}
	
	/// <summary>
	/// Returns the bullet to the pool when the stage is changing or the gameplay is gone.
	/// </summary>
	protected void ChangingMapCheck() {
		if(!alive) return;
		
		if(BelviriaGamePlay.instance == null || BelviriaGamePlay.changingMap) {
			Despawn();
		}
	}
	
	/// <summary>
	/// False while the bullet still waits after being armed.
	/// </summary>
	protected bool CheckBeforeMoveDelay() {
		if(moveDelayElapsed < moveDelay) {
			moveDelayElapsed += Time.deltaTime;
			return false;
		}
		return true;
	}
	
	protected void CheckLifeSpan() {
		if(!alive) return;
		
		lifeElapsed += Time.deltaTime;
		if(lifeElapsed >= lifeSpan) {
			Despawn();
		}
	}
	
	private void Despawn() {
		alive = false;
		
		if(!PoolManager.Pools.ContainsKey("Game")) return;
		
		SpawnPool gamePool = PoolManager.Pools["Game"];
		if(gamePool.IsSpawned(transform)) {
			gamePool.Despawn(transform);
		}
	}
}
