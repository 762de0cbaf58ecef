/*
 * Hero row for selling. Assigning heroInfo fills the icon, name and job sprite, starts an effect
 * on the price label for cards marked for sale, and writes the sale price.
 */
using UnityEngine;

public class HeroSaleItem : HeroHeadItem {
	public UILabel nameLabel;
	public UILabel moneyLabel;
	public UIToggle check;
	
	public HeroInfo heroInfo
	{
		set{
			_heroInfo = value;
			headIcon.heroInfo = _heroInfo;
			nameLabel.text = _heroInfo.name;


			
			jobSprite.spriteName = Job2Sprite(_heroInfo.cardData.job);

			// Only starts the effect, with nothing here stopping it when a later hero is not for
			// sale.
			if(PersistentData.GameDataManager.IsCardForSale(value)){

				moneyLabel.SendMessage(LSString.StartEffect);
			}

			// The price is looked up in the special table by heroDataId first. Otherwise it comes
			// from the table keyed by quality and level, and when neither table has a row the
			// label is blanked.
			Data.CardExpSpData cardExpSpData = DAO.CardExpSpTable.GetCardData(_heroInfo.heroDataId);
			if(cardExpSpData != null){
				moneyLabel.text = cardExpSpData.price.ToString(StringResource.FMT_MONEY_FORMAT);
			}else{
				Data.CardExpData cardExpData = DAO.CardExpTable.GetCardData(_heroInfo.quality, _heroInfo.level);
				if(cardExpData != null){
					moneyLabel.text = cardExpData.gameMoney.ToString(StringResource.FMT_MONEY_FORMAT);
				}else{
					moneyLabel.text = string.Empty;
				}
			}
		}
		get{ return _heroInfo;}
	}
}
