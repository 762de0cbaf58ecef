/*
 * Reads the reply to buying more card bag space. On ERR_OK the server sends the new card count and
 * the remaining gold, and run writes both into player state as absolute values before notifying
 * the receiver.
 */
using System.IO;

namespace GameNetwork
{
    public class SMBuyCardBag : SMMessage
    {
        public const int ERR_OK = 0;
        public const int ERR_GOLD_NOT_ENOUGH = 1;
        public const int ERR_CANNOT_BUY_CARDBAG_MORE = 2;


        public int errCode;
        public int cardCount;
        public int gold;

        public SMBuyCardBag()
        {
            msgId = (ushort)MSGID_GAMESVR.SM_BUY_CARDBAG;
        }

        public override void readFromStream(Stream stream)
        {
            var reader = new BinaryReader(stream);
            errCode = reader.ReadSByte();
            if (errCode != ERR_OK)
            {
                return;
            }

            // Wire order is card count first, then gold.
            cardCount = reader.ReadInt32();
            gold = reader.ReadInt32();
        }

        public override void run(EventReceiver eventReceiver)
        {
            if (errCode == ERR_OK)
            {
                GameManager.instance.playerManager.playerData.cardCount = cardCount;
                GameManager.instance.playerManager.gold = gold;
            }

            if (eventReceiver != null)
            {
                eventReceiver.Send();
            }
        }
    }
}
