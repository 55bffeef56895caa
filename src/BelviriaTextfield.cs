/*
 * 2D Toolkit text mesh subclass that adds no members of its own.
 */
using UnityEngine;

public class BelviriaTextfield : tk2dTextMesh
{
  
}
