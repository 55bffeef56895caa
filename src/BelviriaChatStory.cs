/*
 * Plays a story sequence from XML. LoadStory finds the Story element with the given id in the XML
 * that InitStoryChatData parses once, and flattens its descendant elements into storyData.
 * GenerateNode then handles one element at a time by name: Chat lines are typed out in Update,
 * Cutscene hands off to BelviriaCutscene with NextNode as callback, BGM advances at once, and
 * Delay waits. After the last node, StoryFinish slides the bars away, and HideChat runs the finish
 * callback, unpauses the game and shows the UI.
 */
using UnityEngine;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Globalization;
using DG.Tweening;


public class BelviriaChatStory : MonoBehaviour {

  public UIPanel chatPanel;
  public GameObject chatStoryGO;
  
  public GameObject cinematicUP;
  public GameObject cinematicDown;
  public UILabel chatName;
  public UILabel chatText;
  public UISprite chatSprite;
  public UISprite chatBG;
  
  public const string CHAT          = "Chat";
  public const string CUTSCENE      = "Cutscene";
  public const string BGM           = "BGM";
  public const string DELAY         = "Delay";
  
  /// <summary>
  /// Milliseconds between typed characters. Update subtracts deltaTime*1000, so at about 16.7 ms
  /// per frame the counter goes 20, 3.3, then below zero on the second frame. That gives roughly
  /// one character every two frames and never more than one per frame.
  /// </summary>
  const float TEXT_DELAY         = 20f;
  
  Vector3 charaLeftPos     = new Vector3(-286.9f,-17.2f,0.5f);
  Vector3 charaRightPos    = new Vector3(271f,-7.45f,0.5f);
  
  Vector3 cinematicUpShowPos  = new Vector3(0,251,1);
  Vector3 cinematicDownShowPos= new Vector3(0,-251,1);
  
  Vector3 cinematicUpHidePos  = new Vector3(0,351,1);
  Vector3 cinematicDownHidePos= new Vector3(0,-351,1);
  
  public static XDocument storyChatXML;
  
  BelviriaGamePlay gamePlay;
  
  bool active;
  int curNode;
  int maxNode;
  
  /// <summary>
  /// Countdown to the next typed character; 0 means the current line is fully shown and typing has
  /// stopped.
  /// </summary>
  float speedElapsed;
  
  List<XElement> storyData;
  
  string curNodeName;
  string curChatName;
  string curChatText;
  string curChatSound;
  string curChatSprite;
  
  int curChatIndex;
  int curChatLength;
  
  /// <summary>
  /// Set by a tap that reveals the whole line. It stops the typing branch until NextNode clears it.
  /// </summary>
  bool forceChatStop;
  bool paused;

  Color charaSpriteColor = new Color(1f,1f,1f,1f);
  
  public static BelviriaChatStory core = null;
  
  System.Action finishCallback;
  
  void Start () {
    gamePlay = GetComponent<BelviriaGamePlay>();
	}

  /// <summary>
  /// True while the current node is a Chat line; AnimateFirstStory uses it to make the panel
  /// visible.
  /// </summary>
  bool loadStory;
  
  bool isDelaying;
  float delayElapsed;
  float delayTime;
  
  void Update () {
    
    if (active)
    {
	    if (Input.GetMouseButtonUp(0)) {
        OnTouchTrigger();
      }
      
      if (curNodeName == CHAT)
      {
        if (forceChatStop) return;
        
        if (speedElapsed > 0)
        {
          speedElapsed-= Time.deltaTime*1000f;
        
          if (speedElapsed <= 0)
          {
            speedElapsed = TEXT_DELAY;
            
            string typedText = string.Empty;
            string curChar = curChatText[curChatIndex].ToString();
            string nextChar = string.Empty;
            
            if (curChatIndex < curChatLength-1)
              nextChar = curChatText[curChatIndex+1].ToString();
            
            int tagLength = 0;
            
            // A '[' starts an NGUI markup tag, which is added whole so it never shows half-typed.
            // '[-]' takes 3 characters and a colour tag such as '[ff0000]' takes 8, so the line
            // must contain complete tags of those lengths.
            if (curChar == "[")
            {
              if (nextChar == "-")
              {
                tagLength = 3;
                for (int i=0; i<tagLength; i++)
                {
                  typedText += curChatText[curChatIndex+i].ToString();
                }
              }
              else
              {
                tagLength = 8;
                for (int i=0; i<tagLength; i++)
                {
                  typedText += curChatText[curChatIndex+i].ToString();
                }
              }
              
              // Moves to the tag's last character, and the increment below then lands just after
              // it.
              curChatIndex+=tagLength-1;
            }
            else
            {
              typedText = curChar;
            }
            
            chatText.text+= typedText;
            
            curChatIndex++;
            
            if (curChatIndex == curChatLength)
            {
              speedElapsed = 0;
            }
          }
        }
      }
      else if (curNodeName == CUTSCENE)
      {
      }
      else if (curNodeName == DELAY)
      {
        // Delay counts seconds, unlike the millisecond chat timer. The skip button, hidden when
        // the Delay node began, is shown again before moving on.
        if (isDelaying)
        {
          if (delayElapsed < delayTime)
          {
            delayElapsed += Time.deltaTime;
            if (delayElapsed >= delayTime)
            {
              isDelaying = false;
              delayElapsed = 0;
              
              BelviriaPrologueController.core.skipButton.SetActive(true);
              NextNode();
            }
          }
        }
      }
    }
	}
	
	/// <summary>
	/// Also ends any running cutscene through BelviriaCutscene.core, besides starting the end slide
	/// and hiding the chat widgets at once.
	/// </summary>
	public void ForceEnd()
	{
    StoryFinish();
    chatStoryGO.SetActive(false);
    chatText.gameObject.SetActive(false);
    chatName.gameObject.SetActive(false);
    chatBG.gameObject.SetActive(false);
    BelviriaCutscene.core.ForceEnd();
  }
	
  public void SetFinishCallback(System.Action callback)
  {
    this.finishCallback = callback;
  }

  public static void InitStoryChatData(TextAsset data)
  {
    if (storyChatXML != null)
      return;
      
    storyChatXML = XDocument.Parse(data.text);
  }
  
	/// <summary>
	/// InitStoryChatData must have run first. An unknown id leaves everything unchanged, and a
	/// match pauses the game when pauseGame is true.
	/// </summary>
	public void LoadStory (string storyID,bool pauseGame = true)
	{
    foreach (XElement storyNode in BelviriaChatStory.storyChatXML.Descendants("Story"))
		{
		  if (storyID == storyNode.Attribute("id").Value)
		  {
		    active = true;
		    chatStoryGO.SetActive(true);
        chatText.gameObject.SetActive(true);
        chatName.gameObject.SetActive(true);
        chatBG.gameObject.SetActive(true);
        
        BelviriaGamePlay.gamePaused = pauseGame;
        
        storyData = new List<XElement>();
        
				// Descendants() walks nested elements too, in document order, so every element
				// under the Story becomes one step.
				foreach (XElement node in storyNode.Descendants())
				{
          storyData.Add(node);
        }
        
        curNode = 0;
        maxNode = storyData.Count;
        GenerateNode();
        // Runs after GenerateNode, so loadStory already tells whether the first node is a Chat
        // line.
        AnimateFirstStory();
		    break;
      }
    }	
  }
  
  /// <summary>
  /// Only Chat nodes react. The first tap shows the rest of the line, and a tap on a complete line
  /// moves on; Cutscene and Delay nodes ignore taps.
  /// </summary>
  void OnTouchTrigger()
  {
    if (curNodeName == CHAT)
    {
      if (curChatIndex != curChatLength)
      {
        forceChatStop = true;

        curChatIndex = curChatLength;
        chatText.text = curChatText;
      }
      else
      {
        NextNode();
      }
    }
  }
  
  void NextNode()
  {
    forceChatStop = false;
    
    curChatIndex = 0;
    curChatLength = 0;
    curChatName = string.Empty;
    curChatSound = string.Empty;
    
    if (chatSprite != null)
    {
      chatSprite.gameObject.SetActive(false);
    }
    
    curNode++;
    if (curNode < maxNode)
    {
      GenerateNode();
    }
    else
    {
      StoryFinish();
    }
  }
  
  /// <summary>
  /// The bars snap to their hidden positions and slide in over 1.5 s, while the chat background
  /// grows from half size over 1 s.
  /// </summary>
  void AnimateFirstStory()
  {
    if (loadStory)
      chatPanel.alpha = 1f;
    
    cinematicUP.transform.localPosition = cinematicUpHidePos;
    cinematicDown.transform.localPosition = cinematicDownHidePos;
    
    chatBG.transform.localScale = new Vector3(0.5f,0.5f,1);
    chatBG.transform.DOScale(Vector3.one,1f).SetEase(Ease.OutBack);
    cinematicUP.transform.DOLocalMoveY(cinematicUpShowPos.y,1.5f).SetEase(Ease.OutQuint);
    cinematicDown.transform.DOLocalMoveY(cinematicDownShowPos.y,1.5f).SetEase(Ease.OutQuint);
  }
  
  void AnimateEndStory()
  {
    cinematicUP.transform.localPosition = cinematicUpShowPos;
    cinematicDown.transform.localPosition = cinematicDownShowPos;
    
    chatText.gameObject.SetActive(false);
    chatName.gameObject.SetActive(false);
    chatBG.gameObject.SetActive(false);
    
    cinematicUP.transform.DOLocalMoveY(cinematicUpHidePos.y,1.2f).SetEase(Ease.OutQuint);
    cinematicDown.transform.DOLocalMoveY(cinematicDownHidePos.y,1.2f).SetEase(Ease.OutQuint)
      .OnComplete(HideChat);
  }
  
  void GenerateNode()
  {
    curNodeName = storyData[curNode].Name.ToString();
    loadStory = false;
    
    string nextNode = string.Empty;
    
    if (curNode < (maxNode-1))
    {
      nextNode = storyData[curNode+1].Name.ToString();
    }
    
    if (curNodeName == CHAT)
    {
      chatPanel.alpha = 1f;
      loadStory = true;
      // A Chat element needs name, text, sound, sprite and dir attributes. Its text must be
      // non-empty, because the first character is shown at once.
      curChatName = storyData[curNode].Attribute("name").Value;
      curChatText = storyData[curNode].Attribute("text").Value;
      curChatLength = curChatText.Length;
      curChatSound = storyData[curNode].Attribute("sound").Value;
      bool anim = true;
      
      // Compared with the sprite of the previous Chat line, even one from an earlier story. A new
      // sprite fades from half to full opacity over 0.2 s through AnimSprite, while the same
      // sprite stays fully opaque.
      if (curChatSprite != storyData[curNode].Attribute("sprite").Value)
      {
        curChatSprite = storyData[curNode].Attribute("sprite").Value;
        charaSpriteColor.a = 0.5f;
      }
      else
      {
        anim = false;
        charaSpriteColor.a = 1f;
      }
      
      string dir = storyData[curNode].Attribute("dir").Value;

      if (curChatSound != string.Empty)
      {
        BelviriaResource.instance.PlayChatSE(curChatSound);
      }

      if (curChatSprite != string.Empty)
      {
        chatSprite.spriteName = curChatSprite;
        chatSprite.MakePixelPerfect();
      }
      else
      {
        chatSprite.gameObject.SetActive(false);
      }
      
      chatSprite.color = charaSpriteColor;

      if (anim)
      {
        iTween.ValueTo(gameObject,iTween.Hash(
          "from",0.5f,
          "to",1,
          "time",0.2f,
          "onUpdate","AnimSprite"
        ));
      }
      
      // 'right' shows the sprite at the right spot as is, and 'left' mirrors it horizontally at
      // the left spot; any other value keeps the last placement.
      if (dir == "right")
      {
        chatSprite.transform.localScale = new Vector3(1,1,1);
        chatSprite.transform.localPosition = charaRightPos;
      }
      else if (dir == "left")
      {
        chatSprite.transform.localScale = new Vector3(-1,1,1);
        chatSprite.transform.localPosition = charaLeftPos;
      }
      
      chatName.text = curChatName;
      chatText.text = curChatText[0].ToString();
      
      curChatIndex = 1;
      speedElapsed = TEXT_DELAY;
      
      ShowChat();
    }
    else if (curNodeName == CUTSCENE)
    {
      Debug.Log("Cutscene Node : " + curNode);
      string sprite = storyData[curNode].Attribute("sprite").Value;
      string xPos   = storyData[curNode].Attribute("xPos").Value;
      string yPos   = storyData[curNode].Attribute("yPos").Value;
      float timer   = float.Parse(storyData[curNode].Attribute("time").Value, CultureInfo.InvariantCulture);
      string text   = storyData[curNode].Attribute("text").Value;
      string textX  = storyData[curNode].Attribute("textX").Value;
      string textY  = storyData[curNode].Attribute("textY").Value;
      string sound = storyData[curNode].Attribute("sound").Value;
      string backSound = storyData[curNode].Attribute("backSound").Value;
      
      bool isIdle = false;
      // isIdle is true when the next element uses the same sprite. That element is read for its
      // sprite attribute, so it needs one.
      if (curNode < (maxNode-1))
      {
        string nextSprite = storyData[curNode+1].Attribute("sprite").Value;
        if (sprite == nextSprite) isIdle = true;
      }
      
      if (BelviriaCutscene.core != null)
      {
        BelviriaCutscene.core.InitCutscene(sprite,text,xPos,yPos,textX,textY, 
          timer, NextNode,nextNode,isIdle,sound);
      }
    }
    else if (curNodeName == BGM)
    {
      string id = storyData[curNode].Attribute("id").Value;
      float volume = float.Parse(storyData[curNode].Attribute("volume").Value, CultureInfo.InvariantCulture);
      
      if (id != string.Empty)
      {
        
      }
      
      // BGM nodes advance within the same call, so a run of them is handled in one frame.
      NextNode();
    }
    else if (curNodeName == DELAY)
    {
      Debug.Log("Story Delaying !!");
      isDelaying = true;
      delayElapsed = 0;
      delayTime = float.Parse(storyData[curNode].Attribute("time").Value, CultureInfo.InvariantCulture);
      BelviriaPrologueController.core.skipButton.SetActive(false);
    }
  }
  
  void AnimSprite(float val)
  {
    if (chatSprite != null && chatSprite.gameObject.activeSelf)
    {
      charaSpriteColor.a = val;
      chatSprite.color = charaSpriteColor;
    }
  }
  
  public void StoryFinish()
  {
    active = false;
    
    AnimateEndStory();
  }
  
  public void ShowChat()
  {
    chatStoryGO.SetActive(true);
    
    if (chatSprite != null && curChatSprite != string.Empty)
    {
      chatSprite.gameObject.SetActive(true);
    }
  }
  
  /// <summary>
  /// The finish callback runs at most once. The game is unpaused and the UI shown even if the story
  /// was loaded without pausing.
  /// </summary>
  public void HideChat()
  {
    if (finishCallback != null)
    {
      finishCallback();
      finishCallback = null;
    }
    loadStory = false;
    chatPanel.alpha = 0f;
    BelviriaGamePlay.ShowUI();
    BelviriaGamePlay.gamePaused = false;
    chatStoryGO.SetActive(false);
  }
  
  public void HideAll()
  {
    HideChat();
  }
  
  public bool IsActive()
  {
    return active;
  }
}
