/*
 * Shows a card's head icon and name, where assigning cardData forwards it to the icon and writes
 * the name.
 */
using UnityEngine;

public class FriendItem : MonoBehaviour
{
	public HeadIcon icon;
	public UILabel nameLabel;

	private Data.CardData _cardData;

	[HideInInspector]
	public Data.CardData cardData{
		get{return _cardData;}
		set
		{
			_cardData = value;
			icon.cardData = _cardData;
			// The value must not be null, because its name is read at once.
			nameLabel.text = _cardData.name;
		}
	}
}
