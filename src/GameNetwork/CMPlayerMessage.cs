/*
 * Base for player requests: each subclass shown starts its body with the static accountId and
 * sessionId. These ids are shared by all instances and must be set before sending.
 */
using System.IO;

namespace GameNetwork
{
    public abstract class CMPlayerMessage : TCPMessage
    {
        public static int accountId;
        public static int sessionId;

        protected CMPlayerMessage()
        { }

        public override void writeToStream(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);

            writer.Write(accountId);
            writer.Write(sessionId);
        }
    }
}
