/*
 * Parses the reply to one in-app recharge and, on success, overwrites the player's gold with the
 * total the server sends. gold and orderId are read only when the leading status byte is ERR_OK.
 */
using System.IO;

namespace GameNetwork {
	public class SMAppleRecharge: SMMessage {
		public SMAppleRecharge() {
			msgId = (ushort)MSGID_GAMESVR.SM_APPLE_RECHARGE;
		}

        /// <summary>
        /// RSP_OK				= 0x00, // 成功
//RSP_INVALID_COUNT		= 0x01, // 无效的产品数量
//RSP_INVALID_PRODUCT_ID	= 0x02, // 无效的product id
//RSP_INVALID_RECEIPT		= 0x03, // 无效的回执
        /// </summary>
        public const int ERR_OK = 0;
        public const int ERR_INVALID_COUNT = 1;
        public const int ERR_INVALID_PRODUCT_ID = 2;
        public const int ERR_INVALID_RECEIPT = 3;

		public int errCode;
        public string orderId;

        public int gold;

		public override void readFromStream(Stream stream) {
			var reader = new BinaryReader(stream, System.Text.Encoding.Unicode);
			// The status is read as a signed byte and compared with the constants 0–3 above. For
			// any non-zero status, the gold and orderId reads are skipped.
			errCode = reader.ReadSByte();
			if (errCode != ERR_OK) {
				Log_QL.Warn("SMRecharge error. errCode=" + errCode);
				return;
			}

			gold = reader.ReadInt32();
            orderId = TCPMessage.readS(reader);
		}

		public override void run(EventReceiver eventReceiver) {
			if (errCode == ERR_OK) {
				// Assigns rather than adds, so gold becomes the server's new total.
				GameManager.instance.playerManager.gold = gold;
			}

			if (eventReceiver != null) {
				eventReceiver.Send();
			}

		}
	}
}
