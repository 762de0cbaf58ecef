/*
 * Decodes the reply to deleting a mail: an error code, then the mail id only on success. run only
 * signals the receiver and changes no mail state.
 */
using System.IO;

namespace GameNetwork
{
	public class SMMailDelete : SMMessage
	{
		public const int ERR_OK = 0;
		public const int ERR_MAIL_NOT_FOUND = 1;
		
		public int errCode;
		public int mailId;
		
		public SMMailDelete(){
			msgId = (ushort)MSGID_GAMESVR.SM_MAIL_DELETE;
		}
		
		public override void readFromStream(Stream stream){
			BinaryReader reader = new BinaryReader(stream);
			errCode = reader.ReadSByte();
			if(errCode != ERR_OK){
				return;
			}
			mailId = reader.ReadInt32();
		}
		
		public override void run(EventReceiver eventReceiver){
			if(eventReceiver != null)
				eventReceiver.Send();
		}
	}
}
