/*
 * Keeps one selected CreateCharAnimUtil, swaps it on each type button, and turns its type into a
 * starting card id from GameManager's initial cards when creating. selectedType must already be
 * set before the first click, since both OnTypeClick and OnCreateClick read it. The reply either
 * shows a failure on label or loads gameSceneName.
 */
using UnityEngine;

// 创建角色场景: 输入名字, 选择职业(CreateCharAnimUtil.type), 发送CMCreateChar, 成功后进入游戏
public class CreateCharacterUI : MonoBehaviour
{
    public UIInput nameInput;
    public CreateCharAnimUtil selectedType;
    public UILabel label;
    public string gameSceneName = "game0";

    // 职业按钮(在CreateCharAnimUtil的物体上的UIButtonMessage): 隐藏上一个职业的说明, 显示所选的
    void OnTypeClick(GameObject button)
    {
        // The previous selection is hidden before it is replaced, so only one type's labels are
        // shown.
        selectedType.SendMessage("HideTypeLabel");
        selectedType = button.GetComponent<CreateCharAnimUtil>();
        selectedType.SendMessage("ShowTypeLabel");
    }

    void OnCreateClick()
    {
        GameNetwork.CMCreateChar msg = new GameNetwork.CMCreateChar();
        msg.playerName = nameInput.text;
        msg.firstCardId = GetFirstCardId(selectedType.type);
        GameNetwork.Server.instance.Send(msg, new EventReceiver(this.gameObject, "OnCreateChar"));
    }

    // 可选的初始卡牌中职业相同的一张 (job: 0 str, 1 dod, 2 gen)
    int GetFirstCardId(string type)
    {
        // Any type other than "dod" or "gen" counts as job 0. The first matching card in
        // GetInitCardIds order wins, and 0 is sent when no card matches.
        int job = type == "dod" ? 1 : type == "gen" ? 2 : 0;
        foreach (int cardId in GameManager.instance.GetInitCardIds())
        {
            if (DAO.CardTable.GetCardData(cardId).job == job)
            {
                return cardId;
            }
        }
        return 0;
    }

    void OnCreateChar(EventReceiver param)
    {
        GameNetwork.SMCreateChar message = param.message as GameNetwork.SMCreateChar;
        // A reply of another type counts as a failure too.
        if (message == null || message.errCode != GameNetwork.SMCreateChar.ERR_OK)
        {
            label.gameObject.SetActive(true);
            label.text = "Create fail.";
            return;
        }
        Application.LoadLevel(gameSceneName);
    }
}
