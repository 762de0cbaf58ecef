/*
 * Result of a finished battle. readFromStream first snapshots the player's current level, energy,
 * card count and experience as "former" values. It then decodes the new player totals, the battle
 * result (level, event, double-bonus flag, dropped cards, fragments and items), appended
 * sub-packets and a friend flag. run executes the sub-packets, marks the level cleared, works out
 * the next level and section, copies the new totals into player data, adds the drops and signals
 * the receiver. Because the snapshot is taken at parse time, it holds the values from before run
 * overwrites them.
 */
using System.Text;
using System.IO;
using CallaBex;
namespace GameNetwork
{
	public class SMFightEnd : SMMessage
	{
		public const int ERR_OK = 0;
        public const int ERR_NOT_IN_BATTLE = 21;
        public const int ERR_BATTLE_NOT_END = 31;		// Battle not end yet.

        public int errCode;

        private int _levelId;

		public int money;
		public int formerLevel;
		public int level;
		public int exp;
		public int currentEnergy;
		public int normal;
		public int difficult;
		public int hell;
		public int openedCardFragmentId;
		public long formationData;
		public int governing;			// 管理度
        public int friendPoint;			// 交友度
		public int cardCount;

        public int eventId;

		public DropCardInfo[] dropCards;
		public int[] dropFragments;
        public ItemInfo[] dropItems;
		
		public int nextSectionId;
		public int nextLevelId;
		public bool levelup;
        public int formerEnergy;
        public int formerExp;
        public int formerCardCount;
        public bool doubleBonus;
        public bool isFriend;

		public SMSubPackets appendPackets;

		public class DropCardInfo
		{
			public int uid;
			public int cardId;
		}

		public SMFightEnd()
		{
			msgId = (ushort)MSGID_GAMESVR.SM_FIGHTEND;
		}

		public int levelId
		{ 
			get { return _levelId; } 
		}

		override public void run(EventReceiver eventReceiver)
		{
			if ( errCode == ERR_OK)
			{
                
                appendPackets.run(null);

                PersistentData.PlayerData playerData = GameManager.instance.playerManager.playerData;
                // The cleared level's data is fetched first so that its section can serve as a
                // fallback when the next level is missing.
                global::Data.LevelData oldLvData = DAO.LevelTable.GetLevelData(_levelId);
                GameManager.instance.levelManager.ClearLevel(_levelId);
                // The stored stage ids are still the old ones here, so a larger reported id means
                // this battle advanced that track. The first advanced track, checked in the order
                // normal, difficult, hell, gives the next level as its id plus one. Example:
                // stored normal 12 and reported 13 give nextLevelId 14. If no track advanced, the
                // current level is kept.
                if (normal > playerData.normalStageId)
                {
                    nextLevelId = normal + 1;
                }
                else if (difficult > playerData.difficultStageId)
                {
					nextLevelId = difficult + 1;
                }
                else if (hell > playerData.hellStageId)
                {
                    nextLevelId = hell + 1;
                }
                else
                {
                    nextLevelId = _levelId;
                }

                global::Data.LevelData lvData = DAO.LevelTable.GetLevelData(nextLevelId);
				// If the table has no entry for the computed id, fall back to the cleared level
				// and its section, or to section 1 when the cleared level itself has no data.
				if(lvData == null)
				{
                    nextLevelId = _levelId;
                    if (oldLvData == null){
                        nextSectionId = 1;
                    }
                    else{
                        nextSectionId = oldLvData.sectionId;
                    }
				}
                else
                {
                    nextSectionId = lvData.sectionId;
                }

				// This comparison must come before playerData.level is overwritten below; placed
				// after that assignment, it would be false.
				levelup = level > playerData.level;				
				GameManager.instance.playerManager.money = money;

				playerData.level = level;
				playerData.exp = exp;
				playerData.normalStageId = normal;
				playerData.difficultStageId = difficult;
				playerData.hellStageId = hell;
				playerData.openedCardFragmentId = openedCardFragmentId;				
				playerData.formationData = formationData;
				playerData.governing = governing;
                playerData.friendPoint = friendPoint;
				playerData.cardCount = cardCount;
				GameManager.instance.playerManager.OnChanged();
				
				// Each dropped card becomes a hero record keyed by its uid, with its card id as
				// the data id.
				if (dropCards.Length > 0)
				{
					PersistentData.HeroData[] heroDatas = new PersistentData.HeroData[dropCards.Length];
					for (int i = 0; i < dropCards.Length; ++i)
					{
						heroDatas[i] = new PersistentData.HeroData(){heroId = dropCards[i].uid, heroDataId = dropCards[i].cardId};
					}
					GameManager.instance.heroManager.AddHeroes(heroDatas);
				}

				if(dropFragments != null)
				{
					GameNetwork.Data.CardFragment[] cardFragments = new GameNetwork.Data.CardFragment[dropFragments.Length];
					for(int i = 0; i < dropFragments.Length; i++)
					{
						// Each fragment id counts as one fragment, so the same id dropped twice
						// yields two entries of count 1.
						cardFragments[i] = new GameNetwork.Data.CardFragment(){cardFragmentId = dropFragments[i], cardFragmentCount = 1};
					}

					GameManager.instance.cardFragmentManager.AddCardFragments(cardFragments);
				}

                GameManager.instance.AddItems(dropItems);
			}

            // This runs whatever the error code, so hero info is refreshed even after a failed
            // result.
            GlobalInfo.UpdateHeroesInfo();

			if(eventReceiver == null)
			{
				Log_QL.Warn(GetType() + " run(): eventReceiver is null.");
				return;
			}
			if (eventReceiver != null)
			{
				eventReceiver.Send();            
			}
		}

		override public void readFromStream(Stream stream)
		{
			BinaryReader br = new BinaryReader(stream, Encoding.Unicode);
			
			errCode = br.ReadSByte();
			if(errCode != ERR_OK)
			{
				return;
			}

            // Live player data is read at parse time, before run has applied this message, so
            // these are the pre-battle values kept as the "former" figures.
            PersistentData.PlayerData playerData = GameManager.instance.playerManager.playerData;

            formerLevel = playerData.level;
            formerEnergy = playerData.currentEnergy;
            formerCardCount = playerData.cardCount;
            formerExp = playerData.exp;

			money = br.ReadInt32();
			level = br.ReadInt16();
			exp = br.ReadInt32();
			currentEnergy = br.ReadInt16();
			normal = br.ReadInt32();
			difficult = br.ReadInt32();		// 历练； 旧的“高级”
			hell = br.ReadInt32();			// 炼狱； 旧的“临时”
			openedCardFragmentId = br.ReadInt32();
			formationData = br.ReadInt64();
			governing = br.ReadInt32();
            friendPoint = br.ReadInt16();
			cardCount = br.ReadInt32();

            // Begin BattleResult
            _levelId = br.ReadInt32();
            eventId = br.ReadInt32();
            doubleBonus = br.ReadByte() != 0;

            int dropCardCount = br.ReadByte();
            dropCards = new DropCardInfo[dropCardCount];
            for (int i = 0; i < dropCardCount; i++)
            {
                dropCards[i] = new DropCardInfo();
                dropCards[i].uid = br.ReadInt32();
                dropCards[i].cardId = br.ReadInt32();
            }

            int dropFragmentCount = br.ReadByte();
			dropFragments = new int[dropFragmentCount];
            for (int i = 0; i < dropFragmentCount; i++)
            {
                dropFragments[i] = br.ReadInt32();
            }

            int dropItemCount = br.ReadByte();
            dropItems = new ItemInfo[dropItemCount];
            for (int i = 0; i < dropItemCount; i++)
            {
                dropItems[i] = ItemInfo.ReadItem(br);
            }

// battle result end

            appendPackets = new SMSubPackets();
            // The sub-packets are parsed straight from the stream, and the friend flag byte
            // follows them.
            appendPackets.readFromStream(stream);

			isFriend = br.ReadByte() != 0;
		}
	}
}
