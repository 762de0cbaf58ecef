/*
 * Decodes the reply to taking a mail's attached item. On success it reads the remaining seconds
 * and then the item through ItemInfo.ReadItem. run adds the item only when the code is ERR_OK,
 * then signals the receiver.
 */
using System.IO;

namespace GameNetwork
{
	public class SMMailGetItem : SMMessage
	{
		public const int ERR_OK = 0;
		public const int ERR_SERVER_INTERNAL_ERROR = -1;
		public const int ERR_MAIL_NOT_FOUND = 1;
		public const int ERR_MAIL_HAVE_NOT_ITEM = 2;
		public const int ERR_ALREADY_GET_ITEM = 3;
		
		public int errCode;
		public int remainSeconds;
		
		public ItemInfo item;
		
		public SMMailGetItem(){
			msgId = (ushort)MSGID_GAMESVR.SM_MAIL_GET_ITEM;
		}
		
		public override void readFromStream(Stream stream){
			BinaryReader reader = new BinaryReader(stream, System.Text.Encoding.Unicode);
			errCode = reader.ReadSByte();
			if(errCode != ERR_OK){
				return;
			}
			// remainSeconds must be read before the item, matching the field order on the wire.
			remainSeconds = reader.ReadInt32();
			item = ItemInfo.ReadItem(reader);
		}
		
		public override void run(EventReceiver eventReceiver){
			if(errCode == ERR_OK)
				GameManager.instance.AddItem(item);
			
			if(eventReceiver != null)
				eventReceiver.Send();
		}
	}
}
