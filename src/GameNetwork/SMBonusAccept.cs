/*
 * Handles the reply to claiming a bonus. On ERR_OK it reads the bonus id, an optional reward item,
 * and fresh lists of completed and running bonuses, and run then adds the reward through
 * GameManager. Any other status leaves every payload field at its default.
 */
using System.IO;

namespace GameNetwork {
    public class SMBonusAccept : SMMessage
    {
        public const int ERR_OK = 0;
        public const int ERR_BONUS_NOT_FOUND = 1;
        public const int ERR_CANNOT_ACCEPT = 2;
        public const int ERR_BONUS_ALREADY_ACCEPTED = 3;
        public const int ERR_CARD_BAG_FULL = 4;

        public int errCode;

        public int bonusId;
        public ItemInfo item;

        public BonusInfo[] completeBonusList;
        public BonusInfo[] runningBonusList;

        public SMBonusAccept()
        {
            msgId = (ushort)MSGID_GAMESVR.SM_BONUS_ACCEPT;
        }

        public override void readFromStream(Stream stream)
        {
            var reader = new BinaryReader(stream, System.Text.Encoding.Unicode);
            errCode = reader.ReadSByte();
            if (errCode != ERR_OK)
            {
                return;
            }

            bonusId = reader.ReadInt32();

            // A non-zero flag byte means a reward item follows, as a type byte plus its body. When
            // the flag is 0, item stays null.
            var bonus = reader.ReadByte();
            if (bonus != 0) {
            	var type = reader.ReadByte();
            	item = ItemInfoFactory.Create(type);
                item.item.read(reader);
            }

            // Both list lengths come before any entry, so the two counts are read back to back.
            // They are signed 16-bit values, so a length of 0x8000 or more reads as negative, and
            // the array allocation throws OverflowException.
            var completeLen = reader.ReadInt16();
            completeBonusList = new BonusInfo[completeLen];

            var runningLen = reader.ReadInt16();
            runningBonusList = new BonusInfo[runningLen];

            for (int i = 0; i < completeLen; ++i)
            {
                // BonusInfo is a struct, so read has to be called on the array element itself;
                // calling it on a copy would leave the entry zeroed.
                completeBonusList[i].read(reader);
            }

            for (int i = 0; i < runningLen; ++i)
            {
                runningBonusList[i].read(reader);
            }
        }

        public override void run(EventReceiver eventReceiver)
        {
            if (errCode == ERR_OK)
            {
                // Called whenever the status is ERR_OK, with item as it was read, including null
                // when the flag byte was 0.
                GameManager.instance.AddItem(item);
            }

            if (eventReceiver != null)
            {
                eventReceiver.Send();
            }
        }
    }
}
