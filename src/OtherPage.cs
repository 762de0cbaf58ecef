/*
 * Shows a scrolling menu built from the inspector-set itemInfoes array, with a system-settings
 * panel and an account-binding panel that open on top of it. InitializeVariables fills the item
 * labels, reorders them and finds the settings panel; GetData chooses the visible rows;
 * ShowItemsInfo binds each row to its item with this page as event receiver. The row handlers open
 * pages or panels or log out, and enabling or disabling the page shows or hides a banner.
 */
using UnityEngine;

public class OtherPage : ScrollPage
{
	public GameObject accBindUIPrefab;

	public GameObject prefab;
	
	[System.Serializable]
	public class ItemInfo
	{
		public string text;
		public string iconSpriteName;
		public string functionName;
		public int type = 0;
		public int level = 0;
	}
	public ItemInfo[] itemInfoes;

	public int itemHeight = 150;

    GameObject soundSettingPanel;

    public void VideoAward()
    {
        RechargePage.VideoShow();
    }

	protected override void InitializeVariables()
	{
		base.InitializeVariables();
		itemPrefab = prefab;
		// Needs at least four entries. Labels are set by slot, then slots 2 and 3 are swapped, so
		// the row labelled in slot 3 ends up third in the list.
		itemInfoes[0].text = "奖励";
		itemInfoes[1].text = "账号绑定";
		itemInfoes[2].text = "系统设置";
		itemInfoes[3].text = "返回登陆";
		///////////////////////调整顺序/////////
		ItemInfo itemTemp = itemInfoes[2];
		itemInfoes [2] = itemInfoes [3];
		itemInfoes [3] = itemTemp;
        // Caches the settings panel and sets the animation-off label text by searching children by
        // name.
        Transform[] chrdn = gameObject.GetComponentsInChildren<Transform>();
        for (int i = 0; i < chrdn.Length; ++i)
        {
            if ("settingPanel" == chrdn[i].name)
            {
                soundSettingPanel = chrdn[i].gameObject;
            }
            else if ("animOffLabel" == chrdn[i].name)
            {
				chrdn[i].GetComponent<UILabel>().text = StringResource.animationOff;
            }
        }
	}

	public override float ShowPageInfo ()
	{
		// The settings panel starts hidden each time the page is shown.
		NGUITools.SetActive (soundSettingPanel, false);
		return base.ShowPageInfo ();
	}

	protected override void GetData()
	{
		base.GetData ();
		
		// accountType 0 shows every row and leaves bonusIndex unchanged. Any other type drops
		// type-1 rows and records where item 0 landed in the filtered list, or -1 if item 0 itself
		// was dropped.
		if(GameNetwork.Server.instance.accountType == 0)
		{
			visibleItemInfoes = itemInfoes;
		}
		else
		{
			System.Collections.Generic.List<ItemInfo> list = new System.Collections.Generic.List<ItemInfo>();
			
			bonusIndex = -1;
			int tempIndex = 0;
			for(int i=0; i<itemInfoes.Length; ++i)
			{
				if(itemInfoes[i].type == 1)
					// 已经绑定的账号将不显示账号绑定
					continue;
				else
					list.Add(itemInfoes[i]);
				
				if(i == 0)
					bonusIndex = tempIndex;
				
				++ tempIndex;
			}
			
			visibleItemInfoes = list.ToArray();
		}
		// The base scroll logic lays out this many rows at itemHeight spacing.
		totalItemsCount = visibleItemInfoes.Length;
		itemsInterval = itemHeight;
	}
	
	ItemInfo[] visibleItemInfoes;
	int bonusIndex = 0;
	
	protected override void ShowItemsInfo (int itemIndex, int infoIndex)
	{
		base.ShowItemsInfo (itemIndex, infoIndex);
        
        OtherItem item = itemObjs [itemIndex].GetComponent<OtherItem> ();
		item.itemInfo = visibleItemInfoes[infoIndex];
		item.eventReceiver = gameObject;
		// Only the bonus row shows its flag, driven by GameManager.drawBonus.
		if(infoIndex == bonusIndex)
			item.SetOperateFlagVisible(GameManager.instance.drawBonus);
	}
	
	void OnBackClick()
	{
		GameGUI gui = NGUITools.FindInParents<GameGUI> (gameObject);
		if (gui)
		{
			gui.SendMessage("ToMainPage");
		}
	}

	void ToAccBindPage()
	{
		// Returns early while itemFuncNotResponsable is set.
		if(itemFuncNotResponsable)
			return;
        // Adds the panel under this page at z -100, gives it this page as its target and asks it
        // to play its scale-in animation; a missing receiver is ignored.
        GameObject accBindPanel = NGUITools.AddChild (gameObject, accBindUIPrefab);
		Vector3 vec = accBindPanel.transform.localPosition;
		vec.z = -100;
		accBindPanel.transform.localPosition = vec;
		accBindPanel.SendMessage ("SetTarget", gameObject, SendMessageOptions.DontRequireReceiver);
		
		accBindPanel.SendMessage ("Play", "accBindPanelScaleIn", SendMessageOptions.DontRequireReceiver);
	}

	void CloseAccBindPanel(GameObject go)
	{
		Destroy (go);
	}

	void ToLoginPage()
	{
		if(itemFuncNotResponsable)
			return;
		// Logs out without a callback and reloads the main scene.
		GameNetwork.Server.instance.LogoutFromGameServer(null);
		GameManager.LoadMainScene ();
	}

	void ToBonusPage()
	{
		if(itemFuncNotResponsable)
			return;
		GameGUI gui = NGUITools.FindInParents<GameGUI> (gameObject);
		if (gui)
		{
			gui.SendMessage("ToBonusPage");
		}
	}
	// 系统设置界面
	void ToSystemSettingPage()
	{
		soundSettingPanel.GetComponent<SystemSettingPanel>().Init();
		NGUITools.SetActive(soundSettingPanel, true);
    }

	void OnLogoutResponse(EventReceiver r)
	{

	}
	
	public override float HidePageInfo ()
	{
		return base.HidePageInfo ();
	}
    // 显示banner
    void OnEnable()
    {
		LordeVia.SDK.GameSdk.Instance.ShowBanner (TextAnchor.UpperCenter);
        
    }
    // 隐藏banner

    void OnDisable()
    {

		LordeVia.SDK.GameSdk.Instance.HiddenBanner ();


       
    }
}
