/*
 * Shows a scrolling list of purchase offers from a fixed price table, with one item per MoneyPrice
 * entry, and logs which offer was clicked. GetData sets the item count from the table and
 * InitializeVariables loads the item prefab. ShowItemsInfo fills each item object from its table
 * row and routes the object's click back to OnItemClick on this page.
 */
using UnityEngine;

/// <summary>
/// 充值购买金币页
/// </summary>
public class BuyMoneyPage : ScrollPage {

    /// <summary>
    /// 金币兑换元宝的价格列表
    /// </summary>
    private MoneyPrice[] prices = new MoneyPrice[] {
        new MoneyPrice(99, 9),
        new MoneyPrice(999, 99),
        new MoneyPrice(9999, 999),
        new MoneyPrice(99999, 9999),
        new MoneyPrice(999999, 99999),
        new MoneyPrice(9999999, 999999),
    };

    protected override void GetData() {
        base.GetData();
        // The scroll base is told to build exactly prices.Length items, so adding an entry to the
        // table adds a row.
        totalItemsCount = prices.Length;
    }

    protected override void InitializeVariables() {
        base.InitializeVariables();
        itemPrefab = Resources.Load("PageItems/buyMoneyItem") as GameObject;
    }

    protected override void ShowItemsInfo(int itemIndex, int infoIndex) {
        base.ShowItemsInfo(itemIndex, infoIndex);
        // itemIndex picks the on-screen object and infoIndex picks the table row; for example,
        // infoIndex 0 gives count 99 at price 9.
        var item = itemObjs[itemIndex].GetComponent<BuyMoneyItem>();
        item.count = prices[infoIndex].count;
        item.price = prices[infoIndex].price;

        UIButtonMessage btnMsg = itemObjs[itemIndex].GetComponent<UIButtonMessage>();
        // The button component is added only when the object lacks one, so repeated calls for the
        // same object leave a single UIButtonMessage.
        if (!btnMsg) {
            btnMsg = itemObjs[itemIndex].AddComponent<UIButtonMessage>();
        }
        btnMsg.target = gameObject;
        btnMsg.functionName = "OnItemClick";
    }

    /// <summary>
    /// UIButtonMessage calls this with the clicked item as sender, and the handler only logs that
    /// item's count and price.
    /// </summary>
    void OnItemClick(GameObject sender) {
        var buyMoneyItem = sender.GetComponent<BuyMoneyItem>();
        if (buyMoneyItem == null) {
            Log_QL.Error("Component not found.");
            return;
        }

        Log_QL.Debug("OnItemClick " + buyMoneyItem.count + " : " + buyMoneyItem.price);
    }

    void OnBackClick() {
        var gameGUI = NGUITools.FindInParents<GameGUI>(gameObject);
        if (gameGUI) {
            gameGUI.SendMessage("ToMallPage");
        }
    }

    /// <summary>
    /// 价格结构
    /// </summary>
    public struct MoneyPrice {
        public int count;
        public int price;

        public MoneyPrice(int count, int price) {
            this.count = count;
            this.price = price;
        }
    }
}
