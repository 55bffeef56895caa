/*
 * Tracks one timed status effect on a unit. A Set method configures it through Init, which resets
 * timers and damage, registers the effect with the unit and spawns a pooled animation for freeze
 * and stun. Execute then starts the clock. Update is called each frame from outside: it moves any
 * effect sprite with the target, runs the handler chosen in Init, and calls Finish once the
 * duration passes. Finish removes visuals, lifts silence and fires the one-shot callback. Poison
 * and shock deal damage each time a second timer reaches the custom delay.
 */
using UnityEngine;
using System;

public class BelviriaAbnormal {
	public const int FREEZE = 0;
	public const int BURNED = 1;
	public const int STUNNED = 2;
	public const int SLOWED = 3;
	public const int POISONED = 4;
	public const int SNARE = 5;
	public const int KNOCK_OUT = 6;
	public const int KNOCK_BACK = 7;
	public const int INSTANT_DEATH = 8;
	public const int SILENCE = 9;
	public const int BLIND = 10;
	public const int BLEEDING = 11;
	public const int SHOCKED = 12;
	
	BelviriaUnit caster;
	BelviriaUnit target;
	float abnormalElapsed;
	/// <summary>
	/// Total lifetime in seconds; Init and SetDuration add 0.1 to the requested duration, so 2
	/// seconds ends after 2.1.
	/// </summary>
	float abnormalDelay;
	float cAbnormalElapsed;
	/// <summary>
	/// Interval between damage ticks for poison and shock. Init does not reset it, so it keeps the
	/// value from the last SetCustomDelay or SetDuration call.
	/// </summary>
	float cAbnormalDelay;
	int damage;
	float slowRatio;
	float xForce, yForce;
	bool damageOverTime;
	
	public System.Action aUpdate;
	System.Action callback;
	public bool IsActive;
	public bool IsFinished;
	public bool PauseUpdate;
	
	tk2dSpriteAnimator anim;
	Transform animTransform;
	
	public bool StayIdle;
			
	PathologicalGames.SpawnPool gamePool;
	
	public int aType = -1;
		
	public void Init(int id, BelviriaUnit unit, float duration)
	{
		// Units already at zero HP are ignored, and every field keeps its earlier value.
		if(unit.curHP <= 0)
			return;
		
		aType = id;
		target = unit;
		abnormalDelay = duration + 0.1f;		
		abnormalElapsed = 0;
		cAbnormalElapsed = 0;
		damage = 0;
		damageOverTime = false;
		PauseUpdate = false;
		StayIdle = false;
		// Init clears the caster, so SetCaster must be called after the Set method for shock
		// damage to carry a caster.
		caster = null;		
		
		unit.SetAbnormal(this);
		
		// The pool is looked up once and reused by later Init calls on the same object.
		if(gamePool == null)
			gamePool = PathologicalGames.PoolManager.Pools["Game"];
		
		switch(aType) {
		case FREEZE:
			Vector3 p = unit.transform.position;
			p.z -= 0.5f;
			animTransform = gamePool.Spawn(BelviriaResource.instance.E_Freeze.transform,p,Quaternion.identity);
			anim = animTransform.GetComponent<tk2dSpriteAnimator>();
			// A pooled animator can still carry the handler set by Finish; clearing it keeps the
			// end of the freeze clip from despawning the effect.
			anim.AnimationCompleted = null;
			anim.Play("freeze");
			aUpdate = ManageFreeze;
			break;
		case BURNED:
			aUpdate = ManageBurned;
			break;
		case SLOWED:
			aUpdate = ManageSlowed;
			break;
		case STUNNED:
			Vector3 stunPos = unit.colTarget.position;
			stunPos.y += 3;
			stunPos.z -= 0.5f;
			animTransform = gamePool.Spawn(BelviriaResource.instance.E_Stun.transform,stunPos,Quaternion.identity);
			anim = animTransform.GetComponent<tk2dSpriteAnimator>();
			anim.Play();
			aUpdate = ManageStunned;
			break;
		case KNOCK_OUT:
			aUpdate = ManageKnockOut;
			break;
		case KNOCK_BACK:
			aUpdate = ManageKnockOut;
			break;
		case POISONED:
			aUpdate = ManagePoisoned;
			break;
		case SNARE:
			aUpdate = ManageSnare;
			break;
		case INSTANT_DEATH:
			aUpdate = ManageInstantDeath;
			break;
		case BLEEDING:
			aUpdate = ManageBleeding;
			break;
		case SILENCE:
			aUpdate = ManageSilence;
			break;
		case BLIND:
			aUpdate = ManageBlind;
			break;
		case SHOCKED:
			aUpdate = ManageShocked;
			break;
		}
	}
	
	/// <summary>
	/// Restarts both timers without changing the lifetime, which extends an effect already running.
	/// </summary>
	public void ResetDuration() {
		abnormalElapsed = 0;
		cAbnormalElapsed = 0;
	}
	
	public void SetCustomDelay(float customDelay) {
		cAbnormalDelay = customDelay;
	}
	
	public void SetFreeze(float duration, BelviriaUnit unit) {
		Init(FREEZE,unit,duration);
		PauseUpdate = true;
		StayIdle = false;
	}
	
	public void SetSilence(float duration, BelviriaUnit unit) {
		Init (SILENCE,unit,duration);
		BelviriaGamePlay.instance.gameController.Silence(true);
	}
	
	public void SetBlind(float duration, BelviriaUnit unit) {
		Init (BLIND,unit,duration);
	}
	
	public void SetBleeding(float duration, BelviriaUnit unit, int damage) {
		Init(BLEEDING,unit,duration);
		SetDamage(damage,true);
	}
	
	public void SetStunned(float duration, BelviriaUnit unit) {
		Init(STUNNED,unit,duration);
		StayIdle = true;		
		BelviriaResource.instance.PlayStunSound();
	}
	
	public void SetSlowed(float duration, BelviriaUnit unit, int slowRatio) {
		Init(SLOWED,unit,duration);
		this.slowRatio = slowRatio;
	}
	
	public void SetSnare(float duration, BelviriaUnit unit) {
		Init(SNARE,unit,duration);
		PauseUpdate = true;
	}
	
	public void SetKnockOut(float duration, BelviriaUnit unit) {
		Init(KNOCK_OUT,unit,duration);
		PauseUpdate = true;
	}
	
	public void SetKnockBack(float duration, BelviriaUnit unit, float forceX, float forceY) {
		Init(KNOCK_BACK,unit,duration);
		SetForce(forceX,forceY);
		PauseUpdate = true;
	}
	
	public void SetPoisoned(BelviriaUnit unit, int damage, float duration = 20, float dotDelay = 2) {
		Init(POISONED,unit,duration);	
		SetDamage(damage,true);
		SetCustomDelay(dotDelay);
	}
	
	public void SetBurned(float duration, BelviriaUnit unit, int damage) {
		Init(BURNED,unit,duration);
		SetDamage(damage,true);
	}
	
	public void SetInstantDeath(float duration, BelviriaUnit unit) {
		Init(INSTANT_DEATH,unit,duration);
		PauseUpdate = true;
	}
	
	public void SetShocked(float duration, BelviriaUnit unit, int damage) {
		Init(SHOCKED,unit,duration);
		SetDamage(damage,true);
	}
	
	public void SetForce(float x, float y) {
		xForce = x;
		yForce = y;
	}
	
	public void SetDuration(float duration, float customDuration=0) {
		abnormalDelay = duration;
		abnormalDelay += 0.1f;
		cAbnormalDelay = customDuration;
	}
	
	public void SetDamage(int value, bool overTime = false) {
		damage = value;
		damageOverTime = overTime;
	}
	
	/// <summary>
	/// Init does not activate the effect; Update does nothing until Execute is called.
	/// </summary>
	public void Execute() {
		abnormalElapsed = 0;
		cAbnormalElapsed = 0;
		IsFinished = false;
		IsActive = true;
	}
	
	public void Finish()
	{				
		IsFinished = true;
		IsActive = false;
		PauseUpdate = false;	
		
		switch(aType)
		{
			case FREEZE:
				if(anim != null)
				{
					// The freeze sprite plays its break clip and returns to the pool only when
					// that clip completes.
					anim.Play("break");
					anim.AnimationCompleted = AnimationComplete;
				}
			break;
			case BURNED:
			break;
			case SLOWED:
			break;
			case STUNNED:
				if(anim != null && animTransform != null)
				{
					gamePool.Despawn(animTransform);
					animTransform = null;
					anim = null;
				}
			break;
			case KNOCK_OUT:
			break;
			case KNOCK_BACK:
			break;
			case POISONED:
			break;
			case SNARE:
			break;
			case INSTANT_DEATH:
			break;
			case BLEEDING:
			break;
			case SILENCE:
				BelviriaGamePlay.instance.gameController.Silence(false);
			break;
			case BLIND:
			break;
			case SHOCKED:
			break;
		}
		
		// The callback fires at most once per Set call because it is cleared after running.
		if(callback != null)
		{
			callback();
		}
		
		callback = null;
	}
	
	void AnimationComplete (tk2dSpriteAnimator arg1, tk2dSpriteAnimationClip arg2)
	{
		if(animTransform != null)
		{
			gamePool.Despawn(animTransform);
			animTransform = null;
			anim = null;	
		}
	}
	
	public void Update()
	{
		if(!IsActive || IsFinished)
			return;
		
		abnormalElapsed += Time.deltaTime;

		if(anim != null && animTransform != null)
		{
			// Follows the target each frame (a stun its collider target), keeping the offsets used at spawn.
			Vector3 p = aType == STUNNED ? target.colTarget.position : target.transform.position;
			p.z -= 0.5f;
			if(aType == STUNNED) {
				p.y += 3;
			}
			animTransform.position = p;
		}
			
		if(aUpdate != null)
			aUpdate();
		
		// A lifetime that is zero or negative ends the effect on its first active frame.
		if(abnormalDelay > 0)
		{
			if(abnormalElapsed >= abnormalDelay)
			{
				Finish();	
			}
		}
		else
			Finish();
	}
	
	public void SetCallback(System.Action _callback) {
		callback = _callback;
	}

	void ManageFreeze () {
		
	}
	
	void ManageStunned () {
		
	}
	
	void ManageSlowed () {
		
	}
	
	void ManageKnockOut () {
		
	}
	
	void ManageKnockBack () {
		
	}
	
	void ManageSnare () {
		
	}
	
	void ManagePoisoned () {
		// With the defaults of 20 seconds and a 2 second delay, ticks land near 2, 4, ... 20
		// seconds, about ten hits before the effect ends at 20.1. A delay of 0 never ticks,
		// because 0 is not below 0.
		if(cAbnormalElapsed < cAbnormalDelay) {
			cAbnormalElapsed += Time.deltaTime;
			
			if(cAbnormalElapsed >= cAbnormalDelay) {
				cAbnormalElapsed = 0;
				
				if(target != null && !target.isDied)
					target.GetDamage(damage, null, BelviriaUnit.DMG_POISON);
			}
		}
	}
	
	void ManageBurned () {
		
	}
	
	void ManageInstantDeath () {
		
	}
	
	void ManageSilence () {
		
	}
	
	void ManageBleeding () {
		
	}
	
	void ManageBlind() {
		
	}
	
	/// <summary>
	/// Uses the same tick scheme as poison but plays a sound and credits the caster. SetShocked
	/// sets no delay, so the interval comes from an earlier SetCustomDelay or SetDuration.
	/// </summary>
	void ManageShocked() {
		if(cAbnormalElapsed < cAbnormalDelay) {
			cAbnormalElapsed += Time.deltaTime;
			
			if(cAbnormalElapsed >= cAbnormalDelay) {
				cAbnormalElapsed = 0;
				
				if(target != null && !target.isDied)
				{
					BelviriaResource.instance.PlayShockedSound();
					target.GetDamage(damage, caster, BelviriaUnit.DMG_TUNDHER);
				}
			}
		}
	}
	
	public void SetCaster(BelviriaUnit _caster){
		caster = _caster;
	}
}
