/*
 * Reads the reply to buying money. On ERR_OK, run overwrites both money and gold in the player
 * manager with the server's totals.
 */
using System.IO;

namespace GameNetwork {
	public class SMBuyMoney : SMMessage
	{
        public const int ERR_OK = 0 ;
        /*===============服务器内部错误================*/
        public const int ERR_SERVER_INTERNAL_ERROR = -1 ;
        /*============金币不足===============*/
        public const int ERR_GOLD_NOT_ENOUGH = 1;
        public const int ERR_CANNOT_BUY_MORE_TIME = 2 ;

		public int errCode;

        public int gold;
        public int money;
        public int remainTime;

		public SMBuyMoney() {
			msgId = (ushort)MSGID_GAMESVR.SM_BUY_MONEY;
		}

		public override void readFromStream(Stream stream) {
			var reader = new BinaryReader(stream);
			errCode = reader.ReadSByte();
			if (errCode != ERR_OK) {
				return;
			}

			// Wire order is money, then gold, then a one-byte remainTime. Swapping the first two
			// reads would swap the two balances.
			money = reader.ReadInt32();
			gold = reader.ReadInt32();
			remainTime = reader.ReadByte();
		}

		public override void run(EventReceiver eventReceiver) {
			if (errCode == ERR_OK) {
				GameManager.instance.playerManager.money = money;
				GameManager.instance.playerManager.gold = gold;
			}

			if (eventReceiver != null) {
				eventReceiver.Send();
			}
		}
	}
}
