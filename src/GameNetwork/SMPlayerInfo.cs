/*
 * Decodes the full player snapshot and loads it into the player manager. run builds a
 * PersistentData.PlayerData from the decoded fields with an empty player name and passes it to
 * UpdatePlayerData. It then sets energy separately through UpdateEnergy, together with
 * leftSeconds, and finally signals the receiver.
 */
using System.IO;

namespace GameNetwork
{
	public class SMPlayerInfo : SMMessage
	{
		public int level;
		public int exp;
		public int money;
		public int gold;
		public int governing;
		public int maxEnergy;
		public int currentEnergy;
		public int strStoneCount;
		public string lastLogin;
		public string logout;
		public int curRuneShopType;
		public int runeFragmentCount;
		public int runeCount;
		public int cardCount;
		public int friendCount;
		
		public int normal;
		public int difficult;
		public int hell;
		
		public int openedCardFragmentId;

		public int friendCard;

		public int formation;
		public long formationData;

		public int soulStoneCount;
		public int spiritStoneCount;

		public int friendPoint;

		public int leftSeconds;

		public int vipLevel;

		public SMPlayerInfo(){
			msgId = (ushort)MSGID_GAMESVR.SM_PLAYERINFO;
		}
		
		public override void readFromStream(Stream stream){
			// Fields must be read in exactly this order and width. level, friendPoint and
			// leftSeconds are 16-bit; curRuneShopType and vipLevel are single bytes; formationData
			// is 64-bit; all the others are 32-bit.
			BinaryReader reader = new BinaryReader(stream, System.Text.Encoding.Unicode);
			level = reader.ReadInt16();
			exp = reader.ReadInt32();
			money = reader.ReadInt32();
			gold = reader.ReadInt32();
			governing = reader.ReadInt32();
			maxEnergy = reader.ReadInt32();
			currentEnergy = reader.ReadInt32();
			strStoneCount = reader.ReadInt32();
			lastLogin = readS(reader);
			logout = readS(reader);
			curRuneShopType = reader.ReadByte();
			runeFragmentCount = reader.ReadInt32();
			runeCount = reader.ReadInt32();
			cardCount = reader.ReadInt32();
			friendCount = reader.ReadInt32();
			normal = reader.ReadInt32();
			difficult = reader.ReadInt32();
			hell = reader.ReadInt32();
			openedCardFragmentId = reader.ReadInt32();
			friendCard = reader.ReadInt32();
			formation = reader.ReadInt32();
			formationData = reader.ReadInt64();
			soulStoneCount = reader.ReadInt32();
			spiritStoneCount = reader.ReadInt32();
			friendPoint = reader.ReadInt16();
			// friendPoint and leftSeconds are signed 16-bit values, so each tops out at 32767.
			leftSeconds = reader.ReadInt16();
			vipLevel = reader.ReadByte();
		}
		
		public override void run(EventReceiver eventReceiver){
			// Some fields are renamed here: normal, difficult and hell become the stage ids, and
			// soulStoneCount becomes soulsCount. lastLogin, logout, friendCard and leftSeconds are
			// not put into this object.
			GameManager.instance.playerManager.UpdatePlayerData(new PersistentData.PlayerData(){
					playerName = string.Empty,
					level = level,
					exp = exp,
					money = money,
					gold = gold,
					governing = governing,
					maxEnergy = maxEnergy,
					currentEnergy = currentEnergy,
					strStoneCount = strStoneCount,
					curRuneShopType = curRuneShopType,
					runeFragmentCount = runeFragmentCount,
					runeCount = runeCount,
					cardCount = cardCount,
					friendCount = friendCount,
					normalStageId = normal,
					difficultStageId = difficult,
					hellStageId = hell,
					openedCardFragmentId = openedCardFragmentId,
					formation = formation,
					formationData = formationData,
					soulsCount = soulStoneCount,
					spiritStoneCount = spiritStoneCount,
					friendPoint = friendPoint,
					vipLevel = vipLevel
				}, false);

			GameManager.instance.playerManager.UpdateEnergy(maxEnergy, currentEnergy, leftSeconds);

			if (eventReceiver != null) {
				eventReceiver.Send();
			}
		}
	}
}
