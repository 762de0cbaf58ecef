/*
 * Bundles a main message with appended sub-messages. readFromStream reads the main one first, then
 * reads the rest of the same stream as sub-packets.
 */
using System.IO;

namespace GameNetwork
{
	public class SMPacket : SMMessage
	{
		public SMMessage mainMessage;
		public SMSubPackets appendMessages;

		public SMPacket(){
			msgId = (ushort)MSGID_GAMESVR.SM_PACKET;
		}

		public override void readFromStream(Stream stream){
			mainMessage = SMSubPackets.readMessage(stream);
			appendMessages = new SMSubPackets();
			appendMessages.readFromStream(stream);
		}

		public override void run(EventReceiver eventReceiver){
			// 主消息设置eventReceiver，副消息不用
			if(eventReceiver != null)
				eventReceiver.message = mainMessage;
			// The main message runs before the appended ones.
			mainMessage.run(eventReceiver);
			appendMessages.run(null);
		}
	}
}
