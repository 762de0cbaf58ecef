/*
 * Reads the result of combining card fragments. On ERR_OK the body holds the fragment id and
 * count, two stone counts, a full card record and the new money balance. run applies only the
 * money, then notifies the receiver.
 */
using System.IO;
using GameNetwork.Data;
using PersistentData;

namespace GameNetwork {
	public class SMCardFragmentCombine: SMMessage {
		public SMCardFragmentCombine() {
			msgId = (ushort)MSGID_GAMESVR.SM_CARDFRAGMENTCOMBINE;
		}
        /// <summary>
        /// card fragment combine rsp code
        /// </summary>
        public static readonly int ERR_OK = 0x00;
        /// <summary>
        /// These codes are static readonly fields rather than constants, so their values are read
        /// at run time and cannot serve as switch case labels.
        /// </summary>
        public static readonly int ERR_SERVER_INTERNAL_ERROR = -1;
        public static readonly int ERR_FRAGMENT_TEMPLATE_NOT_FOUND = 0x01;
        public static readonly int ERR_FRAGMENT_NOT_ENOUGH = 0x02;
        public static readonly int ERR_MONEY_NOT_ENOUGH = 0x03;

		public int errCode;
        public int fragmentId;
        public int fragmentCount;
        public int soulStoneCount;
        public int spiritStoneCount;
        public CardInfo cardInfo;
        public int money;

		public override void run(EventReceiver eventReceiver) {
			if (errCode == ERR_OK) {
                GameManager.instance.playerManager.money = money;
			}

			if (eventReceiver != null) {
				eventReceiver.Send();
			}

		}

		public override void readFromStream(Stream stream) {
			var reader = new BinaryReader(stream);
			errCode = reader.ReadSByte();
			
            if (errCode != ERR_OK) {
				return;
			} 

			fragmentId = reader.ReadInt32();
            fragmentCount = reader.ReadInt32();
            soulStoneCount = reader.ReadInt32();
            spiritStoneCount = reader.ReadInt32();
			
			// The card is parsed with CardInfo.read, so its full 40 bytes are consumed before
			// money is read.
			cardInfo = new CardInfo(); 
            cardInfo.read(reader);
		 
            money = reader.ReadInt32();
		}
	}
}
