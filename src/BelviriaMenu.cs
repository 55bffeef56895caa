/*
 * Fades the menu's UIPanel from transparent to opaque over showDelay seconds after Show, or makes
 * it opaque at once when animateAlpha is false; Show and Update rely on the panel fetched in
 * Awake.
 */
using UnityEngine;



public class BelviriaMenu : MonoBehaviour
{
	#region fields  

	protected float showElapsed;  

	public BelviriaMenuController menuController;  

	private UIPanel panel;  

	private UISprite elenaPose;  

	protected float showDelay = 0.4f;  
	private bool animateAlpha = true;  

	#endregion fields  

	#region properties  

	#endregion properties  

	#region public  

	public virtual void Awake()
	{  
		panel = GetComponent<UIPanel>();  
	}  

	public virtual void Init()
	{  

	}  

	protected virtual void Update()
	{  
		if(showElapsed < showDelay)  
		{  
			showElapsed += Time.deltaTime;  
			// With showDelay 0.4, after 0.1 seconds alpha is 0.25.
			panel.alpha = showElapsed / showDelay;  

			// The final frame can overshoot the delay and push alpha above 1, so it is pinned to
			// 1.
			if(showElapsed >= showDelay)  
			{  
				panel.alpha = 1;  
			}  
		}  
	}  

	public virtual void Show()
	{  
		if(animateAlpha)  
		{  
			showElapsed = 0;  
			panel.alpha = 0f;  
		}  
		else  
		{  
			// Marking the delay as already elapsed keeps Update from fading.
			showElapsed = showDelay;  
			panel.alpha = 1f;  
		}  

	}  

	public virtual void Hide()
	{  

	}  

	public virtual void UpdateValue()
	{  

	}  
	#endregion public  

	#region main


	#endregion main     
}
