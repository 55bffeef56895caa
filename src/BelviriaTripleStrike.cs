/*
 * An empty subclass; all behaviour comes from the BelviriaSkill base.
 */
using UnityEngine;
using PathologicalGames;

public class BelviriaTripleStrike : BelviriaSkill {
}
