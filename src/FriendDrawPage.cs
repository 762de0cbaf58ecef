/*
 * Lets the player spend friend points on one or ten card draws. Each click first checks locally
 * that the card bag has room and that enough draws are affordable, then sends CMCardDraw. The
 * matching response handler checks the error code, refreshes the two labels from player data, and
 * spawns a FriendDrawPlayPage beside this page, handing it the drawn items.
 */
using UnityEngine;
using GameNetwork;

/// <summary>
/// 友情点抽卡页
/// </summary>
public class FriendDrawPage : Page {

    public UILabel label2;
    public UILabel label3;

    /// <summary>
    /// This is the prefab for the result page; if it is unassigned, a successful draw still updates
    /// the labels but shows nothing.
    /// </summary>
    public PageInfo drawOnePlayPagePrefab;
    public Vector3 drawOnePlayPageOffset = new Vector3(0, 0, -200);


    public override float ShowPageInfo() {
        UpdateLabels();
        return 0.1f;
    }

    void OnBackClick() {
        var gameGUI = NGUITools.FindInParents<GameGUI>(gameObject);
        if (gameGUI) {
            gameGUI.SendMessage("ToMallPage");
        }
    }

    void OnDraw1Click() {
        // The bag check runs before the affordability check, so a full bag reports the bag message
        // even when points are also short.
        if (GameManager.instance.heroManager.isFull) {
            FeedBack(StringResource.MSG_CARDBAG_IS_FULL);
            return;
        }
        if (GameManager.instance.playerManager.GetFriendPointCanDrawCardTime() < 1) {
            Log_QL.Debug("Friend point not enough. " + GameManager.instance.playerManager.playerData.friendPoint );
            FeedBack(StringResource.MSG_FRIENDPOINT_NOT_ENOUGH);
            return;
        }
        Server.instance.Send(new CMCardDraw { count = 1 }, new EventReceiver(gameObject, "OnDraw1Response"));
    }

    void OnDraw10Click() {
        if (GameManager.instance.heroManager.isFull) {
            FeedBack(StringResource.MSG_CARDBAG_IS_FULL);
            return;
        }
        // The threshold equals the requested count, so ten draws need at least ten affordable
        // draws; with nine, the request is never sent.
        if (GameManager.instance.playerManager.GetFriendPointCanDrawCardTime() < 10) {
            Log_QL.Debug("Friend point not enough. " + GameManager.instance.playerManager.playerData.friendPoint);
            FeedBack(StringResource.MSG_FRIENDPOINT_NOT_ENOUGH);
            return;
        }
        Server.instance.Send(new CMCardDraw { count = 10 }, new EventReceiver(gameObject, "OnDraw10Response"));
    }

    void OnDraw1Response(EventReceiver r) {
        if (!CheckMessage<SMCardDraw>(r)) {
            return;
        }
        var msg = r.message as SMCardDraw;
        if (msg == null) {
            return;
        }
        if (msg.errCode != (int)ERROR_CODE.SUCCESS) {
            Log_QL.Warn("SMCardDraw response error. " + msg.errCode);
            return;
        }
        UpdateLabels();
        ShowDrawOnePlayPage(msg.items);
    }

    void OnDraw10Response(EventReceiver r) {
        var msg = r.message as SMCardDraw;
        if (msg == null) {
            return;
        }
        if (msg.errCode != (int)ERROR_CODE.SUCCESS) {
            Log_QL.Warn("SMCardDraw response error. " + msg.errCode);
            return;
        }
        UpdateLabels();
        ShowDrawOnePlayPage(msg.items);
    }

    /// <summary>
    /// Fills two format strings, one with the current friend points and one with the number of
    /// draws those points can pay for.
    /// </summary>
    void UpdateLabels() {
        int fp = GameManager.instance.playerManager.playerData.friendPoint;
        label2.text = string.Format(StringResource.TEXT_FP_DRAW_HAVE_FP, fp);
        label3.text = string.Format(StringResource.TEXT_FP_DRAW_CAN_DRAW_TIME, 
            GameManager.instance.playerManager.GetFriendPointCanDrawCardTime());
    }

    void ShowDrawOnePlayPage(ItemInfo[] items) {
        if (!drawOnePlayPagePrefab) {
            return;
        }

        // The result page is parented to this page's parent rather than to this page, and is later
        // moved to drawOnePlayPageOffset (by default, z -200).
        var drawGO = NGUITools.AddChild(transform.parent.gameObject, drawOnePlayPagePrefab.gameObject);
        var drawPlayPage = drawGO.GetComponent<FriendDrawPlayPage>();
        drawPlayPage.SetItems(items);

        var drawPI = drawGO.GetComponent<PageInfo>();
        // The new object is deactivated and placed before ShowPage is called, which leaves its
        // activation to PageInfo.ShowPage.
        drawGO.SetActive(false);
        drawGO.transform.localPosition = drawOnePlayPageOffset;
        drawPI.ShowPage();
    }
}
