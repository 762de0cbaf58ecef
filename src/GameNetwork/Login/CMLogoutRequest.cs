/*
 * Serializes a logout request as two 4-byte ints, the session id then the account id. sessionId is
 * public so LoginMsgCommunicator can stamp in the SMInit session before sending.
 */
using System.IO;

namespace GameNetwork.Login
{
	public class CMLogoutRequest : TCPMessage
	{
		public int sessionId;
		int accountId;
		
		public CMLogoutRequest(int sid, int accountId) {
			msgId = (ushort)MSGID_LOGIN.CM_LOGOUT_REQUEST;
			sessionId = sid;
			this.accountId = accountId;
		}

		public override void writeToStream(Stream stream)
		{
			var writer = new BinaryWriter(stream);

			writer.Write(sessionId);
			writer.Write(accountId);
		}
	}
}
