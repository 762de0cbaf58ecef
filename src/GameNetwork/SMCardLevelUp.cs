/*
 * Reads the result of levelling up a card. On ERR_OK it holds the new money balance, the card's
 * uid, id and experience, and the uids of the cards that were added in. run applies the money,
 * updates the card and removes the added cards from the hero manager. A failure is only logged,
 * and the receiver is notified either way.
 */
using System.IO;

namespace GameNetwork {
	public class SMCardLevelUp : SMMessage
	{
        public const int ERR_OK = 0;
        /*============卡片模板没找到===========*/
        public const int ERR_CARD_TEMPLATE_NOT_FOUND = -1 ;
        /*===========经验模板没找到===========*/
        public const int ERR_EXP_TEMPLATE_NOT_FOUND = -2 ;
        /***************卡片未找到******************/
        public const int ERR_CARD_NOT_FOUND = 1;
        /*============金钱不足===============*/
        public const int MONEY_NOT_ENOUGH = 2;
        /*=============不能再升级了===========*/
        public const int ERR_CANT_LEVELUP = 3 ;
        /*=============添加的卡没找到===========*/
        public const int ERR_ADD_CARD_NOT_FOUND = 4;
        /*=============符文没找到================*/
        public const int ERR_RUNE_TEMPLATE_NOT_FOUND = 5 ;

		/// <summary>
		/// Set from a signed byte, so the negative codes -1 and -2 arrive as the bytes 0xFF and
		/// 0xFE.
		/// </summary>
		public int errCode;
        public int money;
        public int cardUid;
        public int cardId;
		public int cardExp;
        public int[] addCardUids;
		
        public SMCardLevelUp()
        {
            msgId = (ushort)MSGID_GAMESVR.SM_CARDLEVELUP;
        }

	    public override void run(EventReceiver eventReceiver) {
            if (errCode == ERR_OK)
            {
                GameManager.instance.playerManager.money = money;
                // LevelUp runs before RemoveHeroes. On ERR_OK, addCardUids is never null, even
                // when it holds zero entries, because the array is always created during the read.
                GameManager.instance.heroManager.LevelUp(cardUid, cardId, cardExp);
                GameManager.instance.heroManager.RemoveHeroes(addCardUids);
			}
			else
			{
				Log_QL.Warn("Card level up fail. " + errCode);
			}
			
			if(eventReceiver!=null)
			{
				eventReceiver.Send();
			}
	    }

	    public override void readFromStream(Stream stream) {
            var reader = new BinaryReader(stream);
			errCode = reader.ReadSByte();
            if (errCode != ERR_OK)
            {
				return;
			}
			
            money = reader.ReadInt32();
            cardUid = reader.ReadInt32();
            cardId = reader.ReadInt32();
			cardExp =  reader.ReadInt32();

            // A signed 16-bit count comes before the uids, which are 4 bytes each. For example,
            // three added cards take 2 + 12 = 14 bytes.
            var cnt = reader.ReadInt16();
            addCardUids = new int[cnt];
            for (int i = 0; i < cnt; ++i)
            {
                addCardUids[i] = reader.ReadInt32();
            }
	    }
	}
}
