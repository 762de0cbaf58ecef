/*
 * Sets the battle lineup as five card indexes, each written as a signed byte, so -1 fits but
 * values must stay within -128..127.
 */
using System.IO;

namespace GameNetwork
{
    public class CMEmbattle : CMPlayerMessage
    {
        public int cardIndex1;
        public int cardIndex2;
        public int cardIndex3;
        public int cardIndex4;
        public int cardIndex5;

        public CMEmbattle()
        {
            msgId = CM_PROTOCOL.CM_EMBATTLE;
        }

        public override void writeToStream(Stream stream)
        {
            base.writeToStream(stream);
            BinaryWriter writer = new BinaryWriter(stream);

            // When this message is embedded in a fight message, its body follows a second copy of
            // the account and session ids.
            writer.Write((sbyte)cardIndex1);
            writer.Write((sbyte)cardIndex2);
            writer.Write((sbyte)cardIndex3);
            writer.Write((sbyte)cardIndex4);
            writer.Write((sbyte)cardIndex5);
        }
    }
} 
