/*
 * A Unity component whose only method, Start, is empty, so it does nothing.
 */
using UnityEngine;

public class BelviriaIOSGameCenter : MonoBehaviour {
	
	
	void Start () {
	
	}
}
