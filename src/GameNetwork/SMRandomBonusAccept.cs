/*
 * Decodes the reply to accepting a random bonus. On success run adds the received item and clears
 * GameManager.randomBonus before signalling the receiver.
 */
using System.IO;

namespace GameNetwork
{
	public class SMRandomBonusAccept : SMMessage
	{
		public const int ERR_OK = 0;
		public const int ERR_BONUS_NOT_FOUND = 1;
		public const int ERR_BONUS_ACCEPTED = 2;
		public const int ERR_PLAYER_LEVEL_TOO_LOW = 3;

		public int errCode;
		public ItemInfo item;

		public SMRandomBonusAccept(){
			msgId = (ushort)MSGID_GAMESVR.SM_RANDOM_BONUS_ACCEPT;
		}

		public override void readFromStream(Stream stream){
			BinaryReader reader = new BinaryReader(stream, System.Text.Encoding.Unicode);
			errCode = reader.ReadSByte();
			if(errCode != ERR_OK){
				return;
			}
			// A presence byte comes before the item, and when it is zero item stays null.
			// Otherwise the kind byte selects the concrete ItemInfo through ItemInfoFactory, and
			// its inner item reads the rest.
			if(reader.ReadByte() != 0){
				int kind = reader.ReadByte();
				item = ItemInfoFactory.Create(kind);
				item.item.read(reader);
			}
		}

		public override void run(EventReceiver eventReceiver){
			if(errCode == ERR_OK){
				GameManager.instance.AddItem(item);
				GameManager.instance.randomBonus = false;
			}
			
			if(eventReceiver != null)
				eventReceiver.Send();
		}
	}
}
