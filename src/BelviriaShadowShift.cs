/*
 * Declares no members; all its behaviour is inherited from BelviriaSkill.
 */
using UnityEngine;

public class BelviriaShadowShift : BelviriaSkill {
}
