using UnityEngine;
using System.Collections;
using GameNetwork;

/// <summary>
/// Base of every page under GameGUI. GameGUI hides the current page with HidePageInfo and shows the next one
/// with ShowPageInfo; both return the seconds their animation takes. The bar state (title, leftFunc, rightFunc,
/// rightBtnText, useBkFrame) is applied by GameGUI when the page is shown; leftFunc, rightFunc and rightBtnText
/// also at once while the page is shown.
/// </summary>
public class Page : MonoBehaviour
{
	public delegate void GuidingInfoOverCallBack();

	protected const string lsTemplate = "lsTemplate/";

	#region statics bound by GameGUI
	public static GameObject newerGUIObj;
	public static Transform newerGUITrans;
	public static UISprite blackMaskSprite;
	public static UISprite rightBtnSprite;
	public static UILabel guidingInfoLabel;
	#endregion

	private const string func_TypeGuidingInfo = "TypeGuidingInfo";
	private static readonly float guidingInfoInter = 0.05f;

	private string _leftFunc;
	private string _rightFunc;
	private string _rightBtnText;
	private string _guidingInfoText;

	/// <summary>
	/// The title sprite ("title_" + title) GameGUI shows with the page; pages change titleIcon themselves after.
	/// </summary>
	[HideInInspector]
	public string title;
	[HideInInspector]
	public bool useBkFrame = false;
	[HideInInspector]
	public GameObject leftFuncReceiver = null;
	[HideInInspector]
	public string okFunc;
	[HideInInspector]
	public GuidingInfoOverCallBack guidingInfoOverCallBack;

	protected Animation anim;
	protected Animation lq;

	private GameObject modelDialog;

	public static GameObject headIconPrefab
	{
		get { return HeadIcon.headIcon; }
	}

	public static GameObject matHeadIconPrefab
	{
		get { return HeadIcon.matHeadIcon; }
	}

	public static GameObject runeIconPrefab
	{
		get { return RuneIcon.runeIcon; }
	}

	public static GameObject matRuneIconPrefab
	{
		get { return RuneIcon.matRuneIcon; }
	}

	protected GameGUI gameGUI
	{
		get { return GameGUI.instance; }
	}

	protected int playerLevel
	{
		get { return GameManager.instance.playerManager.playerData.level; }
	}

	private bool isShown
	{
		get { return GameGUI.instance && GameGUI.instance.currPage == this; }
	}

	#region virtuals
	public virtual float ShowPageInfo()
	{
		return 0f;
	}

	public virtual float HidePageInfo()
	{
		return 0f;
	}
	#endregion

	#region bar state
	public string leftFunc
	{
		get { return _leftFunc; }
		set
		{
			_leftFunc = value;
			if (isShown)
			{
				NGUITools.SetActive(GameGUI.leftBtn.gameObject, !string.IsNullOrEmpty(_leftFunc));
			}
		}
	}

	public string rightFunc
	{
		get { return _rightFunc; }
		set
		{
			_rightFunc = value;
			if (isShown)
			{
				GameGUI.rightBtn.functionName = _rightFunc;
				NGUITools.SetActive(GameGUI.rightBtn.gameObject, !string.IsNullOrEmpty(_rightFunc));
			}
		}
	}

	public string rightBtnText
	{
		get { return _rightBtnText; }
		set
		{
			_rightBtnText = value;
			if (isShown)
			{
				rightBtnSprite.spriteName = _rightBtnText;
			}
		}
	}

	public void HideRightBtn()
	{
		NGUITools.SetActive(GameGUI.rightBtn.gameObject, false);
	}

	public void ShowRightBtn()
	{
		NGUITools.SetActive(GameGUI.rightBtn.gameObject, true);
	}

	public void DisableAllBtns()
	{
		gameGUI.DisableAllBtns();
	}

	public void EnableAllBtns()
	{
		gameGUI.EnableAllBtns();
	}
	#endregion

	#region newer guide
	protected UIButtonMessage blackMaskMsg
	{
		get { return gameGUI.blackMask.GetComponent<UIButtonMessage>(); }
	}

	protected string blackMaskFunc
	{
		set
		{
			UIButtonMessage msg = blackMaskMsg;
			msg.enabled = true;
			msg.target = gameObject;
			msg.functionName = value;
		}
	}

	protected void SetBlackMaskNotResponsable()
	{
		blackMaskMsg.enabled = false;
	}

	/// <summary>
	/// Types the text into the guide girl's label, then calls guidingInfoOverCallBack.
	/// </summary>
	protected string guidingInfoText
	{
		get { return _guidingInfoText; }
		set
		{
			_guidingInfoText = value;
			StopCoroutine(func_TypeGuidingInfo);
			StartCoroutine(func_TypeGuidingInfo);
		}
	}

	private IEnumerator TypeGuidingInfo()
	{
		WaitForSeconds wfs = new WaitForSeconds(guidingInfoInter);
		string text = _guidingInfoText;
		for (int i = 1; i <= text.Length; i++)
		{
			guidingInfoLabel.text = text.Substring(0, i);
			yield return wfs;
		}
		if (guidingInfoOverCallBack != null)
		{
			guidingInfoOverCallBack();
		}
	}

	protected void ShowGuideArrowAt(GameObject go, int offsetY)
	{
		gameGUI.ShowGuideArrowAt(go, offsetY);
	}

	/// <summary>
	/// Makes NGUI rebuild the widgets of a re-parented object.
	/// </summary>
	protected void Refresh(GameObject go)
	{
		NGUITools.SetActive(go, false);
		NGUITools.SetActive(go, true);
	}

	private void nullfunc()
	{
	}
	#endregion

	#region dialogs
	protected void FeedBack(string msg)
	{
		BubbleDialog.instance.ShowBubble(msg);
	}

	protected void FeedBack(string msg, float offsetY)
	{
		BubbleDialog.instance.ShowBubble(msg, offsetY);
	}

	protected bool modelDialogShown
	{
		get { return modelDialog && modelDialog.activeSelf; }
	}

	/// <summary>
	/// OK/Cancel dialog; OK calls okFunc on this page (okFunc may be set after this call).
	/// </summary>
	protected void ModelDialog(string msg)
	{
		modelDialog = GameGUI.ShowQuestionDialog(msg, gameObject, "OnModelDialogOk", "HideModelDialog");
	}

	private void OnModelDialogOk()
	{
		SendMessage(okFunc);
	}

	protected void HideModelDialog()
	{
		if (modelDialog)
		{
			NGUITools.SetActive(modelDialog, false);
		}
	}

	protected void ShowRechargeDialog()
	{
		GameGUI.ShowRechargeDialog(StringResource.MSG_MALL_GOLD_NOT_ENOUGH);
	}

	protected void LSShowRechargeDialog(string msg, string func)
	{
		GameGUI.ShowQuestionDialog(msg, gameGUI.gameObject, func, null);
	}
	#endregion

	#region network
	/// <summary>
	/// True when the request succeeded and the reply is a T; otherwise the error is shown and false returned.
	/// </summary>
	protected bool CheckMessage<T>(EventReceiver r) where T : TCPMessage
	{
		if (r.code != EventReceiver.CODE.Ok)
		{
			ProcessNetworkCode(r.code);
			return false;
		}
		if (ProcessInvalidMessage(r.message))
		{
			return false;
		}
		if (!(r.message is T))
		{
			Log_QL.Warn("message is not " + typeof(T).Name + ". " + r.message);
			return false;
		}
		return true;
	}

	/// <summary>
	/// A request that failed on the network leaves the game server connection closed: back to the login scene.
	/// </summary>
	protected void ProcessNetworkCode(EventReceiver.CODE code)
	{
		Log_QL.Warn("Network error. code=" + code);
		GameGUI.ShowMessageDialog(StringResource.MSG_COMMUNICATION_ERROR, new MessageReceiver(gameGUI.gameObject, "ToMainScene"));
	}

	protected bool ProcessInvalidMessage(TCPMessage msg)
	{
		if (msg is SMErrorPlayerNotFound)
		{
			GameGUI.ShowMessageDialog(StringResource.MSG_DISCONNECTED, new MessageReceiver(gameGUI.gameObject, "ToMainScene"));
			return true;
		}
		if (msg is SMServerError)
		{
			GameGUI.ShowMessageDialog(StringResource.MSG_COMMUNICATION_ERROR, null);
			return true;
		}
		return false;
	}

	protected void TurnToMain()
	{
		gameGUI.SendMessage("ToMainPage");
	}
	#endregion

	#region statics used from items
	private static readonly string[] qualitySprites = new string[] { "D", "D", "C", "B", "A", "S", "S+" };
	// S+ starts at 30 and gains one a break through: BreakThroughPage counts them as maxStrLevel - 30, up to 40.
	private static readonly int[] qualityMaxStrLevels = new int[] { 0, 10, 15, 20, 25, 30, 30 };

	public static int GetQualityMaxLevel(int quality)
	{
		return GlobalInfo.Quality2MaxLevel(quality);
	}

	public static int GetQualityMaxStrLevel(int quality)
	{
		return qualityMaxStrLevels[Mathf.Clamp(quality, 0, qualityMaxStrLevels.Length - 1)];
	}

	public static string GetQualitySprite(int quality)
	{
		return qualitySprites[Mathf.Clamp(quality, 0, qualitySprites.Length - 1)];
	}
	#endregion
}
