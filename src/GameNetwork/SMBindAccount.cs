/*
 * Reads a single signed status byte for an account-binding request and passes control to the
 * receiver. Callers compare errCode with the constants 0–7 below.
 */
using System.IO;

namespace GameNetwork {
	public class SMBindAccount: SMMessage {
		public SMBindAccount() {
			msgId = (ushort)MSGID_GAMESVR.SM_BIND_ACCOUNT;
		}

        public const int ERR_OK = 0;
        public const int RESPONSE_SESSION_INVALID = 1;
        public const int RESPONSE_ACCOUNT_NOT_FOUND = 2;
        public const int RESPONSE_ALREADY_BIND = 3;
        public const int RESPONSE_TARGET_ACCOUNT_ALREADY_BIND = 4;
        public const int RESPONSE_TARGET_ACCOUNT_NOT_FOUND = 5;
        public const int RESPONSE_TARGET_ACCOUNT_PASSWORD_INVALID = 6;
        public const int RESPONSE_INVALID_ACCOUNT_TYPE = 7;

		public int errCode;

		public override void readFromStream(Stream stream) {
			var reader = new BinaryReader(stream);

			// Nothing else is read, even when the status is ERR_OK.
			errCode = reader.ReadSByte();
		}

		/// <summary>
		/// No player state changes here; acting on errCode is left to whatever the receiver
		/// notifies.
		/// </summary>
		public override void run(EventReceiver eventReceiver) {
			if (eventReceiver != null) {
				eventReceiver.Send();
			}
		}
	}
}
