/*
 * Shows a list of items from a prefab in a clipped panel, split into pages of noOfItemsPerPage,
 * scrolled vertically by dragging and changed page by swiping sideways. ShowPageInfo resets the
 * shared state, calls the virtual GetData and builds page 0 through ShowPage. ShowPage asks
 * subclasses to fill each item through ShowItemsInfo. A press starts speed sampling, and the first
 * drag delta fixes the drag axis. On release the page flips on a fast horizontal swipe, or
 * Easy2SteadyPos glides and snaps the list vertically. Most state is static, so every ScrollPage
 * subclass shares it and the last page shown owns it. The NS_ methods run tutorial prompts keyed
 * on NEWER.guideStep and playerLevel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScrollPage : Page {
	
	public static ScrollPage instance;
	/// <summary>
	/// Set to this page on every ShowPageInfo, so it points at the page shown most recently.
	/// </summary>
	public static ScrollPage currScrollPage = null;
	/// <summary>
	/// Written back to uiPanel.clipRange on every ShowPageInfo, which undoes any clipping change a
	/// previous page made to the shared panel.
	/// </summary>
	public static Vector4 initClipRange = new Vector4(0f, -75f, 640f, 708f);
	#region label
	public static UILabel   countInfoLabel, countLabel;
	#endregion 
	#region mount
	public static GameObject mountPt;
	public static Transform  mtTrans;
	public static float      mountInitPosY;
	/// <summary>
	/// Vertical distance between neighbouring items. It is computed only in the noOfItemsPerScreen
	/// setter, as panelHeight divided by items per screen.
	/// </summary>
	public static float itemsInterval;
	#endregion	
	
	#region scrollbar
	public static float     scrollBarInitPosY;
	#endregion
	
	#region uiPanel
	public static UIPanel   uiPanel;
	#endregion
	#region arrow
	public static UISprite  leftArrowSprite = null, rightArrowSprite = null;
	#endregion
	#region pageLabel
	public static UILabel   pageLabel;
	#endregion
	public static Animation mtAnim;
	
	#region for circulated page
	public static float     mtOffset;
	public static float     mtOffsetY;
	#endregion
	#region scrollbar
	public static UIScrollBar  scrollBar;
	#endregion
	#region pagesLabelPanel
	public static UIPanel pagesLabelPanel;
	#endregion
	public static UILabel noItemInstruLabel;
	
	protected const string itemsPath = "PageItems/";

	/// <summary>
	/// Static, so the page count is shared by all ScrollPage instances and holds whatever ShowPage
	/// computed last.
	/// </summary>
	private static int _pagesCount;
	
	#region shuffle
	private const string str_FadeArrowSprite = "FadeArrowSprite";

	/// <summary>
	/// Scrolls so that item value sits at the top, but never past the point where the last five
	/// items fill the screen. With 20 items, value 10 gives firstItemOffset + 10*interval. Value 17
	/// leaves only 3 below it, so it gives firstItemOffset + 15*interval. Fewer than five items
	/// always gives firstItemOffset.
	/// </summary>
	protected int headUpItemIndex{
		set{
			if(currPageItemsCount - value > 4)
				itemsOffsetY = firstItemOffset + value*itemsInterval;
			else
			{
				if(currPageItemsCount >= 5)
					itemsOffsetY = firstItemOffset + (currPageItemsCount - 5)*itemsInterval;
				else
					itemsOffsetY = firstItemOffset;
			}
				
		}
	}
	#endregion		
	
	/// <summary>
	/// Number of items built on the current page. It is the page size, except on the last page, and
	/// subclasses may set it in GetSinglePageData.
	/// </summary>
	protected static int currPageItemsCount;
	protected int _totalItemsCount;

	protected static float panelHeight;				///panel height.
	
	protected static bool _showHeroCount = false;//display how many heros hold/how many heros are of the avl professions
	private static bool _showRuneCount = false;
	
	///itemObjs stores the ITEMs currently on the items panel.
	protected List<GameObject> itemObjs;	
	
	protected GameObject itemPrefab;
	
	#region shuffle
	private const string anim_itemsMvOut2Left = "itemsMoveOut2Left";
	private const string anim_itemsMvOut2Right = "itemsMoveOut2Right";
	protected bool touchDown = false;
	#endregion	
	
	#region animation
	private const string anim_itemsMoveIn = "itemsMoveIn";
	#endregion
	
	#region finger slide info
	public static bool _itemFuncNotResponsable = false;
	/// <summary>
	/// Items-offset speed in units per second, sampled by CalFingerSpd and read on release to
	/// choose a page flip or an inertia glide.
	/// </summary>
	public static Vector2 shuffSpd;
	protected float fingerDownMousePosX, fingerDownMousePosY, fingerDownMountPosY;
	/// <summary>
	/// Cleared on each press so that the first drag delta decides the drag axis for the whole
	/// gesture.
	/// </summary>
	private bool dirCalculated = false;
	private enum FingerDir { Horizontal, Vertical };
	private FingerDir fingerDir;
	protected bool itemsMoveEnabled = false;
	#endregion
	#region shuffPt
	private const string func_Easy2SteadyPos = "Easy2SteadyPos";
	private const string func_CalFingerSpd = "CalFingerSpd";
	private bool isLerping = false;
	/// <summary>
	/// Multiplier on vertical drag deltas. It drops to 0.5 once the mount is above topMostY, giving
	/// resistance when dragging past the end.
	/// </summary>
	private float lerpFactor = 1.0f;
	float lerpMount = 100.0f;
	#endregion
	#region assist check point
	protected float lastCheckTime, lastCheckMtY, lastCheckScreenX;
	#endregion
	#region mount clamp
	/// <summary>
	/// When true, ShowPage leaves the page count and item count to GetSinglePageData and passes
	/// each item its own index as the data index.
	/// </summary>
	protected static bool reconstructSinglePage = false;
	#endregion
	
	#region new pagescrollBar
	private const string anim_scrollBarAppear = "scrollBarAppear";
	#endregion
	#region new Instru
	/// <summary>
	/// Shared background object; SetItemsBk points its button messages at whichever page is shown.
	/// </summary>
	public static GameObject itemsBk = null;
	protected bool inGeneralInstruction = false;//this var is used to identify if one is at A B C D instru
	#endregion

	#region for breakthrough newer
	/// <summary>
	/// Static, so once the guide girl has appeared on one back-to-main step, later pages skip
	/// straight to NewerBack2MainPage.
	/// </summary>
	public static bool girlAlreadyAppeard = false;//this flag is for newer
	/// <summary>
	/// Per-instance counter that lets the breakthrough guide show its second message exactly once.
	/// </summary>
	private int breakThroughGuideStep = 0;
	#endregion
	#region Message funcs
	protected const string func_NSOnPanelClicked = "NS_OnPanelClicked";
	#endregion
	#region Attribute

	/// <summary>
	/// Static page index shared by flipping and refreshing; ShowPageInfo resets it to 0.
	/// </summary>
	protected static int currPageIndex = 0;	
	
	/// <summary>
	/// Y offset of item 0 when the list is scrolled to its top. Easy2SteadyPos uses it as the lower
	/// scroll bound.
	/// </summary>
	protected static float firstItemOffset = 144f;
	
    protected static float _itemsOffsetY = 0f;
    protected static float _itemsOffsetX = 0f;
	
	protected static bool shifting = false;
		
	/// <summary>
	/// Items per page; a total of 45 gives pages of 20, 20 and 5.
	/// </summary>
	protected static int noOfItemsPerPage = 20;
	
	protected static float _noOfItemsPerScreen = 5.0f;

    #endregion
	#region General Methods
    /// <summary>
    /// The getter reports true whenever more than one touch is down, whatever the stored flag says,
    /// so multi-finger gestures never trigger item functions.
    /// </summary>
    public static bool itemFuncNotResponsable 
	{
		set
		{
			_itemFuncNotResponsable = value;
		}
        get
		{
			if(Input.touches.Length > 1)
			{
				return true;
			}
			return _itemFuncNotResponsable;
		}
    }
	
	/// <summary>
	/// Hero count and rune count are exclusive: setting either one to true clears the other.
	/// Setting one to false leaves the other unchanged.
	/// </summary>
	protected static bool showHeroCount
	{
		get
		{
			return _showHeroCount;
		}
		set
		{
			_showHeroCount = value;
			if(value)
			{
				showRuneCount = false;
			}
		}
	}
	
	protected static bool showRuneCount
	{
		get
		{
			return _showRuneCount;
		}
		set
		{
			_showRuneCount = value;
			if(value)
			{
				showHeroCount = false;
			}
		}
	}
	
	/// <summary>
	/// Largest items offset, reached when the last item is in view, plus 40 units of slack. With 20
	/// items, 5 per screen and an interval of 100: 144 + 15*100 + 40 = 1684. Short lists return
	/// firstItemOffset, so they cannot scroll.
	/// </summary>
	protected static float topMostY
	{
		get
		{
			if(currPageItemsCount <= noOfItemsPerScreen)
			{
				return firstItemOffset;
			}
			return firstItemOffset + (currPageItemsCount - noOfItemsPerScreen)*itemsInterval + 40f;
		}
	}
	
	protected void SetArrowActive(bool active)
	{
		SetArrowActive(active, false);
	}

	/// <summary>
	/// Always stops the running fade by name first, so turning the arrows on again never leaves two
	/// fade loops running.
	/// </summary>
	protected void SetArrowActive(bool active, bool fadeMode)
	{
		StopCoroutine(str_FadeArrowSprite);
		
		if (!active)
		{
			NGUITools.SetActive(leftArrowSprite.gameObject, false);
			NGUITools.SetActive(rightArrowSprite.gameObject, false);	
		}
		else
		{
			NGUITools.SetActive(leftArrowSprite.gameObject, true);
			NGUITools.SetActive(rightArrowSprite.gameObject, true);
			StartCoroutine(str_FadeArrowSprite);
		}		
	}
	
	/// <summary>
	/// Endless pulse: fades both arrows in 0.1 per 0.06 s, holds 0.4 s, fades out, then rests 2 s.
	/// It runs until SetArrowActive stops it.
	/// </summary>
	protected IEnumerator FadeArrowSprite()
    {
        WaitForSeconds wfs = new WaitForSeconds(0.06f);
		
		while(true)
		{
	        float alpha = 0.0f;
	        while (alpha <= 1f)
	        {
	            alpha += 0.1f;
	            leftArrowSprite.alpha = alpha;
				rightArrowSprite.alpha = alpha;
	            yield return wfs;
	        }
	        // Float steps of 0.1 overshoot past 1 and 0, so each half ends by setting the exact
	        // value.
	        leftArrowSprite.alpha = 1.0f;
			rightArrowSprite.alpha = 1.0f;
			
			yield return new WaitForSeconds(0.4f);
	
	        while (alpha >= 0f)
	        {
	            alpha -= 0.1f;
	            leftArrowSprite.alpha = alpha;
				rightArrowSprite.alpha = alpha;
	            yield return wfs;
	        }
	        leftArrowSprite.alpha = 0f;
			rightArrowSprite.alpha = 0f;
			
			yield return new WaitForSeconds(2.0f);
			
		}
    }
	
	protected int pagesCount
    {
        get
        {
            return _pagesCount;
        }
        set
        {
            _pagesCount = value;
        }
    }
	
	/// <summary>
	/// Setting the total also refreshes the count UI. Zero shows the no-item message, and the count
	/// label reads "total/cardCount" or "total/runeCount" according to which count flag is on.
	/// </summary>
	protected int totalItemsCount
	{
		get
		{
			return _totalItemsCount;
		}
		set
		{
			_totalItemsCount = value;
			if(totalItemsCount == 0)
			{
				NGUITools.SetActive(noItemInstruLabel.gameObject, true);
				noItemInstruLabel.text = StringResource.MSG_NOSUITABLE_ITEM_FOUND;
			}
			else
			{
				NGUITools.SetActive(noItemInstruLabel.gameObject, false);
			}
			
			if(showHeroCount)
			{
				PersistentData.PlayerData playerData = GameManager.instance.GetPlayerData();
				NGUITools.SetActive(countInfoLabel.gameObject, true);
				NGUITools.SetActive(countLabel.gameObject, true);
				countInfoLabel.text = value.ToString() + '/' + playerData.cardCount.ToString();
			}	
			
			
			if(showRuneCount)
			{
				PersistentData.PlayerData playerData = GameManager.instance.GetPlayerData();
				NGUITools.SetActive(countInfoLabel.gameObject, true);
				NGUITools.SetActive(countLabel.gameObject, true);
				countInfoLabel.text = value.ToString() + '/' + playerData.runeCount.ToString();
			}	
			
			// With neither count flag on, both count labels are hidden.
			if(!showHeroCount && !showRuneCount)
			{
				NGUITools.SetActive(countInfoLabel.gameObject, false);
				NGUITools.SetActive(countLabel.gameObject, false);
			}
		}
	}
	
    /// <summary>
    /// Moves every item, not the mount. Item i goes to y = value - i*itemsInterval, so item 0 sits
    /// at the offset and later items run downward. Needs itemObjs, which Awake creates.
    /// </summary>
    protected float itemsOffsetY
    {
        get
        {
            return _itemsOffsetY;
        }
        set
        {
            _itemsOffsetY = value;
            int itemsNum = itemObjs.Count;

            for (int i = 0; i < itemsNum; i++)
            {
                Transform temp = itemObjs[i].GetComponent<Transform>();
                temp.localPosition = new Vector3(temp.localPosition.x, -i * itemsInterval + value, temp.localPosition.z);
            }
			
			// Scroll bar position is the scrolled distance over the hidden length. With 20 items,
			// 5 per screen, interval 100 and offset firstItemOffset + 750, that is 750/1500 = 0.5.
			if(currPageItemsCount > noOfItemsPerScreen)
			{
				float mount = (currPageItemsCount - noOfItemsPerScreen)*itemsInterval;
				if(mount == 0)
				{
					Log_QL.Warn("currPageItemsCount = " + currPageItemsCount + ", noOfItemsPerScreen = " + noOfItemsPerScreen + ", itemsInterval = " + itemsInterval);
					scrollBar.scrollValue = 0.0f;
				}
				else
				{
					scrollBar.scrollValue = (_itemsOffsetY - firstItemOffset)/mount;
				}
			}
        }
    }
	
	protected float itemsOffsetX
	{
		get
        {
            return _itemsOffsetX;
        }
        set
        {
            _itemsOffsetX = value;
            int itemsNum = itemObjs.Count;

            for (int i = 0; i < itemsNum; i++)
            {
                Transform temp = itemObjs[i].GetComponent<Transform>();
                temp.localPosition = new Vector3(value, temp.localPosition.y, temp.localPosition.z);
            }
        }
	}

    /// <summary>
    /// Changing items per screen recomputes itemsInterval from the current panelHeight. panelHeight
    /// 500 and 5 per screen give 100.
    /// </summary>
    protected static float noOfItemsPerScreen
    {
        get
        {
            return _noOfItemsPerScreen;
        }
        set
        {
            _noOfItemsPerScreen = value;
			itemsInterval = panelHeight/noOfItemsPerScreen;                    
        }
    }
	#endregion	
	
    #region Awake Section
	/// <summary>
	/// Awake this instance.
	/// </summary>
	protected void Awake()
    {
        // Must run before any offset setter or ClearList, since they all read itemObjs.
        InitializeVariables();			///init itemObj list and more
		
        instance = this;				///set instance
						
		useBkFrame = true;
    }
	
	protected virtual void InitializeVariables()
	{
		itemObjs = new List<GameObject>();
    }
	#endregion
	
	#region optimization
	private void SetItemsBk()
	{
		SetItemsBk(true);
	}

	/// <summary>
	/// itemsBk is static and shared, so each page retargets all its UIButtonMessage components to
	/// itself. Clicks then reach the page now shown.
	/// </summary>
	private void SetItemsBk(bool active)
	{			
		NGUITools.SetActive(itemsBk, active);
		if (active)
		{
			UIButtonMessage[] msgs = itemsBk.GetComponents<UIButtonMessage>();		
			for (int i = 0; i < msgs.Length; i++)
			{
				msgs[i].target = gameObject;
			}
		}
	}
	#endregion
    #region Show Section

	/// <summary>
	/// Shows the page info.
	/// </summary>
	/// <returns>
	/// The page info.
	/// </returns>
    public override float ShowPageInfo()
    {   
		NGUITools.SetActive(noItemInstruLabel.gameObject, false);
		
		SetItemsBk();
		
		scrollBarInitPosY = scrollBar.GetComponent<Transform>().localPosition.y;
		currPageIndex = 0;
		// Runs before panelHeight and the data are refreshed; ShowPage sets the real offset
		// afterwards.
		itemsOffsetY = 0.0f;
		currScrollPage = this;
		instance = this;
		uiPanel.clipRange = initClipRange;
		// Panel height is the distance between the top and bottom item markers in GameGUI;
		// noOfItemsPerScreen turns it into itemsInterval.
		panelHeight = Mathf.Abs(GameGUI.itemTopTrans.localPosition.y - GameGUI.itemBottomTrans.localPosition.y);
		reconstructSinglePage = false;
        // Subclasses load their data here, and ShowPage then pages it by totalItemsCount.
        GetData();
		
		ShowPage(0);
		
		SetPageLabelPanelActive(true);
		
		SetArrowActive(pagesCount > 1);
		
		return 0.2f;
	}
	
	/// <summary>
	/// Clears the list.
	/// </summary>
	protected void ClearList()
	{
		int itemObjsNum = itemObjs.Count;
		for( int i = 0; i < itemObjsNum; i++)
		{
			// Unity's Destroy is deferred to the end of the frame, so the list is cleared
			// separately to drop the references at once.
			Destroy(itemObjs[i]);
		}		
		itemObjs.Clear();
	}
	
	/// <summary>
	/// Plays the move-out animation, left or right, and returns its length so callers can wait
	/// before rebuilding. With no items it returns 0.05 without animating or scheduling PreDestroy.
	/// </summary>
	public float HideCurrPage(bool left)
	{
		DisableAllBtns();
		
		if(itemObjs.Count == 0)
		{
			return 0.05f;
		}	
		
		float length;
		if(left)
		{
			length = mtAnim[anim_itemsMvOut2Left].length;
			mtAnim.Play(anim_itemsMvOut2Left);
		}
		else
		{
			length = mtAnim[anim_itemsMvOut2Right].length;
			mtAnim.Play(anim_itemsMvOut2Right);
		}

        // Items are destroyed at 80% of the animation, e.g. at 0.4 s for a 0.5 s clip, which
        // clears them before the move-out finishes.
        Invoke("PreDestroy", length * 0.8f);
		
		return length;
	}
	
	/// <summary>
	/// Pres the destroy.
	/// </summary>
	private void PreDestroy()
	{
		EnableAllBtns();
		ClearList();
		EnableShift();
	}
	
	/// <summary>
	/// Gets the data.(Virtual method.)
	/// </summary>
	protected virtual void GetData()
	{
		
	}

	/// <summary>
	/// Shows the page.
	/// </summary>
	/// <param name='pageIndex'>
	/// Page index.
	/// </param>
    protected float ShowPage(int pageIndex)
    {
		Log_QL.Debug("show");
		ClearList();
		DisableAllBtns();
		
		// Counts pages by repeated subtraction. 45 items: 45 to 25 (2 pages), 25 to 5 (3 pages).
		// 40 gives 2 pages, and 0 still gives 1.
		if(!reconstructSinglePage)
		{
			pagesCount = 1;
			int temp = totalItemsCount;
			while(temp > noOfItemsPerPage)
			{
				temp -= noOfItemsPerPage;
				pagesCount ++;		
			} 
		}
		
		pageLabel.text = (pageIndex + 1).ToString() + '/' + pagesCount.ToString();
		
        itemFuncNotResponsable = false;
        itemObjs.Clear();
        shifting = true;
		
		if(!reconstructSinglePage)
		{
			// Items left from this page on, capped at a full page; page index 2 of 45 items gives
			// 5.
			currPageItemsCount = totalItemsCount - pageIndex*noOfItemsPerPage;
			if(currPageItemsCount >= noOfItemsPerPage)
			{
				currPageItemsCount = noOfItemsPerPage;
			}
		}
		else
		{
			GetSinglePageData(pageIndex);
		}
        
        GameObject item;
		float timeLength = 0.0f;
        for(int i = 0; i < currPageItemsCount; i++)
        {			
			item = NGUITools.AddChild(mountPt, itemPrefab);
			
			// Removes any UIPanel on the item and on a hero head icon, so their widgets fall under
			// the clipping uiPanel above them. This local hides the static uiPanel field.
			UIPanel uiPanel = item.GetComponent<UIPanel>();
			if(uiPanel)
			{
				Destroy(uiPanel);
			}
			if(item.GetComponent<HeroHeadItem>())
			{
				uiPanel = item.GetComponent<HeroHeadItem>().headIcon.GetComponent<UIPanel>();
				if(uiPanel)
				{
					Destroy(uiPanel);
				}				
			}
			
            itemObjs.Add(item);
			if(!reconstructSinglePage)
			{
	            // The second argument is the data index: page 1 item 3 reads entry 23 when pages
	            // hold 20.
	            ShowItemsInfo(i, noOfItemsPerPage*pageIndex + i);			
			}
			else
			{
				ShowItemsInfo(i, i);
			}
        }
				
		PostShowItemsInfo();
		
        //Restore item panel position.
		//MountMoveIn
		itemsOffsetY = firstItemOffset;
		// The move-in clip is rewound to its start and slowed to 0.8 speed before each play.
		Animation anim = mountPt.GetComponent<Animation>();
		anim[anim_itemsMoveIn].speed = 0.8f;
		anim[anim_itemsMoveIn].normalizedTime = 0.0f;
        anim.Play(anim_itemsMoveIn);
		
		// timeLength is never changed in this method, so buttons and shifting are re-enabled with
		// zero delay and the method returns 0.
		Invoke("EnableAllBtns", timeLength);
		Invoke("EnableShift", timeLength);
		
		//ScrollBar
		if(currPageItemsCount == 0)
		{
			Log_QL.Warn("currPageItemsCount is 0");
			scrollBar.barSize = 1.0f;
		}
		else
		{
			// Bar size is the visible share of the page: 5 of 20 items gives 0.25. An empty page
			// falls back to a full bar.
			scrollBar.barSize = noOfItemsPerScreen/currPageItemsCount;
		}
	
		return timeLength;
    }

	/// <summary>
	/// Used only when reconstructSinglePage is set, and must set currPageItemsCount for the page.
	/// </summary>
	protected virtual void GetSinglePageData(int pageIndex){}	
	
	/// <summary>
	/// Enables the shift.
	/// </summary>
	protected void EnableShift()
	{
		shifting = false;
	}
	
	/// <summary>
	/// Shows the items info.(virtual method)
	/// </summary>
	/// <param name='itemIndex'>
	/// Item index.
	/// </param>
	/// <param name='infoIndex'>
	/// Info index.
	/// </param>
	protected virtual void ShowItemsInfo(int itemIndex, int infoIndex)
	{
		
	}
	/// <summary>
	/// Posts the show items info.
	/// </summary>
	protected virtual void PostShowItemsInfo()
	{
		
	}
    #endregion

    #region Hide Section
	
	/// <summary>
	/// Hides the arrows at once, fades out the page label, and moves the items out to the right. It
	/// returns that move's length plus 0.3.
	/// </summary>
	public override float HidePageInfo()
	{
		SetArrowActive(false, true);
		SetPageLabelPanelActive(false);
		
		return HideCurrPage(false) + 0.3f;
	}
	
    #endregion

    #region ShuffleAboutSection

    //	@@@@@@@@@@@@@@@@@ShuffleAboutSection@@@@@@@@@@@@@@@@@

	#region Delegate
	/// <summary>
	/// Raises the item dragged event.
	/// </summary>
	/// <param name='delta'>
	/// Delta.
	/// </param>
	public void OnItemDragged(Vector2 delta)
	{
		// Only the first delta of a gesture picks the axis; ties go to horizontal.
		if(!dirCalculated)
		{
			if(Mathf.Abs(delta.y) > Mathf.Abs(delta.x))
			{
				fingerDir = FingerDir.Vertical;
			}
			else
			{
				fingerDir = FingerDir.Horizontal;
			}	
			dirCalculated = true;
		}
		
		if(fingerDir == FingerDir.Horizontal)
		{
			itemsOffsetX += delta.x;
		}
		else if(fingerDir == FingerDir.Vertical)
		{
			// lerpFactor is updated after the move, so the damping applies from the next delta on.
			itemsOffsetY += lerpFactor*delta.y;
			if(mtTrans.localPosition.y > topMostY)
			{
				lerpFactor = 0.5f;
			}
			else
			{
				lerpFactor = 1.0f;
			}
		}
	}
	
	
	private void StopLerping()
	{
		StopCoroutine(func_Easy2SteadyPos);
		isLerping = false;
	}
	
	private void StartLerping()
	{
		StartCoroutine(func_Easy2SteadyPos);
	}
	
	/// <summary>
	/// Use this function for OnPress in delegate
	/// </summary>
	private void OnItemPressed()
	{
		// Resets the horizontal offset and stops any glide, so a press catches a moving list where
		// it is.
		dirCalculated = false;
		itemsOffsetX = 0.0f;
		
		if(isLerping)
		{			
			StopLerping();
		}
		
		// Started by name so that OnItemReleased can stop it by name.
		StartCoroutine(func_CalFingerSpd);
	}
	
	/// <summary>
	/// Use this function for OnRelease in delegate
	/// </summary>
	private void OnItemReleased()
	{
		StopCoroutine(func_CalFingerSpd);
		
		if(fingerDir == FingerDir.Horizontal)
		{
			// Only swipes faster than 200 units per second flip the page: rightward goes back,
			// leftward goes forward. With a single page, or a slower swipe, the items snap back to
			// x 0.
			if(Mathf.Abs(shuffSpd.x) > 200f)
			{
				if(shuffSpd.x > 0)				///right
				{
					if(pagesCount > 1)
					{
						CheckFlipPage(FlipType.Previous);
					}
					else
					{
						itemsOffsetX = 0.0f;
					}
					return;
				}
				else if(shuffSpd.x < 0)			///left
				{
					if(pagesCount > 1)
					{
						CheckFlipPage(FlipType.Next);
					}
					else
					{
						itemsOffsetX = 0.0f;
					}
					return;
				}
			}
			else
			{
				itemsOffsetX = 0.0f;
			}			
		}
		else if(fingerDir == FingerDir.Vertical)
		{
			StartLerping();
		}	
	}
	
	/// <summary>
	/// Cals the finger spd.
	/// </summary>
	/// <returns>
	/// The finger spd.
	/// </returns>
	private IEnumerator CalFingerSpd()
	{
		float timeInter = 0.01f;
		WaitForSeconds wfs = new WaitForSeconds(timeInter);
		float lastY = itemsOffsetY;	
		float lastX = itemsOffsetX;
		while(true)
		{
			// Speed assumes exactly 0.01 s between samples. A 3-unit change in one sample reads as
			// 300, enough to flip a page.
			shuffSpd.y = (itemsOffsetY - lastY)/timeInter;
			shuffSpd.x = (itemsOffsetX - lastX)/timeInter;
			lastY = itemsOffsetY;
			lastX = itemsOffsetX;
			yield return wfs;
		}
	}
	#endregion

	#region Shuffle optimization
	/// <summary>
	/// Easy2s the steady position.
	/// </summary>
	/// <returns>
	/// The steady position.
	/// </returns>
	private IEnumerator Easy2SteadyPos()
	{
		// The horizontal state is cleared first, so only vertical motion is eased here.
		isLerping = true;
		itemsOffsetX = 0.0f;
		shuffSpd.x = 0.0f;
		lerpMount = 80f;
		// Overscroll past either end returns at 48 units per frame (80 * 0.6) and then snaps
		// exactly to the bound.
		if(itemsOffsetY > topMostY)
		{
			lerpMount *= 0.6f;
			while(itemsOffsetY > topMostY)
			{
				itemsOffsetY -= lerpMount;
				yield return null;
			}
			itemsOffsetY = topMostY;
		}
		else if(itemsOffsetY < firstItemOffset)
		{
			lerpMount *= 0.6f;
			while(itemsOffsetY < firstItemOffset)
			{
				itemsOffsetY += lerpMount;
				yield return null;
			}
			itemsOffsetY = firstItemOffset;
		}
		else if(Mathf.Abs(shuffSpd.y) < 10f)			// 不到速度闲置则停止
		{
			shuffSpd.y = 0.0f;
		}
		else if(shuffSpd.y > 0)									// 速度向上
		{
			// Inertia: the speed decays by 2% per frame and moves the list by speed*0.01 each
			// frame. Total travel tends to 0.49 times the release speed, so 1000 units/s glides
			// toward 490 units. If the edge is nearer, the loop ends and snaps to it.
			while(itemsOffsetY < topMostY)
			{
				shuffSpd.y *= 0.98f;
				itemsOffsetY += shuffSpd.y *0.01f;
				yield return null;
			}
			itemsOffsetY = topMostY;
		}
		else if(shuffSpd.y < 0)									// 速度向下
		{			
			while(itemsOffsetY > firstItemOffset)
			{
				shuffSpd.y *= 0.98f;
				itemsOffsetY += shuffSpd.y * 0.01f;
				yield return null;
			}
			itemsOffsetY = firstItemOffset;
		}
	}
	#endregion
	#endregion
    #region FlipPage Section
	/// <summary>
	/// Checks the flip page.
	/// </summary>
	/// <param name='flip'>
	/// Next or Previous.
	/// </param>
	public void CheckFlipPage(FlipType flip)
	{
		// Runs as a coroutine so that it can wait for the hide animation before showing the new
		// page.
		StartCoroutine(FlipPage(flip));
	}
	
	/// <summary>
	/// Flips the page.
	/// </summary>
	/// <returns>
	/// The page.
	/// </returns>
	/// <param name='flip'>
	/// Next or Previous.
	/// </param>
	private IEnumerator FlipPage(FlipType flip)
	{
		// Next moves the items out to the left and Previous to the right. The index changes before
		// hiding, and both wrap around when there is more than one page.
		if(flip == FlipType.Next)
		{
			if(currPageIndex + 1 < pagesCount)
			{
				currPageIndex++;
				yield return new WaitForSeconds(HideCurrPage(true));
				ShowPage(currPageIndex);
			}
			else if(currPageIndex == pagesCount - 1 && pagesCount > 1)
			{
				currPageIndex = 0;
				yield return new WaitForSeconds(HideCurrPage(true));
				ShowPage(0);
			}
		}
		else if(flip == FlipType.Previous)
		{
			if(currPageIndex > 0)
			{
				currPageIndex--;
				yield return new WaitForSeconds(HideCurrPage(false));
				ShowPage(currPageIndex);
			}
			else if(currPageIndex == 0 && pagesCount > 1)
			{
				currPageIndex = pagesCount - 1;
				yield return new WaitForSeconds(HideCurrPage(false));
				ShowPage(currPageIndex);
			}
		}
	}
	
	/// <summary>
	/// Refreshs the curr page.
	/// </summary>
	protected void RefreshCurrPage()
	{
		StartCoroutine(RefreshCurrPage2());
	}
	
	/// <summary>
	/// Waits for the hide plus 0.02 s, then reloads the data and shows the same page, or the last
	/// one if that page no longer exists.
	/// </summary>
	private IEnumerator RefreshCurrPage2()
	{
		yield return new WaitForSeconds(HideCurrPage(false)+ 0.02f);
		GetData();
		
		int totalPages = 0;
		int remain = totalItemsCount;
		// Ceiling division: 45 items give 3 pages and 0 items give 0. The clamp below then keeps
		// the index at 0 at least.
		while(remain > 0)
		{
			remain -= noOfItemsPerPage;
			totalPages++;
		}
		Log_QL.Warn("totalpages is:" +totalPages);
		
		if(totalPages - 1 >= currPageIndex)
		{
			Log_QL.Warn("currpageIndex is:" + currPageIndex);
			ShowPage(currPageIndex);
		}
		else
		{
			currPageIndex = totalPages-1;
			if(currPageIndex < 0)
			{
				currPageIndex = 0;
			}
			ShowPage(currPageIndex);
		}
	}
	
	public enum FlipType
	{
		Next,
		Previous
	}
	#endregion
	
	#region scrollBar
	
	protected void SetPageLabelPanelActive(bool active)
	{
		StartCoroutine("SetScrollBarActive2", active);
	}
	
	/// <summary>
	/// Fades the page label panel in 0.1 steps every 0.02 s. It activates the panel before fading
	/// in and deactivates it only after fading out.
	/// </summary>
	private IEnumerator SetScrollBarActive2(bool active)
	{
		WaitForSeconds wfs = new WaitForSeconds(0.02f);
		float alpha = 0.0f;
		if(active)
		{			
			NGUITools.SetActive(pagesLabelPanel.gameObject, true);
			alpha = 0.0f;
			while(alpha < 1.0f)
			{
				pagesLabelPanel.alpha = alpha;
				yield return wfs;
				alpha += 0.1f;
			}
			pagesLabelPanel.alpha = 1.0f;
		}
		else
		{
			alpha = 1.0f;
			while(alpha > 0.0f)
			{
				pagesLabelPanel.alpha = alpha;			
				yield return wfs;
				alpha -= 0.1f;
			}
			pagesLabelPanel.alpha = 0.0f;
			NGUITools.SetActive(pagesLabelPanel.gameObject, false);
		}
	}
	
	#endregion

	//@@@@@@@@@@@@@@@@@@@for newer@@@@@@@@@@@@@@@@@@@@
	#region NewerAbout
	protected void NS_ShowPageInfo()
	{
		#region flag young lady appearing or not
		// Back-to-main tutorial steps darken the screen before NS_ForNewer runs.
		if(IsBack2MainPageStep())
		{
			gameGUI.SetBlackMaskActive(true);
		}
		
		// Each matched level and guide step shows the guide girl with its message.
		// NS_SetBlackMaskMsg is registered as guidingInfoOverCallBack, and that callback later
		// routes mask clicks to NS_OnPanelClicked.
		if(NEWER.guideStep == NEWER.LEVEL39_GENERALRECORD_AT_B && playerLevel == 39)//at39 level there is newer for generalrecord is at B
		{
			GeneralRecordInfoAt("B");
		}
		else if(NEWER.guideStep == NEWER.LEVEL52_GENERALRECORD_AT_A && playerLevel == 52)//at 52 level there is newer for generalrecord is at A
		{
			GeneralRecordInfoAt("A");			
		}
		else if(NEWER.guideStep == NEWER.LEVEL28_DRAGON_NORMAL && playerLevel == 28)//player at level 28
		{
			gameGUI.SetBlackMaskActive(true);
			gameGUI.SetGuideGirlActive(true, LSString.goodMsg);
			guidingInfoText = string.Format(StringResource.DRAGON_FIGHT,StringResource.WORD_NORMAL);
			guidingInfoOverCallBack = NS_SetBlackMaskMsg;
		}
		else if(playerLevel == 38 && NEWER.guideStep == NEWER.LEVEL38_TIANJIANGHENGCAI__NORMAL)
		{
			gameGUI.SetBlackMaskActive(true);
			gameGUI.SetGuideGirlActive(true, LSString.goodMsg);
			guidingInfoText = string.Format(StringResource.TIANJIANGHENGCAI,StringResource.WORD_NORMAL);
			guidingInfoOverCallBack = NS_SetBlackMaskMsg;
		}
		else if(playerLevel == 50 && NEWER.guideStep == NEWER.LEVEL50_DRAGON_HARD)
		{
			gameGUI.SetBlackMaskActive(true);
			gameGUI.SetGuideGirlActive(true, LSString.goodMsg);
			guidingInfoText = string.Format(StringResource.DRAGON_FIGHT, StringResource.WORD_HARD);
			guidingInfoOverCallBack = NS_SetBlackMaskMsg;
		}
		else if(playerLevel == 60 && NEWER.guideStep == NEWER.LEVEL60_TIANJIANGHENGCAI_HARD)
		{
			gameGUI.SetBlackMaskActive(true);
			gameGUI.SetGuideGirlActive(true, LSString.goodMsg);
			guidingInfoText = string.Format(StringResource.TIANJIANGHENGCAI, StringResource.WORD_HARD);
			guidingInfoOverCallBack = NS_SetBlackMaskMsg;
		}
		#endregion
		
		// The rest of the tutorial flow runs by name 0.5 s later.
		Invoke("ForNewer", 0.5f);
	}
	
	protected void NS_ForNewer()
	{
		// The lock-account prompt is shown only when accountType is 0. The guide moves on to the
		// level 10 step either way.
		if(NEWER.guideStep == NEWER.LEVEL8_LOCK_ACCOUNT && playerLevel == 8)
		{
			if(GameNetwork.Server.instance.accountType == 0)
			{
				LockAccountInfo();
			}
			NEWER.guideStep = NEWER.LEVEL10_LEVELACTIVITY;			
		}
		else if(IsBack2MainPageStep())
		{			
			// The first visit shows the girl with that step's message; every later visit goes
			// straight to NewerBack2MainPage after 0.4 s.
			if(!girlAlreadyAppeard)
			{
				girlAlreadyAppeard = true;
				
				if(playerLevel == 10 && NEWER.guideStep == NEWER.LEVEL10_LEVELACTIVITY)
				{
					guidingInfoText = StringResource.ACTIVITY_OPENED;
					gameGUI.SetGuideGirlActive(true, LSString.goodMsg);
				}
					
				if(playerLevel == 15 && NEWER.guideStep == NEWER.LEVEL15_GENERALRECORD_AT_CD)
				{
					gameGUI.SetGuideGirlActive(true, LSString.newFunc);
					guidingInfoText = StringResource.GUIDE_GENERALRECORD_UNLOCK_A + "C,D" + StringResource.GUIDE_GENERALRECORD_UNLOCK_B;
				}
				else if(NEWER.guideStep == NEWER.LEVEL20_STR && playerLevel == 20)
				{
					guidingInfoText = StringResource.GUIDE_STR;
					gameGUI.SetGuideGirlActive(true, LSString.newFunc);
				}
				else if(NEWER.guideStep == NEWER.LEVEL22_ACTIVITY2 && playerLevel == 22)
				{
					gameGUI.SetGuideGirlActive(true, LSString.goodMsg);
					guidingInfoText = StringResource.ACTIVITY2_OPENED;
				}
				else if(NEWER.guideStep == NEWER.LEVEL25_BREAKTHROUGH && playerLevel == 25)
				{
					gameGUI.SetGuideGirlActive(true, LSString.newFunc);
					guidingInfoText = StringResource.BREAKTHROUGH;					
				}
				else if(playerLevel == 30 && NEWER.guideStep == NEWER.LEVEL30_RUNE)
				{
					gameGUI.SetGuideGirlActive(true, LSString.newFunc);
					guidingInfoText = StringResource.GUIDE_RUNE;
				}
				
				guidingInfoOverCallBack = NS_SetBlackMaskMsg;
			}
			else
			{
				Invoke("NewerBack2MainPage", 0.4f);
			}
		}
 
		// Checked apart from the branches above, so the level 22 activity message is set up
		// whenever its step and level match.
		if(NEWER.guideStep == NEWER.LEVEL22_ACTIVITY2 && playerLevel == 22)
		{
			gameGUI.SetBlackMaskActive(true);
			gameGUI.SetGuideGirlActive(true, LSString.goodMsg);
			guidingInfoText = StringResource.ACTIVITY2_OPENED;
			guidingInfoOverCallBack = NS_SetBlackMaskMsg;
		}
	}
	
	#region for NS_ForNewer()
	/// <summary>
	/// True for the steps at levels 10, 15, 20, 25 and 30, each matched only together with its own
	/// guide step.
	/// </summary>
	private bool IsBack2MainPageStep()
	{
		if(NEWER.guideStep == NEWER.LEVEL10_LEVELACTIVITY && playerLevel == 10 
			|| NEWER.guideStep == NEWER.LEVEL15_GENERALRECORD_AT_CD && playerLevel == 15
			|| NEWER.guideStep == NEWER.LEVEL20_STR && playerLevel == 20
			|| NEWER.guideStep == NEWER.LEVEL25_BREAKTHROUGH && playerLevel == 25
			|| NEWER.guideStep == NEWER.LEVEL30_RUNE && playerLevel == 30)
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Sets inGeneralInstruction, so the next mask click leaves the player on the instruction. For
	/// "C,D" it shows the girl with no message text set here.
	/// </summary>
	protected void GeneralRecordInfoAt(string ABCD)//ABCD indicates "A" or "B" or "C,D"
	{
		inGeneralInstruction = true;
		NEWER.generalInstru_girlAlreadyAppeared = true;//this flag will make young girl not appear again
		gameGUI.SetBlackMaskActive(true);
		if(ABCD == "C,D")
		{
			//this will ensure with newer btns won't be blocked by the "blackMask"
			gameGUI.SetGuideGirlActive(true, LSString.newFunc);
		}
		else
		{
			gameGUI.SetGuideGirlActive(true, LSString.goodMsg);
			guidingInfoText = StringResource.GUIDE_GENERALRECORD_UNLOCK_A + ABCD + StringResource.GUIDE_GENERALRECORD_UNLOCK_B;
		}
		guidingInfoOverCallBack = NS_SetBlackMaskMsg;
	}
	
	/// <summary>
	/// Stores the method's name, so mask clicks are routed to NS_OnPanelClicked by message.
	/// </summary>
	protected void NS_SetBlackMaskMsg()
	{
		blackMaskFunc = func_NSOnPanelClicked;
	}
	#endregion
	
	#region for NS_ForNewer()(with Message)
	protected void NS_OnPanelClicked()
	{
		// The breakthrough guide has two messages. The first click shows BREAKTHROUGH2 and rearms
		// the callback instead of closing the guide.
		if(NEWER.guideStep == NEWER.LEVEL25_BREAKTHROUGH && breakThroughGuideStep == 0)
		{
			blackMaskFunc = LSString.nullfunc;
			guidingInfoOverCallBack = NS_SetBlackMaskMsg;
			breakThroughGuideStep++;
			guidingInfoText = StringResource.BREAKTHROUGH2;
		}
		else
		{
			NGUITools.SetActive(gameGUI.newFormationInfo.gameObject, false);
			gameGUI.SetGuideGirlActive(false);
			
			if(playerLevel == 8)
			{
				gameGUI.SetBlackMaskActive(false);
				gameGUI.SetGuideGirlActive(false);
			}
			else if(inGeneralInstruction)
			{
				//this instruction doesn't want player to go on, just let him read it
				blackMaskFunc = "nullfunc";
			}
			
			// Back-to-main steps point the player at the left button. The other listed steps close
			// the guide and advance NEWER to its next step.
			if(IsBack2MainPageStep())
			{
				NewerBack2MainPage();
			}
			else if(NEWER.guideStep == NEWER.LEVEL22_ACTIVITY2 && playerLevel == 22 
				|| NEWER.guideStep == NEWER.LEVEL28_DRAGON_NORMAL && playerLevel == 28
				|| NEWER.guideStep == NEWER.LEVEL38_TIANJIANGHENGCAI__NORMAL && playerLevel == 38
				|| NEWER.guideStep == NEWER.LEVEL39_GENERALRECORD_AT_B && playerLevel == 39
				|| NEWER.guideStep == NEWER.LEVEL50_DRAGON_HARD && playerLevel == 50
				|| NEWER.guideStep == NEWER.LEVEL52_GENERALRECORD_AT_A && playerLevel == 52
				|| NEWER.guideStep == NEWER.LEVEL60_TIANJIANGHENGCAI_HARD && playerLevel == 60)
			{
				gameGUI.SetBlackMaskActive(false);
				gameGUI.SetGuideGirlActive(false);
				NEWER.ToNextStep();
			}
			// Unhooks NS_OnPanelClicked, so later mask clicks do not run this handler again.
			blackMaskFunc = "nullfunc";
		}
	}

	private void LockAccountInfo()
	{
		gameGUI.SetBlackMaskActive(true);
		gameGUI.SetGuideGirlActive(true, LSString.newFunc);
		guidingInfoText = StringResource.GUIDE_LOCKACCOUNT;
		guidingInfoOverCallBack = NS_SetBlackMaskMsg;
	}
	
	/// <summary>
	/// Marks GameGUI.leftBtn as the tutorial target and keeps the mask up. NS_HidePageInfo undoes
	/// the marking.
	/// </summary>
	protected void NewerBack2MainPage()
	{
		NEWER.MakeNewer(GameGUI.leftBtn.gameObject);
		
		gameGUI.SetBlackMaskActive(true);
	}
	#endregion
	//~~~~~~~~for Hidepage~~~
	#region NS_HidePageInfo
	protected void NS_HidePageInfo()
	{
		// Clears the general-instruction state so the next page starts without it.
		if(inGeneralInstruction)
		{
			inGeneralInstruction = false;
		}
		
		if(NEWER.isNEWERBtn(GameGUI.leftBtn.gameObject))
		{
			NEWER.RecoverNewer(GameGUI.leftBtn.gameObject);
		}
	}
	#endregion
	
	#region NS_HelpAboutSection
	/// <summary>
	/// Hides the girl.(for break through use in item.cs)
	/// </summary>
	protected void HideGirl()
	{
		gameGUI.SetBlackMaskActive(false);
		gameGUI.SetGuideGirlActive(false);
	}
	#endregion
	#endregion
}
