/*
 * Serializes a queue-check request as three 4-byte little-endian ints: session id, account id and
 * account session id. LoginMsgCommunicator replaces sessionId with the SMInit value before
 * sending.
 */
using System.IO;

namespace GameNetwork.Login
{
	public class CMQueueCheck : TCPMessage
	{
		public int sessionId;
		int accountId;
		int accountSessionId;

		public CMQueueCheck(int sessionId, int accountId, int accountSessionId)
		{
			msgId = (ushort)MSGID_LOGIN.CM_QUEUE_CHECK;
			this.sessionId = sessionId;
			this.accountId = accountId;
			this.accountSessionId = accountSessionId;
		}

		public override void writeToStream(Stream stream)
		{
			var writer = new BinaryWriter(stream);
			writer.Write(sessionId);
			writer.Write(accountId);
			writer.Write(accountSessionId);
		}
	}
}
