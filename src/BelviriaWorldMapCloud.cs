/*
 * Drifts a cloud sprite left at a random speed, and wraps it from x below -294 back to 1221 with a
 * new speed. While the menu shows, its renderer is hidden and movement pauses.
 */
using UnityEngine;

public class BelviriaWorldMapCloud : MonoBehaviour {

		private float speed = 0.0f;
		private float minX = -294;
		private float maxX = 1221;
	
		// Use this for initialization
		void Start () {
				// The integer overload of Random.Range excludes the maximum, so speed is 5 to 54.
				speed = Random.Range(5, 55);
		}
	
		// Update is called once per frame
		void Update () {
		if(BelviriaMenuController.core.IsShowing() ) {
			if(this.GetComponent<Renderer>().enabled ) {
				this.GetComponent<Renderer>().enabled = false;
			}
			return;
		}
		else {
			if(this.GetComponent<Renderer>().enabled  == false) {
				this.GetComponent<Renderer>().enabled = true;
			}
		}
				this.transform.Translate(-speed * Time.deltaTime, 0, 0);
				
				Vector3 temp = this.transform.position;
				
				if(temp.x < minX ) {
						temp.x = maxX;
						this.transform.position = temp;
						
						speed = Random.Range(5, 55);
				}
		}
}
