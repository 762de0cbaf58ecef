/*
 * Client request with no body of its own: the constructor sets the message id, and writing leaves
 * everything to the base class.
 */
using System.IO;

namespace GameNetwork
{
    //请求充值商品列表 (SMAppleRechargeList)
    public class CMAppleRechargeList : CMPlayerMessage
    {
        public CMAppleRechargeList()
        {
            msgId = (ushort)MSGID_GAMECLN.CM_APPLE_RECHARGE_LIST;
        }

        public override void writeToStream(Stream stream)
        {
            base.writeToStream(stream);
        }
    }
}
