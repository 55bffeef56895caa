/*
 * Each frame places this minimap marker from the tracked object's world position; for example,
 * world x 10 gives 1.65 + 1.63 + xOffset = 3.28 + xOffset.
 */
using UnityEngine;

public class BelviriaIndicatorData : MonoBehaviour {
	
	public GameObject obj;
	public float yOffset;
	public float xOffset;
	public Vector3 startPos;
	public UISprite uiSprite;
	public string type = string.Empty;
	
	Vector3 position = Vector3.zero;
	void Update () {
		position.x = 1.65f + obj.transform.position.x*0.163f + xOffset; 
		position.y = 9f + obj.transform.position.y*0.31f + yOffset;
		position.z = 0f;
		transform.position = position;
	}
}
