/*
 * Reads the reply to an energy purchase. On ERR_OK it holds the remaining gold, the new energy
 * total and how many purchases are left, and run pushes gold and energy into the player manager.
 */
using System.IO;

namespace GameNetwork {
	public class SMBuyEnergy : SMMessage
	{
        public const int ERR_OK = 0 ;
        /*===============服务器内部错误================*/
        public const int ERR_SERVER_INTERNAL_ERROR = -1 ;
        /*============金币不足===============*/
        public const int ERR_GOLD_NOT_ENOUGH = 1;
        /*==============该等级不准购买更多活力=======*/
        public const int ERR_CANNOT_BUY_MORE_TIME = 2 ;

		public int errCode;

        public int gold;
		public int currentEnergy;
        public int remainTime;

		public SMBuyEnergy() {
			msgId = (ushort)MSGID_GAMESVR.SM_BUY_ENERGY;
		}

		public override void readFromStream(Stream stream) {
			var reader = new BinaryReader(stream);
			// Read as a signed byte, so a byte of 0xFF arrives as -1, which matches
			// ERR_SERVER_INTERNAL_ERROR.
			errCode = reader.ReadSByte();
			if (errCode != ERR_OK) {
				return;
			}

            gold = reader.ReadInt32();
			currentEnergy = reader.ReadInt32();
            // One unsigned byte (0–255). It is kept on the message, but run does not apply it.
            remainTime = reader.ReadByte();
		}

		public override void run(EventReceiver eventReceiver) {
			if (errCode == ERR_OK) {
                GameManager.instance.playerManager.gold = gold;
                GameManager.instance.playerManager.UpdateEnergy(currentEnergy);
			}

			if (eventReceiver != null) {
				eventReceiver.Send();
			}
		}
	}
}
