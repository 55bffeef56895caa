/*
 * Base pop-up dialog. SetType fills the title and body and lays out zero, one or two buttons, and
 * SetLeftButton and SetRightButton attach localized labels and callbacks. Each button handler runs
 * its callback, plays a sound and asks BelviriaDialogController.core to remove the dialog. Update
 * can scale the dialog along the controller's curve, and Animate stops that and resets the scale.
 */
using UnityEngine;

public class BelviriaDialog : MonoBehaviour {

	public const int WAIT		      = 0;
	public const int OK           = 1;
	public const int CONFIRM      = 2;
	public const int INPUT        = 3;
  public const int PASSWORD     = 4;
  
  public const int NONE         = 0;
  public const int ONE_BUTTON   = 1;
  public const int TWO_BUTTON   = 2;
  
  public int dialogType = -1;
  public int buttonType;
  
  public UISprite bg;
  public UILabel dialogTitle;
  public UILabel dialogText;
  
  public UIInput dialogInput;
  
  public UISprite leftButton;
  public UILabel leftButtonText;
  
  public UISprite rightButton;
  public UILabel rightButtonText;
  
  protected System.Action leftCallback;
  protected System.Action rightCallback;
  
  float leftBtnX  = -115f;
  float midBtnX   = 6.58f;
  
  float animateElapsed;
  /// <summary>
  /// Length in seconds of the scale pulse run by Update.
  /// </summary>
  float animateDelay = 0.3f;
  bool animating;

  protected virtual void Update()
  {
    if (animating && animateElapsed < animateDelay)
    {
      animateElapsed += Time.deltaTime;
      // The scale is 1 plus a tenth of the curve value at the elapsed fraction, so a curve value
      // of 1 gives 1.1. The scale is set back to exactly 1 once the delay is reached.
      float scale = 1f + BelviriaDialogController.core.dialogCurveAnim.Evaluate(animateElapsed/animateDelay) * 0.1f;
      this.transform.localScale = new Vector3(scale,scale,1);
      
      if (animateElapsed >= animateDelay)
      {
        animating = false;
        this.transform.localScale = Vector3.one;
      }
    }
  }
  
  public void Animate()
  {
    animating = false;
    this.transform.localScale = Vector3.one;
  }
  
  public void SetType(int _dialogType, string title, string text, int buttonMode = WAIT)
  {
    this.dialogType = _dialogType;
    this.buttonType = buttonMode;
    this.dialogTitle.text = title;
    this.dialogText.text = text;
    
    switch (dialogType)
    {
      case WAIT: break;
      case OK: break;
      case CONFIRM: break;
      case INPUT: break;
      case PASSWORD: break;
    }
    
    Vector3 pos;
    
    switch (buttonMode)
    {
      case NONE:
        leftButton.gameObject.SetActive(false);
        rightButton.gameObject.SetActive(false);
        break;
      
      // One button is centred by moving the left button to midBtnX, and the right button stays
      // hidden.
      case ONE_BUTTON:
        leftButton.gameObject.SetActive(true);
        rightButton.gameObject.SetActive(false);
        pos = leftButton.transform.localPosition;
        pos.x = midBtnX;
        leftButton.transform.localPosition = pos;
        break;
      // The left button is moved back to leftBtnX because an earlier one-button layout on the same
      // dialog may have centred it. The right button's position is never changed.
      case TWO_BUTTON:
        leftButton.gameObject.SetActive(true);
        rightButton.gameObject.SetActive(true);
        
        pos = leftButton.transform.localPosition;
        pos.x = leftBtnX;
        leftButton.transform.localPosition = pos;
        break;
    }
  }
  
  public virtual void SetLeftButton(string label = "OK", System.Action callback = null)
  {
    this.leftCallback = callback;
    this.leftButtonText.text = HinolanguageMgr.GetText(label);
  }
  
  public virtual void SetRightButton(string label = "Cancel", System.Action callback = null)
  {
    this.rightCallback = callback;
    this.rightButtonText.text = HinolanguageMgr.GetText(label);
  }
  
  /// <summary>
  /// The callback is cleared after it runs, so a repeated press cannot run it twice. The sound and
  /// the removal happen even when no callback was set.
  /// </summary>
  public void CallLeftCallback()
  {
    if (leftCallback != null)
    {
      leftCallback();
      leftCallback = null;
    }
    animating = false;
		
		BelviriaResource.instance.PlayOKSound();
    BelviriaDialogController.core.RemoveDialog(this);
  }
  
  public void CallRightCallback()
  {
    if (rightCallback != null)
    {
      rightCallback();
      rightCallback = null;
    }
    animating = false;
		
		BelviriaResource.instance.PlayCancelSound();
    BelviriaDialogController.core.RemoveDialog(this);
  }
}
