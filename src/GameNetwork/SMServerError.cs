/*
 * Carries no payload: reading consumes nothing, and run only signals the receiver.
 */
using System.IO;

namespace GameNetwork
{
	public class SMServerError : SMMessage
	{

		public SMServerError(){
			msgId = (ushort)MSGID_GAMESVR.SM_SERVER_ERROR;
		}

		public override void readFromStream(Stream stream){
			
		}
		
		public override void run(EventReceiver eventReceiver){
			if(eventReceiver != null)
				eventReceiver.Send();
		}
	}
}
