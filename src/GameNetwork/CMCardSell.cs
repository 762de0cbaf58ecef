/*
 * Asks to sell cards by writing an int count followed by each card uid, all after the base account
 * and session ids.
 */
using System.IO;

namespace GameNetwork
{
    public class CMCardSell : CMPlayerMessage
    {
        private int[] _sellCardUids;

        public CMCardSell(int[] sellCardUids)
        {
            msgId = CM_PROTOCOL.CM_CARDSELL;
            _sellCardUids = sellCardUids;
        }

        public override void writeToStream(Stream stream)
        {
            base.writeToStream(stream);
            BinaryWriter writer = new BinaryWriter(stream);

            // When no array was given, a zero count goes out and nothing follows it.
            if (_sellCardUids == null)
            {
                writer.Write((int)0);
                return;
            }
            writer.Write(_sellCardUids.Length);
            foreach (int uid in _sellCardUids)
            {
                writer.Write(uid);
            }
        }
    }
}
