/*
 * MonoBehaviour subclass with no fields or methods.
 */
using UnityEngine;

public class Belviria2DButton : MonoBehaviour
{
}
