/*
 * Shared value types and numeric ids for game networking: account, bonus and item kinds, event and
 * mail records, and ushort message ids for client requests (CM_) and server messages (SM_). The
 * structs are plain public-field containers with no behavior, so assigning one copies every field,
 * and a default instance holds zeros, nulls and false. Every enum member here carries an explicit
 * value, so declaration order has no effect. Renumbering a member changes what an int-to-enum cast
 * yields.
 */
namespace GameNetwork
{
    /// <summary>
    /// DEVICE is 0, so an unset ACCOUNT_TYPE field reads as DEVICE.
    /// </summary>
    public enum ACCOUNT_TYPE
    {
        DEVICE = 0,
        ACCOUNT = 1,
        SNSPLUS = 2,
        FACEBOOK = 3,
    }

    /// <summary>
    /// Values run 0 to 6 with no gaps, and Level is what a default BonusType holds.
    /// </summary>
    public enum BonusType
    {
        Level = 0,
        DayLogin = 1,
        VipLogin = 2,
        MonthLogin = 3,
        ClearLevel = 4,
        Recharge = 5,
        WeekLogin = 6,
    }

    /// <summary>
    /// eventType is stored as an int rather than as the nested Type enum, so any int can be cast to
    /// Type, including ones with no named member.
    /// </summary>
    public struct EventData
    {
        public int eventId;
        public string eventName;
        public string explain;
        public string img;
        public int eventType;
        public int detailId;
        public int openWeeks;
        public int startTime;
        public int endTime;
        public int remainTime;

        /// <summary>
        /// Unknown is -1 rather than 0, so a default Type value is Section, not Unknown.
        /// </summary>
        public enum Type
        {
            Unknown = -1,
            Section = 0,
            Level = 1,
            Introduce = 2,
            InviteCode = 3,
        }
    }

    /// <summary>
    /// Money is 0, so a default ItemType is Money rather than Empty, which sits at 11.
    /// </summary>
    public enum ItemType
    {
        Money = 0,
        Gold = 1,
        Energy = 2,
        Card = 3,
        SoulStone = 4,
        RuneFragment = 5,
        CardFragment = 6,
        Rune = 7,
        SpiritStone = 8,
        StrStone = 9,
        MainCard = 10,
        Empty = 11,
    }

    /// <summary>
    /// The ushort backing limits each id to 0 through 65535, and the largest here is 770. Most ids
    /// share their number with the same-named SM_ entry in MSGID_GAMESVR; for example, CM_ENTERGAME
    /// and SM_ENTERGAME are both 32.
    /// </summary>
    internal enum MSGID_GAMECLN : ushort
    {
        CM_TEST = 15,
        CM_PACKET = 17,
        CM_JSON = 18,
        CM_ENTERGAME = 32,
        CM_CREATECHAR = 33,
        CM_BIND_ACCOUNT = 35,
        CM_EXITGAME = 36,
        CM_CARDLEVELUP = 49,
        CM_CARDSELL = 50,
        CM_CARDFRAGMENTCOMBINE = 51,
        CM_CARD_REGIST = 52,
        CM_CARD_REGIST_ACCEPT = 53,
        CM_CARD_REGIST_ADVACCEPT = 54,
        CM_CARD_STRENGTHEN = 55,
        CM_CARD_DECOMPOSE = 56,
        CM_STONE_DRAW = 57,
        CM_STONE_ADJUST = 58,
        CM_STONE_ACCEPT = 59,
        CM_CARD_UNSTRENGTHEN = 60,
        CM_CARD_TUPO = 61,
        CM_STONE_DRAW_STATE = 62,
        CM_GETFRIENDLIST = 65,
        CM_STARTFIGHT = 66,
        CM_CONTINUEFIGHT = 67,
        CM_FIGHTEND = 68,
        CM_REVIVE = 69,
        CM_FIGHTFRIENDS = 70,
        CM_RUNE_DRAW = 81,
        CM_RUNE_EQUIP = 82,
        CM_RUNE_FRAGMENTCOMBINE = 83,
        CM_RUNE_LEVELUP = 84,
        CM_RUNE_SELL = 85,
        CM_FRIEND_ADD = 86,
        CM_FRIEND_DEL = 87,
        CM_FRIEND_LIST = 88,
        CM_FRIEND_ADD_AGREE = 89,
        CM_FRIEND_ADD_REFUSE = 90,
        CM_BUY_CARDBAG = 97,
        CM_BUY_ENERGY = 98,
        CM_BUY_MONEY = 99,
        CM_CARD_DRAW = 100,
        CM_GOLD_CARD_DRAW = 101,
        CM_GOLD_CARD_DRAW_STATE = 102,
        CM_RECHARGE = 103,
        CM_BUY_ENERGY_STATE = 104,
        CM_BUY_MONEY_STATE = 105,
        CM_BUY_RUNEBAG = 106,
        CM_TEAM_LEADER = 113,
        CM_TEAM_MEMBERS = 114,
        CM_BONUS_LIST = 129,
        CM_BONUS_ACCEPT = 130,
        CM_MAILBOX = 131,
        CM_MAIL_READ = 132,
        CM_MAIL_GET_ITEM = 133,
        CM_MAIL_DELETE = 134,
        CM_EVENT_LIST = 135,
        CM_INVITE_CODE_BONUS = 136,
        CM_RANDOM_BONUS_ACCEPT = 137,
        CM_NEWER_GUIDE_STATE = 145,
        CM_NEWER_GUIDE_UPDATE = 146,
        CM_NEWER_GUIDE_DRAW_CARD = 147,
        CM_TEAM = 515,
        CM_EMBATTLE = 516,
        CM_CARDFRAGMENTLIST = 517,
        CM_APPLE_RECHARGE_LIST = 769,
        CM_APPLE_RECHARGE = 770,
    }

    /// <summary>
    /// SM_KEY (1) and SM_SERVER_ERROR (2) are listed after SM_TEST (15), but only the explicit
    /// numbers count. Of the entries from 513 to 522, only SM_TEAM, SM_EMBATTLE and
    /// SM_CARDFRAGMENTLIST have a same-numbered CM_ entry in MSGID_GAMECLN.
    /// </summary>
    internal enum MSGID_GAMESVR : ushort
    {
        SM_TEST = 15,
        SM_KEY = 1,
        SM_SERVER_ERROR = 2,
        SM_PACKET = 17,
        SM_JSON = 18,
        SM_ENTERGAME = 32,
        SM_CREATECHAR = 33,
        SM_ERROR_PLAYER_NOT_FOUND = 34,
        SM_BIND_ACCOUNT = 35,
        SM_EXITGAME = 36,
        SM_CARDSELL = 49,
        SM_CARDLEVELUP = 50,
        SM_CARDFRAGMENTCOMBINE = 51,
        SM_CARD_REGIST = 52,
        SM_CARD_REGIST_ACCEPT = 53,
        SM_CARD_REGIST_ADVACCEPT = 54,
        SM_CARD_STRENGTHEN = 55,
        SM_CARD_DECOMPOSE = 56,
        SM_STONE_DRAW = 57,
        SM_STONE_ADJUST = 58,
        SM_STONE_ACCEPT = 59,
        SM_CARD_UNSTRENGTHEN = 60,
        SM_CARD_TUPO = 61,
        SM_STONE_DRAW_STATE = 62,
        SM_CARD_REGIST_LIST = 63,
        SM_STARTFIGHT = 66,
        SM_CONTINUEFIGHT = 67,
        SM_FIGHTEND = 68,
        SM_REVIVE = 69,
        SM_FIGHTFRIENDS = 70,
        SM_RUNE_DRAW = 81,
        SM_RUNE_EQUIP = 82,
        SM_RUNE_FRAGMENTCOMBINE = 83,
        SM_RUNE_LEVELUP = 84,
        SM_RUNE_SELL = 85,
        SM_FRIEND_ADD = 86,
        SM_FRIEND_DEL = 87,
        SM_FRIEND_LIST = 88,
        SM_FRIEND_ADD_AGREE = 89,
        SM_FRIEND_ADD_REFUSE = 90,
        SM_BUY_CARDBAG = 97,
        SM_BUY_ENERGY = 98,
        SM_BUY_MONEY = 99,
        SM_CARD_DRAW = 100,
        SM_GOLD_CARD_DRAW = 101,
        SM_GOLD_CARD_DRAW_STATE = 102,
        SM_RECHARGE = 103,
        SM_BUY_ENERGY_STATE = 104,
        SM_BUY_MONEY_STATE = 105,
        SM_BUY_RUNEBAG = 106,
        SM_TEAM_LEADER = 113,
        SM_TEAM_MEMBERS = 114,
        SM_BONUS_LIST = 129,
        SM_BONUS_ACCEPT = 130,
        SM_MAILBOX = 131,
        SM_MAIL_READ = 132,
        SM_MAIL_GET_ITEM = 133,
        SM_MAIL_DELETE = 134,
        SM_EVENT_LIST = 135,
        SM_INVITE_CODE_BONUS = 136,
        SM_RANDOM_BONUS_ACCEPT = 137,
        SM_NEWER_GUIDE_STATE = 145,
        SM_NEWER_GUIDE_UPDATE = 146,
        SM_NEWER_GUIDE_DRAW_CARD = 147,
        SM_PLAYERINFO = 513,
        SM_CARDLIST = 514,
        SM_TEAM = 515,
        SM_EMBATTLE = 516,
        SM_CARDFRAGMENTLIST = 517,
        SM_ENERGY_UPDATE = 518,
        SM_RUNELIST = 519,
        SM_FIGHT_STATE = 520,
        SM_OPERATE_HINT = 521,
        SM_LEVEL_CLEAR_INFO = 522,
        SM_APPLE_RECHARGE_LIST = 769,
        SM_APPLE_RECHARGE = 770,
    }

    /// <summary>
    /// itemKind is a plain int rather than an ItemType. deleteTime and remainSeconds are separate
    /// fields that nothing here keeps consistent. A default MailInfo holds DateTime.MinValue in
    /// deleteTime.
    /// </summary>
    public struct MailInfo
    {
        public int id;
        public int mailType;
        public string title;
        public string content;
        public bool hasRead;
        public int remainSeconds;
        public bool hasItem;
        public bool hasGetitem;
        public string itemTitle;
        public int itemKind;
        public int itemId;
        public int itemCount;
        public System.DateTime deleteTime;
    }
}

namespace GameNetwork.Data
{
    /// <summary>
    /// Pairs a fragment id with a count; a default value has both set to 0.
    /// </summary>
    public struct CardFragment
    {
        public int cardFragmentId;
        public int cardFragmentCount;
    }
}

namespace GameNetwork.Login
{
    /// <summary>
    /// Requests (CM_) and responses (SM_) share this one enum. In most same-named pairs the CM_
    /// value sits 16 above its SM_ value; for example, SM_SERVER_INFO is 16 and CM_SERVER_INFO is
    /// 32, and SM_GM_GET_GS_INFO is 82 and CM_GM_GET_GS_INFO is 98. The server list pair is the
    /// exception, at 4 and 5.
    /// </summary>
    internal enum MSGID_LOGIN : ushort
    {
        SM_INIT = 0,
        SM_LOGIN_FAIL = 1,
        SM_SERVER_LIST = 4,
        CM_SERVER_LIST = 5,
        SM_SERVER_INFO = 16,
        SM_LOGIN_RESPONSE = 17,
        SM_LOGOUT_RESPONSE = 18,
        SM_SIGNIN = 19,
        SM_THIRDPARTY_BIND_RESPONSE = 20,
        SM_ENTER_GAME = 21,
        SM_QUEUE_CHECK = 22,
        SM_QUEUE_CANCEL = 23,
        SM_ACTIVATE_STATE = 24,
        SM_ACTIVATE_DEVICE = 25,
        CM_SERVER_INFO = 32,
        CM_LOGIN_REQUEST = 33,
        CM_LOGOUT_REQUEST = 34,
        CM_SIGNIN = 35,
        CM_THIRDPARTY_BIND_REQUEST = 36,
        CM_ENTER_GAME = 37,
        CM_QUEUE_CHECK = 38,
        CM_QUEUE_CANCEL = 39,
        CM_ACTIVATE_STATE = 40,
        CM_ACTIVATE_DEVICE = 41,
        SM_GM_MODIFY_MAX_PLAYERS_OF_GS = 81,
        SM_GM_GET_GS_INFO = 82,
        CM_GM_MODIFY_MAX_PLAYERS_OF_GS = 97,
        CM_GM_GET_GS_INFO = 98,
    }
}
