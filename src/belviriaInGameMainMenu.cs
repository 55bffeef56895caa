/*
 * Main in-game menu, using BelviriaMenu's behaviour unchanged.
 */
using UnityEngine;

public class BelviriaInGameMainMenu : BelviriaMenu
{
}
