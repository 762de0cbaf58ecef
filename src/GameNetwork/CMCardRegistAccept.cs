/*
 * Claims the reward for a registered row, sending quality and row as one byte each after the base
 * ids.
 */
using System.IO;

namespace GameNetwork
{
    public class CMCardRegistAccept : CMPlayerMessage
    {
        //卡牌领奖
        public int quality;
        public int row;

        public CMCardRegistAccept()
        {
            msgId = CM_PROTOCOL.CM_CARDREGISTAWARD;
        }

        public override void writeToStream(Stream stream)
        {
            base.writeToStream(stream);
            BinaryWriter writer = new BinaryWriter(stream);

            // Both values must lie in 0..255, because larger ints keep only their low byte.
            writer.Write((byte)quality);
            writer.Write((byte)row);
        }
    }
} 
