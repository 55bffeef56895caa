/*
 * Shows Unity Ads videos from one persistent object. Awake publishes the instance as core and
 * keeps it across scene loads, Start runs a one-time Initialize, and PlayVideo shows the rewarded
 * or the default zone when that zone is ready. The ad's result comes back through
 * AddCallbackHandler, which invokes the caller's callback only for a finished view. WaitForAds is
 * a coroutine that freezes game time while an ad is on screen.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Advertisements;



public class BelviriaServiceVideoAds : MonoBehaviour
{
  public const string DEFAULT_ZONE_ID = "defaultZone";
  public const string REWARDED_ZONE_ID = "rewardedVideoZone";
  
  public bool debugMode;

  System.Action<int> playVideoCallback;
  
	/// <summary>
	/// Static, so Initialize runs once per process even if several instances call Init.
	/// </summary>
	static bool Inited;

  public static BelviriaServiceVideoAds core = null;
  void Awake () {
    core = this;
    DontDestroyOnLoad(this.gameObject);
  }
  
	void Start ()
  {	
    Init();
	}
	
	public void Init()
	{
		if (Inited) return;
		
		Inited = true;
		Advertisement.Initialize("YOUR_GAME_ID",debugMode);
	}
  
  public void SetAutoCaching(bool value)
  {
    
  }
  
  public void SetupVideoOperation()
  {
  }

  /// <summary>
  /// Time.timeScale is 0 during the wait, but yield return null still resumes every frame. The
  /// first yield gives the ad a frame to start before isShowing is polled, and the saved scale is
  /// restored afterwards.
  /// </summary>
  public IEnumerator WaitForAds() {
    float currentTimeScale = Time.timeScale;
    Time.timeScale = 0f;

    yield return null;

    while (Advertisement.isShowing) {
      yield return null;
    }

    Time.timeScale = currentTimeScale;
  }
  
  void AddCallbackHandler(ShowResult result)
  {
    // Only Finished passes 0 to the callback, and every result clears it, so it fires at most
    // once.
    switch (result)
    {
      case ShowResult.Finished: {
        Debug.Log("Ads Finished! Rewarding Player");
        if (playVideoCallback != null)
          playVideoCallback(0);
          break;
      }
      case ShowResult.Skipped: {
        Debug.Log("Ads Skipped");
        break;
      }
      case ShowResult.Failed: {
        Debug.Log("Ads Failed");
        break;
      }
    }
    
    playVideoCallback = null;
  }


  public void StartVideoCaching()
  {
  }

  
  
  /// <summary>
  /// Starts playing the video
  /// </summary>
  public void PlayVideo(bool incentive = true, System.Action<int> callback = null, string screenName = "")
  {
    ShowOptions options = new ShowOptions();
    options.resultCallback = AddCallbackHandler;
    
    if (incentive)
    {
      if (IsVideoAvailable(REWARDED_ZONE_ID))
  		  Advertisement.Show(REWARDED_ZONE_ID, options);
    }
    else
    {
      if (IsVideoAvailable(DEFAULT_ZONE_ID))
        Advertisement.Show(DEFAULT_ZONE_ID, options);
    }
    
    this.playVideoCallback = callback;
  }
  
  public void PlayVideoWithIntent(string screenName = "")
  {
  }

  /// <summary>
  /// Whether or not there is actually a video available
  /// </summary>
  public bool IsVideoAvailable()
  {
    return Advertisement.isReady();
  }

  public bool IsVideoAvailable(string zone)
  {
    // An empty zone name becomes null, so it is checked the same way as having no zone.
    if(string.Equals (zone, string.Empty))
     zone = null;
       
    return Advertisement.isReady(zone);
  }
}
