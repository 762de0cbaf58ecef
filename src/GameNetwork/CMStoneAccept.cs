using System.IO;

namespace GameNetwork
{
    /// <summary>
    /// Accepts the stone offer with a body holding only the base account and session ids.
    /// </summary>
    public class CMStoneAccept : CMPlayerMessage
    {
        public CMStoneAccept()
        {
            msgId = CM_PROTOCOL.CM_STONEACCEPT;
        }

        public override void writeToStream(Stream stream)
        {
            base.writeToStream(stream);
        }
    }
} 
