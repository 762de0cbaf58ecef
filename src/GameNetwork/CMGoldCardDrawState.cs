/*
 * Queries the gold card draw state, sending only the account and session ids from the base class.
 */
using System.IO;

namespace GameNetwork
{
    public class CMGoldCardDrawState : CMPlayerMessage
    {
        public CMGoldCardDrawState()
        {
            msgId = CM_PROTOCOL.CM_GOLDCARDDRAWSTATE;
        }

        public override void writeToStream(Stream stream)
        {
            base.writeToStream(stream);
        }
    }
} 
