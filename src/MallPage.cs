/*
 * Runs a shop page on top of ScrollPage. GetData keeps only the configured entries that the
 * player's level unlocks, and ShowItemsInfo wires each slot's click to that entry's functionName,
 * which names one of the To... handlers below. Those handlers open prebuilt child pages, navigate
 * through the parent GameGUI, or start a two-step money purchase: a server state query, a
 * confirmation dialog, then the buy request. Showing and hiding the page also drive a level-2
 * tutorial highlight on slot 1 and restore a static ScrollPage layout value.
 */
using Data;
using DAO;
using GameNetwork;
using ItemInfo = OtherPage.ItemInfo;
using PersistentData;
using LordeVia.SDK;
using UnityEngine;
public class MallPage : ScrollPage
{
	private GameObject buyBagPage;

	private GameObject buyRuneBagPage;

	public GameObject messageDialogPrefab;

	/// <summary>
	/// Full catalogue set in the inspector. Each entry's level is the minimum player level at which
	/// it is listed, and its functionName is the message sent to this page when its slot is
	/// clicked.
	/// </summary>
	public ItemInfo[] itemInfoes;

	public GameObject buyBagPagePrefab;

	public GameObject buyRuneBagPagePrefab;

	public GameObject buyMoneyPagePrefab;

	private GameObject buyMoneyPage;

	/// <summary>
	/// Background sprite names are chosen by slot position, not by catalogue entry, so only slots 0
	/// to 4 have one.
	/// </summary>
	private string[] itemBkSprites = new string[5];

	/// <summary>
	/// Rebuilt by GetData from itemInfoes; ShowItemsInfo's infoIndex indexes this array.
	/// </summary>
	private ItemInfo[] visibleItemInfoes;

	/// <summary>
	/// Price from the last successful state query, kept so OnBuyMoneyDialogContinue can compare it
	/// with the player's gold.
	/// </summary>
	private int goldAmount;

	public int itemHeight = 150;

	protected override void InitializeVariables()
	{
		base.InitializeVariables();
		itemPrefab = (Resources.Load("PageItems/mallItem") as GameObject);
		itemBkSprites[0] = "shop_youqingzhaohuan";
		itemBkSprites[1] = "shop_shuijingzhaohuan";
		itemBkSprites[2] = "shop_kapaibao";
		itemBkSprites[3] = "shop_chongzhijinbi";
		itemBkSprites[4] = "shop_fuwenbao";
		ScrollPage.showHeroCount = false;
		ScrollPage.showRuneCount = false;
	}

	protected override void GetData()
	{
		base.GetData();
		// This value is static and shared by every ScrollPage, so HidePageInfo sets it back to 5.
		ScrollPage.noOfItemsPerScreen = 6f;
		int level = GameManager.instance.playerManager.playerData.level;
		System.Collections.Generic.List<ItemInfo> list = new System.Collections.Generic.List<ItemInfo>();
		// Catalogue order is kept. For example, with player level 3 and entry levels 1, 3 and 5,
		// only the first two are listed and totalItemsCount becomes 2.
		for (int i = 0; i < itemInfoes.Length; i++)
		{
			if (itemInfoes[i].level <= level)
			{
				list.Add(itemInfoes[i]);
			}
		}
		visibleItemInfoes = list.ToArray();
		totalItemsCount = visibleItemInfoes.Length;
	}

	protected override void ShowItemsInfo(int itemIndex, int infoIndex)
	{
		MallItem item = itemObjs[itemIndex].GetComponent<MallItem>();
		itemObjs[itemIndex].SendMessage("SetHalfSize");
		// The click on each slot sends the entry's functionName to this page, so the catalogue
		// decides which To... handler runs.
		UIButtonMessage buttonMessage = itemObjs[itemIndex].AddComponent<UIButtonMessage>();
		buttonMessage.target = base.gameObject;
		buttonMessage.functionName = visibleItemInfoes[infoIndex].functionName;
		// This uses itemIndex, so the slot index must stay below 5, the array's length.
		item.bkGnd.spriteName = itemBkSprites[itemIndex];
	}

	private void Start()
	{
		// Each child page is created once, hidden, and offset to z -10 under this page; the
		// handlers only toggle it.
		if (buyBagPagePrefab)
		{
			buyBagPage = NGUITools.AddChild(base.gameObject, buyBagPagePrefab);
			buyBagPage.SetActive(false);
			buyBagPage.transform.localPosition = new Vector3(0f, 0f, -10f);
		}
		if (buyRuneBagPagePrefab)
		{
			buyRuneBagPage = NGUITools.AddChild(base.gameObject, buyRuneBagPagePrefab);
			buyRuneBagPage.SetActive(false);
			buyRuneBagPage.transform.localPosition = new Vector3(0f, 0f, -10f);
		}
	}

	public override float HidePageInfo()
	{
		ScrollPage.noOfItemsPerScreen = 5f;
		// Removes the tutorial highlight that MakeNewerBtn may have put on slot 1.
		if (NEWER.guideStep == NEWER.LEVEL2_DRAWCARD && playerLevel == 2)
		{
			NEWER.RecoverNewer(itemObjs[1]);
		}
		return base.HidePageInfo();
	}

	public override float ShowPageInfo()
	{
		// Closes any bag page left open from an earlier visit before the base show runs.
		if (buyBagPage)
		{
			buyBagPage.SetActive(false);
		}
		if (buyRuneBagPage)
		{
			buyRuneBagPage.SetActive(false);
		}
		float result = base.ShowPageInfo();
		// On the level-2 draw-card tutorial step, slot 1 loses its LSDraggableItem. When the guide
		// text finishes, SetBlackMaskMsg names MakeNewerBtn as the black-mask function.
		if (NEWER.guideStep == NEWER.LEVEL2_DRAWCARD && playerLevel == 2)
		{
			Object.DestroyImmediate(itemObjs[1].GetComponent<LSDraggableItem>());
			guidingInfoText = StringResource.GUIDE_DRAWCARD_INSTRUCTION;
			gameGUI.guideGirlOffset = gameGUI.guideGirlInitOffset;
			gameGUI.SetGuideGirlActive(true);
			guidingInfoOverCallBack = SetBlackMaskMsg;
		}
		// Reuses the page's AudioSource if it has one, so repeated shows don't add more sources,
		// then plays the page clip once.
		AudioSource audioSource = base.gameObject.GetComponent<AudioSource>();
		if (audioSource == null)
		{
			audioSource = base.gameObject.AddComponent<AudioSource>();
		}
		audioSource.playOnAwake = false;
		audioSource.loop = false;
		audioSource.clip = (Resources.Load(LSString.audioPath + "mallPage") as AudioClip);
		audioSource.Play();
		return result;
	}

	private void SetBlackMaskMsg()
	{
		blackMaskFunc = "MakeNewerBtn";
	}

	private void MakeNewerBtn()
	{
		// Checks the count and any existing highlight, so repeated calls neither index past the
		// list nor mark slot 1 twice.
		if (itemObjs.Count > 1 && !NEWER.isNEWERBtn(itemObjs[1].gameObject))
		{
			NEWER.MakeNewer(itemObjs[1], 60);
		}
	}

	private void OnBackClick()
	{
		GameGUI gameGUI = NGUITools.FindInParents<GameGUI>(base.gameObject);
		if (gameGUI)
		{
			gameGUI.SendMessage("ToMainPage");
		}
	}

	private void OnRechargeClick()
	{
		GameGUI gameGUI = NGUITools.FindInParents<GameGUI>(base.gameObject);
		if (gameGUI)
		{
			gameGUI.SendMessage("ToRechargePage");
		}
	}

	private void ToBuyBagPage()
	{
		// While ScrollPage.itemFuncNotResponsable is set, each item handler ignores clicks.
		if (!ScrollPage.itemFuncNotResponsable)
		{
			PlayerLevelData cardData = PlayerLevelTable.GetCardData(GameManager.instance.playerManager.playerData.level);
			// Only cards beyond the level's cardBag allowance count toward the cap. For example,
			// cardCount 70 with cardBag 20 gives 50, which blocks the purchase if CARDBAG_MAX is
			// 50.
			if (GameManager.instance.playerManager.playerData.cardCount - cardData.cardBag >= GameConfig.CARDBAG_MAX)
			{
				FeedBack(StringResource.MSG_CARDBAG_IS_MAX);
			}
			else if (buyBagPage)
			{
				buyBagPage.SetActive(true);
			}
		}
	}

	private void ToBuyRuneBagPage()
	{
		if (!ScrollPage.itemFuncNotResponsable)
		{
			if (GameManager.instance.playerManager.playerData.runeCount >= GameConfig.RUNEBAG_MAX)
			{
				FeedBack(StringResource.MSG_RUNEBAG_IS_MAX);
			}
			else
			{
				buyRuneBagPage.SetActive(true);
			}
		}
	}

	private void ToBuyMoneyPage()
	{
		if (!ScrollPage.itemFuncNotResponsable)
		{
			// The server is asked for the current terms first; the purchase itself waits for the
			// dialog's confirm.
			Server.instance.Send(new CMBuyMoneyState(), new EventReceiver(base.gameObject, "OnBuyMoneyStateResponse"));
		}
	}

	private void ToFriendDrawPage()
	{
		if (!ScrollPage.itemFuncNotResponsable)
		{
			GameGUI gameGUI = NGUITools.FindInParents<GameGUI>(base.gameObject);
			if (gameGUI)
			{
				gameGUI.SendMessage("ToFriendDrawPlayPage");
			}
		}
	}

	private void ToGoldDrawPage()
	{
		if (!ScrollPage.itemFuncNotResponsable)
		{
			GameGUI gameGUI = NGUITools.FindInParents<GameGUI>(base.gameObject);
			if (gameGUI)
			{
				gameGUI.SendMessage("ToGoldDrawPage");
			}
		}
	}

	private void OnBuyMoneyStateResponse(EventReceiver r)
	{
		// Other message types are ignored, and error codes other than the two handled give no
		// feedback.
		if (r.message is SMBuyMoneyState)
		{
			SMBuyMoneyState msg = r.message as SMBuyMoneyState;
			if (msg.errCode == SMBuyMoneyState.ERR_OK)
			{
				goldAmount = msg.goldAmount;
				if (buyMoneyPagePrefab)
				{
					// A new dialog page is created for each successful query. It calls back by
					// name into OnBuyMoneyDialogContinue or OnBuyMoneyDialogClose.
					buyMoneyPage = NGUITools.AddChild(base.gameObject, buyMoneyPagePrefab);
					buyMoneyPage.SetActive(false);
					buyMoneyPage.transform.localPosition = new Vector3(0f, 0f, -10f);
					QuestionDialog2 dialog = buyMoneyPage.GetComponent<QuestionDialog2>();
					if (dialog)
					{
						dialog.target = base.gameObject;
						dialog.continueFuncionName = "OnBuyMoneyDialogContinue";
						dialog.closeFuncionName = "OnBuyMoneyDialogClose";
						dialog.text1 = string.Format(StringResource.TEXT_BUY_MONEY_TEXT, msg.goldAmount, msg.money);
						dialog.text2 = string.Format(StringResource.TEXT_BUY_MONEY_REMAIN_TIME, msg.remainTime);
					}
					buyMoneyPage.SetActive(true);
				}
			}
			else if (msg.errCode == SMBuyMoneyState.ERR_CANNOT_BUY_MORE_TIME)
			{
				FeedBack(StringResource.MSG_BUY_MONEY_CANNOT_BUY_MORE);
			}
		}
	}

	private void OnBuyMoneyResponse(EventReceiver r)
	{
		if (r.message is SMBuyMoney)
		{
			SMBuyMoney msg = r.message as SMBuyMoney;
			if (msg.errCode == SMBuyMoney.ERR_OK)
			{
				Log_QL.Debug("BuyMoney Ok.");
			}
			else if (msg.errCode == SMBuyMoney.ERR_GOLD_NOT_ENOUGH)
			{
				// Confirming this dialog calls OnRechargeClick.
				GameGUI.ShowQuestionDialog(StringResource.MSG_MALL_GOLD_NOT_ENOUGH, base.gameObject, "OnRechargeClick", null);
			}
			else if (msg.errCode == SMBuyMoney.ERR_CANNOT_BUY_MORE_TIME)
			{
				FeedBack(StringResource.MSG_BUY_MONEY_CANNOT_BUY_MORE);
			}
		}
	}

	private void OnBuyMoneyDialogContinue()
	{
		// These checks run locally before anything is sent. Money at MAX_MONEY is refused, and
		// gold below the quoted goldAmount opens the recharge dialog instead of contacting the
		// server.
		if (GameManager.instance.playerManager.money >= GameConfig.MAX_MONEY)
		{
			FeedBack(StringResource.GOLDMAX_CANNOT_EARNMORE);
		}
		else if (GameManager.instance.playerManager.gold < goldAmount)
		{
			GameGUI.ShowRechargeDialog(StringResource.MSG_MALL_GOLD_NOT_ENOUGH);
		}
		else
		{
			Server.instance.Send(new CMBuyMoney(), new EventReceiver(base.gameObject, "OnBuyMoneyResponse"));
		}
	}

	private void OnBuyMoneyDialogClose()
	{
	}

	private void OnEnable()
	{
		// The banner shows while the page is enabled and hides when it is disabled.
		GameSdk.Instance.ShowBanner(TextAnchor.UpperCenter);
	}

	private void OnDisable()
	{
		GameSdk.Instance.HiddenBanner();
	}

	public void VideoAward()
	{
		RechargePage.VideoShow();
	}
}
