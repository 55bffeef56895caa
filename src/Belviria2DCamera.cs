/*
 * 2D Toolkit camera subclass that adds no members of its own.
 */
using UnityEngine;

public class Belviria2DCamera : tk2dCamera
{

}
