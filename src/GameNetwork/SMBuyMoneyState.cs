/*
 * Reads the money-purchase state. On ERR_OK it holds a one-byte remainTime followed by goldAmount
 * and money as Int32 values. run only notifies the receiver.
 */
using System.IO;

namespace GameNetwork {
	public class SMBuyMoneyState : SMMessage
	{
		public const int ERR_OK = 0;
		public const int ERR_SERVER_INTERNAL_ERROR = -1 ;
		public const int ERR_CANNOT_BUY_MORE_TIME = 1 ;

		public int errCode ;
        public int remainTime;

		public int goldAmount;
        public int money;

		public SMBuyMoneyState() {
			msgId = (ushort)MSGID_GAMESVR.SM_BUY_MONEY_STATE;
		}

		public override void readFromStream(Stream stream) {
			var reader = new BinaryReader(stream);
			errCode = reader.ReadSByte();
			// Any other status, including -1, leaves every field at its default.
			if (errCode != ERR_OK) {
				return;
			}

			remainTime = reader.ReadByte();

			goldAmount = reader.ReadInt32();
			money = reader.ReadInt32();
		}

		public override void run(EventReceiver eventReceiver) {
			if (errCode == ERR_OK) {

			}

			if (eventReceiver != null) {
				eventReceiver.Send();
			}
		}
	}
}
