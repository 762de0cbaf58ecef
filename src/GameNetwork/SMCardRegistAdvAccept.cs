/*
 * Handles the reply to an advanced card-regist accept. On success the stream carries a quality, a
 * list of per-row exchange counts, one reward item and the opened fragment id. run pushes each
 * row's count into the card-regist manager, updates player data and adds the item. The receiver is
 * signalled on success and on failure.
 */
using UnityEngine;

using System.IO;

namespace GameNetwork
{
	public class SMCardRegistAdvAccept : SMMessage
	{
		public const int ERR_OK = 0;
		public const int ERR_SERVER_INTERNAL_ERROR = -1;
		public const int ERR_CARD_REGIST_ADVACCEPT_FAIL = 1;		
		public const int ERR_CARD_REGIST_QUALITY_NOT_FOUND = 2;		// Quality is wrong.
		public const int ERR_CARD_BAG_FULL = 3;						// 背包已满。		


		public int errCode;

		public int quality;
		public RegistInfo[] regists;
		
		public ItemInfo item;
		
		public int openedCardFragmentId;

		public SMCardRegistAdvAccept()
		{
			this.msgId = (ushort)MSGID_GAMESVR.SM_CARD_REGIST_ADVACCEPT;
		}
		
		override public void readFromStream(Stream stream)
		{
			BinaryReader br = new BinaryReader(stream);
			
			this.errCode = br.ReadSByte();
			if(this.errCode != ERR_OK)
			{	
				return;
			}
			
			this.quality = br.ReadByte();

			// The row count is one unsigned byte, so there are 0 to 255 entries. Zero gives an
			// empty array, and run then updates no rows.
			int registCount = br.ReadByte();
			regists = new RegistInfo[registCount];
			for(int i = 0; i < registCount; i++)
			{
				regists[i] = new RegistInfo();
				regists[i].row = br.ReadByte();
				regists[i].exchangeCount = br.ReadInt32();
			}

			item = ItemInfo.ReadItem(br);			
			this.openedCardFragmentId = br.ReadInt32();
		}
		
		override public void run(EventReceiver eventReceiver)
		{
			if(errCode == ERR_OK)
			{
				// Changed the value in PlayerData.
				GameManager.instance.playerManager.playerData.openedCardFragmentId = openedCardFragmentId;

				foreach(RegistInfo info in regists)
				{
					GameManager.instance.cardRegistManager.UpdateExchangeCount(quality, info.row, info.exchangeCount);
				}

				GameManager.instance.AddItem(item);
			}

			if(eventReceiver != null)
			{
				eventReceiver.Send();
			}
		}

		public class RegistInfo
		{
			public int row;
			public int exchangeCount;
		}
		

		
	}




	
}
