/*
 * A singleton that survives scene loads and sends game events as analytics hits. Log prints when
 * showLogs is set and sends an event under the category "Game". SetMode changes analyticType,
 * which starts as FLURRY.
 */
using UnityEngine;

public class BelviriaServiceAnalytic : MonoBehaviour{
	public const int FLURRY = 0;
	public const int GAME_ANALYTIC = 1;
	public const int GOOGLE_ANALYTIC = 2;
	public const int PLAYTOMIC = 3;

	public static BelviriaServiceAnalytic core;
	public int analyticType = FLURRY;

	string FLURRY_API = "YOUR_FLURRY_API_KEY";

	void Awake()
	{
		core = this;
		DontDestroyOnLoad(gameObject);
	}

	void Start()
	{
		Init();
	}

	public void SetMode(int aMode)
	{
		analyticType = aMode;
	}

	public void Init()
	{
		if (analyticType == FLURRY) {
						
		}
	}

	public void Log(string log)
	{
		if (BelviriaGameData.showLogs)
			Debug.Log("--Sending Log : " + log);

				// This hit is sent whatever analyticType holds.
				Analytics.gua.sendEventHit("Game", log, null, -1);

		if (analyticType == FLURRY){
						
		}
	}

	void OnDestroy()
	{
		Debug.Log ("Session Ended on Destroy!!");
	}

	void OnApplicationQuit()
	{
		Debug.Log ("Session Ended on Quit!!");
	}
}
