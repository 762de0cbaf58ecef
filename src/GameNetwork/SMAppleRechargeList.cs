/*
 * Reads the table of recharge products, each entry holding an amount, a gold value and a product
 * id, and then only notifies the receiver. run stores nothing itself.
 */
using System.IO;

namespace GameNetwork {
	public class SMAppleRechargeList: SMMessage {
		public SMAppleRechargeList() {
			msgId = (ushort)MSGID_GAMESVR.SM_APPLE_RECHARGE_LIST;
		}

		public global::Data.RechargeData[] list;

		public override void readFromStream(Stream stream) {
			var reader = new BinaryReader(stream, System.Text.Encoding.Unicode);

            // The count is one unsigned byte, so the list holds 0–255 entries.
            var count = reader.ReadByte();
            list = new global::Data.RechargeData[count];

            for (int i = 0; i < count; i++)
            {
                list[i].rechargeAmount = reader.ReadInt32();
                list[i].gold = reader.ReadInt32();
                list[i].productId = TCPMessage.readS(reader);
            }
		}

		public override void run(EventReceiver eventReceiver) {

			if (eventReceiver != null) {
				eventReceiver.Send();
			}

		}
	}
}
