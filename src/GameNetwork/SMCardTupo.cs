/*
 * Reply to a card tupo request. On success it decodes the target card uid, its new card template
 * id, the new count, the uids of the consumed cards and the player's money. run removes the
 * consumed heroes, rebinds the target hero to the new template, stores the count and sets money.
 * Any non-zero code, including the negative ones, skips all of this and only signals the receiver.
 */
using System.IO;
namespace GameNetwork
{
	public class SMCardTupo : SMMessage
	{
		public const int ERR_OK = 0;
		public const int ERR_SERVER_INTERNAL_ERROR = -1;
		public const int ERR_CARD_TEMPLATE_NOT_FOUND = -2;							// Template date not found.
		public const int ERR_CARD_NOT_FOUND = 1;									// The card is not found.
		public const int ERR_CANT_TUPO_MORE = 2;									// 不能突破更多次了。
		public const int ERR_CANT_TUPO = 3;											// 该卡牌不能突破。
		public const int ERR_ADD_CARD_NOT_FOUND = 4;								// 不能突破用的卡牌没找到。
		public const int ERR_RUNE_TEMPLATE_NOT_FOUND = 5;							// 符文的模板数据没找到。
		public const int ERR_IS_NOT_EQUAL_CARDS = 6;								// 突破必须用和本体相同的卡。
		public const int ERR_NO_SELECT_ADD_CARDS = 7;								// 没有选择突破用的卡牌。
		public const int ERR_ADD_CARDS_NOT_ENOUGH = 8;								// 突破卡牌数量不够。不能突破
		public const int ERR_ADD_CARD_LEVEL_IS_NOT_MAX = 9;							// 在添加卡牌中，有等级不满的卡牌。不能突破。
		public const int ERR_PLAYER_LEVEL_TOO_LOW = 10;    							// 玩家等级不够，不能突破。
		public const int ERR_CARD_LEVEL_IS_NOT_MAX = 11;  							// 突破用卡牌的等级不满，不能突破
		public const int ERR_ADD_CARD_EQUIPED_RUNES = 12; 							// 突破的特殊卡有已经装备了符文，所以不能突破
		public const int ERR_MONEY_NOT_ENOUGH = 13;									// 钱不够。


		public int errCode;
		
		public int cardUid;
		public int cardId;
		public int tupoCount;
		public int[] addCardUids;
		public int money;
		
		public SMCardTupo()
		{
			msgId = (ushort)MSGID_GAMESVR.SM_CARD_TUPO;
		}
		
		override public void readFromStream(Stream stream)
		{
			BinaryReader br = new BinaryReader(stream);		
			errCode = br.ReadSByte();
			if(errCode != ERR_OK)
			{	
				return;
			}
			
			cardUid = br.ReadInt32();
			cardId = br.ReadInt32();
			tupoCount = br.ReadInt16();

			// The consumed-card list length is a signed 16-bit value. An empty list still yields a
			// zero-length array, so on success RemoveHeroes gets a non-null argument.
			int sizeUids = br.ReadInt16();
			addCardUids = new int[sizeUids];
			for(int i = 0; i < sizeUids; i++)
			{
				addCardUids[i] = br.ReadInt32();
			}
			
			money = br.ReadInt32();
		}
		
		override public void run(EventReceiver eventReceiver)
		{
			if(errCode == ERR_OK)
			{
				GameManager.instance.heroManager.RemoveHeroes(addCardUids);

                HeroInfo heroInfo = GameManager.instance.heroManager.GetHeroInfo(cardUid);
				// The hero's template is replaced with the table entry for the cardId in the
				// reply, so the hero follows whatever template the server reports.
				heroInfo.cardData = DAO.CardTable.GetCardData(cardId);

                heroInfo.heroData.topoCount = tupoCount;
				
				GameManager.instance.playerManager.money = money;
			}
			
			if(eventReceiver != null)
			{
				eventReceiver.Send();            
			}
		}				
		
	}


}
