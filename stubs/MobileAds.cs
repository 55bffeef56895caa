// Stand-in for the mobile ad network (banner and interstitial ads): no ads are fetched or drawn;
// each ad loads at once and logs what it is asked to do.
using System;
using UnityEngine;

public class BannerView {
	readonly string unitId;
	public event Action AdLoaded;

	public BannerView(string adUnitId) { unitId = adUnitId; }

	public void LoadAd() {
		Debug.Log("[ads] banner " + unitId + " loaded");
		if(AdLoaded != null) AdLoaded();
	}
	public void Show() { Debug.Log("[ads] banner shown"); }
	public void Hide() { Debug.Log("[ads] banner hidden"); }
}

public class InterstitialAd {
	readonly string unitId;
	public event Action AdLoaded;

	public InterstitialAd(string adUnitId) { unitId = adUnitId; }

	public void LoadAd() {
		Debug.Log("[ads] interstitial " + unitId + " loaded");
		if(AdLoaded != null) AdLoaded();
	}
	public void Show() {
		Debug.Log("[ads] interstitial shown");
	}
}
