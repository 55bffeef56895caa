/*
 * Shows a health bar by scaling the bar sprite's x to the current HP fraction and tinting it by
 * that fraction. Both sprites are hidden after one second without an update.
 */
using UnityEngine;

public class BelviriaHPBar : MonoBehaviour
{
	private const float scaleY = 0.75f;
	private const float scaleX = 1.0f;

	private Color32 greenHP = new Color32(0, 255, 23, 255);
	private Color32 yellowHP = new Color32(220, 244, 0, 255);
	private Color32 redHP = new Color32(255, 0, 0, 255);

	public tk2dSprite bg;
	public tk2dSprite hpBar;

	private SpawnPool gp;
	/// <summary>
	/// x holds the fill fraction, while y and z stay at 0.75 and 1.
	/// </summary>
	private Vector3 scaleVector = new Vector3(0, scaleY, scaleX);
	private float curHP;
	private float maxHP;

	private float showDelay = 1.0f;
	private float showElapsed = 0;

	public bool IsActive = false;


	public void SetHP (int maxHP)
	{
		this.maxHP = maxHP;
	}	

	public void UpdateHP(int curHP)
	{
		// maxHP is a float field, so this divides as floats; SetHP must be called first.
		scaleVector.x = (curHP / maxHP) * scaleX;
		hpBar.transform.localScale = scaleVector;
		
		if(!IsActive){ SetActive(true); }

		showElapsed = 0;
	}

	public void SetActive(bool active)
	{
		IsActive = active;
		if(active){
			bg.GetComponent<Renderer>().enabled = true;
			hpBar.GetComponent<Renderer>().enabled = true;
		}else{
			bg.GetComponent<Renderer>().enabled = false;
			hpBar.GetComponent<Renderer>().enabled = false;
		}
	}

	public void UpdateHP(int curHP, int maxHP)
	{
		float c = curHP;
		float m = maxHP;

		float hpFraction = c/m;
		scaleVector.x = hpFraction;
		hpBar.transform.localScale = scaleVector;

		if(!IsActive && curHP>0){ SetActive(true); }

		// Zero or less HP hides the bar. Otherwise a fraction up to 20% is red, up to 40% is
		// yellow, and anything above is green. Example: 30 of 100 gives 0.3, which is yellow.
		if(c <= 0){ SetActive(false); return; }
		else if(hpFraction <= 0.2f){
			if(hpBar.color != redHP){
				hpBar.color = redHP;
			}
		}else if(hpFraction <= 0.4f){
			if(hpBar.color != yellowHP){
				hpBar.color = yellowHP;
			}
		}else{
			if(hpBar.color != greenHP){
				hpBar.color = greenHP;
			}
		}
		showElapsed = 0;
	}

	void Update()
	{
		if(gameObject.activeSelf){

			if(showElapsed < showDelay){
				showElapsed += Time.deltaTime;
				// Each update resets the timer, so the bar stays visible while hits keep coming.
				if(showElapsed >= showDelay){
					SetActive(false);
				}
			}
		}
	}
}
