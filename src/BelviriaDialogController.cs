/*
 * Manages popup dialogs cloned from one template under a shared NGUI panel, and fades that panel
 * in when the first dialog opens. AddDialog clones rootDialog, sets up its buttons, records it in
 * activeDialogs and may start a fade, which Update then advances each frame. RemoveDialog and
 * RemoveAllDialog destroy the instances and hide the panel once none are left. While the overlay
 * is shown, the panel stays visible and no fade starts. Other code reaches the controller through
 * the static core field, which is set in Awake.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;

public class BelviriaDialogController : BelviriaMonoBehaviour
{
	public AnimationCurve dialogCurveAnim;
	public BelviriaDialog rootDialog;
	public UIPanel rootPanel;
	
	/// <summary>
	/// Holds whichever controller ran Awake most recently.
	/// </summary>
	public static BelviriaDialogController core;
	public List<BelviriaDialog> activeDialogs = new List<BelviriaDialog>();
	
	private SpawnPool gamePool;
	
	private float animateElapsed;
	private bool animating;
	private bool animateAlpha = true;
	private float animateDelay = 0.25f;
	
	public GameObject overlay;
	private bool showOverlay;
	
	void Awake()
	{
		core = this;
	}
	
	void Update()
	{
		// Alpha rises in a straight line from 0 to 1 over animateDelay seconds. For example, 0.1 s
		// into a 0.25 s fade the alpha is 0.4. The elapsed time can pass the delay, so the last
		// frame sets the alpha to exactly 1.
		if (animating && animateElapsed < animateDelay)
		{
			animateElapsed += Time.deltaTime;
			
			rootPanel.alpha = animateElapsed / animateDelay;
			
			if (animateElapsed >= animateDelay)
			{
				animating = false;
				rootPanel.alpha = 1;
			}
		}
	}
	
	public void HideOverlay()
	{
		showOverlay = false;
		NGUITools.SetActive(overlay, false);
	}
	
	public void ShowOverlay()
	{
		if (gamePool == null)
		{
			gamePool = PoolManager.Pools["Game"];
		}
		
		showOverlay = true;
		NGUITools.SetActive(overlay, true);
	}
	
	public void AddDialog(int _dialogType, string title, string text, int buttonMode = 0, Action leftCallback = null, Action rightCallback = null, 
		string leftBtnText = "OK", string rightBtnText = "Cancel")
	{
		if (gamePool == null)
		{
			gamePool = PoolManager.Pools["Game"];
		}
		
		BelviriaDialog newDialog = NGUITools.AddChild(rootPanel.gameObject, rootDialog.gameObject).GetComponent<BelviriaDialog>();
		
		newDialog.SetType(_dialogType, title, text, buttonMode);
		newDialog.SetLeftButton(leftBtnText, leftCallback);
		newDialog.SetRightButton(rightBtnText, rightCallback);
		
		newDialog.gameObject.layer = 14;
		
		// Each clone takes the template's world position, so dialogs that stack up open at the
		// same spot.
		newDialog.transform.position = rootDialog.transform.position;
		newDialog.transform.localScale = Vector3.one;
		
		activeDialogs.Add(newDialog);
		
		// The fade runs only for the first dialog and only when the overlay is hidden. Later
		// dialogs join a panel that is already visible.
		if (GetDialogLength() == 1 && !showOverlay)
		{
			if (animateAlpha)
			{
				animating = true;
				animateElapsed = 0;
				
				rootPanel.alpha = 0;
			}
			else
			{
				animating = false;
				rootPanel.alpha = 1;
			}
		}
		
		NGUITools.SetActive(rootPanel.gameObject, true);
		
		newDialog.Animate();
		
		// If the game pool has a parent, it is moved to the scene root and its layer and scale are
		// reset.
		if (gamePool.transform.parent != null)
		{
			gamePool.transform.parent = null;
			gamePool.gameObject.layer = 0;
			gamePool.transform.localScale = Vector3.one;
		}
	}
	
	public void RemoveAllDialog()
	{
		// Takes entries from the front until the list is empty. Entries that are already null are
		// still removed, just not destroyed.
		while (activeDialogs.Count > 0)
		{
			BelviriaDialog targetDialog = activeDialogs[0];
            if (targetDialog != null)
            {
                NGUITools.Destroy(targetDialog.gameObject);
            }
			
			activeDialogs.RemoveAt(0);
		}
		
		// Hides the panel even while the overlay is shown, unlike RemoveDialog.
		NGUITools.SetActive(rootPanel.gameObject, false);
	}
	
	public void RemoveDialog(BelviriaDialog dialog)
	{
		NGUITools.Destroy(dialog.gameObject);
		
		// Removes the first matching entry and does nothing if the dialog is not in the list.
		activeDialogs.Remove(dialog);
		
		if (GetDialogLength() == 0 && !showOverlay)
		{
			NGUITools.SetActive(rootPanel.gameObject, false);
		}
	}
	
	public int GetDialogLength()
	{
		return activeDialogs.Count;
	}
	
	public bool IsDialogActive()
	{
		return activeDialogs.Count > 0;
	}
}
