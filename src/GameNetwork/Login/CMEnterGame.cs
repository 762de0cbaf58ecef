/*
 * Serializes an enter-game request: three 4-byte little-endian ints (session id, account id,
 * account session id) and one byte for gsId, 13 bytes in all. sessionId is public so
 * LoginMsgCommunicator can overwrite it with the SMInit value.
 */
using System.IO;

namespace GameNetwork.Login
{
	public class CMEnterGame : TCPMessage
	{
		public int sessionId;
		int accountId;
		int accountSessionId;
		byte gsId;

		public CMEnterGame(int sessionId, int accountId, int accountSessionId, byte gsId)
		{
			msgId = (ushort)MSGID_LOGIN.CM_ENTER_GAME;
			this.sessionId = sessionId;
			this.accountId = accountId;
			this.accountSessionId = accountSessionId;
			this.gsId = gsId;
		}

		public override void writeToStream(Stream stream)
		{
			var writer = new BinaryWriter(stream);
			writer.Write(sessionId);
			writer.Write(accountId);
			writer.Write(accountSessionId);
			writer.Write(gsId);
		}
	}
}
