using Data;
using GameNetwork;
using LordeVia.SDK;
using UnityEngine;

/// <summary>
/// The recharge page (ToRechargePage): the game server's products (SMAppleRechargeList) as RechargeItem rows. A click
/// pays through the maker's SDK; the order id of a completed payment goes to the game server with CMRecharge, and
/// SMRecharge.run sets the gold the server counts. VideoShow plays the SDK's reward video.
/// </summary>
public class RechargePage : ScrollPage
{
    private RechargeData[] rechargeList = new RechargeData[0];

    protected override void InitializeVariables()
    {
        base.InitializeVariables();
        itemPrefab = Resources.Load(itemsPath + "rechargeItem") as GameObject;
        leftFunc = "ToMallPage";
        title = "chongzhi";
        showHeroCount = false;
        showRuneCount = false;
    }

    // The rows are shown once the product list has come.
    public override float ShowPageInfo()
    {
        Server.instance.Send(new CMAppleRechargeList(), new EventReceiver(gameObject, "OnRechargeListResponse"));
        return 0.2f;
    }

    private void OnRechargeListResponse(EventReceiver r)
    {
        if (!CheckMessage<SMAppleRechargeList>(r))
        {
            return;
        }
        rechargeList = (r.message as SMAppleRechargeList).list;
        base.ShowPageInfo();
    }

    protected override void GetData()
    {
        totalItemsCount = rechargeList.Length;
    }

    protected override void ShowItemsInfo(int itemIndex, int infoIndex)
    {
        itemObjs[itemIndex].GetComponent<RechargeItem>().data = rechargeList[infoIndex];
        UIButtonMessage msg = itemObjs[itemIndex].AddComponent<UIButtonMessage>();
        msg.target = gameObject;
        msg.functionName = "OnItemClick";
    }

    private void OnItemClick(GameObject sender)
    {
        RechargeData data = sender.GetComponent<RechargeItem>().data;
        GameSdk.Instance.Pay(data.productId, orderId => OnPayOver(data, orderId));
    }

    private void OnPayOver(RechargeData data, string orderId)
    {
        if (orderId == null)
        {
            Log_QL.Debug("Recharge not paid. " + data.productId);
            return;
        }
        Server.instance.Send(new CMRecharge(data.rechargeAmount, orderId), new EventReceiver(gameObject, "OnRechargeResponse"));
    }

    private void OnRechargeResponse(EventReceiver r)
    {
        if (CheckMessage<SMRecharge>(r) && (r.message as SMRecharge).errCode != SMRecharge.ERR_OK)
        {
            GameGUI.ShowMessageDialog(StringResource.MSG_RECHARGE_FAIL, null);
        }
    }

    public static void VideoShow()
    {
        GameSdk.Instance.ShowVideo(watched => Log_QL.Debug("Video watched: " + watched));
    }
}
