/*
 * Draws a mail's attachment. Card and card-fragment rewards show a HeadIcon with the card's data,
 * while currencies and materials show a named atlas sprite through SetItemIcon. SetMailInfo and
 * SetMsg are reached through SendMessage from the mail entries.
 */
using Data;
using UnityEngine;

public class MailItemIcon : MonoBehaviour
{
    public HeadIcon headIcon;
    public UISprite itemIcon;

    public void SetMailInfo(GameNetwork.MailInfo mail)
    {
        // itemKind is cast to ItemType. A kind not listed below leaves both icons as they were,
        // and Rune hides both.
        switch ((GameNetwork.ItemType)mail.itemKind)
        {
            case GameNetwork.ItemType.Money:
                this.SetItemIcon("Icon_money");
                break;

            case GameNetwork.ItemType.Gold:
                this.SetItemIcon("Icon_gold");
                break;

            case GameNetwork.ItemType.Card:
                this.headIcon.gameObject.SetActive(true);
                this.headIcon.cardData = DAO.CardTable.GetCardData(mail.itemId);
                this.itemIcon.gameObject.SetActive(false);
                break;

            case GameNetwork.ItemType.SoulStone:
                this.SetItemIcon("Icon_Soul");
                break;

            case GameNetwork.ItemType.RuneFragment:
                this.SetItemIcon("Icon_Runefrag");
                break;

            case GameNetwork.ItemType.CardFragment:
                this.headIcon.gameObject.SetActive(true);
                // A fragment id is first resolved to its cardId through the fragment table and
                // then to the card itself, and the head icon is flagged as a fragment.
                this.headIcon.cardData = DAO.CardTable.GetCardData(DAO.CardFragmentListTable.GetCardData(mail.itemId).cardId);
                this.headIcon.isFrag = true;
                this.itemIcon.gameObject.SetActive(false);
                break;

            case GameNetwork.ItemType.Rune:
                this.headIcon.gameObject.SetActive(false);
                this.itemIcon.gameObject.SetActive(false);
                break;

            case GameNetwork.ItemType.SpiritStone:
                this.SetItemIcon("Icon_RefinedSoul");
                break;

            case GameNetwork.ItemType.StrStone:
                this.SetItemIcon("Icon_StrengthenStone");
                break;

            case GameNetwork.ItemType.Energy:
                this.SetItemIcon("Icon_energy");
                break;
        }
    }

    private void SetItemIcon(string spriteName)
    {
        this.headIcon.gameObject.SetActive(false);
        // If the atlas has no sprite of that name, the icon object is hidden instead of keeping
        // its previous sprite.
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

    /// <summary>
    /// Used for mails without an attachment. It sets the message sprite but does not activate
    /// itemIcon.
    /// </summary>
    private void SetMsg()
    {
        NGUITools.SetActive(this.headIcon.gameObject, false);
        this.itemIcon.spriteName = "Icon_MSG";
    }
}
