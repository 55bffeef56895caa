/*
 * Tracks a combo that lives as long as a 15-second timer lasts. Each ShowCombo call restarts the
 * timer, raises or starts the count and pops the label from triple size. Update shrinks the pop
 * over 0.2 s, drains the timer only while gameplay runs and fills the bar with the remaining
 * fraction. When the timer runs out, it hides the widgets and calls
 * BelviriaGamePlay.instance.ComboEnded.
 */
using UnityEngine;

public class BelviriaComboMgr : MonoBehaviour {
  
  public UISprite comboBarBG;
  public UISprite comboBarImg;
  public UILabel comboText;
  public UILabel comboBonusText;
  
  public int curCombo;

  float comboDelay      = 15f;
  float comboElapsed;
  
  public bool active;
  
  BelviriaAchievementController acvController;
  
  float scaleElapsed;
  float scaleDelay = 0.2f;
  float comboLabelScale = 3f;
  
  Vector3 comboScale = Vector3.one;
  
  int lastCombo = -1;
  
	void Start () {
    comboBarBG.gameObject.SetActive(false);
    comboText.gameObject.SetActive(false);
    comboBarImg.gameObject.SetActive(false);
	}
	
  /// <summary>
  /// Takes 4 seconds off the timer, never going below 0; at 0, the next unpaused Update ends the
  /// combo.
  /// </summary>
  public void DecreaseVal()
  {
    comboElapsed -= 4;
    
    if (comboElapsed <= 0)
      comboElapsed = 0;
  }
  
  public void ShowCombo()
  {
    comboElapsed = comboDelay;

    if (active)
    {
      curCombo++;
    }
    else
    {
      lastCombo = -1;
      curCombo = 1;
      
      active = true;
    }
    
    comboBarBG.gameObject.SetActive(true);
    comboText.gameObject.SetActive(true);
    comboBarImg.gameObject.SetActive(true);
    
    comboScale.x = comboLabelScale;
    comboScale.y = comboLabelScale;
    comboBarImg.transform.localScale = comboScale;
    comboText.transform.localScale = comboScale;
    comboText.text = "x"+curCombo;
    
    scaleElapsed = 0f;
    
    // Only a new record updates MaxCombo and checks an achievement, whose name is built from the
    // count, such as combo12 for a 12-hit record.
    if (curCombo > BelviriaUserData.core.MaxCombo)
    {
      BelviriaUserData.core.MaxCombo = curCombo;
      if (acvController == null) acvController = BelviriaAchievementController.core;
      acvController.CheckAchievement("combo"+curCombo,"Combo");
    }
  }

  void BackToNormal()
  {
  }
  
  void Update ()
  {
    if (scaleElapsed < scaleDelay)
    {
      scaleElapsed += Time.deltaTime;
      // Linear shrink from comboLabelScale to 1: halfway, at 0.1 s, the scale is 3 - 0.5*2 = 2, and
      // the frame that reaches 0.2 s sets it to 1. This runs even while the game is paused.
      float labelScale = comboLabelScale - ((scaleElapsed/scaleDelay) * (comboLabelScale - 1));
      comboScale.x = labelScale;
      comboScale.y = labelScale;
      
      if (scaleElapsed >= scaleDelay)
      {
        comboScale.x = 1;
        comboScale.y = 1;
      }
      
      comboBarImg.transform.localScale = comboScale;
      comboText.transform.localScale = comboScale;
    }
    
	  if (BelviriaGamePlay.gamePaused || BelviriaGamePlay.unitPaused || BelviriaGamePlay.UsingSpecialSkill) return;
    
    comboElapsed -= Time.deltaTime;
    
    if (comboElapsed <= 0)
    {
      if (active)
      {
        comboElapsed = 0;
        curCombo = 0;
        active = false;
        
        comboBarBG.gameObject.SetActive(false);
        comboText.gameObject.SetActive(false);
        comboBarImg.gameObject.SetActive(false);
        
        
        if (BelviriaGamePlay.instance != null)
          BelviriaGamePlay.instance.ComboEnded();
      }
      
      
    }
    else
    {
      active = true;
      comboBarImg.fillAmount = comboElapsed/comboDelay;
    }
  }
}
