/*
 * Requests the card fragment list with an empty body after the base account and session ids.
 */
using System.IO;

namespace GameNetwork
{
    public class CMCardFragmentList : CMPlayerMessage
    {
        public CMCardFragmentList()
        {
            msgId = CM_PROTOCOL.CM_LIST_CARDFRAG;
        }

        public override void writeToStream(Stream stream)
        {
            base.writeToStream(stream);
        }
    }
} 
