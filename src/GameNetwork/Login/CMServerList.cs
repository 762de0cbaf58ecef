/*
 * Serializes a server-list request: session id, account id and account session id as 4-byte ints,
 * then the two version codes and a one-byte includeZero flag, 21 bytes in all.
 * LoginMsgCommunicator sets sessionId and the last three public fields from Server just before
 * sending.
 */
using System.IO;

namespace GameNetwork.Login
{
	public class CMServerList : TCPMessage
	{
		public int sessionId;
		int accountId;
		int accountSessionId;

		public int serverVersionCode;
		public int clientVersionCode;
		public byte includeZero;

		public CMServerList(int sid, int accountId, int accSid)
		{
			msgId = (ushort)MSGID_LOGIN.CM_SERVER_LIST;
			sessionId = sid;
			this.accountId = accountId;
			accountSessionId = accSid;
		}

		public override void writeToStream(Stream stream)
		{
			var writer = new BinaryWriter(stream);
			writer.Write(sessionId);
			writer.Write(accountId);
			writer.Write(accountSessionId);
			writer.Write(serverVersionCode);
			writer.Write(clientVersionCode);
			writer.Write(includeZero);
		}
	}
}
