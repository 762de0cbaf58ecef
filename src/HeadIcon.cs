/*
 * Portrait for a hero or card. Assigning cardData loads the head texture from Resources and picks
 * a frame sprite by quality. Assigning heroInfo forwards its cardData. click2ShowInfo adds or
 * removes the press and release handlers that scale the icon and open the single-hero page. isMono
 * sets a shader float, and isFrag toggles the fragment badge. The two template prefabs are loaded
 * lazily into static fields shared by every instance.
 */
using UnityEngine;

public class HeadIcon : MonoBehaviour {
	
	public UISprite frameIcon;
	public UILabel levelLabel;
	public UITexture uvIcon;
	public GameObject fragIcon;
	private UIButtonMessage msg;
	private UIButtonMessage msgPressed;
	private UIButtonMessage msgReleased;
	private static GameObject headIcon2;
	private static GameObject matHeadIcon2;

	public bool showLock = false;

	private bool _click2ShowInfo = true;
	
	/// <summary>
	/// Loaded from Resources on first access and cached. A failed load stays null and is tried
	/// again on the next access.
	/// </summary>
	public static GameObject headIcon {
		get{
			if(headIcon2 == null){
				headIcon2 = Resources.Load(LSString.lsTemplate + "headIcon") as GameObject;
			}
			return headIcon2;
		}
	}
	
	public static GameObject matHeadIcon{
		get{
			if(matHeadIcon2 == null){
				matHeadIcon2 = Resources.Load(LSString.lsTemplate + "matHeadIcon") as GameObject;
			}
			return matHeadIcon2;
		}
	}
	
	public bool click2ShowInfo {
		get {
			return _click2ShowInfo;
		}
		set {
			_click2ShowInfo = value;
			// Adds the press and release messages only when missing, so setting true again does
			// not stack them.
			if(value){
				if(msgPressed == null){
					msgPressed = gameObject.AddComponent<UIButtonMessage>();
					msgPressed.target = gameObject;
					msgPressed.functionName = "OnPressed";
					msgPressed.trigger = UIButtonMessage.Trigger.OnPress;
				}
				if(msgReleased == null){
					msgReleased = gameObject.AddComponent<UIButtonMessage>();
					msgReleased.target = gameObject;
					msgReleased.functionName = "OnReleased";
					msgReleased.trigger = UIButtonMessage.Trigger.OnRelease;
				}
			}else{
				if(msg){
					DestroyImmediate(msg);
				}
				// DestroyImmediate removes the components at once. Destroyed components then
				// compare equal to null under Unity's check, so a later true adds fresh ones.
				if(msgPressed){
					DestroyImmediate(msgPressed);
				}
				if(msgReleased){
					DestroyImmediate(msgReleased);
				}
			}
		}
	}
	private void OnPressed()
	{
		GetComponent<Transform>().localScale = new Vector3(1.2f,1.2f,1f);
	}
	
	private void OnReleased()
	{
		// A release during multi-touch returns early and leaves the 1.2 scale from OnPressed.
		if(Input.touches.Length > 1){
			return;
		}
		GetComponent<Transform>().localScale = Vector3.one;
		// The info page opens only when enabled and ScrollPage.itemFuncNotResponsable is false.
		if(_click2ShowInfo && !ScrollPage.itemFuncNotResponsable){
			ShowHeroInfo();
		}
	}
	void ShowHeroInfo(){
		// Without a heroInfo, the stored cardData is wrapped in a new HeroInfo for the page.
		if(_heroInfo == null){
			HeroInfoPage.instance.hero2Show = new HeroInfo(_cardData);
		}else{
			HeroInfoPage.instance.hero2Show = heroInfo;
		}
		HeroInfoPage.instance.isFragment = _isFrag;
		GameGUI.instance.SendMessage("ToSingleHeroPage");
	}
	
	// 当 isFrag = true时，卡牌右下角会显示角标
	private HeroInfo _heroInfo;
	[HideInInspector]
	public HeroInfo heroInfo
	{
		set{
			_heroInfo = value;
			// Null stores no hero but keeps the previous cardData, texture and frame.
			if(_heroInfo != null){
				cardData = _heroInfo.cardData;
			}
		}
		get{ return _heroInfo;}
	}
	
	private Data.CardData _cardData;
    public Data.CardData cardData
    {
		get{return _cardData;}
		set
		{
			_cardData = value;
			// The path is headCardsPath plus headImg, so a null cardData throws here. A missing
			// texture only logs a warning.
			uvIcon.mainTexture = Resources.Load(GlobalInfo.headCardsPath + cardData.headImg) as Texture2D;
            if (uvIcon.mainTexture == null)
                Log_QL.Warn("callabex null reference,bigImg :" + cardData.headImg);
            // The presence of levelLabel selects the frame family. Quality 3 gives "HeadFrame_3"
            // with a level label and "materialFrame_3" without one.
            if (levelLabel != null)
            {
				levelLabel.text = _cardData.level.ToString();	
				frameIcon.spriteName = "HeadFrame_" + _cardData.quality;
				//以防万一
				frameIcon.MakePixelPerfect();
			}	else {
				frameIcon.spriteName = "materialFrame_" + _cardData.quality;
				frameIcon.MakePixelPerfect();
			}
		}
	}

	private bool _isMono;

	private void Awake(){
		// Every icon starts with the fragment badge hidden.
		isFrag = false;
	}

	void ShowInfo() {
		if(_heroInfo == null){
			HeroInfoPage.instance.hero2Show = new HeroInfo(_cardData);
		}else{
			HeroInfoPage.instance.hero2Show = _heroInfo;
		}
		HeroInfoPage.instance.isFragment = _isFrag;
		GameGUI.instance.SendMessage("ToSingleHeroPage");
	}
	
	public bool isMono
	{
		set{
			if(value == false){
				// Writes 0 to the texture material's _Mono float for false and 1 for true.
				uvIcon.material.SetFloat("_Mono", 0);
			}else{
				uvIcon.material.SetFloat("_Mono", 1);
			}
			_isMono = value;
		}
		get{return _isMono;}
	}

	private bool _isFrag;
	public bool isFrag
	{
		set{
			_isFrag = value;
			// The badge object's active state follows the flag.
			NGUITools.SetActive(fragIcon, value);
		}
		get{return _isFrag;}
	}

}
