/*
 * Parses the queue-cancel reply as one unsigned byte in errCode, which is matched against the
 * constants here, such as NOT_IN_QUEUE (23).
 */
using System.IO;

namespace GameNetwork.Login
{
	public class SMQueueCancel : TCPMessage
	{
		public const int OK = 0;
		public const int SERVER_DOWN = 8;
		public const int SERVER_FULL = 15;
		public const int NOT_IN_QUEUE = 23;
		public int errCode;

		public SMQueueCancel()
		{
			msgId = (ushort)MSGID_LOGIN.SM_QUEUE_CANCEL;
		}
		
		public override void readFromStream(Stream stream)
		{
			var reader = new BinaryReader(stream);
			errCode = reader.ReadByte();
		}
	}
}
