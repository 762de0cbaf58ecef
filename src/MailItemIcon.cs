using Data;
using UnityEngine;

public class MailItemIcon : MonoBehaviour
{
    public HeadIcon headIcon;
    public UISprite itemIcon;

    public void SetMailInfo(GameNetwork.MailInfo mail)
    {
        switch (mail.itemKind)
        {
            case 0:
                this.SetItemIcon("Icon_money");
                break;

            case 1:
                this.SetItemIcon("Icon_gold");
                break;

            case 3:
                this.headIcon.gameObject.SetActive(true);
                this.headIcon.cardData = DAO.CardTable.GetCardData(mail.itemId);
                this.itemIcon.gameObject.SetActive(false);
                break;

            case 4:
                this.SetItemIcon("Icon_Soul");
                break;

            case 5:
                this.SetItemIcon("Icon_Runefrag");
                break;

            case 6:
                this.headIcon.gameObject.SetActive(true);
                this.headIcon.cardData = DAO.CardTable.GetCardData(DAO.CardFragmentListTable.GetCardData(mail.itemId).cardId);
                this.headIcon.isFrag = true;
                this.itemIcon.gameObject.SetActive(false);
                break;

            case 7:
                this.headIcon.gameObject.SetActive(false);
                this.itemIcon.gameObject.SetActive(false);
                break;

            case 8:
                this.SetItemIcon("Icon_RefinedSoul");
                break;

            case 9:
                this.SetItemIcon("Icon_StrengthenStone");
                break;

            case 2:
                this.SetItemIcon("Icon_energy");
                break;
        }
    }

    private void SetItemIcon(string spriteName)
    {
        this.headIcon.gameObject.SetActive(false);
        if (this.itemIcon.atlas.GetSprite(spriteName) == null)
        {
            this.itemIcon.gameObject.SetActive(false);
        }
        else
        {
            this.itemIcon.gameObject.SetActive(true);
            this.itemIcon.spriteName = spriteName;
        }
    }

    private void SetMsg()
    {
        NGUITools.SetActive(this.headIcon.gameObject, false);
        this.itemIcon.spriteName = "Icon_MSG";
    }
}
