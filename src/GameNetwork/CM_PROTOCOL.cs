/*
 * Gives the game server's client message numbers under this class's own names, each a 16-bit
 * constant cast from the matching MSGID_GAMECLN member, so every number follows that enum. Because
 * the cast is in a constant expression, a member value above 65535 fails to build instead of
 * wrapping. Many names here differ from their source member, so search by the enum member when
 * tracing a message.
 */
namespace GameNetwork
{
    // 游戏服务器 CM 消息号 (值取自 MSGID_GAMECLN)
    public static class CM_PROTOCOL
    {
        /// <summary>
        /// CM_BEGINFIGHT carries the CM_STARTFIGHT number; both names mean one message.
        /// </summary>
        public const ushort CM_BEGINFIGHT = (ushort)MSGID_GAMECLN.CM_STARTFIGHT;
        /// <summary>
        /// CM_BONUS_AWARDSELECT carries the CM_BONUS_ACCEPT number.
        /// </summary>
        public const ushort CM_BONUS_AWARDSELECT = (ushort)MSGID_GAMECLN.CM_BONUS_ACCEPT;
        public const ushort CM_BONUS_LIST = (ushort)MSGID_GAMECLN.CM_BONUS_LIST;
        /// <summary>
        /// CM_BONUS_RANDOM carries CM_RANDOM_BONUS_ACCEPT, a number separate from the bonus list
        /// and bonus accept ones.
        /// </summary>
        public const ushort CM_BONUS_RANDOM = (ushort)MSGID_GAMECLN.CM_RANDOM_BONUS_ACCEPT;
        public const ushort CM_BUYCARDBAG = (ushort)MSGID_GAMECLN.CM_BUY_CARDBAG;
        public const ushort CM_BUYENERGY = (ushort)MSGID_GAMECLN.CM_BUY_ENERGY;
        public const ushort CM_BUYENERGYSTATE = (ushort)MSGID_GAMECLN.CM_BUY_ENERGY_STATE;
        public const ushort CM_BUYMONEY = (ushort)MSGID_GAMECLN.CM_BUY_MONEY;
        public const ushort CM_BUYMONEYSTATE = (ushort)MSGID_GAMECLN.CM_BUY_MONEY_STATE;
        public const ushort CM_BUYRUNEBAG = (ushort)MSGID_GAMECLN.CM_BUY_RUNEBAG;
        public const ushort CM_CARDDECOMPOSE = (ushort)MSGID_GAMECLN.CM_CARD_DECOMPOSE;
        /// <summary>
        /// CM_CARDFRAG_COMBINE carries CM_CARDFRAGMENTCOMBINE; the rune counterpart is
        /// CM_RUNEFRAG_COMBINE.
        /// </summary>
        public const ushort CM_CARDFRAG_COMBINE = (ushort)MSGID_GAMECLN.CM_CARDFRAGMENTCOMBINE;
        public const ushort CM_CARDLEVELUP = (ushort)MSGID_GAMECLN.CM_CARDLEVELUP;
        public const ushort CM_CARDREGIST = (ushort)MSGID_GAMECLN.CM_CARD_REGIST;
        public const ushort CM_CARDREGISTAWARD = (ushort)MSGID_GAMECLN.CM_CARD_REGIST_ACCEPT;
        public const ushort CM_CARDREGIST_ADVAWARD = (ushort)MSGID_GAMECLN.CM_CARD_REGIST_ADVACCEPT;
        public const ushort CM_CARDSELL = (ushort)MSGID_GAMECLN.CM_CARDSELL;
        public const ushort CM_CARDSTRENGTHEN = (ushort)MSGID_GAMECLN.CM_CARD_STRENGTHEN;
        public const ushort CM_CARDTUPO = (ushort)MSGID_GAMECLN.CM_CARD_TUPO;
        /// <summary>
        /// CM_CARDUNSTRONGTHEN carries the CM_CARD_UNSTRENGTHEN number; the two spellings differ.
        /// </summary>
        public const ushort CM_CARDUNSTRONGTHEN = (ushort)MSGID_GAMECLN.CM_CARD_UNSTRENGTHEN;
        public const ushort CM_CREATECHAR = (ushort)MSGID_GAMECLN.CM_CREATECHAR;
        /// <summary>
        /// CM_DRAWCARD carries CM_CARD_DRAW; the gold draw has its own number in CM_DRAWGOLDCARD.
        /// </summary>
        public const ushort CM_DRAWCARD = (ushort)MSGID_GAMECLN.CM_CARD_DRAW;
        public const ushort CM_DRAWGOLDCARD = (ushort)MSGID_GAMECLN.CM_GOLD_CARD_DRAW;
        public const ushort CM_EMBATTLE = (ushort)MSGID_GAMECLN.CM_EMBATTLE;
        public const ushort CM_ENTERGAME = (ushort)MSGID_GAMECLN.CM_ENTERGAME;
        /// <summary>
        /// Named with the EVENT prefix here but carries the CM_INVITE_CODE_BONUS number.
        /// </summary>
        public const ushort CM_EVENT_INVITECODE_BONUS = (ushort)MSGID_GAMECLN.CM_INVITE_CODE_BONUS;
        public const ushort CM_EVENT_LIST = (ushort)MSGID_GAMECLN.CM_EVENT_LIST;
        public const ushort CM_EXITGAME = (ushort)MSGID_GAMECLN.CM_EXITGAME;
        public const ushort CM_FIGHTEND = (ushort)MSGID_GAMECLN.CM_FIGHTEND;
        public const ushort CM_FIGHTFRIENDS = (ushort)MSGID_GAMECLN.CM_FIGHTFRIENDS;
        public const ushort CM_FRIENDADD = (ushort)MSGID_GAMECLN.CM_FRIEND_ADD;
        public const ushort CM_FRIENDADDAGREE = (ushort)MSGID_GAMECLN.CM_FRIEND_ADD_AGREE;
        public const ushort CM_FRIENDADDREFUSE = (ushort)MSGID_GAMECLN.CM_FRIEND_ADD_REFUSE;
        public const ushort CM_FRIENDDEL = (ushort)MSGID_GAMECLN.CM_FRIEND_DEL;
        public const ushort CM_FRIENDLIST = (ushort)MSGID_GAMECLN.CM_FRIEND_LIST;
        public const ushort CM_GOLDCARDDRAWSTATE = (ushort)MSGID_GAMECLN.CM_GOLD_CARD_DRAW_STATE;
        /// <summary>
        /// CM_LIST_CARDFRAG carries the CM_CARDFRAGMENTLIST number.
        /// </summary>
        public const ushort CM_LIST_CARDFRAG = (ushort)MSGID_GAMECLN.CM_CARDFRAGMENTLIST;
        public const ushort CM_MAILBOX = (ushort)MSGID_GAMECLN.CM_MAILBOX;
        public const ushort CM_MAIL_DELETE = (ushort)MSGID_GAMECLN.CM_MAIL_DELETE;
        public const ushort CM_MAIL_GETITEM = (ushort)MSGID_GAMECLN.CM_MAIL_GET_ITEM;
        public const ushort CM_MAIL_READ = (ushort)MSGID_GAMECLN.CM_MAIL_READ;
        public const ushort CM_NEWGUIDESTATE = (ushort)MSGID_GAMECLN.CM_NEWER_GUIDE_STATE;
        public const ushort CM_NEWGUIDEUPDATE = (ushort)MSGID_GAMECLN.CM_NEWER_GUIDE_UPDATE;
        /// <summary>
        /// The guide card draw has its own number, separate from CM_DRAWCARD.
        /// </summary>
        public const ushort CM_NEWGUIDE_DRAWCARD = (ushort)MSGID_GAMECLN.CM_NEWER_GUIDE_DRAW_CARD;
        /// <summary>
        /// CM_PAY carries the CM_RECHARGE number; the recharge goods list request uses
        /// CM_APPLE_RECHARGE_LIST, which has no constant here.
        /// </summary>
        public const ushort CM_PAY = (ushort)MSGID_GAMECLN.CM_RECHARGE;
        /// <summary>
        /// CM_RESUMFIGHT carries the CM_CONTINUEFIGHT number.
        /// </summary>
        public const ushort CM_RESUMFIGHT = (ushort)MSGID_GAMECLN.CM_CONTINUEFIGHT;
        public const ushort CM_RUNEDRAW = (ushort)MSGID_GAMECLN.CM_RUNE_DRAW;
        public const ushort CM_RUNEEQUIP = (ushort)MSGID_GAMECLN.CM_RUNE_EQUIP;
        public const ushort CM_RUNEFRAG_COMBINE = (ushort)MSGID_GAMECLN.CM_RUNE_FRAGMENTCOMBINE;
        public const ushort CM_RUNELEVELUP = (ushort)MSGID_GAMECLN.CM_RUNE_LEVELUP;
        public const ushort CM_RUNESELL = (ushort)MSGID_GAMECLN.CM_RUNE_SELL;
        public const ushort CM_STONEACCEPT = (ushort)MSGID_GAMECLN.CM_STONE_ACCEPT;
        public const ushort CM_STONEADJUST = (ushort)MSGID_GAMECLN.CM_STONE_ADJUST;
        public const ushort CM_STONEDRAW = (ushort)MSGID_GAMECLN.CM_STONE_DRAW;
        public const ushort CM_STONEDRAWSTATE = (ushort)MSGID_GAMECLN.CM_STONE_DRAW_STATE;
        /// <summary>
        /// Named with the stone group but carries the CM_REVIVE number.
        /// </summary>
        public const ushort CM_STONEREVIVE = (ushort)MSGID_GAMECLN.CM_REVIVE;
        public const ushort CM_TEAM = (ushort)MSGID_GAMECLN.CM_TEAM;
        /// <summary>
        /// Leader and member changes each have their own number, separate from CM_TEAM.
        /// </summary>
        public const ushort CM_TEAMLEADER = (ushort)MSGID_GAMECLN.CM_TEAM_LEADER;
        public const ushort CM_TEAMMEMBER = (ushort)MSGID_GAMECLN.CM_TEAM_MEMBERS;
    }
}
