/*
 * Controls a banner ad and an interstitial ad. The banner is created on the first ShowBannerAds
 * call and is loaded whenever it is new or a request is asked for. The interstitial must first be
 * loaded by CacheIntersitial. Its load handler sets receiveInterstitialCache, and ShowIntersitial
 * needs that flag before it shows the ad.
 */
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

	BannerView bannerView;
	InterstitialAd interstitial;
     
     void Awake()
	{
		core = this;
	}

	// ================================== Controller ===============================
	public void ShowBannerAds(bool request = false)
	{
		// The first call creates the banner, subscribes to its load event and forces a load,
		// whatever request was passed in.
		if(bannerView == null)
		{
			bannerView = new BannerView(ADD_UNIT_ID);
			bannerView.AdLoaded += HandleAdLoaded;
			request = true;
		}
		if(request)
		{
			isUnitAdCaching = true;
			bannerView.LoadAd();
		}
		bannerView.Show();
		adShowing = true;
	}

	public void HideBannerAds()
	{
		if(bannerView != null)
			bannerView.Hide();
		adShowing = false;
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
		isIntersitialCaching = true;
		interstitial = new InterstitialAd(INTERSTITIAL_ID);
		interstitial.AdLoaded += HandleInterstitialLoaded;
		interstitial.LoadAd();
	}

	public void CacheUnitAd()
	{
		Debug.Log("Caching Unit Ads");
	}

	public void ShowIntersitial()      
     {
		// Only HandleInterstitialLoaded sets this flag, and showing the ad clears it, so each
		// loaded interstitial is shown at most once and must be cached again.
		if(interstitial != null && receiveInterstitialCache)
		{
			interstitial.Show();
			receiveInterstitialCache = false;
		}
     }
     
     void HandleInterstitialLoaded()
	{
		isIntersitialCaching = false;
		receiveInterstitialCache = true;
	}

	void HandleAdLoaded()
	{
		isUnitAdCaching = false;
	}
     
     void OnDisable()
     {
     }
}
