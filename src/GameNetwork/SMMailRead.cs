/*
 * Decodes the reply to marking a mail read: an error code and, on success, the remaining seconds.
 * Both fields are private with no accessors, and run only signals the receiver.
 */
using System.IO;

namespace GameNetwork
{
	public class SMMailRead : SMMessage
	{
		public const int ERR_OK = 0;
		public const int ERR_MAIL_NOT_FOUND = 1;

		private int errCode;
		private int remainSeconds;
		
		public SMMailRead(){
			msgId = (ushort)MSGID_GAMESVR.SM_MAIL_READ;
		}
		
		public override void readFromStream(Stream stream){
			BinaryReader reader = new BinaryReader(stream, System.Text.Encoding.Unicode);
			errCode = reader.ReadSByte();
			if(errCode != ERR_OK){
				return;
			}
			remainSeconds = reader.ReadInt32();
		}
		
		public override void run(EventReceiver eventReceiver){
			if(eventReceiver != null)
				eventReceiver.Send();
		}
	}
}
