/*
 * Adds nothing of its own; BelviriaSkill supplies all behaviour.
 */
using UnityEngine;

public class BelviriaSoulBrain : BelviriaSkill {
}
