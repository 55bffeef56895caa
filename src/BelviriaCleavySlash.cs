/*
 * Declares a skill type that adds no members to BelviriaSkill.
 */
using UnityEngine;

public class BelviriaCleavySlash : BelviriaSkill {
	
}
