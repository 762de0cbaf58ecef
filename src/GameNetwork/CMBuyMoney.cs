/*
 * Requests a money purchase; the body carries only the base account and session ids.
 */
using System.IO;

namespace GameNetwork
{
    public class CMBuyMoney : CMPlayerMessage
    {
        public CMBuyMoney()
        {
            msgId = CM_PROTOCOL.CM_BUYMONEY;
        }

        public override void writeToStream(Stream stream)
        {
            base.writeToStream(stream);
        }
    }
}
