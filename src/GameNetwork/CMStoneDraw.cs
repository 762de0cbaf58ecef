/*
 * Sends the stone draw request, whose body stops after the base account and session ids.
 */
using System.IO;

namespace GameNetwork
{
    //抽灵魂石
    public class CMStoneDraw : CMPlayerMessage
    {
        public CMStoneDraw()
        {
            msgId = CM_PROTOCOL.CM_STONEDRAW;
        }

        public override void writeToStream(Stream stream)
        {
            base.writeToStream(stream);
        }
    }
} 
