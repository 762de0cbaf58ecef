/*
 * Decodes the result of a gold card draw. On success the reply carries the new gold total, the
 * drawn items and the draw-state values. run then writes gold and the opened card fragment id into
 * the player manager, adds the items, and refreshes hero info.
 */
using System.IO;

namespace GameNetwork
{
public class SMGoldCardDraw : SMMessage
{
	public const int ERR_OK = 0;
	public const int ERR_SERVER_INTERNAL_ERROR = -1;
	public const int ERR_INVALID_COUNT = 1;
	public const int ERR_GOLD_NOT_ENOUGH = 2;
		
	public int errCode;
		
	public int gold;
	public ItemInfo[] items;
	public int drawTime;
	public int needGold;
	public int openedCardFragmentId;
	public int remainSeconds;
	public bool canDraw;

	public SMGoldCardDraw(){
		msgId = (ushort)MSGID_GAMESVR.SM_GOLD_CARD_DRAW;
	}
	
	public override void readFromStream (Stream stream)
	{
		BinaryReader br = new BinaryReader(stream);
		errCode = br.ReadSByte();
		if(errCode != ERR_OK)
			return;

		gold = br.ReadInt32();

		// The item count is one unsigned byte, so it ranges from 0 to 255.
		byte count = br.ReadByte();
		items = new ItemInfo[count];
		for(int i=0; i<count; i++){
			items[i] = ItemInfo.ReadItem(br);
		}
		
		// These draw-state values are decoded, but run does not apply them.
		drawTime = br.ReadInt32();
		needGold = br.ReadInt32();
		openedCardFragmentId = br.ReadInt32();
		remainSeconds = br.ReadInt32();
		// Any nonzero byte counts as true.
		canDraw = br.ReadByte() != 0;
	}
	
	public override void run (EventReceiver eventReceiver)
	{
		if(errCode == ERR_OK){
			GameManager.instance.playerManager.gold = gold;

			GameManager.instance.playerManager.playerData.openedCardFragmentId = openedCardFragmentId;

			GameManager.instance.AddItems(items);
			GlobalInfo.UpdateHeroesInfo();
		}
		
		if(eventReceiver != null)
			eventReceiver.Send();
	}
}
}
