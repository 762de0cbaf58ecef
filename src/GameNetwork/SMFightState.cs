/*
 * Reports whether the player has an unfinished battle. A zero next-wave index means none, and run
 * then marks the last battle as over. Otherwise the stream carries the level, the formation, a
 * ten-slot card layout with death flags and, when the friend id is non-zero, the helper friend's
 * details and card. run copies this data into the battle-over checker, the level and section
 * pages, the friends page, player data and MyTroop, and sets GlobalInfo.inBattle.
 */
using System.IO;
using System.Text;
using GameNetwork.Data;
// Description: Battle field data from server.
namespace GameNetwork
{
    public class SMFightState : SMMessage
    {
        public int levelId;
        public int nextWaveIndex;

        public int formation;

        public int reviveTime;
        public int[] cardIds;

        public bool[] cardDeads;

		public int friendPlayerId;
		public string friendPlayerName;
		public int friendPlayerLevel;
		public bool isFriend;
		public int friendPoint;

        public CardInfo friendCard;


		public FriendHeroInfo friendHeroInfo;

        public SMFightState()
        {
            msgId = (ushort)MSGID_GAMESVR.SM_FIGHT_STATE;
        }


        public override void readFromStream(Stream stream)
        {
            BinaryReader br = new BinaryReader(stream, Encoding.Unicode);

            nextWaveIndex = br.ReadByte();
            if (nextWaveIndex == 0)
            {
                return;
            }

            levelId = br.ReadInt32();
            formation = br.ReadByte();
            // mask packs two things. Bits 0 to 9 mark which of the ten slots hold a card, and bit
            // 10+k marks the k-th present card, counted in slot order, as dead. Card ids arrive
            // only for present slots, in slot order.
            int mask = br.ReadInt16();
            int cardCount = br.ReadByte();
            int[] presentCardIds = new int[cardCount];
            for (int i = 0; i < cardCount; i++)
            {
                presentCardIds[i] = br.ReadInt32();
            }


            cardIds = new int[10];
            cardDeads = new bool[10];
            int tmpCnt = 0;
            // Spreads the compact id list into fixed slots. Example: mask 0x0805 sets bits 0, 2
            // and 11. Slot 0 gets presentCardIds[0] and is alive because bit 10 is clear; slot 2
            // gets presentCardIds[1] and is dead because bit 11 is set. All other slots stay 0 and
            // false.
            for (int i = 0; i < 10; i++)
            {
                if ((mask & (1 << i)) != 0)
                {
                    cardIds[i] = presentCardIds[tmpCnt];
                    cardDeads[i] = (mask & (1 << (10 + tmpCnt))) != 0;
                    tmpCnt++;
                }
            }

			friendPlayerId = br.ReadInt32();
			// A zero friend id ends the message, so the friend fields and reviveTime keep their
			// defaults.
			if(friendPlayerId == 0)
			{
				return;
			}

			friendPlayerName = readS(br);
			friendPlayerLevel = br.ReadInt16();
			isFriend = br.ReadByte() == 0 ? false : true;
			friendPoint = br.ReadByte();

			friendCard = new CardInfo();
			friendCard.read(br);

            reviveTime = br.ReadByte();
		}

        public override void run(EventReceiver eventReceiver)
        { 
            if (nextWaveIndex != 0)
            {
                // Have valid data.
				if(friendPlayerId != 0)
				{
					FightFriendManager.FriendData fd = new FightFriendManager.FriendData();
					fd.playerId = friendPlayerId;
					fd.playerName = friendPlayerName;
					fd.playerLevel = friendPlayerLevel;
					fd.isFriend = isFriend;
					fd.friendPoint = friendPoint;
					fd.card = friendCard;

                    // A hero wrapper is built only when a card was read, pairing that card with
                    // its template data.
                    if (fd.card != null)
                    {
                        global::Data.CardData cd = DAO.CardTable.GetCardData(fd.card.cardId);

                        friendHeroInfo = new FriendHeroInfo(fd, cd);
                    }
				}

                FightFriendsPage.friendshipPt = friendPoint;

                Log_QL.Warn("last battle is not over");

                // sectionId is read straight off the table result, so levelId must exist in the
                // level table.
                LevelPage.selectedLevel = DAO.LevelTable.GetLevelData(levelId);
                SectionPage.selectedSectionId = LevelPage.selectedLevel.sectionId;

                CallaBex.BattleOverChecker.nextWaveIndex = nextWaveIndex;
                Log_QL.Warn("nextWaveindex:" + nextWaveIndex);
                CallaBex.BattleOverChecker.levelId = this.levelId;
                CallaBex.BattleOverChecker.formation = this.formation;
                CallaBex.BattleOverChecker.reviveTime = this.reviveTime;

                CallaBex.BattleOverChecker.lastBattleIsOver = false;

                GameManager.instance.GetPlayerData().formation = this.formation;

                GlobalInfo.inBattle = true;

                FightFriendsPage.friendHeroInfo = friendHeroInfo;

				string result = "Deads: ";
				foreach(bool dead in cardDeads){
					result += " " + dead;
				}
				Log_QL.Debug(result);

                MyTroop.casualty = cardDeads;
            }
            else
            {
                CallaBex.BattleOverChecker.lastBattleIsOver = true;
            }

            if (eventReceiver != null)
            {
                eventReceiver.Send();
            }
        }		

    }

}
