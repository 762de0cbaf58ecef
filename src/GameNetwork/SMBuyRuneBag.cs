/*
 * Reads the reply to buying rune bag space. On ERR_OK the server sends runeCount and the remaining
 * gold, and run writes them into playerData and the player manager before notifying the receiver.
 */
using System.IO;

namespace GameNetwork {
    public class SMBuyRuneBag : SMMessage
    {
        /// <summary>
        /// Codes 0–4 come from one signed status byte, and only ERR_OK is followed by a payload.
        /// </summary>
        public const int ERR_OK = 0;
        public const int ERR_GOLD_NOT_ENOUGH = 1;
        public const int ERR_CANNOT_BUY_RUNEBAG_MORE = 2;
        public const int ERR_INVALID_COUNT = 3;
        public const int ERR_PLAYER_LEVEL_TOO_LOW = 4;


        public int errCode;
        public int runeCount;
        public int gold;

        public SMBuyRuneBag()
        {
            msgId = (ushort)MSGID_GAMESVR.SM_BUY_RUNEBAG;
        }

        public override void readFromStream(Stream stream)
        {
            var reader = new BinaryReader(stream);
            errCode = reader.ReadSByte();
            if (errCode != ERR_OK)
            {
                return;
            }

            runeCount = reader.ReadInt32();
            gold = reader.ReadInt32();
        }

        public override void run(EventReceiver eventReceiver)
        {
            if (errCode == ERR_OK)
            {
                // Both values replace the stored ones rather than adjusting them.
                GameManager.instance.playerManager.playerData.runeCount = runeCount;
                GameManager.instance.playerManager.gold = gold;
            }

            if (eventReceiver != null)
            {
                eventReceiver.Send();
            }
        }
    }
}
