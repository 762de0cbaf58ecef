/*
 * Three scroll pages for friends. FriendAddPage lists pending friend requests with agree and
 * refuse buttons, and sends add-by-id requests. FriendListPage lists current friends with a count
 * against the friend limit, and deletes a friend after confirmation. FriendsPage fetches fight
 * friends from the server and pages them itself. Each page keeps a local array or list that
 * ShowItemsInfo indexes by infoIndex, and network replies come back to the methods named in each
 * EventReceiver.
 */
using UnityEngine;
using System.Collections.Generic;
using GameNetwork;
using Data;
using DAO;

public class FriendAddPage : ScrollPage
{
    public GameObject prefab;
    public UILabel playerId;

    /// <summary>
    /// Pending requests from the friend manager, reloaded after each successful agree or refuse so
    /// the rows match totalItemsCount.
    /// </summary>
    Friend[] _friends;

    public UIInput input;

    /// <summary>
    /// Rows are 128 apart, and the visible count is 80% of the panel height divided by that
    /// spacing: a 640 panel gives 512 / 128 = 4 rows. HidePageInfo puts the offset of 60 back to
    /// 144.
    /// </summary>
    protected override void GetData()
    {
        base.GetData();

        _friends = GameManager.instance.friendManager.GetAddFriends();
        totalItemsCount = GameManager.instance.friendManager.GetAddFriendCount();

        itemsInterval = 128;
        _noOfItemsPerScreen = panelHeight * 0.8f / itemsInterval;
        firstItemOffset = 60f;
    }

    protected override void InitializeVariables()
    {
        base.InitializeVariables();

        itemPrefab = prefab;
        // Shows the local player's own id.
        playerId.text = GameManager.instance.playerManager.playerData.playerId.ToString();
    }

    protected override void ShowItemsInfo(int itemIndex, int infoIndex)
    {
        base.ShowItemsInfo(itemIndex, infoIndex);
        FriendAddItem item = itemObjs[itemIndex].GetComponent<FriendAddItem>();

        item.friend = _friends[infoIndex];
        // Each row's buttons report back to this page by method name.
        item.SetAgreeClickListener(new MessageReceiver(this.gameObject, "OnAgreeClicked"));
        item.SetRefuseClickListener(new MessageReceiver(this.gameObject, "OnRefuseClicked"));
        item.SetHeadIconClickListener(new MessageReceiver(this.gameObject, "OnIconClicked"));
    }

    /// <summary>
    /// Opens the hero page for the head icon's hero. returnMessage is set to ToFriendAddPage, the
    /// same message FriendListPage sends to open this page.
    /// </summary>
    void OnIconClicked(GameObject go)
    {
        if (itemFuncNotResponsable == true)
        {
            return;
        }

        HeadIcon ico = go.GetComponent<HeadIcon>();
        HeroInfoPage.instance.hero2Show = ico.heroInfo;
        HeroInfoPage.instance.returnMessage = "ToFriendAddPage";
        GameGUI.instance.SendMessage("ToSingleHeroPage");
    }

    /// <summary>
    /// Does nothing when no GameGUI is found among the parents.
    /// </summary>
    void OnBackClick()
    {
        GameGUI gameGUI = NGUITools.FindInParents<GameGUI>(this.gameObject);
        if (gameGUI)
        {
            gameGUI.SendMessage("ToFriendListPage");
        }
    }

    /// <summary>
    /// Checks run in this order: the friend manager's count against playerData.friendCount, then
    /// empty input, then parsing. int.Parse throws on text such as abc or on a number beyond int
    /// range; that shows the id prompt and clears the field. Only a parsed id is sent, and the
    /// field is cleared right after sending.
    /// </summary>
    void OnAddClick()
    {
        Log_QL.Debug("Add " + input.text);

        if (GameManager.instance.friendManager.GetFriendCount() >= GameManager.instance.playerManager.playerData.friendCount)
        {
            base.FeedBack(StringResource.MSG_FRIEND_CANNOT_ADD_FRIEND_MORE);
            return;
        }

        if (string.IsNullOrEmpty(input.text))
        {
            FeedBack(StringResource.MSG_FRIEND_INPUT_FRIEND_ID, -200);
            return;
        }

        int fID = -1;
        try
        {
            fID = int.Parse(input.text);
        }
        catch
        {
            base.FeedBack(StringResource.MSG_FRIEND_INPUT_FRIEND_ID);
            input.text = string.Empty;
            return;
        }

        Server.instance.Send(new CMFriendAdd(fID), new EventReceiver(this.gameObject, "OnAddResponse"));
        input.text = string.Empty;
    }

    /// <summary>
    /// Sends the row's friendId; OnAgreeResponse handles the reply, and OnRefuseClicked below does
    /// the same with OnRefuseResponse.
    /// </summary>
    void OnAgreeClicked(GameObject sender)
    {
        FriendAddItem item = sender.GetComponent<FriendAddItem>();
        Log_QL.Debug("Agree " + item.friend.friendId);

        Server.instance.Send(new CMFriendAddAgree(item.friend.friendId), new EventReceiver(this.gameObject, "OnAgreeResponse"));
    }

    void OnRefuseClicked(GameObject sender)
    {
        FriendAddItem item = sender.GetComponent<FriendAddItem>();
        Log_QL.Debug("Refuse " + item.friend.friendId);

        Server.instance.Send(new CMFriendAddRefuse(item.friend.friendId), new EventReceiver(this.gameObject, "OnRefuseResponse"));
    }


    /// <summary>
    /// Only failures produce output here. Each known error code shows a message, several codes
    /// share the id prompt, and unknown codes are logged. A success returns with nothing refreshed.
    /// </summary>
    void OnAddResponse(EventReceiver r)
    {
        if (!CheckMessage<SMFriendAdd>(r))
            return;

        if (!(r.message is SMFriendAdd))
        {
            Log_QL.Warn("Invalid message. " + r.message);
            return;
        }

        SMFriendAdd message = r.message as SMFriendAdd;
        if (message.errCode != SMFriendAdd.ERR_OK)
        {
            switch (message.errCode)
            {
                case SMFriendAdd.ERR_PLAYER_NOT_FOUND:
                    FeedBack(StringResource.MSG_FRIEND_INPUT_FRIEND_ID);
                    break;
                case SMFriendAdd.ERR_FRIEND_ALREADY_ADDED:
                    FeedBack(StringResource.MSG_FRIEND_ALREADY_ADDED);
                    break;
                case SMFriendAdd.ERR_CANNOT_ADD_FRIEND_MORE:
                    FeedBack(StringResource.MSG_FRIEND_CANNOT_ADD_FRIEND_MORE);
                    break;
                case SMFriendAdd.ERR_TARGET_CANNOT_ADD_FRIEND_MORE:
                    FeedBack(StringResource.MSG_FRIEND_TARGET_CANNOT_ADD_FRIEND_MORE);
                    break;
                case SMFriendAdd.ERR_TARGET_NOT_ONLINE:
                    FeedBack(StringResource.MSG_FRIEND_INPUT_FRIEND_ID);
                    break;
                case SMFriendAdd.ERR_FRIEND_ID_IS_INVALID:
                    FeedBack(StringResource.MSG_FRIEND_INPUT_FRIEND_ID);
                    break;
                case SMFriendAdd.ERR_CANNOT_ADD_SELF:
                    FeedBack(StringResource.MSG_FRIEND_CANNOT_ADD_SELF);
                    break;
                default:
                    Log_QL.Warn("Friend add fail. " + message.errCode);
                    break;
            }
            return;
        }
    }

    /// <summary>
    /// On success the pending list and count are reloaded from the friend manager before the
    /// current page is redrawn; failures return silently.
    /// </summary>
    void OnAgreeResponse(EventReceiver r)
    {
        if (!CheckMessage<SMFriendAddAgree>(r))
            return;

        if (!(r.message is SMFriendAddAgree))
        {
            // 消息格式错误
            return;
        }

        SMFriendAddAgree message = r.message as SMFriendAddAgree;
        if (message.errCode != SMFriendAddAgree.ERR_OK)
        {
            // 添加失败
            return;
        }

        _friends = GameManager.instance.friendManager.GetAddFriends();
        totalItemsCount = GameManager.instance.friendManager.GetAddFriendCount();

        RefreshCurrPage();
    }

    /// <summary>
    /// Reloads the same way as OnAgreeResponse, but redraws through ShowPageInfo and ShowPage at
    /// currPageIndex.
    /// </summary>
    void OnRefuseResponse(EventReceiver r)
    {
        if (!CheckMessage<SMFriendAddRefuse>(r))
            return;

        if (!(r.message is SMFriendAddRefuse))
        {
            // 消息格式错误
            return;
        }

        SMFriendAddRefuse message = r.message as SMFriendAddRefuse;
        if (message.errCode != SMFriendAddRefuse.ERR_OK)
        {
            return;
        }

        _friends = GameManager.instance.friendManager.GetAddFriends();
        totalItemsCount = GameManager.instance.friendManager.GetAddFriendCount();

        ShowPageInfo();
        ShowPage(currPageIndex);
    }
    public override float HidePageInfo()
    {
        firstItemOffset = 144;
        return base.HidePageInfo();
    }
}

/// <summary>
/// Lists current friends, shows their count against the friend limit and deletes a friend after
/// confirmation.
/// </summary>
public class FriendListPage : ScrollPage
{
    public GameObject prefab;
    public UILabel countLabel;

    FriendListItem clickedItem;
    Friend[] _friends;

    protected override void GetData()
    {
        base.GetData();

        showRuneCount = false;
        showHeroCount = false;

        _friends = GameManager.instance.friendManager.GetFriends();
        totalItemsCount = GameManager.instance.friendManager.GetFriendCount();

        // Shown as count/limit, so 12 friends with a limit of 30 gives 12/30. OnFriendDelResponse
        // rewrites it after a delete.
        countLabel.text = string.Format("{0}/{1}", totalItemsCount, GameManager.instance.playerManager.playerData.friendCount);

        itemsInterval = 128;
        _noOfItemsPerScreen = panelHeight * 0.8f / itemsInterval;
    }

    protected override void InitializeVariables()
    {
        base.InitializeVariables();

        itemPrefab = prefab;
    }

    protected override void ShowItemsInfo(int itemIndex, int infoIndex)
    {
        base.ShowItemsInfo(itemIndex, infoIndex);
        FriendListItem item = itemObjs[itemIndex].GetComponent<FriendListItem>();
        Transform trans = item.headIcon.GetComponent<Transform>();
        trans.localPosition = new Vector3(trans.localPosition.x, trans.localPosition.y, -25);

        item.friend = _friends[infoIndex];
        item.SetDeleteClickListener(new MessageReceiver(this.gameObject, "OnDeleteClicked"));
        item.SetHeadIconClickListener(new MessageReceiver(this.gameObject, "OnIconClicked"));
    }

    /// <summary>
    /// Stores the row before opening the confirm dialog, because SendMsg, named in okFunc, reads
    /// its friend id after confirmation.
    /// </summary>
    void OnDeleteClicked(GameObject go)
    {
        clickedItem = go.GetComponent<FriendListItem>();

        ModelDialog(StringResource.MSG_WHETHER_DELETE_FRIEND);
        okFunc = "SendMsg";
    }

    void SendMsg()
    {
        HideModelDialog();
        Server.instance.Send(new CMFriendDel(clickedItem.friend.friendId), new EventReceiver(this.gameObject, "OnFriendDelResponse"));
    }

    /// <summary>
    /// On success, reloads the friends and count, rewrites the count label and redraws the current
    /// page; failures return silently.
    /// </summary>
    void OnFriendDelResponse(EventReceiver r)
    {
        if (!CheckMessage<SMFriendDel>(r))
            return;

        if (!(r.message is SMFriendDel))
        {
            return;
        }

        SMFriendDel message = r.message as SMFriendDel;
        if (message.errCode != SMFriendDel.ERR_OK)
        {
            return;
        }

        Log_QL.Debug("Friend deleted");

        _friends = GameManager.instance.friendManager.GetFriends();
        totalItemsCount = GameManager.instance.friendManager.GetFriendCount();

        countLabel.text = string.Format("{0}/{1}", totalItemsCount, GameManager.instance.playerManager.playerData.friendCount);

        RefreshCurrPage();
    }

    /// <summary>
    /// Works like FriendAddPage.OnIconClicked, but sets ToFriendListPage as returnMessage.
    /// </summary>
    void OnIconClicked(GameObject go)
    {
        if (itemFuncNotResponsable == true)
        {
            return;
        }

        HeadIcon ico = go.GetComponent<HeadIcon>();
        HeroInfoPage.instance.hero2Show = ico.heroInfo;
        HeroInfoPage.instance.returnMessage = "ToFriendListPage";
        GameGUI.instance.SendMessage("ToSingleHeroPage");
    }

    void OnBackClick()
    {
        GameGUI gameGUI = NGUITools.FindInParents<GameGUI>(this.gameObject);
        if (gameGUI)
        {
            gameGUI.SendMessage("ToMainPage");
        }
    }

    void OnAddClick()
    {
        GameGUI gameGUI = NGUITools.FindInParents<GameGUI>(this.gameObject);
        if (gameGUI)
        {
            gameGUI.SendMessage("ToFriendAddPage");
        }
    }

    public override float HidePageInfo()
    {
        return base.HidePageInfo();
    }
}

/// <summary>
/// Shows fight friends fetched from the server, working out its own page count.
/// </summary>
public class FriendsPage : ScrollPage
{
    /// <summary>
    /// Time.time of the last successful fetch; -1 means none has succeeded yet, so the first show
    /// always requests.
    /// </summary>
    float lastRequestTime = -1f;
    List<FightFriendManager.FriendData> friends = new List<FightFriendManager.FriendData>();

    protected override void InitializeVariables()
    {
        base.InitializeVariables();

        itemPrefab = Resources.Load("PageItems/friendItem") as GameObject;
    }

    /// <summary>
    /// Sends a request when no fetch has succeeded yet or the last success is more than 300 seconds
    /// old, for example at time 400 after a fetch at 50. Otherwise the rows stay as they were. The
    /// base ShowPageInfo is not called, and 0.2 is always returned.
    /// </summary>
    public override float ShowPageInfo()
    {
        bool doRequest = false;

        if (lastRequestTime < 0)
        {
            doRequest = true;
        }
        else
        {
            if (Time.time - lastRequestTime > 300f)
            {
                doRequest = true;
            }
        }

        if (doRequest)
        {
            Server.instance.Send(new CMFightFriends(), new EventReceiver(this.gameObject, "GetFriendList"));
        }

        return 0.2f;
    }

    void GetFriendList(EventReceiver eventReceiver)
    {
        // A nonzero code, a reply of another type or a nonzero errCode leaves the list and
        // lastRequestTime unchanged, so the next show requests again.
        if (eventReceiver.code != 0)
        {
            return;
        }

        if (!(eventReceiver.message is SMFightFriends))
        {
            return;
        }

        SMFightFriends message = eventReceiver.message as SMFightFriends;
        if (message.errCode != SMFightFriends.ERR_OK)
        {
            return;
        }

        lastRequestTime = Time.time;
        friends.Clear();
        friends.AddRange(message.friends);

        totalItemsCount = friends.Count;
        pagesCount = 1;
        // Counts pages by repeated subtraction. 45 items at 20 per page go from 45 to 25 to 5,
        // giving 3 pages; 40 items give 2, and an empty list still gives 1.
        int mod = totalItemsCount;
        while (mod > noOfItemsPerPage)
        {
            mod -= noOfItemsPerPage;
            pagesCount++;
        }

        // Redraws from the first page, then shows the page label.
        ShowPage(0);

        NGUITools.SetActive(pageLabel.gameObject, true);
    }

    protected override void ShowItemsInfo(int itemIndex, int infoIndex)
    {
        FriendItem item = itemObjs[itemIndex].GetComponent<FriendItem>();
        // Fills only the card data, looked up from the friend's card id.
        item.cardData = CardTable.GetCardData(friends[infoIndex].card.cardId);
    }

    public override float HidePageInfo()
    {
        return base.HidePageInfo();
    }
}
