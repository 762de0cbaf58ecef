/*
 * Registers cards into a collection slot given by quality, row and index, which the constructor
 * squeezes into one byte each. The slot is followed by a short count and then the card uids.
 */
using System.IO;

namespace GameNetwork
{
    public class CMCardRegist : CMPlayerMessage
    {
        byte quality, row, index;
        int[] cardUids;

        public CMCardRegist(int quality, int row, int index, int[] cardUids)
        {
            this.quality = (byte)quality;
            this.row = (byte)row;
            this.index = (byte)index;
            this.cardUids = cardUids;
            msgId = CM_PROTOCOL.CM_CARDREGIST;
        }

        public override void writeToStream(Stream stream)
        {
            base.writeToStream(stream);
            BinaryWriter writer = new BinaryWriter(stream);

            writer.Write(quality);
            writer.Write(row);
            writer.Write(index);
            // The count is 16 bits while each uid is a full int; for example, three uids add 2 +
            // 12 bytes.
            writer.Write((short)cardUids.Length);
            for (int i = 0; i < cardUids.Length; i++)
            {
                writer.Write(cardUids[i]);
            }
        }
    }
} 
