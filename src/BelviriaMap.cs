/*
 * A world-map node that draws a trail of MAX_DOT dots toward NextMap and then reveals it.
 * OpenNextMap starts the chain: each dot from GenerateDot is animated with AnimateNextDot as its
 * callback, so dots appear one at a time. When curDotIndex reaches MAX_DOT, DotAnimateFinish
 * activates NextMap with a particle and re-enables the world map's buttons. GenerateAllNote places
 * the same dots instantly without that reveal. The node also stores one lap-time string per
 * difficulty and spins its selection marker while it is shown.
 */
using UnityEngine;
using System.Collections.Generic;


public class BelviriaMap : MonoBehaviour {
	
	public const int CASUAL_DIFFICULTY = 0;
	public const int NORMAL_DIFFICULTY = 1;
	public const int HARD_DIFFICULTY = 2;
	
	public int Level;
	
	private List<BelviriaWorldMapDot> worldMapDots = new List<BelviriaWorldMapDot>();
	public bool locked = true;
	
	public tk2dTextMesh mapName;
	public tk2dSprite mapInd;
	public BelviriaMap NextMap;
	public BelviriaNewInd newInd;
	public tk2dTextMesh timeInd;
	
	public int MAX_DOT = 3;
	private int curDotIndex = 0;
	
	public float curveXVal = 0f;
	public float curveYVal = 0f;
	private float curXCurveIteration = 0f;
	private float curYCurveIteration = 0f;
	
	private float distXToNextMap = -1f;
	private float distYToNextMap = -1f;
	private float distPercentage = -1f;
	
	private float ratio;
	
	/// <summary>
	/// Lap times indexed by difficulty 0 to 2, matching the three constants; any other index
	/// throws.
	/// </summary>
	private string[] lapTimes = new string [] {"00:00:00", "00:00:00", "00:00:00"};
	
	public int curDifficulty = 0;
	
	void Start () {
		// A nonzero curveXVal acts only as a switch: it is replaced by 2.86/MAX_DOT, about 0.953
		// for three dots.
		if (curveXVal != 0f) {
			curveXVal = (2.86f/MAX_DOT);
		}
		ratio = (2.86f/MAX_DOT);
	}
	
	public void SetDifficulty (int difficulty) {
		curDifficulty = difficulty;
	}
	
	private float [] diffRatio = new float [] {1f, 2f, 3f};
	public void SetLapTime (int difficulty, string time) {
		lapTimes[difficulty] = time;
		timeInd.text = time;
		timeInd.Commit();
		// Level is 1-based, so level 1 reads mapNames[0].
		string mapText = BelviriaWorldMap.mapNames[Level-1];
		if (mapName.text != mapText) {
			mapName.text = mapText;
			mapName.Commit ();
		}
	}
	
	public string GetLapTime (int difficulty) {
		return lapTimes [difficulty];
	}
	
	public void ShowNewIndicator () {
		newInd.Show ();
	}
	
	public void Select () {
		mapInd.gameObject.SetActive(true);
	}
	
	public void Deselect () {
		mapInd.gameObject.SetActive(false);
	}
	
	void Update () {
		if (mapInd != null) {
			if (mapInd.gameObject.activeSelf) {
				// Spins the marker 60 degrees per second while it is active.
				mapInd.transform.Rotate (new Vector3 (0f, 0f, 60f*Time.deltaTime));
    		}	
		}
	}
	
	public void OpenNextMap (bool showNewInd = true) {
		// The trail is built only once: a map without a next map, or one that already has dots,
		// does nothing here.
		if (NextMap != null && worldMapDots.Count == 0) {
			distXToNextMap = NextMap.transform.position.x - transform.position.x;
            distYToNextMap = NextMap.transform.position.y - transform.position.y;
            distPercentage = 1f/MAX_DOT;
			if (showNewInd == true) {
				NextMap.ShowNewIndicator ();
			}
			if (curveXVal != 0f) {
				curveXVal = (2.86f/MAX_DOT);
			}
			curDotIndex = 0;
			AnimateNextDot ();
		}
	}
	
	void AnimateNextDot () {
		// Ends the chain once every dot exists; each animated dot calls back here when its
		// animation ends.
		if (curDotIndex == MAX_DOT) {
			DotAnimateFinish ();
			return;
		}
		GenerateDot (curDotIndex, true);
		curDotIndex++;
	}
	

	 
	void GenerateDot (int index, bool animate = true) {
		GameObject dotObject = GameObject.Instantiate (BelviriaWorldMap.core.worldMapDot.gameObject) as GameObject;
		  BelviriaWorldMapDot dot = dotObject.GetComponent<BelviriaWorldMapDot>();
		
		Vector3 pos = transform.position;
		distXToNextMap = NextMap.transform.position.x - transform.position.x;
		distYToNextMap = NextMap.transform.position.y - transform.position.y;
		// Dot i is placed (i+1)/MAX_DOT of the way to NextMap, as a local position under this map.
		// With an offset of 300 and three dots, x is 100, 200 and 300, so the last dot sits at the
		// next map's offset.
		pos.x = distXToNextMap * ((index+1) * distPercentage);
		pos.y = distYToNextMap * ((index+1) * distPercentage);
		pos.z = 1f;
		
		// Curves add a sine wave on x (cosine on y) with amplitude 60. The iteration counters are
		// never reset, so the wave keeps advancing across calls.
		if (curveXVal != 0f) {
			curXCurveIteration += curveXVal;
			pos.x += Mathf.Sin (curXCurveIteration)*60f;
		}
		
		if (curveYVal != 0f) {
			curYCurveIteration += curveYVal;
			pos.y += Mathf.Cos (curYCurveIteration)*60f;
		}
		
		dot.transform.parent = transform;
		dot.transform.localPosition = pos;
		worldMapDots.Add (dot);
		
		if (animate == true) {
			dot.Animate (AnimateNextDot);
		} else {
			dot.DontAnimate ();
		}
	}
	
	public void GenerateAllNote () {
		if (NextMap == null) {
			return;	
		}
		distXToNextMap = NextMap.transform.position.x - transform.position.x;
		distYToNextMap = NextMap.transform.position.y - transform.position.y;
		distPercentage = 1f/MAX_DOT;
		curDotIndex = 0;
		
		if (curveXVal != 0f) {
			curveXVal = (2.86f/MAX_DOT);
		}
		
		// Builds every dot at once without animation, so DotAnimateFinish is never reached and
		// NextMap is not activated here.
		for (int i = 0; i < MAX_DOT; i++) {
			GenerateDot (i, false);	
		}
	}
	
	void DotAnimateFinish () {
		GameObject particle = Instantiate (BelviriaResource.instance.E_WorldMapParticle) as GameObject;
		particle.transform.parent = NextMap.transform;
		
		Vector3 pos = NextMap.transform.position;
		pos.z = -9f;
		
		particle.transform.position = pos;
		NextMap.gameObject.SetActive(true);
		
		if (BelviriaWorldMap.core != null) {
			BelviriaWorldMap.core.EnableButton ();
		}
	}
}
