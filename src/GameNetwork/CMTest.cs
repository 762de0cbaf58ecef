/*
 * Test message that derives straight from TCPMessage, so no account or session ids precede its int
 * id and its string, which is sent through the shared writer.
 */
using System.IO;
using System.Text;

namespace GameNetwork
{
    public class CMTest : TCPMessage
    {
        public int id;
        public string msg;

        public CMTest(int id, string msg)
        {
            msgId = TCP_PROTOCOL.TCP_TEST;
            this.id = id;
            this.msg = msg;
        }

        public override void writeToStream(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream, Encoding.Unicode);
            writer.Write(id);
            writeS(writer, msg);
        }
    }
}
