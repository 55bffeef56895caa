using UnityEngine;

public class RandomizeColor : MonoBehaviour 
{
	GUITexture me;
	float count;
	// Use this for initialization
	void Start () 
	{
		me = gameObject.GetComponent<GUITexture>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(me != null)
		{
			count += Time.deltaTime;
			
			if(count > .1f)
			{
				count = 0;
				
				me.color = new Color(Random.Range(.1f, .9f), Random.Range(.1f, .9f), Random.Range(.1f, .9f));
			}
		}
	}
}
