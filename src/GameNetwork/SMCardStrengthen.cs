/*
 * Reply to a card strengthen request. On success it decodes the card uid, the strengthen type and
 * new level, and the player's money and stone totals. run applies the level to that hero,
 * overwrites money and stone count, then raises the player manager's change notification. The
 * receiver is signalled whatever the outcome.
 */
using System.IO;

namespace GameNetwork
{
	public class SMCardStrengthen : SMMessage
	{
		public const int ERR_OK = 0;
		public const int ERR_SERVER_INTERNAL_ERROR = -1;
		public const int ERR_CARD_NOT_FOUND = 1;
		public const int ERR_STR_LEVEL_NOT_FOUND = 2;
		public const int ERR_CARD_LEVEL_TOO_LOW = 3;		// The card level is too low.
		public const int ERR_MONEY_NOT_ENOUGH = 4;			// Player's money is not enough.
		public const int ERR_PLAYER_LEVEL_TOO_LOW = 5;		// 玩家等级过低。强化等级不能超过玩家等级。
		public const int ERR_STRLEVEL_IS_MAX = 6;			// 强化等级已经最大。
		public const int ERR_STONE_NOT_ENOUGH = 7;			// 强化石不足。

        public const int ERR_CANT_STRANGTHEN_SOLDIER = 8;   // 兵不能强化。

        public int errCode;

		public int cardUid;
		public int strType;
		public int strLevel;
		public int money;
		public int stoneCount;
		
		public SMCardStrengthen()
		{
			this.msgId = (ushort)MSGID_GAMESVR.SM_CARD_STRENGTHEN;
		}
		
		override public void readFromStream(Stream stream)
		{
			BinaryReader br = new BinaryReader(stream);
			
			this.errCode = br.ReadSByte();
			if(this.errCode != ERR_OK)
			{
				return;
			}
			
			this.cardUid = br.ReadInt32();
			this.strType = br.ReadByte();
			// strType is one unsigned byte and strLevel a signed 16-bit value. The money and stone
			// counts that follow are new totals, not deltas.
			this.strLevel = br.ReadInt16();
			
			this.money = br.ReadInt32();
			this.stoneCount = br.ReadInt32();
			
		}
		
		override public void run(EventReceiver eventReceiver)
		{
			if(errCode == ERR_OK)
			{
				HeroInfo heroInfo = GameManager.instance.heroManager.GetHeroInfo(cardUid);
				heroInfo.Strengthen(strType, strLevel);

				PersistentData.PlayerData playerData = GameManager.instance.playerManager.playerData;
				GameManager.instance.playerManager.money = money;
				playerData.strStoneCount = stoneCount;
				// Called once, after both money and stone count are written, so a single
				// notification covers both values.
				GameManager.instance.playerManager.OnChanged();
			}

			if(eventReceiver != null)
			{
				eventReceiver.Send();            
			}
		}
	}


}
