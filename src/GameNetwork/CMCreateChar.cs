/*
 * Creates a character: the name goes out through the shared string writer on a Unicode writer,
 * followed by the chosen first card id as an int.
 */
using System.IO;
using System.Text;

namespace GameNetwork
{
    public class CMCreateChar : CMPlayerMessage
    {
        //创建新角色
        public string playerName;
        public int firstCardId;

        public CMCreateChar()
        {
            msgId = CM_PROTOCOL.CM_CREATECHAR;
        }

        public override void writeToStream(Stream stream)
        {
            base.writeToStream(stream);
            BinaryWriter writer = new BinaryWriter(stream, Encoding.Unicode);

            // The name must precede the card id, because that is the order the fields are laid
            // out.
            writeS(writer, playerName);
            writer.Write(firstCardId);
        }
    }
}
