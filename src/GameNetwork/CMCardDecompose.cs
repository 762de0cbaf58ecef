/*
 * Asks to decompose one card, sending its cardUid as a four-byte int after the account and session
 * ids.
 */
using System.IO;
using System.Text;

namespace GameNetwork
{
    public class CMCardDecompose : CMPlayerMessage
    {
        //卡牌分解
        public int cardUid;

        public CMCardDecompose()
        {
            msgId = CM_PROTOCOL.CM_CARDDECOMPOSE;
        }

        public override void writeToStream(Stream stream)
        {
            base.writeToStream(stream);
            // The Unicode encoding only matters for strings, and none are written here.
            BinaryWriter writer = new BinaryWriter(stream, Encoding.Unicode);

            writer.Write(cardUid);
        }
    }
} 
