/*
 * Holds no members, so BelviriaSkill supplies all its behaviour.
 */
using UnityEngine;
using PathologicalGames;
public class BelviriaUltimateForce : BelviriaSkill 
{
	


}
