using UnityEngine;

public class BelviriaServiceAds : MonoBehaviour {
	const string ADD_UNIT_ID = "YOUR_AD_UNIT_ID";
	const string INTERSTITIAL_ID = "YOUR_INTERSTITIAL_ID";

	public static BelviriaServiceAds core;

	bool enabled = false;
	bool receiveInterstitialCache = false;
	bool adShowing = false;
	bool isIntersitialCaching = false;
	bool isUnitAdCaching = false;
     
     void Awake()
	{
		core = this;
	}

	// ================================== Controller ===============================
	public void ShowBannerAds(bool request = false)
	{
	}

	public void HideBannerAds()
	{
	}

	public void ShowInterstitialAds(bool request = false)
	{
	}
     
     void OnEnable()
     {
     }
     
     public void CacheIntersitial()
	{
		Debug.Log("Caching Interstitial Ads");
	}

	public void CacheUnitAd()
	{
		Debug.Log("Caching Unit Ads");
	}

	public void ShowIntersitial()      
     {
     }
     
     void HandleInterstitialLoaded()
	{
	}

	void HandleAdLoaded()
	{
	}
     
     void OnDisable()
     {
     }
}
