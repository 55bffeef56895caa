/*
 * Declares no members; everything here is inherited from BelviriaSkill.
 */
using UnityEngine;
using PathologicalGames;
public class BelviriaSwordMastery : BelviriaSkill 
{
}
