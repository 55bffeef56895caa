/*
 * A pooled pickup that falls onto its spawn point with a bouncing tween, shows a minimap marker,
 * blinks faster and faster near the end of its lifetime, and is collected when the player unit
 * comes close. Drop writes sprite.Sprite.color, so it needs the sprite reference that CreateShadow
 * sets. Start or OnSpawned calls CreateShadow, but only while no shadow exists yet. Both
 * collection and timeout end in Hide. Hide returns the object to the "Game" pool and deactivates
 * its marker.
 */
using PathologicalGames;
using DG.Tweening;
using UnityEngine;

public class BelviriaItemDrop : MonoBehaviour {

	#region Constant variables

	public const int GOLD = 0;
	public const int DIAMOND = 1;
	public const int CHOPPER = 2;
	public const int SILVER = 3;

	#endregion

	#region Public variables

	public int type=-1;

	#endregion

	#region Protected variables

	protected const float shadowAlpha=0.3f;	//0.1f~1f

	#endregion

	#region Private variables

	private float targetY=3f;
	/// <summary>
	/// fadeElapsed counts down from fadeDelay, so each drop lives 15 seconds unless it is collected
	/// first.
	/// </summary>
	private float fadeElapsed=0, fadeDelay=15f;
	private bool startBlinking=false;
	/// <summary>
	/// blinkDelay is the time between blink toggles; it shrinks after every toggle.
	/// </summary>
	private float blinkElapsed=0, blinkDelay=0.2f;
	private float startY=0;
	private float distance=2f;

	private tk2dSpriteAnimator sprite;
	protected GameObject shadowGO;
	public tk2dSpriteAnimator shadow;
	protected tk2dSprite shadowSprite;
	protected Color shadowColor=new Color(0,0,0,shadowAlpha);
	private Color normalColor=new Color(1,1,1,1);
	private Color blinkColor=new Color(1,1,1,0.15f);
	private int additionalValue=0;

	#endregion

	void Start()
	{
		if(shadowGO == null)
		{
			CreateShadow();
		}
	}

	void OnSpawned()
	{
		if(shadowGO == null)
		{
			CreateShadow();
		}
	}

	#region Member functions

	protected void CreateShadow()
	{
		shadowGO = (GameObject)Instantiate(BelviriaResource.instance.unitShadow);
		shadowGO.transform.parent = transform;
		shadowGO.layer = 8;
		shadowGO.transform.localPosition = new Vector3(0,0.2f, shadowAlpha);
		shadowGO.transform.localScale = new Vector3(0.4f,0.4f,1f);
		shadowSprite = shadowGO.GetComponent<tk2dSprite>();
		sprite = GetComponent<tk2dSpriteAnimator>();
	}

	public void Drop(int additionalValue=0)
	{
		this.additionalValue=additionalValue;
		sprite.Sprite.color = Color.white;
		if(shadowSprite!=null)
			shadowSprite.color = Color.white;
		// Starting the countdown at fadeDelay arms the timer in Update; Hide later sets it to -1
		// so a despawned item stops counting.
		fadeElapsed=fadeDelay;
		startBlinking=false;
		blinkElapsed=0;
		blinkDelay=0.2f;
		Vector3 destPos=transform.position;
		// The item is lifted targetY (3) units above its landing point and tweened back down in
		// 0.5 s, so it seems to fall and bounce.
		Vector3 pos=transform.position;
		pos.y+=targetY;
		transform.position=pos;
		transform.DOMoveY(destPos.y, 0.5f).SetEase(Ease.OutBounce);

		string indicatorType=string.Empty;
		// Only DIAMOND gets its own marker type; gold, chopper and silver all show as gold.
		switch(type)
		{
		case BelviriaItemDrop.DIAMOND:	{	indicatorType=BelviriaMiniMap.DIAMOND;}	break;
		default:	{	indicatorType=BelviriaMiniMap.GOLD;	}	break;
		}
		BelviriaGamePlay.instance.miniMap.AddIndicator(gameObject, indicatorType);
	}

	void Update()
	{
		if(BelviriaGamePlay.gamePaused)
			return;

		CheckTouchWithPlayer();

		// Touch pickup is checked before this early return, so items can still be collected while
		// a special skill freezes their animation and lifetime.
		if(BelviriaGamePlay.UsingSpecialSkill)
		{
			if(sprite!=null&&sprite.Paused==false)
			{
				sprite.Pause();
			}
			return;
		}
		else if(sprite!=null&&sprite.Paused==true)
		{
			sprite.Resume();
		}

		if(0 < fadeElapsed )
		{
			fadeElapsed -= Time.deltaTime;
			// With a 15 s lifetime, blinking starts after 10 s and lasts the final 5 s.
			if(fadeElapsed <= 5f)
				startBlinking = true;
			else
				startBlinking = false;

			if(startBlinking )
			{
				blinkElapsed+=Time.deltaTime;
				if(blinkElapsed >= blinkDelay)
				{
					// Each toggle shortens the next interval by 0.004 s (0.2, 0.196, 0.192...),
					// which speeds up the blinking.
					blinkDelay-=0.004f;
					blinkElapsed=0;
					if(sprite!=null)
					{
						if(sprite.Sprite.color==blinkColor)
						{
							sprite.Sprite.color = normalColor;
						}
						else
						{
							sprite.Sprite.color = blinkColor;
						}
					}
				}
			}

			if( fadeElapsed <= 0f)
			{
				Hide();
			}
		}
	}

	void CheckTouchWithPlayer()
	{
		BelviriaUnit elena=BelviriaGamePlay.instance.elena;
		if(elena!=null&&elena.isDied==false)
		{
			float dx=elena.transform.position.x-transform.position.x;
			float dy=elena.transform.position.y-transform.position.y;

			// This is the straight-line distance in the XY plane; z is ignored, and the pickup
			// radius is distance (2).
			float dis=Mathf.Sqrt(dx*dx+dy*dy);

			if(dis<distance)
			{
				GetThis();
			}
		}
	}

	public void GetThis()
	{
		BelviriaGamePlay.GetItemDrop(type, additionalValue);
		Hide();
	}

	public void Hide()
	{
		fadeElapsed=-1;
		PoolManager.Pools["Game"].Despawn(transform);
		BelviriaGamePlay.instance.miniMap.DeactiveIndicator(gameObject);
	}

	#endregion

}
