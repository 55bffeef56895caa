using UnityEngine;

public class BelviriaSword : BelviriaItem {
	// Use this for initialization
	protected virtual void Start () {
	
	}
	
	// Update is called once per frame
	protected virtual void Update () {
	
	}
}
