/*
 * Decodes a rune draw: on success the money total, shop type and the drawn item, whose concrete
 * type the kind byte selects through ItemInfoFactory. run applies none of this; it only signals
 * the receiver.
 */
using System.IO;

namespace GameNetwork
{
	public class SMRuneDraw : SMMessage
	{
		public const int ERR_OK = 0;
		
		public int errCode;

		public int money;
		public int shopType;
		public ItemInfo item;
		
		public SMRuneDraw(){
			msgId = (ushort)MSGID_GAMESVR.SM_RUNE_DRAW;
		}
		
		public override void readFromStream(Stream stream){
			BinaryReader br = new BinaryReader(stream);
			errCode = br.ReadSByte();
			if(errCode != ERR_OK)
				return;
			money = br.ReadInt32();
			shopType = br.ReadInt32();
			int kind = br.ReadByte();
			item = ItemInfoFactory.Create(kind);
			item.item.read(br);
		}
		
		public override void run(EventReceiver eventReceiver){
			if(eventReceiver != null)
				eventReceiver.Send();
		}
	}
}
