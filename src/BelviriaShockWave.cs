/*
 * An empty subclass whose behaviour all comes from BelviriaSkill.
 */
using UnityEngine;
public class BelviriaShockWave : BelviriaSkill {
}
