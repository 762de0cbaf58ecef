/*
 * Sends a card breakthrough request: the card uid, a one-byte count, then each extra card uid as
 * an int.
 */
using System.IO;

namespace GameNetwork
{
    public class CMCardTupo : CMPlayerMessage
    {
        //卡牌突破请求
        public int _cardUid;
        private int[] _addCardUids;

        public CMCardTupo(int cardUid, int[] addCardUids)
        {
            msgId = CM_PROTOCOL.CM_CARDTUPO;
            _cardUid = cardUid;
            _addCardUids = addCardUids;
        }

        public override void writeToStream(Stream stream)
        {
            base.writeToStream(stream);
            BinaryWriter writer = new BinaryWriter(stream);

            writer.Write(_cardUid);
            if (_addCardUids == null)
            {
                // Unlike the level-up message, the count here is a byte, so a null array becomes a
                // single 0 byte.
                writer.Write((byte)0);
                return;
            }
            // The count byte can express 0..255 entries.
            writer.Write((byte)_addCardUids.Length);
            foreach (int uid in _addCardUids)
            {
                writer.Write(uid);
            }
        }
    }
} 
