/*
 * Requests a rune draw from the shop chosen by shopType, which is written as a full four-byte int
 * after the account and session ids.
 */
using System.IO;
using System.Text;

namespace GameNetwork
{
    public class CMRuneDraw : CMPlayerMessage
    {
        public int shopType;

        public CMRuneDraw()
        {
            msgId = CM_PROTOCOL.CM_RUNEDRAW;
        }

        public override void writeToStream(Stream stream)
        {
            base.writeToStream(stream);
            BinaryWriter writer = new BinaryWriter(stream, Encoding.Unicode);

            writer.Write(shopType);
        }
    }
} 
