/*
 * Submits a recharge: after the base ids it writes the amount as an int and then orderId through
 * the shared string writer.
 */
using System.IO;
using System.Text;

namespace GameNetwork
{
    //请求充值
    public class CMRecharge : CMPlayerMessage
    {
        public int rechargeAmount;
        public string orderId; //pc app Receipt

        public CMRecharge(int rechargeAmount, string orderId)
        {
            msgId = CM_PROTOCOL.CM_PAY;
            this.rechargeAmount = rechargeAmount;
            this.orderId = orderId;
        }

        public override void writeToStream(Stream stream)
        {
            base.writeToStream(stream);
            BinaryWriter writer = new BinaryWriter(stream, Encoding.Unicode);

            writer.Write(rechargeAmount);
            // The order string goes last, so a reader must parse it after the amount.
            writeS(writer, orderId);
        }
    }
}
