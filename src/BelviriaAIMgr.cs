/*
 * Drives one enemy as a small state machine. States are stored as enter, update and exit callbacks
 * in an array indexed by the BelviriaAIState constants, and Update runs the current state's update
 * callback on each unpaused frame. SetBehaviour must be called before RegState. SetAIState maps a
 * distance to a band and a weighted roll to pick a state. SetState makes every transition, running
 * exit, the shared enter hook and enter in that order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BelviriaAIMgr : MonoBehaviour
{
	/// <summary>
	/// Fixed capacity of the states array; every id passed to RegState or SetState must be below
	/// 30.
	/// </summary>
	private const int PREDICTION_STATE_SIZE = 30;
	
	[HideInInspector]
	public BelviriaAIState[] states;
	[HideInInspector]
	public BelviriaAIState curState;
	[HideInInspector]
	public BelviriaAIState prevState;
	[HideInInspector]
	public float stateElapsed;
	[HideInInspector]
	public BelviriaAIBehaviour curBehaviour;
	
	private BelviriaUnit unit;
	public BelviriaUnit target;
	private Action enterStateFc;
	
	[HideInInspector]
	public List<BelviriaAIBehaviour> behaviours = new List<BelviriaAIBehaviour>();
	
	public int attack;
	public int defense;
	public int movementSpeed;
	public float idleDelay;
	public int maxHP;
	public int maxMana;
	public float acceleration;
	public int spirit;
	public int exp;
	public string grades = string.Empty;

	void Update ()
	{		
		// While paused or during a special skill, neither the elapsed time nor the state update
		// advances.
		if(BelviriaGamePlay.gamePaused ||
			BelviriaGamePlay.unitPaused || 
			BelviriaGamePlay.UsingSpecialSkill)
			return;
		
		stateElapsed += Time.deltaTime;
		
		if(curState != null && curState.updateFc != null)
			curState.updateFc();
	}
	
	public void SetBehaviour(string id)
	{
		bool found = false;
		
		// The loop does not stop at a match, so if several behaviours share a name the last one
		// wins.
		for(int i=0,length=behaviours.Count;i<length;i++)
		{
			if(id == behaviours[i].behaviourName)
			{
				found = true;
				curBehaviour = behaviours[i];
			}
		}
		
		if(!found)
		{
			Debug.LogError("Behaviour Not Detected !!");
		}
	}
	
	public void SetTarget(BelviriaUnit _target)
	{
		target = _target;
	}
	
	public BelviriaAIState SetAIState(float dist) {
		if(target != null && target.isDied) {
			SetState(BelviriaAIState.IDLE);
			return states[BelviriaAIState.IDLE];
		}
		
		int distCount = curBehaviour.distances.Length;
		bool idle = true;
		
		// Bands are checked from the farthest down. Band i covers distances above distances[i-1]
		// up to distances[i], and band 0 starts just above -1. With distances {2,5,10} and dist 4,
		// band 2 fails because 4 is not above 5, and band 1 matches.
		for(int i=distCount-1;i>=0;i--) {
			float minDist = -1;
			
			if(i > 0)
				minDist = curBehaviour.distances[i-1];
				
			if(dist <= curBehaviour.distances[i] && dist > minDist) {
				idle = false;
				
				int chancesCount = curBehaviour.chances.Length;
				float rand = UnityEngine.Random.Range(0,100.0f);
				
				// The first chance value at or above the roll picks row j, and stateIds is read as
				// one row per chance with one entry per band. With chances {30,70,100}, a roll of
				// 50 and distCount 3 in band 1, idx is 1*3+1 = 4.
				for(int j=0;j<chancesCount;j++) {
					if(rand <= curBehaviour.incrementChances[j]) {
						int idx = j*curBehaviour.distCount+i;
						
						if(curBehaviour.stateIds[idx] != -1) {
							SetState(curBehaviour.stateIds[idx]);
						}
						else {
							// Skill Use
							UseSkill(curBehaviour.states[idx].Substring(2));
						}
						
						return curState;
					}
				}
				
				// If no chance value reaches the roll, the state is left unchanged and null is
				// returned.
				break;
			}
		}
		
		// Reached only when dist lies beyond the last band.
		if(idle) {
			SetState(BelviriaAIState.IDLE);
			return states[BelviriaAIState.IDLE];
		}
		
		return null;
	}
	
	void UseSkill(string skillID)
	{
		if(unit != null) {
			for(int i=0,length=BelviriaResource.instance.allSkills.Count;i<length;i++) {
				BelviriaSkill skill = BelviriaResource.instance.allSkills[i];
		
				if(skill.name == skillID) {
					skill.rootTransform = skill.transform;
					unit.UseSkill(skill);
					break;
				}
			}
		}
	}
	
	public BelviriaAIState SetState(int id, string addState = "") {
		// A dead target forces IDLE; the nested call passes IDLE, so it does not redirect again.
		if(target != null && target.isDied && id != BelviriaAIState.IDLE) {
			SetState(BelviriaAIState.IDLE);
			return states[BelviriaAIState.IDLE];
		}
		
		// Exit State
		if(curState != null && curState.exitFc != null)
			curState.exitFc();
		
		prevState = curState;
		stateElapsed = 0;
		curState = states[id];
		
		// The shared hook runs after curState is switched but before the new state's own enter
		// callback.
		if(enterStateFc != null)
			enterStateFc();		
		
		// Enter State
		if(curState == null)
		{
			Debug.LogError("State " + id + " is not Registered!!");
		}
		
		else if(curState.enterFc != null)
			curState.enterFc();

		return curState;
	}
		
	public void SetCustomEnterStateFunction(Action fc) {
		enterStateFc = fc;
	}
	
	public void RegState(int id, Action update, Action enter=null, Action exit=null, string customName = "") {
		if(curBehaviour == null) {
			Debug.LogError("You have to set Behaviour first before registering any state!");
			return;
		}
			
		if(states == null)
			states = new BelviriaAIState[PREDICTION_STATE_SIZE];
			
		BelviriaAIState s = new BelviriaAIState();
		s.enterFc = enter;
		s.updateFc = update;
		s.exitFc = exit;
		s.Init(id, customName);
		states[id] = s;
	
		// You have to register idle state first
		if(id == BelviriaAIState.IDLE) {
			// IDLE becomes current without its enter callback being run.
			prevState = s;
			curState = s;
		}
	}
}

public class BelviriaAIState {
	public const int IDLE = 0;
	public const int RUN = 1;
	public const int ATTACK = 2;
	public const int WAIT = 3;
	public const int SKILL = 4;
	public const int DIED = 5;
	
	public const int START_SHOOT = 6;
	public const int SHOOT = 7;
	public const int END_SHOOT = 8;
	
	public const int START_CAST = 9;
	public const int CAST = 10;
	public const int END_CAST = 11;
	
	public const int FLINCH = 12;
	
	public const int STEP_AWAY = 13;
	
	public const int DEACTIVATE = 14;
	
	public const int CHARGE = 15;
	
	public static string[] stateString = new string[] {
		"idle",				// 0
		"run",				// 1
		"attack", 			// 2
		"wait", 				// 3
		"skill",			// 4
		"dead",				// 5
		
		"start_shoot",		// 6
		"shoot",				// 7
		"end_shoot",			// 8
		
		"start_cast",		// 9
		"cast",				// 10
		"end_cast",			// 11
		
		"flinch",				// 12
		"stepAway",			// 13
		
		"deactive",			// 14
		"charge"				// 15
	};
	
	public Action enterFc;
	public Action updateFc;
	public Action exitFc;
	public string stateName = string.Empty;
	public int stateID = -1;
	
	/// <summary>
	/// The state also indexes stateString, so it must be 0 to 15 unless a non-empty custom name is
	/// given.
	/// </summary>
	public void Init(int state, string customName = "") {
		stateID = state;
		
		if(customName == string.Empty)
			stateName = stateString[state];
		else
			stateName = customName;
	}
}
