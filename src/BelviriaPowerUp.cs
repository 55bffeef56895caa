/*
 * A timed power-up that its owner ticks by calling Update by hand, since it is not a Unity
 * component. Init sets the type, target and duration and chooses the per-frame handler. Execute
 * restarts the timer and activates the power-up. Update finishes it once powerUpDelay has elapsed,
 * and until then runs the handler each tick.
 */
using System;
using UnityEngine;

public class BelviriaPowerUp {

	#region Constant variables

	public const int ATTRIBUTE_UP=0;

	#endregion

	#region Private variables

	private float powerUpElapsed=0;
	private float powerUpDelay=0;

	private float cPowerUpElapsed=0;
	private float cPowerUpDelay=0;

	private float powerRatio=0f;

	private float xForce;
	private float yForce;

	private bool powerOverTime=false;
	#endregion

	#region Public variables

	public int pType=-1;
	public Action pUpdate;
	public bool IsActive=false;
	public bool IsFinished=false;

	private BelviriaUnit target=null;

	#endregion

	#region Member functions

	public void Init(int id=0, BelviriaUnit unit=null, float duration=0)
	{
		pType=id;
		target=unit;
		powerUpDelay=duration;
		powerUpElapsed=0;
		cPowerUpElapsed=0;
		powerRatio=0;
		powerOverTime=false;

		switch(pType)
		{
		// Only ATTRIBUTE_UP assigns a handler; any other id leaves pUpdate as it already was.
		case ATTRIBUTE_UP : pUpdate = ManageAttributeUp;   break;
		default : break; 
		}
	}

	public void SetDuration(float duration, float customDuration=0)
	{
		powerUpDelay=duration;
		cPowerUpDelay=customDuration;
	}

	public void SetRatio(int value, bool overTime=false)
	{
		powerRatio=value;
		powerOverTime=overTime;
	}

	public void Execute()
	{
		powerUpElapsed=0;
		cPowerUpElapsed=0;
		IsFinished=false;
		IsActive=true;
	}

	public void Finish()
	{
		IsFinished=true;
		IsActive=false;
	}

	public void Update()
	{
		if(IsActive==true && IsFinished==false)
		{
			powerUpElapsed+=Time.deltaTime;
			// A zero or negative duration finishes on the first active tick, before the handler
			// ever runs.
			if(0 < powerUpDelay)
			{
				if(powerUpDelay <= powerUpElapsed)
				{
					Finish();
					return;
				}
			}
			else
			{
				Finish();
				return;
			}

			if(pUpdate!=null)
				pUpdate();
		}
	}

	private void ManageAttributeUp(){}
	
	#endregion
}
