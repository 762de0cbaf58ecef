/*
 * Sends the stone adjust request, with nothing after the account and session ids from the base
 * class.
 */
using System.IO;

namespace GameNetwork
{
    //定位灵魂石
    public class CMStoneAdjust : CMPlayerMessage
    {
        public CMStoneAdjust()
        {
            msgId = CM_PROTOCOL.CM_STONEADJUST;
        }

        public override void writeToStream(Stream stream)
        {
            base.writeToStream(stream);
        }
    }
}
