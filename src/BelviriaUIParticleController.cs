/*
 * Spawns a copy of a UI particle prefab at a given position. Awake publishes the instance through
 * the static core, so other code can call it without holding a reference.
 */
using UnityEngine;

public class BelviriaUIParticleController : MonoBehaviour 
{
	public static BelviriaUIParticleController core;
	public BelviriaUIParticle buyUpgradeParticle;
	
	void Awake()
	{
		core = this;
	}
	
	public void Show(BelviriaUIParticle particle, Vector3 uiPos)
	{
		GameObject go = Object.Instantiate(particle.gameObject);
		go.transform.position = uiPos;
	}
	
	public void ShowUpgradeParticle(Vector3 uiPos)
	{
		GameObject go = Object.Instantiate(buyUpgradeParticle.gameObject);
		go.transform.position = uiPos;
	}
}
