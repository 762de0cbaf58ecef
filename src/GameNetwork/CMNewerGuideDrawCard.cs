/*
 * Requests the tutorial card draw; nothing follows the account and session ids the base class
 * writes.
 */
using System.IO;

namespace GameNetwork
{
    public class CMNewerGuideDrawCard : CMPlayerMessage
    {
        public CMNewerGuideDrawCard()
        {
            msgId = CM_PROTOCOL.CM_NEWGUIDE_DRAWCARD;
        }

        public override void writeToStream(Stream stream)
        {
            base.writeToStream(stream);
        }
    }
} 
