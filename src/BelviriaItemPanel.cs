/*
 * An empty Unity component with no fields or behaviour.
 */
using UnityEngine;



public class BelviriaItemPanel : MonoBehaviour {
	
}
