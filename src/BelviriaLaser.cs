/*
 * A pooled laser beam that plays once per ReInit through six timed states. It stretches
 * horizontally, thickens, damages its target while fully open, thins, shrinks, and then despawns
 * to the "Game" pool. Update advances one state at a time using stateElapsed, which resets to zero
 * on each transition. Callers set dir, owner, target and power, then call ReInit. ReInit clears
 * the callback and resets maxYScale to 1, so SetCallback and SetMaxYScale must be called after it.
 */
using System;
using PathologicalGames;
using UnityEngine;

public class BelviriaLaser : MonoBehaviour {

	#region Constant variables

	public const int START=0;
	public const int BLAST_START=1;
	public const int BLAST=2;
	public const int BLAST_END=3;
	public const int END=4;
	public const int DEACTIVATE=5;

	#endregion

	#region Public variables

	public int curState=0;
	public Action blastCallback;
	private bool callBackCalled=false;
	/// <summary>
	/// dir multiplies the x scale, so a negative value mirrors the beam horizontally.
	/// </summary>
	public int dir=1;

	public BelviriaUnit owner;
	public BelviriaUnit target;

	protected float stateElapsed=0;

	protected bool deactivated=false;

	public int power = 0;

	#endregion

	#region Protected variables

	protected float startXScale=0.2f;
	protected float startYScale=0.01f;

	protected float startDelay=0.5f;
	protected float blastDelay=0.3f;
	protected float blastStartEndDelay=0.1f;
	protected float endDelay=0.2f;
	protected Vector3 scaleBuffer=Vector3.zero;

	private float maxYScale=1f;
	private float maxXScale=2f;
	#endregion


	#region Member functions

	public virtual void ReInit()
	{
		curState=START;
		stateElapsed=0;

		deactivated=false;

		scaleBuffer.x=startXScale*dir;
		scaleBuffer.y=startYScale;
		scaleBuffer.z=1f;
		transform.localScale=scaleBuffer;

		callBackCalled=false;
		blastCallback=null;

		maxYScale=1f;
	}

	public void SetCallback(Action cb)
	{
		blastCallback = cb;
	}

	public void SetBlastDelay(float delay)
	{
		blastDelay = delay;
	}

	public void SetMaxYScale(float scale)
	{
		maxYScale = scale;
	}

	void Update()
	{
		if(curState==START)
		{
			if(stateElapsed < startDelay)
			{
				stateElapsed += Time.deltaTime;
				// The beam grows linearly over startDelay; at 0.25 s of 0.5 s, x = 0.2 +
				// 0.5*(2-0.2) = 1.1, then it is multiplied by dir.
				scaleBuffer.x=startXScale + (stateElapsed/startDelay)*(maxXScale-startXScale);
				scaleBuffer.x=scaleBuffer.x*dir;
				transform.localScale=scaleBuffer;

				if(stateElapsed >= startDelay)
				{
					// Snapping to the exact maximum stops the last frame's deltaTime overshoot
					// from carrying into later states.
					scaleBuffer.x=dir*maxXScale;
					stateElapsed = 0;
					curState = BLAST_START;
				}
			}
		}
		else if(curState==BLAST_START)
		{
			// The blast callback fires only once, on the first frame of BLAST_START.
			if(callBackCalled==false)
			{
				callBackCalled=true;
				if(blastCallback!=null)
					blastCallback();
			}
			if(stateElapsed < blastStartEndDelay)
			{
				stateElapsed += Time.deltaTime;

				// Thickness rises linearly from 0.01 to maxYScale over 0.1 s.
				scaleBuffer.y=startYScale + (stateElapsed/blastStartEndDelay)*(maxYScale-startYScale);
				transform.localScale=scaleBuffer;

				if(stateElapsed >= blastStartEndDelay)
				{
					scaleBuffer.y=maxYScale;
					stateElapsed = 0;
					curState = BLAST;
				}
			}
		}
		else if(curState==BLAST)
		{
			if(stateElapsed < blastDelay)
			{
				stateElapsed += Time.deltaTime;

				// Damage is attempted on every frame of the blast; only the checks in
				// DamagePlayer, such as hitProtection, stop repeated hits.
				DamagePlayer();

				if(stateElapsed >= blastDelay)
				{
					stateElapsed = 0;
					curState = BLAST_END;
				}
			}
		}
		else if(curState==BLAST_END)
		{
			if(stateElapsed < blastStartEndDelay)
			{
				stateElapsed += Time.deltaTime;
				// This mirrors the BLAST_START ramp in reverse, from maxYScale back down to 0.01.
				scaleBuffer.y=maxYScale-(stateElapsed/blastStartEndDelay)*(maxYScale-startYScale);
				transform.localScale=scaleBuffer;

				if(stateElapsed >= blastStartEndDelay)
				{
					scaleBuffer.y=startYScale;
					stateElapsed = 0;
					curState = END;
				}
			}
		}
		else if(curState==END)
		{
			if(stateElapsed < endDelay)
			{
				stateElapsed += Time.deltaTime;
				scaleBuffer.x=maxXScale-(stateElapsed/endDelay)*(maxXScale-startXScale);
				scaleBuffer.x=scaleBuffer.x*dir;
				transform.localScale=scaleBuffer;

				if(stateElapsed >= endDelay)
				{
					stateElapsed = 0;
					curState = DEACTIVATE;
				}
			}
		}
		else if(curState==DEACTIVATE)
		{
			// The deactivated flag makes Kill run only once, even if Update ticks again before the
			// despawn takes effect.
			if(deactivated == false)
			{
				deactivated = true;
				Kill();
			}
		}
	}

	void DamagePlayer()
	{
		if(target==null)
			return;

		if(target.isDied)
			return;

		if(target.hitProtection==true)
			return;

		// Both bounds are deepened by 10 units along z, so an overlap in x and y counts even when
		// the two sprites sit at different depths.
		Bounds laserBounds = GetComponent<Renderer>().bounds;
		laserBounds.Expand(new Vector3(0f,0f,10f));
		Bounds targetBounds = target.GetComponent<Renderer>().bounds;
		targetBounds.Expand(new Vector3(0f,0f,10f));
		if(laserBounds.Intersects(targetBounds) )
		{
			target.GetDamage(power, owner, -1);
		}
	}

	void Kill()
	{
		PoolManager.Pools["Game"].Despawn(transform);
	}

	#endregion
}
