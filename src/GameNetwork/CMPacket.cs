/*
 * Bundles a main message and optional appended messages into one packet: the main one first, then
 * an int count, then each appended one. writeMessage frames each message. It writes a two-byte
 * placeholder and the message id, lets the message write its body, then seeks back to fill in the
 * length.
 */
using System.IO;
using System.Text;

namespace GameNetwork
{
    public class CMPacket : TCPMessage
    {
        public TCPMessage mainMessage;
        public TCPMessage[] appendMessages;

        public CMPacket()
        {
            msgId = TCP_PROTOCOL.TCP_PACKET;
        }

        public override void writeToStream(Stream stream)
        {
            // Back-patching the length needs seeking, so a forward-only stream gets only a logged
            // error.
            if (!stream.CanSeek)
            {
                Log_QL.Error("Stream cannot seek.");
                return;
            }
            BinaryWriter writer = new BinaryWriter(stream, Encoding.Unicode);
            writeMessage(stream, mainMessage);
            if (appendMessages == null) writer.Write((int)0);
            else
            {
                writer.Write(appendMessages.Length);
                foreach (var item in appendMessages)
                {
                    writeMessage(stream, item);
                }
            }
        }

        private void writeMessage(Stream stream, TCPMessage message)
        {
            if (message == null)
            {
                Log_QL.Error("Message is null.");
                return;
            }
            BinaryWriter writer = new BinaryWriter(stream, Encoding.Unicode);
            long posBefore = stream.Position;
            writer.Write((ushort)0);
            writer.Write(message.msgId);
            message.writeToStream(stream);
            long posAfter = stream.Position;
            stream.Seek(posBefore, SeekOrigin.Begin);
            // The length spans the whole frame, including its own two bytes; for example, if the
            // id and body take 12 bytes, 14 is written.
            writer.Write((ushort)(posAfter - posBefore));
            stream.Seek(posAfter, SeekOrigin.Begin);
        }
    }
}
