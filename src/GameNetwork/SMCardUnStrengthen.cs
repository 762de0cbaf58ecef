/*
 * Reply to undoing a card strengthen. On success it decodes the card uid and the player's stone
 * total, while run only signals the receiver and changes no game state.
 */
using System.IO;

namespace GameNetwork
{
	public class SMCardUnStrengthen : SMMessage
	{
		public const int ERR_OK = 0;
		public const int ERR_SERVER_INTERNAL_ERROR = -1;
		public const int ERR_CARD_NOT_FOUND = 1;
		public const int ERR_STR_LEVEL_NOT_FOUND = 2;

		public int errCode;
		public int cardUid;
		public int stoneCount;

		public SMCardUnStrengthen()
		{
			this.msgId = (ushort)MSGID_GAMESVR.SM_CARD_UNSTRENGTHEN;
		}
		
		override public void readFromStream(Stream stream)
		{
			BinaryReader br = new BinaryReader(stream);
			
			// A signed byte; a non-zero value leaves cardUid and stoneCount at 0.
			this.errCode = br.ReadSByte();
			if(this.errCode != ERR_OK)
			{
				return;
			}
			
			this.cardUid = br.ReadInt32();
			this.stoneCount = br.ReadInt32();
			
		}
		
		override public void run(EventReceiver eventReceiver)
		{
			if(eventReceiver != null)
			{
				eventReceiver.Send();            
			}
		}
	}
}
