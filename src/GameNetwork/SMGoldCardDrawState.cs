/*
 * Decodes the gold card draw state: on success, the draw time, needed gold, remaining seconds and
 * a can-draw flag. run applies none of these itself; it only signals the receiver.
 */
using System.IO;

namespace GameNetwork
{
	public class SMGoldCardDrawState : SMMessage
	{
		public const int ERR_OK = 0;
		public const int ERR_SERVER_INTERNAL_ERROR = -1;

		public int errCode;

		public int drawTime;
		public int needGold;
		public int remainSeconds;
		public bool canDraw;

		public SMGoldCardDrawState(){
			msgId = (ushort)MSGID_GAMESVR.SM_GOLD_CARD_DRAW_STATE;
		}

		public override void readFromStream (Stream stream)
		{
			BinaryReader br = new BinaryReader(stream);
			errCode = br.ReadSByte();
			if(errCode != ERR_OK)
				return;
			drawTime = br.ReadInt32();
			needGold = br.ReadInt32();
			remainSeconds = br.ReadInt32();
			// Any nonzero byte counts as true.
			canDraw = br.ReadByte() != 0;
		}

		public override void run (EventReceiver eventReceiver)
		{
			if(errCode == ERR_OK){
				
			}
			
			if(eventReceiver != null)
				eventReceiver.Send();
		}
	}
}
