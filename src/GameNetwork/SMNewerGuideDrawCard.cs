/*
 * Decodes the guided first card draw, which on success carries the new gold total and one item.
 * run stores the gold, calls OnChanged on the player manager, adds the item, and refreshes hero
 * info.
 */
using System.IO;

namespace GameNetwork
{
public class SMNewerGuideDrawCard : SMMessage
{
	public const int ERR_OK = 0;
	public const int ERR_SERVER_INTERNAL_ERROR = -1;
	public const int ERR_INVALID_COUNT = 1;
	public const int ERR_GOLD_NOT_ENOUGH = 2;
		
	public int errCode;
		
	public int gold;
	public ItemInfo item;

	public SMNewerGuideDrawCard(){
		msgId = (ushort)MSGID_GAMESVR.SM_NEWER_GUIDE_DRAW_CARD;
	}
	
	public override void readFromStream (Stream stream)
	{
		BinaryReader br = new BinaryReader(stream);
		errCode = br.ReadSByte();
		// ERR_INVALID_COUNT, ERR_GOLD_NOT_ENOUGH and ERR_SERVER_INTERNAL_ERROR all leave gold and
		// item unread.
		if(errCode != ERR_OK)
			return;

		gold = br.ReadInt32();

		item = ItemInfo.ReadItem(br);
	}
	
	public override void run (EventReceiver eventReceiver)
	{
		if(errCode == ERR_OK){
			GameManager.instance.playerManager.gold = gold;
			GameManager.instance.playerManager.OnChanged();
			
			GameManager.instance.AddItem(item);
			GlobalInfo.UpdateHeroesInfo();
		}
		
		if(eventReceiver != null)
			eventReceiver.Send();
	}
}
}
