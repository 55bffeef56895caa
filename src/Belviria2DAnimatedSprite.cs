/*
 * 2D Toolkit sprite animator subclass that adds no members of its own.
 */
using UnityEngine;


public class Belviria2DAnimatedSprite : tk2dSpriteAnimator {
  
}
