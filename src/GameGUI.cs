/*
 * Binds the scene's shared widgets to statics by name in Awake, and everything else here relies on
 * what it binds. A To...Page call finds its page through GetPage, through filter2 or through the
 * cached rank page. The SwitchPage coroutine then waits out the old page's hide time before it
 * shows the new one. The bottom bar swaps slots on release and eases the buttons back over frames.
 * The dialogs and the loading overlay are static and fall back to the GameGUI instance as their
 * parent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The root UI object of scene "game0" and the page router. Each To...Page message hides the current page
/// (HidePageInfo, then deactivates it when its animation is over) and shows the asked one (ShowPageInfo).
/// A page is the one already under this object, or else is made from its prefab under Resources/Prefabs/UI
/// (as OtherGUI and FriendGUI make theirs). The widgets of the bars and the shared scroll panel are children
/// of this object; Awake finds them by name (active or not) and binds the statics the pages use.
/// </summary>
public class GameGUI : MonoBehaviour
{
	/// <summary>
	/// Set in Awake. ShowRechargeDialog and ScreenToUI need it, while DialogParent and
	/// ShowNetworking also work when it is unset.
	/// </summary>
	public static GameGUI instance;

	#region bars
	/// <summary>
	/// Bound in Awake from the child of the same name. SwitchPage, OnBottomBtnReleased and
	/// SetBtnsEnabled need leftBtn, rightBtn and bottomGUI to have been found.
	/// </summary>
	public static UIButtonMessage rightBtn;
	public static UIButtonMessage leftBtn;
	public static GameObject topGUI;
	public static GameObject bottomGUI;
	public static GameObject fubenBtn;
	public static GameObject storeBtn;
	public static GameObject commonObj;
	public static Transform itemTopTrans;
	public static Transform itemBottomTrans;
	#endregion

	public static bool isAdvSectionPage = false;
	public static bool goldenSoundEnabled = true;

	/// <summary>
	/// The prefix of every Resources path here: for example, prefab name mainPage loads
	/// Prefabs/UI/mainPage.
	/// </summary>
	private const string uiPath = "Prefabs/UI/";
	/// <summary>
	/// Both coroutines are started by name, because StopCoroutine with a string only stops
	/// coroutines that were started with that same string.
	/// </summary>
	private const string func_SwitchPage = "SwitchPage";
	private const string func_BottomBtnsBack = "BottomBtnsBack";

	/// <summary>
	/// One question dialog, built on first use. Each call overwrites its target and function names,
	/// so only the latest question gets an answer.
	/// </summary>
	private static QuestionDialog2 questionDialog;
	private static GameObject networkingObj;

	/// <summary>
	/// Where loaded pages are put: the child named pagesMt, or this object when Awake finds none.
	/// </summary>
	public GameObject pagesMt;
	public GameObject blackMask;
	public Transform guideArrowTrans;
	public GameObject guideGirl;
	public UISprite guideGirlStyle;
	public UISprite titleIcon;
	public GameObject bkFrame;
	public FormatIcons newFormationInfo;

	/// <summary>
	/// Switched to the new page as soon as SwitchPage starts, before the old page's hide wait, so
	/// OnLeftBtn during that wait already acts on the new page.
	/// </summary>
	private Page _currPage;
	private Page _rankPage;
	private Transform _guideArrowParent;
	private float _blackMaskAlpha;
	private int _guideGirlInitOffset;
	private BottomBtns _pressedBottomBtn;

	public Page currPage
	{
		get { return _currPage; }
	}

	/// <summary>
	/// Each descendant is matched on its name once. If two share a name, the later one in
	/// depth-first order wins, since each case just assigns.
	/// </summary>
	void Awake()
	{
		instance = this;
		List<Transform> children = new List<Transform>();
		CollectChildren(transform, children);
		for (int i = 0; i < children.Count; i++)
		{
			Transform child = children[i];
			switch (child.name)
			{
				case "pagesMt":
					pagesMt = child.gameObject;
					break;
				case "rightBtn":
					rightBtn = child.GetComponent<UIButtonMessage>();
					break;
				case "rightBtnSprite":
					Page.rightBtnSprite = child.GetComponent<UISprite>();
					break;
				case "leftBtn":
					leftBtn = child.GetComponent<UIButtonMessage>();
					leftBtn.target = gameObject;
					leftBtn.functionName = "OnLeftBtn";
					break;
				case "topGUI":
					topGUI = child.gameObject;
					break;
				case "bottomGUI":
					bottomGUI = child.gameObject;
					break;
				case "fubenBtn":
					fubenBtn = child.gameObject;
					break;
				case "storeBtn":
					storeBtn = child.gameObject;
					break;
				case "commonObj":
					commonObj = child.gameObject;
					break;
				case "itemTop":
					itemTopTrans = child;
					break;
				case "itemBottom":
					itemBottomTrans = child;
					break;
				case "titleIcon":
					titleIcon = child.GetComponent<UISprite>();
					break;
				case "bkFrame":
					bkFrame = child.gameObject;
					break;
				case "blackMask":
					blackMask = child.gameObject;
					break;
				case "blackMaskSprite":
					Page.blackMaskSprite = child.GetComponent<UISprite>();
					_blackMaskAlpha = Page.blackMaskSprite.alpha;
					break;
				case "guideArrow":
					guideArrowTrans = child;
					_guideArrowParent = child.parent;
					break;
				case "guideGirl":
					guideGirl = child.gameObject;
					// The cast truncates toward zero, so a local y of -120.7 is stored as -120.
					_guideGirlInitOffset = (int)child.localPosition.y;
					break;
				case "guideGirlStyle":
					guideGirlStyle = child.GetComponent<UISprite>();
					break;
				case "guidingInfoLabel":
					Page.guidingInfoLabel = child.GetComponent<UILabel>();
					break;
				case "newerGUI":
					Page.newerGUIObj = child.gameObject;
					Page.newerGUITrans = child;
					NEWER.newerGUITrans = child;
					break;
				case "newFormationInfo":
					newFormationInfo = child.GetComponent<FormatIcons>();
					break;
				case "newFormationInstru":
					MyArmyPage.newFormationInstru = child.gameObject;
					break;
				case "bubbleInfoLabel":
					BubbleDialog.bubbleInfoLabel = child.GetComponent<UILabel>();
					break;
				case "bubbleInfoBk":
					BubbleDialog.bubbleInfoBk = child.GetComponent<UISprite>();
					break;
				case "highLight":
					Item.highLight = child.gameObject;
					break;
				case "countInfoLabel":
					ScrollPage.countInfoLabel = child.GetComponent<UILabel>();
					break;
				case "countLabel":
					ScrollPage.countLabel = child.GetComponent<UILabel>();
					break;
				case "mountPt":
					ScrollPage.mountPt = child.gameObject;
					ScrollPage.mtTrans = child;
					ScrollPage.mtAnim = child.GetComponent<Animation>();
					ScrollPage.mountInitPosY = child.localPosition.y;
					break;
				case "uiPanel":
					ScrollPage.uiPanel = child.GetComponent<UIPanel>();
					break;
				case "leftArrowSprite":
					ScrollPage.leftArrowSprite = child.GetComponent<UISprite>();
					break;
				case "rightArrowSprite":
					ScrollPage.rightArrowSprite = child.GetComponent<UISprite>();
					break;
				case "pageLabel":
					ScrollPage.pageLabel = child.GetComponent<UILabel>();
					break;
				case "scrollBar":
					ScrollPage.scrollBar = child.GetComponent<UIScrollBar>();
					break;
				case "pagesLabelPanel":
					ScrollPage.pagesLabelPanel = child.GetComponent<UIPanel>();
					break;
				case "noItemInstruLabel":
					ScrollPage.noItemInstruLabel = child.GetComponent<UILabel>();
					break;
				case "itemsBk":
					ScrollPage.itemsBk = child.gameObject;
					break;
			}
		}
		if (!pagesMt)
		{
			pagesMt = gameObject;
		}
	}

	/// <summary>
	/// Senders set HeroInfoPage.instance.hero2Show before ToSingleHeroPage, so that page is made (and woken) first.
	/// </summary>
	void Start()
	{
		GetPage<HeroInfoPage>("singleHeroPage");
		// The first switch has no current page, so the main page shows at once with no hide wait.
		ToMainPage();
	}

	/// <summary>
	/// Depth-first, with each parent before its children. For t with children B (which holds C) and
	/// D, the list is B, C, D, and t itself is left out.
	/// </summary>
	private static void CollectChildren(Transform t, List<Transform> list)
	{
		for (int i = 0; i < t.childCount; i++)
		{
			Transform child = t.GetChild(i);
			list.Add(child);
			CollectChildren(child, list);
		}
	}

	#region page switching
	/// <summary>
	/// Unlike CollectChildren, it checks t itself too. GetComponent&lt;T&gt; also matches
	/// subclasses of T, and inactive objects are searched as well.
	/// </summary>
	private static void FindPages<T>(Transform t, List<T> list) where T : Page
	{
		T page = t.GetComponent<T>();
		if (page)
		{
			list.Add(page);
		}
		for (int i = 0; i < t.childCount; i++)
		{
			FindPages(t.GetChild(i), list);
		}
	}

	/// <summary>
	/// The page already under this object, or else the one made from its prefab.
	/// </summary>
	private T GetPage<T>(string prefabName) where T : Page
	{
		// A page loaded by an earlier call sits under pagesMt, inside this object, so it is found
		// here instead of being loaded twice.
		List<T> pages = new List<T>();
		FindPages(transform, pages);
		if (pages.Count > 0)
		{
			return pages[0];
		}
		// If the prefab's Page is not a T, the cast gives null, and ShowPage then leaves the
		// current page showing.
		return LoadPage(prefabName) as T;
	}

	private Page LoadPage(string prefabName)
	{
		string resourcePath = uiPath + prefabName;
		GameObject prefab = Resources.Load(resourcePath) as GameObject;
		if (!prefab)
		{
			Log_QL.Error("Prefab not found. " + resourcePath);
			return null;
		}
		GameObject go = NGUITools.AddChild(pagesMt, prefab);
		// Deactivated right after it is made, so it stays hidden until a switch shows it. Its
		// Awake has already run if the prefab was active.
		go.SetActive(false);
		// Only the root object is searched, so the prefab needs its Page component on its root.
		return go.GetComponent<Page>();
	}

	/// <summary>
	/// Hides the current page and shows the given one.
	/// </summary>
	public void ShowPage(Page page)
	{
		if (!page)
		{
			return;
		}
		StartCoroutine(func_SwitchPage, page);
	}

	private IEnumerator SwitchPage(Page page)
	{
		// Order: take the new page as current, wait the seconds HidePageInfo gives, turn the old
		// page off unless it is the same page, then show the new page and set the bars from its
		// fields.
		Page lastPage = _currPage;
		_currPage = page;
		if (lastPage)
		{
			// HidePageInfo returns the hide time in seconds. For example, 0.3 leaves the old page
			// on screen for 0.3 s before it is deactivated.
			yield return new WaitForSeconds(lastPage.HidePageInfo());
			if (lastPage != page)
			{
				NGUITools.SetActive(lastPage.gameObject, false);
			}
		}
		NGUITools.SetActive(page.gameObject, true);
		NGUITools.SetActive(bkFrame, page.useBkFrame);
		SetTitle(page.title);
		NGUITools.SetActive(leftBtn.gameObject, !string.IsNullOrEmpty(page.leftFunc));
		// The right button is re-aimed on every switch. Its message goes to this object, so
		// rightFunc is handled by a component on this object.
		rightBtn.target = gameObject;
		rightBtn.functionName = page.rightFunc;
		NGUITools.SetActive(rightBtn.gameObject, !string.IsNullOrEmpty(page.rightFunc));
		Page.rightBtnSprite.spriteName = page.rightBtnText;
		page.ShowPageInfo();
	}

	/// <summary>
	/// Pages shown on top of the current one, which close themselves (HeroInfoPage, RuneInfoPage).
	/// </summary>
	private void ShowOverlay(Page page)
	{
		if (!page)
		{
			return;
		}
		// Unlike ShowPage, this leaves _currPage, the bars and the page below untouched.
		NGUITools.SetActive(page.gameObject, true);
		page.ShowPageInfo();
	}

	public void SetTitle(string title)
	{
		// A null title hides the icon. Otherwise a title such as hero shows the sprite title_hero
		// at its pixel size.
		NGUITools.SetActive(titleIcon.gameObject, title != null);
		if (title != null)
		{
			titleIcon.spriteName = "title_" + title;
			titleIcon.MakePixelPerfect();
		}
	}

	private void OnLeftBtn()
	{
		// leftFunc goes to leftFuncReceiver when one is set. Otherwise SendMessage delivers it to
		// every component on this object, such as OtherGUI in game0.
		if (_currPage.leftFuncReceiver)
		{
			_currPage.leftFuncReceiver.SendMessage(_currPage.leftFunc);
		}
		else
		{
			gameObject.SendMessage(_currPage.leftFunc);
		}
	}
	#endregion

	#region To...Page
	void ToMainPage()
	{
		ShowPage(GetPage<MainPage>("mainPage"));
	}

	void ToSingleHeroPage()
	{
		ShowOverlay(GetPage<HeroInfoPage>("singleHeroPage"));
	}

	void ToUpgradePage()
	{
		ShowPage(GetPage<UpgradePage>("upgradePage"));
	}

	void ToSingleUpgradePage()
	{
		ShowPage(GetPage<SingleUpgradePage>("singleUpgradePage"));
	}

	void ToAddPage()
	{
		ShowPage(GetPage<AddPage>("addPage"));
	}

	void ToHeroesPage()
	{
		ShowPage(GetPage<HeroesPage>("heroesPage"));
	}

	void ToHeroesSalePage()
	{
		ShowPage(GetPage<HeroesSalePage>("heroesSalePage"));
	}

	void ToHeroSelectPage()
	{
		ShowPage(GetPage<HeroSelectPage>("heroSelectPage"));
	}

	void ToStrengthenPage()
	{
		ShowPage(GetPage<StrengthenPage>("strengthenPage"));
	}

	void ToStrengthenListPage()
	{
		ShowPage(GetPage<StrengthenListPage>("strengthenListPage"));
	}

	void ToHeroStrengthenPage()
	{
		ShowPage(GetPage<HeroStrengthenPage>("heroStrengthenPage"));
	}

	void ToMeltedPage()
	{
		ShowPage(GetPage<MeltedPage>("meltedPage"));
	}

	void ToHeroBreakThroughSelectPage()
	{
		ShowPage(GetPage<BreakThroughSelectPage>("breakThroughSelectPage"));
	}

	void ToHeroBreakThroughPage()
	{
		ShowPage(GetPage<BreakThroughPage>("breakThroughPage"));
	}

	void ToStrengthenStonePage()
	{
		ShowPage(GetPage<DrawStonePage>("drawStonePage"));
	}

	void ToGeneralRecordPage()
	{
		ShowPage(GetPage<GeneralRecordPage>("generalRecordPage"));
	}

	/// <summary>
	/// The two FragCombinePage instances share a type, so they are told apart by filter2. GetPage
	/// would return whichever one it finds first.
	/// </summary>
	void ToFragCombinePage()
	{
		ShowPage(GetFragCombinePage(FragCombinePage.Filter.AB, "fragCombinePage"));
	}

	void ToFragCombinePageS()
	{
		ShowPage(GetFragCombinePage(FragCombinePage.Filter.S, "fragCombinePageS"));
	}

	/// <summary>
	/// The two instances of FragCombinePage differ in their filter (orange cards / purple cards).
	/// </summary>
	private FragCombinePage GetFragCombinePage(FragCombinePage.Filter filter, string prefabName)
	{
		List<FragCombinePage> pages = new List<FragCombinePage>();
		FindPages(transform, pages);
		for (int i = 0; i < pages.Count; i++)
		{
			if (pages[i].filter2 == filter)
			{
				return pages[i];
			}
		}
		return LoadPage(prefabName) as FragCombinePage;
	}

	void ToFragDecomposePage()
	{
		ShowPage(GetPage<FragDecomposePage>("fragDecomposePage"));
	}

	void ToRunePage()
	{
		ShowPage(GetPage<RunePage>("runePage"));
	}

	void ToRuneStorePage()
	{
		ShowPage(GetPage<RuneStorePage>("runeStorePage"));
	}

	void ToRunePackagePage()
	{
		ShowPage(GetPage<RunePackagePage>("runePackagePage"));
	}

	void ToRuneSalePage()
	{
		ShowPage(GetPage<RuneSalePage>("runeSalePage"));
	}

	void ToRuneUpgradePage()
	{
		ShowPage(GetPage<RuneUpgradePage>("runeUpgradePage"));
	}

	void ToRuneUpgradeSelectPage()
	{
		ShowPage(GetPage<RuneUpgradeSelectPage>("runeUpgradeSelectPage"));
	}

	void ToRuneInfoPage()
	{
		ShowOverlay(GetPage<RuneInfoPage>("runeInfoPage"));
	}

	void ToRuneEquipPage()
	{
		ShowPage(GetPage<RuneEquipPage>("runeEquipPage"));
	}

	void ToHeroEquipPage()
	{
		ShowPage(GetPage<HeroEquipPage>("heroEquipPage"));
	}

	void ToRuneEquipSelectPage()
	{
		ShowPage(GetPage<RuneEquipSelectPage>("runeEquipSelectPage"));
	}

	void ToRuneFragmentPage()
	{
		ShowPage(GetPage<RuneFragmentPage>("runeFragmentPage"));
	}

	void ToMallPage()
	{
		ShowPage(GetPage<MallPage>("mallPage"));
	}

	void ToGoldDrawPage()
	{
		ShowPage(GetPage<GoldDrawPage>("goldDrawPage"));
	}

	void ToFriendDrawPlayPage()
	{
		ShowPage(GetPage<FriendDrawPlayPage>("friendDrawPlayPage"));
	}

	void ToRechargePage()
	{
		ShowPage(GetPage<RechargePage>("rechargePage"));
	}

	void ToMailBoxPage()
	{
		ShowPage(GetPage<MailListPage>("mailListPage"));
	}

	void ToMailPage()
	{
		ShowPage(GetPage<MailPage>("mailPage"));
	}

	void ToSectionPage()
	{
		ShowPage(GetPage<SectionPage>("sectionPage"));
	}

	void ToAdvSectionPage()
	{
		ShowPage(GetPage<AdvSectionPage>("advSectionPage"));
	}

	/// <summary>
	/// Back from a fight to the section list it was started from.
	/// </summary>
	void Return2Section()
	{
		// isAdvSectionPage has to be set before leaving for the fight, or this picks the wrong
		// list.
		if (isAdvSectionPage)
		{
			ToAdvSectionPage();
		}
		else
		{
			ToSectionPage();
		}
	}

	void ToLevelPage()
	{
		ShowPage(GetPage<LevelPage>("levelPage"));
	}

	/// <summary>
	/// Back from a fight or the army page to the level list (LevelPage.headUpLevelId kept).
	/// </summary>
	void Return2Level()
	{
		ToLevelPage();
	}

	void ToFightFriendsPage()
	{
		ShowPage(GetPage<FightFriendsPage>("fightFriendsPage"));
	}

	void ToMyArmyPage()
	{
		ShowPage(GetPage<MyArmyPage>("myArmyPage"));
	}

	void ToFightingPage()
	{
		ShowPage(GetPage<FightingPage>("fightingPage"));
	}

	void ToRankPage()
	{
		// Loaded once and kept. A failed load leaves _rankPage null, so the next call tries to
		// load it again.
		if (!_rankPage)
		{
			_rankPage = LoadPage("rankPage");
		}
		ShowPage(_rankPage);
	}
	#endregion

	#region bottom bar
	private void OnBottomBtnPressed(GameObject go)
	{
		// Stops any easing-back under way, so it does not move buttons during the new drag. The
		// depth change on the pressed button is undone by RecoverDepth on release.
		StopCoroutine(func_BottomBtnsBack);
		_pressedBottomBtn = go.GetComponent<BottomBtns>();
		_pressedBottomBtn.AddSpriteDepth();
	}

	/// <summary>
	/// The pressed button follows the finger along the bar.
	/// </summary>
	private void OnBottomBtnDragged(Vector2 delta)
	{
		if (_pressedBottomBtn)
		{
			_pressedBottomBtn.localPosX += delta.x;
		}
	}

	/// <summary>
	/// A button let go nearer another button's place takes that place; then all go back to their places.
	/// </summary>
	private void OnBottomBtnReleased(GameObject go)
	{
		if (!_pressedBottomBtn)
		{
			return;
		}
		// Fetched anew on each release. The pressed button is in the list but never replaces
		// itself, since the comparison is strict.
		BottomBtns[] btns = bottomGUI.GetComponentsInChildren<BottomBtns>();
		BottomBtns nearest = _pressedBottomBtn;
		float x = _pressedBottomBtn.localPosX;
		// Example: slots at -100, 0 and 100. A button from -100 let go at 60 is nearest slot 100
		// (40 away), so it takes that slot.
		for (int i = 0; i < btns.Length; i++)
		{
			if (Mathf.Abs(btns[i].steadyPosX - x) < Mathf.Abs(nearest.steadyPosX - x))
			{
				nearest = btns[i];
			}
		}
		if (nearest != _pressedBottomBtn)
		{
			float steadyPosX = nearest.steadyPosX;
			nearest.steadyPosX = _pressedBottomBtn.steadyPosX;
			_pressedBottomBtn.steadyPosX = steadyPosX;
		}
		_pressedBottomBtn.RecoverDepth();
		_pressedBottomBtn = null;
		// Started by name so that the next press can stop it. It moves every button, not just the
		// two that swapped.
		StartCoroutine(func_BottomBtnsBack, btns);
	}

	private void OnTouchOut(GameObject go)
	{
		OnBottomBtnReleased(go);
	}

	/// <summary>
	/// Each frame moves every button 30% of its remaining gap and snaps it once it is within 1
	/// unit. A gap of 100 goes 70, 49, 34.3, ... and snaps after 13 moves.
	/// </summary>
	private IEnumerator BottomBtnsBack(BottomBtns[] btns)
	{
		bool moving = true;
		while (moving)
		{
			moving = false;
			for (int i = 0; i < btns.Length; i++)
			{
				float diff = btns[i].steadyPosX - btns[i].localPosX;
				if (Mathf.Abs(diff) > 1f)
				{
					btns[i].localPosX += diff * 0.3f;
					moving = true;
				}
				else
				{
					btns[i].localPosX = btns[i].steadyPosX;
				}
			}
			yield return null;
		}
	}

	/// <summary>
	/// Converts a drag delta in screen units to UI units: this object is the UI root, scaled to the screen.
	/// </summary>
	public static Vector3 ScreenToUI(Vector3 screenDelta)
	{
		// Needs instance. Example: with the root scaled 0.0025 on x, a drag of 2 screen units
		// becomes 800 UI units; z passes through unscaled.
		Vector3 scale = instance.transform.localScale;
		return new Vector3(screenDelta.x / scale.x, screenDelta.y / scale.y, screenDelta.z);
	}
	#endregion

	#region guide arrow, guide girl, black mask
	public void ShowGuideArrowAt(GameObject go, int offsetY)
	{
		ShowGuideArrowAt(go, offsetY, 0);
	}

	public void ShowGuideArrowAt(GameObject go, int offsetY, int offsetX)
	{
		// Moved under the target's parent so the target's localPosition is in the same space. The
		// arrow sits offsetX, offsetY from the target and 10 lower in z.
		guideArrowTrans.parent = go.transform.parent;
		guideArrowTrans.localPosition = go.transform.localPosition + new Vector3(offsetX, offsetY, -10f);
		NGUITools.SetActive(guideArrowTrans.gameObject, true);
	}

	public void HideGuideArrow()
	{
		NGUITools.SetActive(guideArrowTrans.gameObject, false);
		// Returns the arrow to the parent saved in Awake, so it is not left under a page's object.
		guideArrowTrans.parent = _guideArrowParent;
	}

	public bool isGirlActive
	{
		get { return guideGirl.activeSelf; }
	}

	public int guideGirlInitOffset
	{
		get { return _guideGirlInitOffset; }
	}

	public int guideGirlOffset
	{
		// Only local y is read or written, and x and z are kept. The getter truncates the same way
		// as _guideGirlInitOffset.
		get { return (int)guideGirl.transform.localPosition.y; }
		set
		{
			Vector3 pos = guideGirl.transform.localPosition;
			guideGirl.transform.localPosition = new Vector3(pos.x, value, pos.z);
		}
	}

	public void SetGuideGirlActive(bool active)
	{
		SetGuideGirlActive(active, null);
	}

	/// <summary>
	/// style names the girl's heading (LSString.newFunc, LSString.goodMsg), none without one.
	/// </summary>
	public void SetGuideGirlActive(bool active, string style)
	{
		NGUITools.SetActive(guideGirl, active);
		if (active)
		{
			// The heading shows only for a non-null style. Hiding the girl leaves the heading's
			// state as it was.
			NGUITools.SetActive(guideGirlStyle.gameObject, style != null);
			guideGirlStyle.spriteName = style;
		}
	}

	public void SetBlackMaskActive(bool active)
	{
		NGUITools.SetActive(blackMask, active);
	}

	public void SetBlackMaskTransp(bool transparent)
	{
		// Transparent sets alpha 0 while the mask stays active. Opaque restores the alpha saved in
		// Awake.
		Page.blackMaskSprite.alpha = transparent ? 0f : _blackMaskAlpha;
	}
	#endregion

	#region buttons
	public void FlashLabel(UILabel label)
	{
		FlashingLabel flashing = label.GetComponent<FlashingLabel>();
		if (!flashing)
		{
			flashing = label.gameObject.AddComponent<FlashingLabel>();
		}
		flashing.FlashLabel();
	}

	public void DisableAllBtns()
	{
		SetBtnsEnabled(false);
	}

	public void EnableAllBtns()
	{
		SetBtnsEnabled(true);
	}

	/// <summary>
	/// The bars' buttons do not answer while a page animates.
	/// </summary>
	private void SetBtnsEnabled(bool btnsEnabled)
	{
		// Turning the UIButtonMessage components off stops their messages while the buttons stay
		// visible. A bottom button may carry several, and all of them are switched.
		leftBtn.enabled = btnsEnabled;
		rightBtn.enabled = btnsEnabled;
		BottomBtns[] btns = bottomGUI.GetComponentsInChildren<BottomBtns>();
		for (int i = 0; i < btns.Length; i++)
		{
			UIButtonMessage[] msgs = btns[i].GetComponents<UIButtonMessage>();
			for (int j = 0; j < msgs.Length; j++)
			{
				msgs[j].enabled = btnsEnabled;
			}
		}
	}
	#endregion

	#region network
	/// <summary>
	/// A reply from the game server came: the network works, so a fight's poor-network watch stops.
	/// </summary>
	public void CheckNetWork()
	{
		if (CallaBex.BattleManager.instance)
		{
			CallaBex.BattleManager.instance.StopNetWorkCheck();
		}
	}

	public static void ShowNetworking()
	{
		// Made once and reused. A missing prefab is logged and nothing is shown, so the next call
		// tries to load it again.
		if (!networkingObj)
		{
			string path = uiPath + "Loading";
			GameObject prefab = Resources.Load(path) as GameObject;
			if (!prefab)
			{
				Log_QL.Error("Prefab not found. " + path);
				return;
			}
			// In the login scene there is no GameGUI, so the overlay gets a null parent. Its local
			// z is -100, while the dialogs use -500.
			networkingObj = NGUITools.AddChild(instance ? instance.gameObject : null, prefab);
			networkingObj.transform.localPosition = new Vector3(0f, 0f, -100f);
		}
		NGUITools.SetActive(networkingObj, true);
	}

	public static void HideNetworking()
	{
		NGUITools.SetActive(networkingObj, false);
	}
	#endregion

	#region dialogs (static: the login scene has no GameGUI)
	public static void ShowMessageDialog(string msg, MessageReceiver onOk)
	{
		ShowMessageDialog(msg, null, null, onOk);
	}

	public static void ShowMessageDialog(string msg, GameObject target, MessageReceiver onOk)
	{
		ShowMessageDialog(msg, null, target, onOk);
	}

	/// <summary>
	/// One-button dialog on top of target (the UI root of the scene; GameGUI when null). Its button calls onOk.
	/// </summary>
	public static void ShowMessageDialog(string msg, string buttonText, GameObject target, MessageReceiver onOk)
	{
		GameObject go = NewDialogObject("messageDialog", DialogParent(target));
		go.transform.localPosition = new Vector3(0f, 0f, -500f);
		MessageDialog dialog = go.AddComponent<MessageDialog>();
		dialog.text = msg;
		dialog.buttonText = buttonText;
		dialog.onOk = onOk;
	}

	/// <summary>
	/// OK/Cancel dialog: its buttons send okFunctionName / cancelFunctionName (may be null) to target.
	/// </summary>
	public static GameObject ShowQuestionDialog(string msg, GameObject target, string okFunctionName, string cancelFunctionName)
	{
		if (!questionDialog)
		{
			// Built on first use with its two buttons. Later calls only re-aim it and keep the
			// parent chosen then, or none if there was no GameGUI.
			GameObject go = NewDialogObject("questionDialog", DialogParent(null));
			go.transform.localPosition = new Vector3(0f, 0f, -500f);
			questionDialog = go.AddComponent<QuestionDialog2>();
			AddDialogButton(go, "continueBtn", "OnContinueClick");
			AddDialogButton(go, "closeBtn", "OnCloseClick");
		}
		questionDialog.target = target;
		questionDialog.text1 = msg;
		questionDialog.text2 = string.Empty;
		questionDialog.continueFuncionName = okFunctionName;
		questionDialog.closeFuncionName = cancelFunctionName;
		NGUITools.SetActive(questionDialog.gameObject, true);
		return questionDialog.gameObject;
	}

	/// <summary>
	/// Not enough gold: asks whether to recharge, which opens the recharge page.
	/// </summary>
	public static void ShowRechargeDialog(string msg)
	{
		// Needs instance, so it only works where a GameGUI exists. Continuing sends ToRechargePage
		// back to this object.
		ShowQuestionDialog(msg, instance.gameObject, "ToRechargePage", null);
	}

	private static GameObject DialogParent(GameObject target)
	{
		// Example: a null target in the login scene, where instance is unset, gives null, so the
		// dialog has no parent.
		if (target)
		{
			return target;
		}
		return instance ? instance.gameObject : null;
	}

	/// <summary>
	/// The dialogs are built here, not from prefabs, so that their buttons work in every scene.
	/// </summary>
	private static GameObject NewDialogObject(string name, GameObject parent)
	{
		GameObject go = new GameObject(name);
		if (parent)
		{
			go.transform.parent = parent.transform;
		}
		return go;
	}

	private static void AddDialogButton(GameObject dialog, string name, string functionName)
	{
		GameObject btn = NewDialogObject(name, dialog);
		UIButtonMessage msg = btn.AddComponent<UIButtonMessage>();
		// Each button messages the dialog object itself: for example, continueBtn sends
		// OnContinueClick to the QuestionDialog2 on it.
		msg.target = dialog;
		msg.functionName = functionName;
	}
	#endregion
}
