/*
 * Handles the reply to a card-regist accept request. On success, readFromStream decodes the regist
 * row counters, one reward item and the opened fragment id. run then writes these into player
 * data, the card-regist manager and the inventory. The receiver is signalled whether or not the
 * request succeeded.
 */
using UnityEngine;

using System.IO;

namespace GameNetwork
{
	public class SMCardRegistAccept : SMMessage
	{
		public const int ERR_OK = 0;
		public const int ERR_SERVER_INTERNAL_ERROR = -1;
		public const int ERR_CARD_REGIST_ACCEPT_FAIL = 1;
		public const int ERR_CARD_BAG_FULL = 2;					// 卡牌背包已满。

		public int errCode;

		public int quality;
		public int row;
		public int regist1;
		public int regist2;
		public int regist3;
		public int exchangeCount;

		public ItemInfo item;

		public int openedCardFragmentId;

		public SMCardRegistAccept()
		{
			this.msgId = (ushort)MSGID_GAMESVR.SM_CARD_REGIST_ACCEPT;
		}
		
		override public void readFromStream(Stream stream)
		{
			BinaryReader br = new BinaryReader(stream);
			
			// This is read as a signed byte so that ERR_SERVER_INTERNAL_ERROR (-1) keeps its sign.
			// Any non-zero code ends parsing and leaves every later field at its default.
			this.errCode = br.ReadSByte();
			if(this.errCode != ERR_OK)
			{	
				return;
			}
			
			this.quality = br.ReadByte();
			this.row = br.ReadByte();
			this.regist1 = br.ReadInt32();
			this.regist2 = br.ReadInt32();
			this.regist3 = br.ReadInt32();
			this.exchangeCount = br.ReadInt32();

			// The first byte picks the item subtype. The factory builds the matching wrapper, and
			// its inner item reads its own fields from the same reader.
			int itemType = br.ReadByte();
			this.item = ItemInfoFactory.Create(itemType);
			this.item.item.read(br);
			
			this.openedCardFragmentId = br.ReadInt32();
		}
		
		override public void run(EventReceiver eventReceiver)
		{
			if(errCode == ERR_OK)
			{
				// Changed the value in PlayerData.
				GameManager.instance.playerManager.playerData.openedCardFragmentId = openedCardFragmentId;
				GameManager.instance.cardRegistManager.SetData(quality, new CardRegistData(){
					row = row,
					regist1Count = regist1,
					regist2Count = regist2,
					regist3Count = regist3,
					exchangeCount = exchangeCount
				});

				GameManager.instance.AddItems(new ItemInfo[]{item});
			}

			if(eventReceiver != null)
			{
				eventReceiver.Send();
			}
		}
	}
	
	
	
	
}
