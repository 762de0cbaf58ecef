// Stands in for the game's login and game servers: one account and its player, kept in memory while the
// stand-in runs. The account id is also the player id (friends and fight helpers are other accounts).
using System.Collections.Generic;

namespace GameServer
{
    public class Account
    {
        public class Card
        {
            public int uid;
            public int cardId;
            public int exp;
            public int[] strLevels = new int[3];    // atk, def, hp
            public int[] runes = new int[6];        // rune uids in the 5 rune slots and the dragon-scale slot
            public int tupoCount;
        }

        public class Rune
        {
            public int uid;
            public int runeId;
            public int exp;
            public int bagPosition;                 // 0 in the bag, 1 equipped
        }

        public class Mail
        {
            public int id;
            public string title;
            public string content;
            public bool read;
            public int itemKind = -1;               // -1: no item
            public int itemId;
            public int itemCount;
            public bool itemTaken;
        }

        public class Battle
        {
            public int levelId;
            public int eventId;
            public int friendId;
            public int formation;
            public int[] embattle = new int[5];     // per battle slot: index into leader, member 1-3, friend; -1 empty
            public int wavesWon;
            public int revives;
            public HashSet<int> dead = new HashSet<int>();
        }

        public int id;
        public string password;
        public int session;
        public bool online;

        // The player: no name until CMCreateChar.
        public string name;
        public int firstCardId;
        public int level = 1;
        public int exp;
        public int money;
        public int gold;
        public int energy;
        public System.DateTime energyTime;  // energy comes back a point each StandInServer.EnergySeconds from here while below the maximum
        public int strStone;
        public int soulStone;
        public int spiritStone;
        public int friendPoint;
        public int runeFragments;
        public int cardBagBought;   // slots bought on top of the level's card bag (player.cardBat)
        public int runeBag;
        public int formation;
        public int runeShopType;
        public int normal;
        public int difficult;
        public int hell;
        public readonly Dictionary<int, Card> cards = new Dictionary<int, Card>();
        public readonly Dictionary<int, Rune> runes = new Dictionary<int, Rune>();
        public readonly SortedDictionary<int, int> fragments = new SortedDictionary<int, int>();
        public readonly int[] team = new int[4];    // leader and three members (card uids, 0 = empty)
        public readonly Dictionary<int, int> clears = new Dictionary<int, int>();
        public readonly List<Mail> mails = new List<Mail>();
        public int nextMailId = 1;
        public readonly Dictionary<int, int> friends = new Dictionary<int, int>();  // account id -> 0 friend, 1 asks me, 2 asked by me
        public readonly Dictionary<(int quality, int row), int[]> regist = new Dictionary<(int, int), int[]>();  // regist1-3, exchangeCount
        public int drawCursor;
        public int runeDraws;
        public int goldDraws;
        public int energyBuys;
        public int moneyBuys;
        public int stoneDrawsLeft;
        public int stoneIndex;
        public int stoneAdjustsLeft;
        public int stoneDraws;
        public int guideStep;
        public bool guideCardTaken;
        public bool randomBonusTaken;
        public readonly HashSet<int> bonusesTaken = new HashSet<int>();
        public bool inviteCodeTaken;
        public Battle battle;
    }
}
