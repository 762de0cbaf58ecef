/*
 * Parses the queue-check reply with the same layout as SMEnterGame. SERVER_FULL brings a 4-byte
 * queue position, and OK brings a game-server id byte and a 4-byte session id. Any other code ends
 * the message, leaving those fields at 0.
 */
using System.IO;

namespace GameNetwork.Login
{
	public class SMQueueCheck : TCPMessage
	{
		public const int OK = 0;
		public const int SERVER_DOWN = 8;
		public const int SERVER_FULL = 15;
		public const int NOT_IN_QUEUE = 23;
		public int errCode;
		public int queueNo;
		public int gsId;
		public int sessionId;
		
		public SMQueueCheck()
		{
			msgId = (ushort)MSGID_LOGIN.SM_QUEUE_CHECK;
		}
		
		public override void readFromStream(Stream stream)
		{
			var reader = new BinaryReader(stream);
			errCode = reader.ReadByte();
			if (errCode == SERVER_FULL) {
				queueNo = reader.ReadInt32();
				return;
			}
			if (errCode != OK) { return; }
			gsId = reader.ReadByte();
			sessionId = reader.ReadInt32();
		}
	}
}
