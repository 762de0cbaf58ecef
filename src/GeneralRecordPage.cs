/*
 * Drives a paged register screen in which each page is one card quality (page index plus one, up
 * to 4). Each row shows three cards to register plus a target card, and an extra last slot holds a
 * question-mark advanced item. GetSinglePageData loads a page's rows, ShowItemsInfo fills each
 * row, and PostShowItemsInfo swaps the last slot for the advanced item and sets its pulse. Clicks
 * open the register dialog or the hero info page, and their buttons send server requests. The
 * exchange and advanced replies play legacy animations built at runtime that lead to RevealCard,
 * except quality 4 advanced rewards, which are shown in the register dialog.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameNetwork;
using Data;
using DAO;
using PersistentData;

public class GeneralRecordPage : ScrollPage
{
	/// <summary>
	/// Legacy Animation on the advanced item's "wenhao" child. CheckWenHaoAnim finds it or adds it,
	/// then plays the pulse clip on it.
	/// </summary>
	private UnityEngine.Animation wenhaoAnim;

    private Transform hero_DockParent;
    private Hero_Dock heroDock;

	/// <summary>
	/// Question-mark sprite names: colorful when every regular row's count3 is nonzero, black-white
	/// otherwise. CheckWenHaoAnim picks between them.
	/// </summary>
	private const string colorful = "questionMark";
	private const string blackWhite = "questionMark_black";
	/// <summary>
	/// Clip on this page's own Animation. GetData plays it forward from the start and HidePageInfo
	/// plays it backward from the end.
	/// </summary>
	private const string animName = "generalRecordAppear";
	/// <summary>
	/// Reads through advItem, so it is only usable after PostShowItemsInfo has created the advanced
	/// item for the current page.
	/// </summary>
	private UISprite wenhaoSprite
	{  get
	  {  return advItem.wenhaoSprite;   }
   }

	/// <summary>
	/// Local scale of the wenhao object, captured only when CheckWenHaoAnim has to add an
	/// Animation. The pulse curves scale from this value and back to it.
	/// </summary>
	private Vector3 initScale;

    private GameObject playBk;
    private GameObject animRightObj;
    


	private GameObject advItemPrefab;
	/// <summary>
	/// A fresh instance is created on every PostShowItemsInfo call. The previous one is destroyed
	/// there as the slot's old item, so references into it do not outlive a refresh.
	/// </summary>
	private GeneralRecordAdvItem advItem;

	/// <summary>
	/// Loads prefabs, effects and sounds, creates two AudioSources, then walks the child Transforms
	/// and picks out parts by exact GameObject name. GetComponentsInChildren without arguments
	/// skips inactive objects, so every named part must be active when this runs or its field stays
	/// null.
	/// </summary>
	protected override void InitializeVariables ()
	{
		base.InitializeVariables ();
		itemPrefab = Resources.Load ("PageItems/generalRecordItem") as GameObject;
		advItemPrefab = Resources.Load ("PageItems/generalRecordAdvItem") as GameObject;
		leftFunc = "ToMainPage";
		title = "wujianglu";

		Transform[] ts = GetComponentsInChildren<Transform> ();

        effect_headDisp = Resources.Load(Spells.newEffect + "Effect_MaterialDis") as GameObject;
        effect_grGetCard = Resources.Load(Spells.newEffect + "Effect_grGetCard") as GameObject;
        
        cardDisp_clip = Resources.Load("Audio/ge_cardDisap") as AudioClip;
        advShadowClip = Resources.Load("Audio/rotation_General") as AudioClip;

        // Separate sources let the shadow sound and the card-disappear sound play at the same time
        // without one restarting the other.
        advShadowAS = gameObject.AddComponent<AudioSource>();
        advShadowAS.playOnAwake = false;
        advShadowAS.clip = advShadowClip;

        cardDisapAS = gameObject.AddComponent<AudioSource>();
        cardDisapAS.playOnAwake = false;
        cardDisapAS.clip = cardDisp_clip;

		for (int i = 0; i < ts.Length; i++)
        {
            if ("itemImage" == ts[i].name)
            {
                hero_DockParent = ts[i];
                // The hero dock is created once here under itemImage. RevealCard and AdcAcceptOver
                // later only change its cardData and replay it.
                heroDock = NGUITools.AddChild(hero_DockParent.gameObject, Hero_Dock.prefab).GetComponent<Hero_Dock>();
                heroDock.magnifier = 1f;
            }
			else if ("playPage" == ts [i].name)
            {
                playPage = ts[i].gameObject;
				NGUITools.SetActive (playPage, false);
            }
            else if ("closeBtn" == ts [i].name)
            {
                closeBtn = ts[i].gameObject;
            }
            else if ("playBk" == ts[i].name)
            {
                playBk = ts[i].gameObject;
                // The backdrop is centered horizontally and then hidden. PlayNormal and PlayAdv
                // show it, and HidePlayPage hides it.
                Vector3 outV = ts[i].localPosition;
                outV.x = 0f;
                ts[i].localPosition = outV;
                NGUITools.SetActive(playBk, false);
            }
            else if ("animRotation" == ts[i].name)
            {
                targetRotation = ts[i].gameObject;
            }
            else if ("anim_right" == ts[i].name)
            {
                animRightObj = ts[i].gameObject;
           }
			else if ("regDialog" == ts [i].name)
			{
				regDialog = ts [i].gameObject;
			}
			else if ("nameLabelInRegDialog" == ts [i].name)
			{
				nameLabelInRegDialog = ts [i].GetComponent<UILabel> ();
			}
			else if ("getCardLabel" == ts [i].name)
			{
				getCardLabel = ts [i].GetComponent<UILabel> ();
			}
			else if ("regHeadIcon" == ts [i].name)
			{
				regHeadIcon = ts [i].GetComponent<HeadIcon> ();
				regHeadIcon.click2ShowInfo = true;
			}
            else if ("nameLabelInPlayPage" == ts[i].name)
            {
                 nameLabelInPlayPage = ts[i].GetComponent<UILabel>();
            }
            else if ("refinedSoulIcon" == ts[i].name)
            {
                refinedSoulIcon = ts[i].gameObject;
            }
            else if ("regBtn" == ts[i].name)
            {
                regBtn = ts[i].gameObject;
            }
            else if ("midCloseBtn" == ts[i].name)
            {
                midCloseBtn = ts[i].gameObject;
            }
            else if("shortCloseBtn"==ts[i].name)
            {
                shortCloseBtn = ts[i].gameObject;
            }
		}
    }

    private GameObject regBtn;
    private GameObject midCloseBtn;
    private GameObject shortCloseBtn;
	private AudioClip advShadowClip;
	private AudioSource advShadowAS;

	#region implement methods
	/// <summary>
	/// Sets the right button text and the ScrollPage rebuild flag, plays the appear clip forward
	/// from time 0, shows the arrows and starts with the register dialog hidden.
	/// </summary>
	protected override void GetData ()
	{
		rightBtnText = "denglu";
		ScrollPage.reconstructSinglePage = true;

		anim = GetComponent<Animation> ();
		anim[animName].time = 0f;
		anim[animName].speed = 1f;
		anim.Play (animName);
		SetArrowActive (true);

        NGUITools.SetActive(regDialog, false);
	}

    

	/// <summary>
	/// Per-page state set by GetSinglePageData. cards holds the row definitions (three card types
	/// and a target item), and cardsData holds the player's counts for the same rows. ShowItemsInfo
	/// indexes both by infoIndex.
	/// </summary>
	private CardRegisterData[] cards;
	private CardRegistQualityData cardsData;
	/// <summary>
	/// Current page quality, 1 to 4. It is sent with every register, exchange and advanced request.
	/// </summary>
	private int cardQuality;
	/// <summary>
	/// regRow and regIndex keep the row and head last clicked in OnHeadIconClicked, and OnRegBtn
	/// sends them.
	/// </summary>
	private int regRow;
	private int regIndex;
	private int heroId;

	/// <summary>
	/// Maps pageIndex to quality, so page 0 is quality 1. For a quality above 4 it returns before
	/// touching any state, and the previous page's data stays.
	/// </summary>
	protected override void GetSinglePageData (int pageIndex)
	{
	    ScrollPage.firstItemOffset = 120;

		Log_QL.Debug ("currPage is:" + pageIndex.ToString ());
		cardQuality = pageIndex + 1;
		if (cardQuality > 4)
		{
			return;
		}
		cards = CardRegisterTable.GetCardRegister (cardQuality);
		cardsData = GameManager.instance.cardRegistManager.GetQualityData (cardQuality);
		// The +1 is the advanced slot. For example, 5 rows give 6 items, and PostShowItemsInfo
		// replaces the last one.
		noOfItemsPerPage = cards.Length + 1;
    totalItemsCount = cards.Length + 1;
    currPageItemsCount = cards.Length + 1;
		ScrollPage.noOfItemsPerScreen = 3;
        
        // Pages unlocked by player level: 15–38 gives 2, 39–51 gives 3, and 52 and up gives 4.
        // Below 15, pagesCount keeps its previous value. For example, page index 1 at level 40
        // shows "2/3".
        if(playerLevel>=15 &&playerLevel<39)
        {
            pagesCount = 2;
        }
        else if (playerLevel >= 39 && playerLevel < 52)
        {
            pagesCount = 3;
        }
        else if (playerLevel >= 52 )
        {
            pagesCount = 4;
        }

		
		pageLabel.text = (pageIndex + 1).ToString () + "/" + pagesCount.ToString ();
	}

	/// <summary>
	/// Swaps the last slot's regular item for an advanced item at the same position and destroys
	/// the old one. It then sets the frame, level and question-mark sprites and wires the icon's
	/// click to OnAdvBtn.
	/// </summary>
	protected override void PostShowItemsInfo ()
	{
        Log_QL.Debug("this is in post showitemsinfo");
		GameObject oldItem = itemObjs [currPageItemsCount - 1];
		GameObject newItem = NGUITools.AddChild (mountPt, advItemPrefab);
		advItem = newItem.GetComponent<GeneralRecordAdvItem> ();
		itemObjs [currPageItemsCount - 1] = newItem;
		newItem.transform.localPosition = oldItem.transform.localPosition;
		Destroy (oldItem);

		// The frame index is quality + 2, capped at 5. Quality 1 gives materialFrame_3, quality 2
		// gives materialFrame_4, and qualities 3 and 4 give materialFrame_5.
		if (cardQuality >= 3)
		{
			advItem.frameSprite.spriteName = "materialFrame_" + 5.ToString ();
		}
		else
		{
			advItem.frameSprite.spriteName = "materialFrame_" + (cardQuality + 2).ToString ();
		}

		wenhaoSprite.spriteName = colorful;

		advItem.frameSprite.MakePixelPerfect ();
		wenhaoSprite.MakePixelPerfect ();

		advItem.levelSprite.spriteName = "generalRecord_" + GetQualitySprite (cardQuality);

		UIButtonMessage[] uibms = advItem.advIcon.GetComponents<UIButtonMessage> ();
		bool isBtnMsgOwned = false;

		// Keeps only OnClick message components and retargets them to OnAdvBtn on this page.
		// Components with other triggers are destroyed. If no component was OnClick, one is added
		// below.
		for (int i = 0; i < uibms.Length; i++)
		{
			if (uibms [i].trigger == UIButtonMessage.Trigger.OnClick)
			{
				isBtnMsgOwned = true;
				uibms [i].target = this.gameObject;
				uibms [i].functionName = "OnAdvBtn";
			}
			else
			{
				Destroy (uibms [i]);
			}
		}

		if (!isBtnMsgOwned)
		{
			UIButtonMessage uibm = advItem.advIcon.gameObject.AddComponent<UIButtonMessage> ();
			uibm.target = this.gameObject;
			uibm.functionName = "OnAdvBtn";
		}

		CheckWenHaoAnim ();
	}

	/// <summary>
	/// Resets the question mark to black-white with its animation stopped. It turns the mark
	/// colorful and starts a looping pulse only when every regular row has a nonzero count3, the
	/// same test OnAdvBtn applies before sending.
	/// </summary>
	private void CheckWenHaoAnim ()
	{
		// Reads the advanced item from the last slot, so this must run after PostShowItemsInfo has
		// put it there.
		Transform[] wenHaoChildren = itemObjs [itemObjs.Count - 1].GetComponent<GeneralRecordAdvItem> ().advIcon.GetComponentsInChildren<Transform> ();
		
		for (int i = 0; i < wenHaoChildren.Length; i++)
		{
			if (wenHaoChildren [i].name == "wenhao")
			{
				wenhaoAnim = wenHaoChildren [i].GetComponent<UnityEngine.Animation> ();
				if (wenhaoAnim == null)
				{
					wenhaoAnim = wenHaoChildren [i].gameObject.AddComponent<UnityEngine.Animation> ();
					initScale = wenhaoAnim.GetComponent<Transform> ().localScale;
				}
			}
		}

		wenhaoSprite.spriteName = blackWhite;
		wenhaoAnim.Stop ();

		// Stops at itemObjs.Count - 1 so the advanced slot itself is skipped.
		for (int i = 0; i < itemObjs.Count - 1; i++)
		{
			if (itemObjs [i].GetComponent<GeneralRecordItem> ().count3 == 0)
			{
				Log_QL.Debug ("not send message");
				return;
			}
		}

		Log_QL.Debug ("not here");
		wenhaoSprite.spriteName = colorful;

		// Pulse: X and Y grow to 1.5 times the initial scale at 0.5 s and return at 1 s, while Z
		// stays 1. PingPong then repeats this back and forth without end.
		float length = 1f;

		Keyframe[] key_animScaleX = new Keyframe[3];
		Keyframe[] key_animScaleY = new Keyframe[3];
		
		key_animScaleX [0] = new Keyframe (0f, initScale.x);
		key_animScaleX [1] = new Keyframe (length * 0.5f, initScale.x * 1.5f);
		key_animScaleX [2] = new Keyframe (length, initScale.x);

		key_animScaleY [0] = new Keyframe (0f, initScale.y);
		key_animScaleY [1] = new Keyframe (length * 0.5f, initScale.y * 1.5f);
		key_animScaleY [2] = new Keyframe (length, initScale.y);

		Keyframe[] key_animScaleZ = new Keyframe[2];
		key_animScaleZ [0] = new Keyframe (0f, 1f);
		key_animScaleZ [1] = new Keyframe (length, 1f);

		AnimationCurve animCurveScaleX = new AnimationCurve (key_animScaleX);
		AnimationCurve animCurveScaleY = new AnimationCurve (key_animScaleY);
		AnimationCurve animCurveScaleZ = new AnimationCurve (key_animScaleZ);
		
		AnimationClip clip = new AnimationClip ();
		
		clip.legacy = true;
		
		clip.SetCurve (string.Empty, typeof(Transform), LSString.LocalScaleX, animCurveScaleX);
		clip.SetCurve (string.Empty, typeof(Transform), LSString.LocalScaleY, animCurveScaleY);
		clip.SetCurve (string.Empty, typeof(Transform), LSString.LocalScaleZ, animCurveScaleZ);
		
		wenhaoAnim.AddClip (clip, str_scale);
		wenhaoAnim [str_scale].wrapMode = WrapMode.PingPong;
		wenhaoAnim.Play (str_scale);
	}

	/// <summary>
	/// Fills one regular row. Heads 0–2 are the three cards to register at this page's quality, and
	/// head 3 is the target item. The advanced slot at the last index is skipped.
	/// </summary>
	protected override void ShowItemsInfo (int itemIndex, int infoIndex)
	{
		if (itemIndex == currPageItemsCount - 1)
		{
			return;
		}
		bool isRegisterable = false;
		GeneralRecordItem item = itemObjs [itemIndex].GetComponent<GeneralRecordItem> ();
		CardRegistData data = cardsData.datas [infoIndex];
		item.exchangeCount = data.exchangeCount;

		// Heads are looked up at quality currPageIndex + 1, which matches cardQuality. A head gets
		// isMono, and its register label is hidden, when the player has no eligible hero of that
		// card.
		CardData cardData = CardTable.GetCardData ((currPageIndex + 1), cards [infoIndex].typeNumber1);
		Log_QL.Debug (cardData.name);	
		item.heads [0].cardData = cardData;
		// OnHeadIconClicked parses the head names "0" to "3" back into regIndex, so they must stay
		// plain digits.
		item.heads [0].name = "0";
		isRegisterable = this.isRegisterable (cardData);
		item.heads [0].isMono = !isRegisterable;
		Refresh (item.heads [0].gameObject);
		if (isRegisterable)
		{
			NGUITools.SetActive (item.regLabel0.gameObject, true);
			item.regLabel0.SendMessage (LSString.StartEffect);
		}
		else
		{
			NGUITools.SetActive (item.regLabel0.gameObject, false);
		}

		Log_QL.Debug (itemIndex);
		cardData = CardTable.GetCardData ((currPageIndex + 1), cards [infoIndex].typeNumber2);
		item.heads [1].cardData = cardData;
		item.heads [1].name = "1";
		isRegisterable = this.isRegisterable (cardData);
		item.heads [1].isMono = !isRegisterable;
		Refresh (item.heads [1].gameObject);
		if (isRegisterable)
		{
			NGUITools.SetActive (item.regLabel1.gameObject, true);
			item.regLabel1.SendMessage (LSString.StartEffect);
		}
		else
		{
			NGUITools.SetActive (item.regLabel1.gameObject, false);
		}

		cardData = CardTable.GetCardData ((currPageIndex + 1), cards [infoIndex].typeNumber3);
		item.heads [2].cardData = cardData;
		item.heads [2].name = "2";
		isRegisterable = this.isRegisterable (cardData);
		item.heads [2].isMono = !isRegisterable;
		Refresh (item.heads [2].gameObject);
		if (isRegisterable)
		{
			NGUITools.SetActive (item.regLabel2.gameObject, true);
			item.regLabel2.SendMessage (LSString.StartEffect);
		}
		else
		{
			NGUITools.SetActive (item.regLabel2.gameObject, false);
		}

		cardData = DAO.CardTable.GetCardData (cards [infoIndex].itemId);
		item.heads [3].cardData = cardData;
		item.heads [3].name = "3";
		// isFrag marks a fragment target. OnTargetClicked passes it on to the hero info page and
		// the dock.
		item.heads [3].isFrag = cards [infoIndex].itemKind == (int)ItemKind.FRAGMENT;

		item.row = data.row;

		if (data.row == 0) {
			Log_QL.Warn ("row==0");
		}

		// Row items are reused across refreshes. This flag stops the click handlers from being
		// added again on each refresh, which would make one click fire them several times.
		if (item.msgInitialized == false)
		{
			item.msgInitialized = true;

			for (int i = 0; i < 3; i++) {
				UIButtonMessage uibm = item.heads [i].gameObject.AddComponent<UIButtonMessage> ();
				uibm.target = this.gameObject;
				uibm.functionName = "OnHeadIconClicked";
			}

			UIButtonMessage uibmm = item.heads [3].gameObject.AddComponent<UIButtonMessage> ();
			uibmm.target = this.gameObject;
			uibmm.functionName = "OnTargetClicked";
		}

		// count0–count2 are the register counts of the three cards, and count3 is the exchange
		// count. OnTargetClicked, CheckWenHaoAnim and OnAdvBtn read them.
		item.count0 = data.regist1Count;
		item.count1 = data.regist2Count;
		item.count2 = data.regist3Count;
		item.count3 = data.exchangeCount;
    }

	#endregion

    private AudioClip cardDisp_clip;
    private AudioSource cardDisapAS;
    private UILabel nameLabelInPlayPage;
    private GameObject regDialog;
    private UILabel nameLabelInRegDialog;
    private UILabel getCardLabel;

	private void HideRegDialog ()
	{
		NGUITools.SetActive (regDialog, false);
	}

	/// <summary>
	/// Registers the first eligible owned hero of the chosen card for the remembered row and head,
	/// and RegOver gets the reply. Indexing [0] needs at least one hero, which OnHeadIconClicked
	/// ensures by disabling regBtn otherwise. The counter label pulses at once, before the reply
	/// arrives.
	/// </summary>
	private void OnRegBtn ()
	{
        NGUITools.SetActive(regDialog, false);
        Server.instance.Send(new CMCardRegist(cardQuality, this.regRow, this.regIndex, new int[] { this.GetRegHeroes(regHeadIcon.cardData)[0].heroId}), new EventReceiver(gameObject, "RegOver"));
        lastReggedLabel.GetComponent<Animation>().Play("geCounterLabelScale");
        
        
	}

	private void RegOver ()
	{
        RefreshItems();
	}
    
     /// <summary>
     /// Reloads the page data and reruns ShowItemsInfo for every regular row, with item index equal
     /// to info index. It then calls PostShowItemsInfo to rebuild the advanced slot and its pulse.
     /// </summary>
     private void RefreshItems()
    {
        this.GetSinglePageData(currPageIndex);
        for (int i = 0; i < currPageItemsCount - 1; i++)
        {
            ShowItemsInfo(i, i);
        }
        PostShowItemsInfo();
    }

	/// <summary>
	/// Opens the hero info page for a row's target and stores the row in clickedItem for
	/// OnExchangeBtn. The exchange button is shown but enabled only when all three register counts
	/// are nonzero; for example, counts 2, 0, 1 leave it disabled.
	/// </summary>
	private void OnTargetClicked (GameObject go)
    {
        if (itemFuncNotResponsable)
			return;
		
		// The clicked head's parent is expected to carry the GeneralRecordItem.
		clickedItem = go.GetComponent<Transform> ().parent.GetComponent<GeneralRecordItem> ();

		Log_QL.Debug ("2");

        HeroInfoPage.instance.hero2Show = new HeroInfo(clickedItem.heads[3].cardData);
        HeroInfoPage.instance.isFragment = clickedItem.heads[3].isFrag;

        heroDock.isFragment = clickedItem.heads[3].isFrag;
        gameGUI.SendMessage(func_ToHeroInfoPage);

        HeroInfoPage.instance.ShowExchangeBtn = true;

        if (clickedItem.count0 == 0 || clickedItem.count1 == 0 || clickedItem.count2 == 0)
        {
            HeroInfoPage.instance.ExchangeBtnEnable = false;
        }
        else
        {
            HeroInfoPage.instance.ExchangeBtnEnable = true; 
        }
	}

    private HeadIcon regHeadIcon;
    private GameObject refinedSoulIcon;
    private GeneralRecordItem clickedItem;
	private const string func_ToHeroInfoPage = "ToSingleHeroPage";

    private GameObject closeBtn;
    private GameObject effect_headDisp;
    private GameObject effect_grGetCard;

    private UILabel lastReggedLabel;

	/// <summary>
	/// Fills and opens the register dialog for a clicked head 0–2: its card, its name and the
	/// how-to-get text for its quality. The register button is enabled only when GetRegHeroes finds
	/// a hero. It then keeps the row, head index and that head's counter label for OnRegBtn.
	/// </summary>
	private void OnHeadIconClicked (GameObject go)
	{
        if (itemFuncNotResponsable)
			return;
		
		HeadIcon head = go.GetComponent<HeadIcon> ();

		regHeadIcon.cardData = head.cardData;
		regHeadIcon.click2ShowInfo = true;
		nameLabelInRegDialog.text = regHeadIcon.cardData.name;

		CardInformationData cid = CardInformationTable.GetCardInfomationData (head.cardData.typeNumber);

		// This local quality of the clicked card hides the page field. Qualities outside 1–4 leave
		// getCardLabel unchanged.
		int cardQuality = head.cardData.quality;
		
		if (cardQuality == 1)
		{
			getCardLabel.text = cid.getInfo_1;
		}
		else if (cardQuality == 2)
		{
			getCardLabel.text = cid.getInfo_2;
		}
		else if (cardQuality == 3)
		{
			getCardLabel.text = cid.getInfo_3;
		}
		else if (cardQuality == 4)
		{
			getCardLabel.text = cid.getInfo_4;
		}
        // Normal dialog layout: the register and short close buttons are shown and the mid close
        // button is hidden. AdcAcceptOver uses the other layout for quality 4.
        NGUITools.SetActive(regBtn, true);
        NGUITools.SetActive(shortCloseBtn, true);
        NGUITools.SetActive(midCloseBtn, false);
        NGUITools.SetActive(regDialog, true);
        
        NGUITools.SetActive(refinedSoulIcon, false);
		

		if (GetRegHeroes (head.cardData).Length == 0)
		{
			regBtn.SendMessage ("DisableBtn", SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			regBtn.SendMessage ("EnableBtn", SendMessageOptions.DontRequireReceiver);
		}

		clickedItem = go.GetComponent<Transform> ().parent.GetComponent<GeneralRecordItem> ();
		this.regRow = clickedItem.row;
		this.regIndex = int.Parse (go.name);

		if (regIndex == 0)
		{
			lastReggedLabel = clickedItem.counter0;
		}
		else if (regIndex == 1)
		{
			lastReggedLabel = clickedItem.counter1;
		}
		else if (regIndex == 2)
		{
			lastReggedLabel = clickedItem.counter2;
		}
		else if (regIndex == 3)
		{
			lastReggedLabel = clickedItem.counter3;
		}
		Log_QL.Debug (regIndex);
	}

	/// <summary>
	/// Reply to the exchange request from OnExchangeBtn. On success it updates the row's four
	/// counts and plays the exchange animation. A nonzero errCode is only logged.
	/// </summary>
	private void GetHero (EventReceiver eventReceiver)
	{
		if (!CheckMessage<SMCardRegistAccept> (eventReceiver))
		{
			return;
		}

		SMCardRegistAccept msg = eventReceiver.message as SMCardRegistAccept;

        if (msg.errCode != 0)
        {
            Log_QL.Warn("unhandled exception" + msg.errCode.ToString());
            return;
        }

		// msg.row is 1-based, so row 1 maps to itemObjs[0].
		GeneralRecordItem item = itemObjs [msg.row - 1].GetComponent<GeneralRecordItem> ();

		item.count0 = msg.regist1;
		item.count1 = msg.regist2;
		item.count2 = msg.regist3;
		item.count3 = msg.exchangeCount;

        // Deactivating and reactivating the item runs its OnDisable and OnEnable again before the
        // animation starts.
        NGUITools.SetActive(item.gameObject, false);
        NGUITools.SetActive(item.gameObject, true);
		StartCoroutine (PlayNormal (item));
	}

	/// <summary>
	/// Editor only: pressing Space plays the advanced animation with whatever card the dock holds,
	/// without a server request.
	/// </summary>
	private void Update ()
    {
		if (Application.isEditor && Input.GetKeyDown (KeyCode.Space))
		{
			StartCoroutine (PlayAdv ());
		}
	}

	private GameObject playPage;
	private GameObject targetRotation;
	/// <summary>
	/// Clip on the animRotation object. Its length sets how long the advanced clones take to scale,
	/// and the clones follow its animPosition child.
	/// </summary>
	private const string targetAnimName = "advGetTarget";
	/// <summary>
	/// RevealCard invokes this by name.
	/// </summary>
	private const string func_HidePlayPage = "HidePlayPage";
	private string str_scale = "scale";

    #region play back
    /// <summary>
    /// Exchange animation: copies all four heads toward the center row, then dissolves the three
    /// register cards 0.35 s apart with an effect and a sound. Four fading copies of the target,
    /// then the target copy itself, fly in, and the sequence ends in RevealCard.
    /// </summary>
    private IEnumerator PlayNormal(GeneralRecordItem item)
    {
        NGUITools.SetActive(playBk, true);

        Transform parent = item.transform;
        
        List<GameObject> headCopies = new List<GameObject>();
        for (int i = 0; i < 4; i++)
        {
            headCopies.Add(CopyHeadIcon(item.heads[i].gameObject));
        }

        WaitForSeconds delay = new WaitForSeconds(0.35f);
        yield return delay;
        for (int i = 0; i < 3; i++)
        {
            GameObject effectClone = NGUITools.AddChild(headCopies[i], effect_headDisp);
            // The effect is detached to the scene root so it survives the Destroy of the copy it
            // was spawned on.
            effectClone.GetComponent<Transform>().parent = null;

            Destroy(headCopies[i]);
            cardDisapAS.Play();
            yield return delay;
        }

        yield return new WaitForSeconds(0.3f);

        //for making shadows
        List<GameObject> shadowCopies = new List<GameObject>();
        // Alpha runs 1, 0.7, 0.4, then about 0.1, and the next step falls below 0. So four shadows
        // are made 0.1 s apart, and only the first plays the sound.
        for (float shadowAlpha = 1f; shadowAlpha >= 0; shadowAlpha -= 0.3f)
        {
            // The copy is created under the target copy, then lifted to the page's level so it is
            // no longer the target copy's child.
            GameObject targetCopy = NGUITools.AddChild(headCopies[3],headCopies[3]);
            shadowCopies.Add(targetCopy);
            targetCopy.transform.parent = targetCopy.transform.parent.parent;
            CardLerpInWithShadow(targetCopy, shadowAlpha);
            if (shadowAlpha > 0.9f)
            { advShadowAS.Play(); }
           
            yield return new WaitForSeconds(0.1f);
        }
        // The target copy itself flies last at alpha 0.05 and is destroyed with the shadows 0.5 s
        // later.
        CardLerpInWithShadow(headCopies[3], 0.05f);
        shadowCopies.Add(headCopies[3].gameObject);
        
    
        yield return new WaitForSeconds(0.5f);
        for (int i = 0; i < shadowCopies.Count; i++)
        {
            Destroy(shadowCopies[i]);
        }

        // RevealCard reads the card name from the dock, so cardData must be set first.
        heroDock.cardData = item.heads[3].cardData;
      


        RevealCard();

    }

    /// <summary>
    /// Shows the play page with the dock's card, spawns the get-card effect and restarts the dock's
    /// animations. It schedules HidePlayPage for 2 s later, which also refreshes the rows.
    /// </summary>
    private void RevealCard()
    {
        NGUITools.SetActive(refinedSoulIcon, false);
        NGUITools.SetActive(regHeadIcon.gameObject, true);

        nameLabelInPlayPage.text = heroDock.cardData.name;
        
        NGUITools.SetActive(playPage.gameObject, true);
        NGUITools.AddChild(hero_DockParent.gameObject, effect_grGetCard);
        hero_DockParent.SendMessage("Reset");
        hero_DockParent.SendMessage("Play", true);
        heroDock.Float();
        Invoke(func_HidePlayPage, 2f);
    }
#endregion

    /// <summary>
    /// Starts four PlayAdvSingle runs 0.1 s apart, with alphas 1, 0.7, 0.4 and about 0.1. They run
    /// in parallel, and only the alpha-1 run plays the sound and later reveals the card.
    /// </summary>
    private IEnumerator PlayAdv()
    {
        NGUITools.SetActive(playBk, true);

        WaitForSeconds delay = new WaitForSeconds(.1f);
        for (float alpha = 1; alpha >= 0; alpha -= 0.3f)
        {
            if (alpha >= 0.99f)
            { advShadowAS.Play(); }
          
            StartCoroutine(PlayAdvSingle(alpha));
            yield return delay;
        }
    }

	/// <summary>
	/// One clone of the advanced icon rides a fresh copy of the rotation object. Each frame while
	/// advGetTarget plays, the clone takes the animPosition child's world X and Y, keeps its own Z,
	/// and scales from 1 to 2 over the clip's length. Both objects are destroyed at the end.
	/// </summary>
	private IEnumerator PlayAdvSingle (float shadowAlpha)
    {
        
        GameObject targetClone = NGUITools.AddChild(gameObject, targetRotation.gameObject);
        Transform targetTrans2Follow = null;
        Transform[] targetChildren = targetClone.GetComponentsInChildren<Transform>();
        for (int i = 0; i < targetChildren.Length; i++)
        {
            if (targetChildren[i].name == "animPosition")
            {
                targetTrans2Follow = targetChildren[i];
				Log_QL.Debug ("target 2 follow is found");
            }
        }
        UnityEngine.Animation targetAnimation = targetClone.GetComponent<UnityEngine.Animation>();

        //make clone
        GameObject clone = NGUITools.AddChild( gameObject, advItem.advIcon.gameObject);
        Transform cloneTrans = clone.GetComponent<Transform>();
        
        // Z is -650 minus 3 times alpha: alpha 1 gives -653 and alpha 0.4 gives -651.2, so each
        // shadow gets its own depth.
        cloneTrans.localPosition = offsetVect - new Vector3(0f, 0f, shadowAlpha*3);
    
        // Without the collider, the clone cannot be clicked.
        Destroy(clone.GetComponent<BoxCollider>());
        UIPanel uiPanel = clone.GetComponent<UIPanel>();

        // The alpha is applied only when the panel is added here.
        if (uiPanel == null)
        {
            uiPanel = clone.AddComponent<UIPanel>();
            uiPanel.alpha = shadowAlpha;
        }
        Refresh(clone);
        
        float animLength = targetAnimation[targetAnimName].length;
        UnityEngine.Animation cloneAnim = clone.GetComponent<UnityEngine.Animation>();
        if (cloneAnim == null)
        {
            cloneAnim = clone.AddComponent<UnityEngine.Animation>();
        }

         Keyframe[] keyScaleXY = new Keyframe[2];
            keyScaleXY[0] = new Keyframe(0, 1);
            keyScaleXY[1] = new Keyframe(animLength, 2);

            Keyframe[] keyScaleZ = new Keyframe[2];
            keyScaleZ[0] = new Keyframe(0, 1);
            keyScaleZ[1] = new Keyframe(animLength, 2);

            AnimationCurve curveScaleXY = new AnimationCurve(keyScaleXY);
            AnimationCurve curveScaleZ = new AnimationCurve(keyScaleZ);
            AnimationClip clip = new AnimationClip();
            clip.legacy = true;

            Type type = typeof(Transform);
            clip.SetCurve(string.Empty, type, LSString.LocalScaleX, curveScaleXY);
            clip.SetCurve(string.Empty, type, LSString.LocalScaleY, curveScaleXY);
            clip.SetCurve(string.Empty, type, LSString.LocalScaleZ, curveScaleZ);

            string animName = "scale";

            cloneAnim.AddClip(clip, animName);

        targetAnimation.Play(targetAnimName);
        cloneAnim.Play(animName);

        float positionZ = cloneTrans.position.z;
        while (targetAnimation.isPlaying)
        {
            cloneTrans.position = new Vector3(targetTrans2Follow.position.x, targetTrans2Follow.position.y, positionZ);
            yield return null;
        }

        Log_QL.Debug("animtion is over");
        Destroy(targetClone);
        
        // Only the full-alpha clone reveals the card, 0.4 s after its path ends. Quality 4 is
        // excluded because AdcAcceptOver shows that reward in the register dialog.
        if (shadowAlpha >= 0.99f && cardQuality!=4 )
        {
            yield return new WaitForSeconds(0.4f);
            RevealCard();
        }
        Destroy(clone);
    }

	/// <summary>
	/// Closes the backdrop and play page and redraws the rows with fresh data. It is invoked 2 s
	/// after RevealCard.
	/// </summary>
	private void HidePlayPage ()
	{
        NGUITools.SetActive(playBk, false);
        NGUITools.SetActive(playPage, false);
        RefreshItems();
	}

	/// <summary>
	/// Sets the object's panel alpha, moves it under the page and plays a 0.4 s clip. The clip
	/// takes local X and Y to 0, keeps Z, and scales the object from 1 to 2. The object must
	/// already have a UIPanel, which CopyHeadIcon adds.
	/// </summary>
	private void CardLerpInWithShadow (GameObject target, float shadowAlpha)
	{
		Transform targetTrans = target.GetComponent<Transform> ();

        UIPanel uiPanel = target.GetComponent<UIPanel>();
        uiPanel.alpha = shadowAlpha;
        Refresh(target);

        targetTrans.parent = this.transform;


		float length = 0.4f;

		Keyframe[] key_animPosX = new Keyframe[2];
		Keyframe[] key_animPosY = new Keyframe[2];
		Keyframe[] key_animPosZ = new Keyframe[2];
		Keyframe[] key_animScaleXY = new Keyframe[2];
		Keyframe[] key_animScaleZ = new Keyframe[2];

		key_animPosX [0] = new Keyframe (0f, targetTrans.localPosition.x);
		key_animPosX [1] = new Keyframe (length, 0f);

		key_animPosY [0] = new Keyframe (0f, targetTrans.localPosition.y);
		key_animPosY [1] = new Keyframe (length, 0f);

		key_animPosZ [0] = new Keyframe (0f, targetTrans.localPosition.z);
		key_animPosZ [1] = new Keyframe (length, targetTrans.localPosition.z);

		key_animScaleXY [0] = new Keyframe (0f, 1f);
		key_animScaleXY [1] = new Keyframe (length, 2f);

		key_animScaleZ [0] = new Keyframe (0f, 1f);
		key_animScaleZ [1] = new Keyframe (length, 2f);



		AnimationCurve animCurvePosX = new AnimationCurve (key_animPosX);
		AnimationCurve animCurvePosY = new AnimationCurve (key_animPosY);
		AnimationCurve animCurvePosZ = new AnimationCurve (key_animPosZ);


		AnimationCurve animCurveScaleXY = new AnimationCurve (key_animScaleXY);
		AnimationCurve animCurveScaleZ = new AnimationCurve (key_animScaleZ);

		
		AnimationClip clip = new AnimationClip ();
		
		clip.legacy = true;
		
		Type type = typeof(Transform);

		string animName = "anim";
		
		clip.SetCurve (string.Empty, type, LSString.LocalPositionX, animCurvePosX);
		clip.SetCurve (string.Empty, type, LSString.LocalPositionY, animCurvePosY);
		clip.SetCurve (string.Empty, type, LSString.LocalPositionZ, animCurvePosZ);

		clip.SetCurve (string.Empty, type, LSString.LocalScaleX, animCurveScaleXY);
		clip.SetCurve (string.Empty, type, LSString.LocalScaleY, animCurveScaleXY);
		clip.SetCurve (string.Empty, type, LSString.LocalScaleZ, animCurveScaleZ);

		UnityEngine.Animation anim = targetTrans.gameObject.GetComponent<UnityEngine.Animation>();
		if (anim == null)
		{
			anim = targetTrans.gameObject.AddComponent<UnityEngine.Animation>();
		}
		
		anim.AddClip (clip, animName);
		anim.Play (animName);
	}

    /// <summary>
    /// Shifts copies and clones 650 units along negative local Z from their source position.
    /// </summary>
    private readonly Vector3 offsetVect = new Vector3(0f, 0f, -650f);

	/// <summary>
	/// Makes a copy of a head under the page, at the head's world position shifted by offsetVect,
	/// with its own soft-clip panel. It plays a 0.3 s clip that moves the copy to local Y 0 while X
	/// and Z stay. PlayNormal animates these copies and destroys them.
	/// </summary>
	private GameObject CopyHeadIcon (GameObject target)
	{
		GameObject clone = NGUITools.AddChild (this.gameObject, target);
		HeadIcon head = clone.GetComponent<HeadIcon> ();
		// The icon texture is copied across, and isMono is cleared whatever the source head had.
		head.uvIcon.mainTexture = target.GetComponent<HeadIcon> ().uvIcon.mainTexture;
		head.isMono = false;
		Refresh (clone);
		UIPanel up = clone.AddComponent<UIPanel> ();
		up.clipping = UIDrawCall.Clipping.SoftClip;
		// With the message and drag components removed, the copy no longer calls OnHeadIconClicked
		// or OnTargetClicked and cannot be dragged.
		DestroyMsgsComp (clone);
		Transform t = clone.GetComponent<Transform> ();
		Vector3 pos = target.transform.position;
		pos.x = target.transform.position.x;
		t.position = pos;
        t.localPosition += offsetVect;
		Refresh (clone);
		UnityEngine.Animation anim = clone.GetComponent<UnityEngine.Animation> ();
		if (anim == null)
		{
			anim = clone.AddComponent<UnityEngine.Animation> ();
		}
		float length = 0.3f;
		Keyframe[] keyAnimationX = new Keyframe[2];
		
		keyAnimationX [0] = new Keyframe (0f, t.localPosition.x);
		keyAnimationX [1] = new Keyframe (length, t.localPosition.x);
		
		Keyframe[] keyAnimationY = new Keyframe[2];
		
		keyAnimationY [0] = new Keyframe (0f, t.localPosition.y);
		keyAnimationY [1] = new Keyframe (length, 0f);
		
		Keyframe[] keyAnimationZ = new Keyframe[2];
		
		keyAnimationZ [0] = new Keyframe (0f, t.localPosition.z);
		keyAnimationZ [1] = new Keyframe (length, t.localPosition.z);
		
		AnimationCurve curveAnimationX = new AnimationCurve (keyAnimationX);
		AnimationCurve curveAnimationY = new AnimationCurve (keyAnimationY);
		AnimationCurve curveAnimationZ = new AnimationCurve (keyAnimationZ);
		// And they are going to be bundled into this.
		AnimationClip curClip = new AnimationClip ();
		curClip.legacy = true;
		
		Type type = typeof(Transform);
		
		curClip.SetCurve (string.Empty, type, LSString.LocalPositionX, curveAnimationX);
		curClip.SetCurve (string.Empty, type, LSString.LocalPositionY, curveAnimationY);
		curClip.SetCurve (string.Empty, type, LSString.LocalPositionZ, curveAnimationZ);
		
		string animName = "MoveToCenterPos";
		anim.AddClip (curClip, animName);
		anim.Play (animName);

		return clone;
	}

	private void DestroyMsgsComp (GameObject go)
	{
		UIButtonMessage[] uibms = go.GetComponents<UIButtonMessage> ();
		for (int i = 0; i < uibms.Length; i++) {
			Destroy (uibms [i]);
		}
		LSDraggableItem ldi = go.GetComponent<LSDraggableItem> ();
		if (ldi)
		{
			Destroy (ldi);
		}
	}

	private bool isRegisterable (HeroInfo heroInfo)
    {   return false;
		
	}

    private void RefreshAllItems()
    {
    for( int  i = 0; i < itemObjs.Count - 1; i++)
        {
            GeneralRecordItem item = itemObjs[ i ].GetComponent<GeneralRecordItem> ();
		

		    CardData cardData = CardTable.GetCardData ((currPageIndex + 1), cards [i].typeNumber1);
		    Log_QL.Debug (cardData.name);	
		     item.heads [0].isMono = !isRegisterable (cardData);

		     cardData = CardTable.GetCardData ((currPageIndex + 1), cards [i].typeNumber2);

		    item.heads [1].isMono = !isRegisterable (cardData);

		     cardData = CardTable.GetCardData ((currPageIndex + 1), cards [i].typeNumber3);

		    item.heads [2].isMono = !isRegisterable (cardData);
           
            item.count3--;
            if(item.count3<0)
            {   item.count3=0;  }
        }

    }

	/// <summary>
	/// Sends the advanced request only when every regular row has a nonzero count3 and the hero bag
	/// is not full. The reply goes to AdcAcceptOver.
	/// </summary>
	private void OnAdvBtn (GameObject go)
	{
		for (int i = 0; i < itemObjs.Count - 1; i++)
		{
			if (itemObjs [i].GetComponent<GeneralRecordItem> ().count3 == 0)
			{
				Log_QL.Debug ("not send message");
				return;
			}
		}

        if (GameManager.instance.heroManager.isFull)
        {
            FeedBack(StringResource.MSG_CARDBAG_IS_FULL);
            return;
        }

		Server.instance.Send (new CMCardRegistAdvAccept ()
        { quality = this.cardQuality }, new EventReceiver(gameObject, "AdcAcceptOver"));
	}

	/// <summary>
	/// Handles the advanced reward. Quality 4 gives a value item, shown in the register dialog with
	/// only the mid close button. Lower qualities give a hero or a fragment, whose card goes into
	/// the dock before PlayAdv runs. The rows refresh at once, before the animation ends.
	/// </summary>
	private void AdcAcceptOver (EventReceiver eventReceiver)
    {
		if (!CheckMessage<SMCardRegistAdvAccept> (eventReceiver))
			return;

		SMCardRegistAdvAccept msg = eventReceiver.message as SMCardRegistAdvAccept;

		if (msg.errCode != 0)
        {
			Log_QL.Error ("unhandled exception :" + msg.errCode.ToString ());
			return;
		}

		if (cardQuality == 4)
		{   NGUITools.SetActive(regBtn, false);
            NGUITools.SetActive(shortCloseBtn, false);
            NGUITools.SetActive(midCloseBtn, true);
		}
		else
		{   NGUITools.SetActive(regBtn, true);
            NGUITools.SetActive(shortCloseBtn, true);
            NGUITools.SetActive(midCloseBtn, false);
		}

		if (cardQuality == 4)
		{
			
			NGUITools.SetActive (refinedSoulIcon, true);

			NGUITools.SetActive (regHeadIcon.gameObject, false);

			nameLabelInRegDialog.text = StringResource.SPIRIT;
            
			// The value from the reply's IntValueItem is appended to the GET_SPIRIT text.
			getCardLabel.text = StringResource.GET_SPIRIT + msg.item.GetItem<IntValueItem> ().itemValue;
			NGUITools.SetActive (regDialog, true);
		}
		else
		{
			if (msg.item.itemType == (int)ItemKind.HERO)
			{
				CardData heroInfo = CardTable.GetCardData (msg.item.GetItem<CardInfo> ().cardId);
                heroDock.cardData = heroInfo;
			}
			else if (msg.item.itemType == (int)ItemKind.FRAGMENT)
			{
                // A fragment is shown as its whole card, with isFragment set on the dock.
                CardFragmentData cfd = CardFragmentListTable.GetCardData(msg.item.GetItem<FragmentInfo>().fragmentId);
                heroDock.cardData = CardTable.GetCardData(cfd.cardId);
                heroDock.isFragment = true;
			}
			StartCoroutine (PlayAdv ());
		}
		RefreshItems();
	}

	/// <summary>
	/// Restores ScrollPage's shared layout values (offset 144, 5 per screen), which
	/// GetSinglePageData had set to 120 and 3. It then plays the appear clip backward from its end
	/// before the base hide.
	/// </summary>
	public override float HidePageInfo ()
	{
		ScrollPage.firstItemOffset = 144;
		ScrollPage.noOfItemsPerScreen = 5;
		anim [animName].normalizedTime = 1f;
		anim [animName].speed = -1f;
		anim.Play (animName);
		scrollBar.GetComponent<Transform> ().localScale = Vector3.one;

		return base.HidePageInfo ();
	}

	/// <summary>
	/// True when the player owns at least one hero with the card's quality and typeNumber that is
	/// not locked, not in the team and has no equipped runes. GetRegHeroes uses the same filter but
	/// returns every match.
	/// </summary>
	private bool isRegisterable (CardData cardData)
    {
        HeroInfo[] heroes = GlobalInfo.heroesInfo;
        int length = heroes.Length;
        for (int i = 0; i < length; i++)
        {
            if (
                heroes[i].quality == cardData.quality
                && heroes[i].typeNumber == cardData.typeNumber
                )
            {
                if (
                    GameDataManager.IsLocked(heroes[i].heroId)
                    ||
                    GameDataManager.IsTeamHero(heroes[i])
                    ||
                    GameDataManager.IsEquipedRune(heroes[i])
                    )
                {
                    continue;
                }
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Hides only the play page. playBk stays visible until HidePlayPage runs.
    /// </summary>
    private void OnPlayPageCloseBtn()
    {
        NGUITools.SetActive(playPage, false);
    }

    /// <summary>
    /// Returns matching heroes in GlobalInfo.heroesInfo order, so OnRegBtn registers the first one
    /// in that order. An empty array means nothing can be registered.
    /// </summary>
    private HeroInfo[] GetRegHeroes(CardData selectedCard)
    {
        HeroInfo[] heroes = GlobalInfo.heroesInfo;
        int length = heroes.Length;
        List<HeroInfo> outList = new List<HeroInfo>();

        for (int i = 0; i < length; i++)
        {
            if (heroes[i].quality == selectedCard.quality
                && heroes[i].typeNumber == selectedCard.typeNumber)
            {
                if (GameDataManager.IsLocked(heroes[i].heroId)
                    || GameDataManager.IsTeamHero(heroes[i])
                    || GameDataManager.IsEquipedRune(heroes[i])
                    )
                {
                    continue;
                }
                outList.Add(heroes[i]);
            }
        }
        return outList.ToArray() ;
    }

    /// <summary>
    /// Requests the exchange for the row that OnTargetClicked saved in clickedItem, and refuses
    /// when the hero bag is full. The hero info page is hidden at once, and GetHero handles the
    /// reply.
    /// </summary>
    private void OnExchangeBtn()
    {
        if (GameManager.instance.heroManager.isFull)
        {
            FeedBack(StringResource.MSG_CARDBAG_IS_FULL);
            return;
        }

        Server.instance.Send(new CMCardRegistAccept()
        {
            quality = this.cardQuality,
            row = this.clickedItem.row
        }, new EventReceiver(gameObject, "GetHero"));

        NGUITools.SetActive(HeroInfoPage.instance.gameObject, false);
        
    }
}
