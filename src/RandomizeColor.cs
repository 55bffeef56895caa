using UnityEngine;

public class RandomizeColor : MonoBehaviour 
{
	GUITexture texture;
	float elapsed;
	// Use this for initialization
	void Start () 
	{
		texture = gameObject.GetComponent<GUITexture>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(texture != null)
		{
			elapsed += Time.deltaTime;
			
			if(elapsed > .1f)
			{
				elapsed = 0;
				
				texture.color = new Color(Random.Range(.1f, .9f), Random.Range(.1f, .9f), Random.Range(.1f, .9f));
			}
		}
	}
}
