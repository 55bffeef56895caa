/*
 * Bullet with three named animation states. SetState switches the animator clip and tracks the
 * previous and current state. Only the missile state, which is also the initial one, stuns the
 * target in AddEffect.
 */
using UnityEngine;

public class BelviriaPumpkinBullet : BelviriaBullet {
	
	public const string HAND_GRAB = "handGrab";
	public const string HAND_LAUNCH = "handLaunch";
	public const string HAND_MISSILE = "handMissile";
	
	
	public tk2dSpriteAnimator animator;
	
	string prevState = HAND_MISSILE;
	string curState = HAND_MISSILE;
	
	protected override void AddEffect ()
	{
		base.AddEffect ();
		
		if(curState == HAND_MISSILE){
			target.InflictStun(target, 5f);	
		}
		
		else if(curState == HAND_LAUNCH){
		
		}
		
		else if(curState == HAND_GRAB){
			
		}
	}
	
	protected override void Update ()
	{
		
		base.Update ();
		
		if(curState == HAND_MISSILE){
		
		}
		else if(curState == HAND_LAUNCH){
		
		}
		else if(curState == HAND_GRAB){
			
		}		
	}
	
	/// <summary>
	/// Plays the animator clip named by state, then shifts curState into prevState.
	/// </summary>
	public void SetState (string state)
	{
		animator.Play(state);
		prevState = curState;
		curState = state;
	}
}
