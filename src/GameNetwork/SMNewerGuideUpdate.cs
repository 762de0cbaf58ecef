/*
 * Carries no payload: nothing is read from the stream, and run only signals the receiver.
 */
using System.IO;

namespace GameNetwork
{
	public class SMNewerGuideUpdate : SMMessage
	{
		public SMNewerGuideUpdate()
		{
			msgId = (ushort)MSGID_GAMESVR.SM_NEWER_GUIDE_UPDATE;
		}

		public override void readFromStream (Stream stream)
		{
			
		}

		public override void run (EventReceiver eventReceiver)
		{
			if(eventReceiver != null)
				eventReceiver.Send();
		}
	}
}
