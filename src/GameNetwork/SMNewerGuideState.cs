/*
 * Reads the current guide step as a 32-bit integer and passes it to NEWER.InitGuideStep before
 * signalling the receiver.
 */
using System.IO;

namespace GameNetwork
{
	public class SMNewerGuideState : SMMessage
	{
		public int step;

		public SMNewerGuideState()
		{
			msgId = (ushort)MSGID_GAMESVR.SM_NEWER_GUIDE_STATE;
		}

		public override void readFromStream (Stream stream)
		{
			BinaryReader br = new BinaryReader(stream);
			step = br.ReadInt32();
		}

		public override void run (EventReceiver eventReceiver)
		{
			NEWER.InitGuideStep(step);

			if(eventReceiver != null)
				eventReceiver.Send();
		}
	}
}
