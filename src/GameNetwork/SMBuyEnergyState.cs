/*
 * Reads the energy-purchase state, where the body layout depends on the status byte. run applies
 * nothing and only notifies the receiver.
 */
using System.IO;

namespace GameNetwork {
	public class SMBuyEnergyState : SMMessage
	{
		public const int ERR_OK = 0;
		public const int ERR_SERVER_INTERNAL_ERROR = -1 ;
		public const int ERR_CANNOT_BUY_MORE_TIME = 1 ;
		public const int ERR_CANNOT_BUY_MORE_TIME_AND_NEXT = 2 ;

		public int errCode ;
        public int remainTime;

        public int gold;

		public int nextLevelAddTime;
		public int nextLevelNeedGold;

		public SMBuyEnergyState() {
			msgId = (ushort)MSGID_GAMESVR.SM_BUY_ENERGY_STATE;
		}

		public override void readFromStream(Stream stream) {
			var reader = new BinaryReader(stream);
			errCode = reader.ReadSByte();
			if (errCode == ERR_OK) {
				// On ERR_OK a gold value follows only when remainTime is above 0. When remainTime
				// is 0 the body ends there and gold keeps its previous value.
				remainTime = reader.ReadByte();
                if(remainTime > 0)
    		        gold = reader.ReadInt32() ;
			}
			else if (errCode == ERR_CANNOT_BUY_MORE_TIME) {
				// For ERR_CANNOT_BUY_MORE_TIME this byte is nextLevelAddTime, and a gold value
				// follows only if it is non-zero. Other statuses, including
				// ERR_CANNOT_BUY_MORE_TIME_AND_NEXT, carry no body.
				nextLevelAddTime = reader.ReadByte();
                if (nextLevelAddTime > 0)
					nextLevelNeedGold = reader.ReadInt32();
			}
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
