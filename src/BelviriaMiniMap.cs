/*
 * Keeps one minimap indicator per tracked GameObject. AddIndicator clones the indicator prefab
 * under minimapBG, picks its sprite and scale from the type, and parks it off-screen. Each
 * indicator then positions itself in its own Update. ShowIndicator and HideIndicator toggle the
 * sprite, and DeactiveIndicator destroys the indicator and drops it from the list. Every lookup
 * acts on the first indicator whose obj matches and does nothing when none matches.
 */
using UnityEngine;
using System.Collections.Generic;

public class BelviriaMiniMap : MonoBehaviour {
	
	public UIPanel rootPanel;
	
	public GameObject minimapBG;
	
	Rect miniMapBound = new Rect (5f, 5f, 290f, 90f);

	private List<BelviriaIndicatorData> allIndicator = new List<BelviriaIndicatorData>();
	
	public const string ENEMY = "Enemy";
	public const string BOSS = "Boss";
	public const string PLAYER = "Lucy";
	public const string PORTAL = "Portal";
	public const string GOLD = "Gold";
	public const string DIAMOND = "Diamond";
	
	Transform indicatorPrefab;
	Vector3 position = Vector3.zero;
	
	public void Reset () {
	}
	
	public void ShowIndicator (GameObject obj) {
		for (int i = 0, iLen = allIndicator.Count; i < iLen; i++) {
			BelviriaIndicatorData ind = allIndicator[i];
			if (ind.obj == obj) {
				ind.uiSprite.enabled = true;
				return;	
			}
		}
	}
	
	public void HideIndicator (GameObject obj) {
		for (int i = 0, iLen = allIndicator.Count; i < iLen; i++) {
			BelviriaIndicatorData ind = allIndicator[i];
			if (ind.obj == obj) {
				ind.uiSprite.enabled = false;
				return;	
			}
		}
	}
	
	public void AddIndicator (GameObject obj, string type) {
		if (indicatorPrefab == null) {
			// The prefab is fetched lazily from BelviriaGameResource.instance, so that singleton's
			// Awake must have run before the first call.
			indicatorPrefab = BelviriaGameResource.instance.indData.transform;	
		}
		BelviriaIndicatorData mmObj = NGUITools.AddChild (minimapBG, indicatorPrefab.gameObject).GetComponent <BelviriaIndicatorData>();
		mmObj.obj = obj;
		mmObj.type = type;
		mmObj.startPos = transform.position;
		UISprite sprite = mmObj.uiSprite;
		mmObj.gameObject.layer = 13;
		
		// Gold and diamond use half scale, and boss reuses the enemy sprite at 1.5x. Other types
		// use "minimap" plus the type name at 1x; for example, Portal uses "minimapPortal".
		if (type == GOLD) {
			sprite.spriteName = "minimap"+type;
			sprite.MakePixelPerfect ();
			sprite.transform.localScale = new Vector3 (0.5f, 0.5f, 1f);
		} else if (type == DIAMOND) {
			sprite.spriteName = "minimap"+type;
			sprite.MakePixelPerfect ();
			sprite.transform.localScale = new Vector3 (0.5f, 0.5f, 1f);
		} else if (type != BOSS) {
			sprite.spriteName = "minimap"+type;
			sprite.MakePixelPerfect ();
			sprite.transform.localScale = new Vector3 (1f, 1f, 1f);
		} else {
			sprite.spriteName = "minimap"+"Enemy";
			sprite.MakePixelPerfect ();
			sprite.transform.localScale = new Vector3 (1.5f, 1.5f, 1f);
		}
		
		
		
		float xOffset = 0f;
		float yOffset = 0f;
		// Only portals get an offset, shifting their marker left and down on the minimap.
		if (type == PORTAL) {
			yOffset = -0.5f;
			xOffset = -0.25f;
		}
		
		mmObj.xOffset = xOffset;
		mmObj.yOffset = yOffset;
		// Parks the marker far away until its own Update first positions it.
		mmObj.transform.position = new Vector3 (999f, 999f, 0f);
		allIndicator.Add (mmObj);
	}
	
	public void DeactiveIndicator (GameObject obj) {
		for (int i = 0, iLen = allIndicator.Count; i < iLen; i++) {
			BelviriaIndicatorData ind = allIndicator[i];
			if (ind.obj == obj) {
				NGUITools.Destroy (ind.gameObject);
				// Removing and returning at once keeps the index loop from running past the
				// shortened list.
				allIndicator.RemoveAt (i);
				return;	
			}
		}
	}
}
