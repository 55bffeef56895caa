/*
 * 2D Toolkit sprite subclass that adds no members of its own.
 */
using UnityEngine;

public class Belviria2DSprite : tk2dSprite
{
	
}
