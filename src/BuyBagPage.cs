using GameNetwork;
using UnityEngine;

/// <summary>
/// The mall's panel to buy card bag or rune bag space (MallPage.buyBagPagePrefab and buyRuneBagPagePrefab, runeBag
/// tells which; MallPage shows it after its own bag limit check). Its buy button asks with a QuestionDialog2 whether to
/// spend the price in gold for one bundle of slots; continuing sends CMBuyCardBag / CMBuyRuneBag, whose SM sets the
/// bag size and the gold in GameManager. The game server refuses past the bag limits and, for the rune bag, below
/// GameConfig.BUY_RUNEBAG_NEED_LEVEL.
/// </summary>
public class BuyBagPage : MonoBehaviour
{
    public bool runeBag;

    private int price
    {
        get { return runeBag ? GameConfig.RUNEBAG_PRICE : GameConfig.CARDBAG_PRICE; }
    }

    void OnBuyClick()
    {
        string text = runeBag ? StringResource.TEXT_BUY_RUNEBAG_TEXT : StringResource.TEXT_BUY_CARDBAG_TEXT;
        int bundle = runeBag ? GameConfig.RUNEBAG_BUNDLE : GameConfig.CARDBAG_BUNDLE;
        GameGUI.ShowQuestionDialog(string.Format(text, price, bundle), gameObject, "OnBuyContinue", null);
    }

    void OnBuyContinue()
    {
        if (GameManager.instance.playerManager.gold < price)
        {
            GameGUI.ShowRechargeDialog(StringResource.MSG_MALL_GOLD_NOT_ENOUGH);
        }
        else if (runeBag)
        {
            CMBuyRuneBag msg = new CMBuyRuneBag();
            msg.count = 1;
            Server.instance.Send(msg, new EventReceiver(gameObject, "OnBuyRuneBagResponse"));
        }
        else
        {
            CMBuyCardBag msg = new CMBuyCardBag();
            msg.count = 1;
            Server.instance.Send(msg, new EventReceiver(gameObject, "OnBuyCardBagResponse"));
        }
    }

    void OnBuyCardBagResponse(EventReceiver r)
    {
        if (r.message is SMBuyCardBag)
        {
            ShowResult((r.message as SMBuyCardBag).errCode);
        }
    }

    void OnBuyRuneBagResponse(EventReceiver r)
    {
        if (r.message is SMBuyRuneBag)
        {
            ShowResult((r.message as SMBuyRuneBag).errCode);
        }
    }

    // The error codes are the same in both replies (4 only for the rune bag).
    void ShowResult(int errCode)
    {
        if (errCode == SMBuyRuneBag.ERR_OK)
        {
            OnCloseClick();
        }
        else if (errCode == SMBuyRuneBag.ERR_GOLD_NOT_ENOUGH)
        {
            GameGUI.ShowRechargeDialog(StringResource.MSG_MALL_GOLD_NOT_ENOUGH);
        }
        else if (errCode == SMBuyRuneBag.ERR_CANNOT_BUY_RUNEBAG_MORE)
        {
            GameGUI.ShowMessageDialog(runeBag ? StringResource.MSG_RUNEBAG_IS_MAX : StringResource.MSG_CARDBAG_IS_MAX, null);
        }
        else if (errCode == SMBuyRuneBag.ERR_PLAYER_LEVEL_TOO_LOW)
        {
            GameGUI.ShowMessageDialog(string.Format(StringResource.OPEN_AT_LEVEL, GameConfig.BUY_RUNEBAG_NEED_LEVEL), null);
        }
    }

    void OnCloseClick()
    {
        NGUITools.SetActive(gameObject, false);
    }
}
