/*
 * Serializes a third-party bind request: session id as a 4-byte int, type as one byte, id as an
 * 8-byte long, then account id and account session id as ints, 21 bytes in all.
 */
using System.IO;

namespace GameNetwork.Login
{
	public class CMThirdPartyBindRequest : TCPMessage
	{
		public int sessionId;
		int type;
		long id;
		int accountId;
		public int accountSessionId;

		public CMThirdPartyBindRequest(int sid, long id, int type, int accId, int accSid)
		{
			msgId = (ushort)MSGID_LOGIN.CM_THIRDPARTY_BIND_REQUEST;
			this.type = type;
			sessionId = sid;
			this.id = id;
			accountId = accId;
			accountSessionId = accSid;
		}

		public override void writeToStream(Stream stream)
		{
			var writer = new BinaryWriter(stream);

			writer.Write(sessionId);
			// Only the low 8 bits of type are sent, so it arrives unchanged only within 0 to 255.
			writer.Write((byte)type);
			writer.Write(id);
			writer.Write(accountId);
			writer.Write(accountSessionId);
		}
	}
}
