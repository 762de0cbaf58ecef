/*
 * Parses the login server's opening message: two 4-byte little-endian ints, a session id then a
 * protocol version. LoginMsgCommunicator copies the session id into the pending request.
 */
using System.IO;

namespace GameNetwork.Login
{
	public class SMInit : TCPMessage
	{
		public int sessionId;
		public int protocolVersion;
		
		public SMInit()
		{
			msgId = (ushort)MSGID_LOGIN.SM_INIT;
		}
		
		public override void readFromStream(Stream stream)
		{
			var reader = new BinaryReader(stream);
			sessionId = reader.ReadInt32();
			protocolVersion = reader.ReadInt32();
		}
	}
}
