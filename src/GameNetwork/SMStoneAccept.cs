/*
 * Decodes a stone accept reply. On success drawTime, index and adjTime each come from one unsigned
 * byte (0 to 255), followed by a 32-bit stone count. run only signals the receiver.
 */
using System.IO;

namespace GameNetwork
{
	public class SMStoneAccept : SMMessage
	{
		public const int ERR_OK = 0;
		public const int ERR_DRAW_STONE_NOT_FOUND = -1;
		public const int ERR_NO_DRAW_YET = 1;
		
		public int errCode;

		public int drawTime;
		public int index;
		public int adjTime;
		public int stoneNum;
		
		public SMStoneAccept(){
			msgId = (ushort)MSGID_GAMESVR.SM_STONE_ACCEPT;
		}
		
		public override void readFromStream(Stream stream){
			BinaryReader br = new BinaryReader(stream);
			errCode = br.ReadSByte();
			if(errCode != ERR_OK)
				return;
			drawTime = br.ReadByte();
			index = br.ReadByte();
			adjTime = br.ReadByte();
			stoneNum = br.ReadInt32();
		}

		public override void run(EventReceiver eventReceiver){
			if(eventReceiver != null)
				eventReceiver.Send();
		}
	}
}
