/*
 * Reads the result of decomposing a card. On ERR_OK it holds the card's uid and two stone counts.
 * run changes no game state; it only notifies the receiver, which is left to read these fields.
 */
using System.IO;

namespace GameNetwork {
	public class SMCardDecompose: SMMessage {
		public SMCardDecompose() {
			msgId = (ushort)MSGID_GAMESVR.SM_CARD_DECOMPOSE;
		}

        /// <summary>
        /// card rsp code 
        /// </summary>
        public const int ERR_OK = 0;
        public const int ERR_SERVER_INTERNAL_ERROR = -1;
        /// <summary>
        /// 卡片没找到
        /// </summary>
        public const int ERR_CARD_NOT_FOUND = 1;
        /// <summary>
        /// 卡片不能分解
        /// </summary>
        public const int ERR_CARD_CANNOT_DECOMPOSE = 2;
        /// <summary>
        /// 卡片为主将
        /// </summary>
        public const int ERR_CARD_IS_MAIN_CARD = 3;

		public int errCode;
        public int cardUid;
        public int soulStoneCount;
        public int spiritStoneCount;

		public override void readFromStream(Stream stream) {
			var reader = new BinaryReader(stream);
			// A signed byte, so -1 for an internal error can be represented alongside 1–3.
			errCode = reader.ReadSByte();
			if (errCode != ERR_OK) {
				return;
			}

            // Three Int32 values in this order. They are set only on success, so after a failure
            // they stay 0.
            cardUid = reader.ReadInt32();
            soulStoneCount = reader.ReadInt32();
            spiritStoneCount = reader.ReadInt32();
		}

		public override void run(EventReceiver eventReceiver) {
			if (eventReceiver != null) {
				eventReceiver.Send();
			}
		}
	}
}
