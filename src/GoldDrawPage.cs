/*
 * Runs the gold-paid card draw. On show it hides both labels and asks the server for the current
 * draw state, then fills the labels from drawTime and needGold when the reply succeeds. A one-card
 * draw checks bag room and the gold cost locally, sends CMGoldCardDraw, and on success updates the
 * state from the reply and spawns a GoldDrawPlayPage with the cost and drawn items.
 */
using UnityEngine;
using GameNetwork;

/// <summary>
/// 金币抽卡页
/// </summary>
public class GoldDrawPage : Page {

    public UILabel label2;
    public UILabel label3;

    public PageInfo drawPlayPagePrefab;
    public Vector3 drawPlayPageOffset = new Vector3(0, 0, -200);

    /// <summary>
    /// Both values come from the server, and needGold stays 0 until the first state reply, so an
    /// early click passes the local gold check.
    /// </summary>
    private int drawTime;
    private int needGold;

    public override float ShowPageInfo() {
        label2.enabled = false;
        label3.enabled = false;
        GameNetwork.Server.instance.Send(new GameNetwork.CMGoldCardDrawState(), new EventReceiver(gameObject, "OnStateResponse"));
        return 0.1f;
    }

    void OnStateResponse(EventReceiver r) {
        if (!(r.message is GameNetwork.SMGoldCardDrawState)) {
            return;
        }
        var msg = r.message as GameNetwork.SMGoldCardDrawState;
        // On a failed reply, both labels stay hidden.
        if (msg.errCode != (int)ERROR_CODE.SUCCESS) {
            return;
        }

        drawTime = msg.drawTime;
        needGold = msg.needGold;

        label2.enabled = true;
        label3.enabled = true;
        label2.text = string.Format(StringResource.TEXT_GOLD_DRAW_TIME, drawTime);
        label3.text = string.Format(StringResource.TEXT_GOLD_DRAW_NEED_GOLD, needGold);
    }

    void OnBackClick() {
        var gameGUI = NGUITools.FindInParents<GameGUI>(gameObject);
        if (gameGUI) {
            gameGUI.SendMessage("ToMallPage");
        }
    }

    void OnDraw1Click() {
        if (GameManager.instance.heroManager.isFull) {
            FeedBack(StringResource.MSG_CARDBAG_IS_FULL);
            return;
        }
        // Compares against the last cost the server reported rather than a local value.
        if (GameManager.instance.playerManager.gold < needGold) {
            Log_QL.Debug("Gold not enough");
            FeedBack(StringResource.MSG_CARD_DRAW_NEED_GOLD_NOT_ENOUGH);
            return;
        }
        Server.instance.Send(new CMGoldCardDraw { count = 1 }, new EventReceiver(gameObject, "OnResponseMessage"));
    }

    void OnResponseMessage(EventReceiver r) {
        if (!CheckMessage<SMGoldCardDraw>(r)) {
            return;
        }
        var msg = r.message as SMGoldCardDraw;
        if (msg == null) {
            return;
        }
        if (msg.errCode != (int)ERROR_CODE.SUCCESS) {
            return;
        }

        // The draw reply carries the next state, so the labels are refreshed without another state
        // request.
        drawTime = msg.drawTime;
        needGold = msg.needGold;
        label2.text = string.Format(StringResource.TEXT_GOLD_DRAW_TIME, msg.drawTime);
        label3.text = string.Format(StringResource.TEXT_GOLD_DRAW_NEED_GOLD, msg.needGold);

        if (!drawPlayPagePrefab) {
            return;
        }

        // The result page is created under the parent, moved to drawPlayPageOffset, deactivated,
        // and then shown through PageInfo.
        var drawGO = NGUITools.AddChild(transform.parent.gameObject, drawPlayPagePrefab.gameObject);
        var drawPlayPage = drawGO.GetComponent<GoldDrawPlayPage>();
        drawPlayPage.SetCard(msg.needGold, msg.items);
        
        var drawPI = drawGO.GetComponent<PageInfo>();
        drawGO.SetActive(false);
        drawGO.transform.localPosition = drawPlayPageOffset;
        drawPI.ShowPage();
    }
}
