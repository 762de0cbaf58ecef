/*
 * Claims the full-collection reward for one quality, sent as a single byte after the account and
 * session ids.
 */
using System.IO;

namespace GameNetwork
{
    public class CMCardRegistAdvAccept : CMPlayerMessage
    {
        //卡牌全收集领奖
        public int quality;

        public CMCardRegistAdvAccept()
        {
            msgId = CM_PROTOCOL.CM_CARDREGIST_ADVAWARD;
        }

        public override void writeToStream(Stream stream)
        {
            base.writeToStream(stream);
            BinaryWriter writer = new BinaryWriter(stream);

            // Only values 0..255 survive the cast.
            writer.Write((byte)quality);
        }
    }
} 
