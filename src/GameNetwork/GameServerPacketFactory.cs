/*
 * Turns a 16-bit protocol id from a game-server packet into a new, empty message object of the
 * matching SM class, or null when no case covers the id. The factory keeps no state, so one shared
 * instance can serve every caller, and each call hands back a fresh object that the caller owns.
 * The SM classes shown alongside fill their public fields in readFromStream and then act on those
 * fields in run, so a created message has to be read before it is run. Adding a message type means
 * adding its MSGID_GAMESVR member, its class and a case here.
 */
namespace GameNetwork {
/// <summary>
/// Has no fields; all of its behaviour is the switch in createMessage, so sharing the one object
/// carries no mutable state between callers.
/// </summary>
public class GameServerPacketFactory {
        /// <summary>
        /// Declared with no access modifier, so it is private, and code outside the class reaches
        /// the factory only through the static instance field.
        /// </summary>
        GameServerPacketFactory() {
        }

        /// <summary>
        /// Builds a new object on every call, even for an id seen before, so two packets with the
        /// same id never share field values. Any ushort value not listed below falls through to the
        /// null return, so a caller must check for null before it reads the packet body.
        /// </summary>
        public TCPMessage createMessage(ushort ptcl) {
            // Each label casts an MSGID_GAMESVR member to ushort so it becomes a constant of
            // ptcl's type. If two members had the same numeric value, their duplicate labels would
            // stop this switch from compiling.
            switch (ptcl) {
            // The order of the cases does not change the result, because the switch jumps straight
            // to the label equal to ptcl.
            case (ushort)MSGID_GAMESVR.SM_KEY:
                return new SMKey();
            case (ushort)MSGID_GAMESVR.SM_SERVER_ERROR:
                return new SMServerError();
            case (ushort)MSGID_GAMESVR.SM_TEST:
                return new SMTest();
            case (ushort)MSGID_GAMESVR.SM_PACKET:
                return new SMPacket();
            case (ushort)MSGID_GAMESVR.SM_ENTERGAME:
                return new SMEnterGame();
            case (ushort)MSGID_GAMESVR.SM_CREATECHAR:
                return new SMCreateChar();
            case (ushort)MSGID_GAMESVR.SM_ERROR_PLAYER_NOT_FOUND:
	            return new SMErrorPlayerNotFound();
	        case (ushort)MSGID_GAMESVR.SM_BIND_ACCOUNT:
		        return new SMBindAccount();
    	    case (ushort)MSGID_GAMESVR.SM_EXITGAME:
    		    return new SMExitGame();
            // From here each id maps one to one onto a class with the same stem. No two cases
            // create the same class.
            case (ushort)MSGID_GAMESVR.SM_CARDSELL:
                return new SMCardSell();
            case (ushort)MSGID_GAMESVR.SM_CARDLEVELUP:
                return new SMCardLevelUp();
            case (ushort)MSGID_GAMESVR.SM_CARDFRAGMENTCOMBINE:
                return new SMCardFragmentCombine();
            case (ushort)MSGID_GAMESVR.SM_CARD_REGIST:
                return new SMCardRegist();
            case (ushort)MSGID_GAMESVR.SM_CARD_REGIST_ACCEPT:
                return new SMCardRegistAccept();
            case (ushort)MSGID_GAMESVR.SM_CARD_REGIST_ADVACCEPT:
                return new SMCardRegistAdvAccept();
            case (ushort)MSGID_GAMESVR.SM_CARD_STRENGTHEN:
                return new SMCardStrengthen();
            case (ushort)MSGID_GAMESVR.SM_CARD_DECOMPOSE:
                return new SMCardDecompose();
            case (ushort)MSGID_GAMESVR.SM_STONE_DRAW:
                return new SMStoneDraw();
            case (ushort)MSGID_GAMESVR.SM_STONE_ADJUST:
                return new SMStoneAdjust();
            case (ushort)MSGID_GAMESVR.SM_STONE_ACCEPT:
                return new SMStoneAccept();
            case (ushort)MSGID_GAMESVR.SM_CARD_UNSTRENGTHEN:
                return new SMCardUnStrengthen();
            case (ushort)MSGID_GAMESVR.SM_CARD_TUPO:
                return new SMCardTupo();
            case (ushort)MSGID_GAMESVR.SM_STONE_DRAW_STATE:
                return new SMStoneDrawState();
            case (ushort)MSGID_GAMESVR.SM_CARD_REGIST_LIST:
                return new SMCardRegistList();
            case (ushort)MSGID_GAMESVR.SM_STARTFIGHT:
                return new SMStartFight();
            case (ushort)MSGID_GAMESVR.SM_CONTINUEFIGHT:
                return new SMContinueFight();
            case (ushort)MSGID_GAMESVR.SM_FIGHTEND:
                return new SMFightEnd();
            case (ushort)MSGID_GAMESVR.SM_REVIVE:
                return new SMRevive();
            case (ushort)MSGID_GAMESVR.SM_FIGHTFRIENDS:
                return new SMFightFriends();
            case (ushort)MSGID_GAMESVR.SM_RUNE_DRAW:
                return new SMRuneDraw();
            case (ushort)MSGID_GAMESVR.SM_RUNE_EQUIP:
                return new SMRuneEquip();
            case (ushort)MSGID_GAMESVR.SM_RUNE_FRAGMENTCOMBINE:
                return new SMRuneFragmentCombine();
            case (ushort)MSGID_GAMESVR.SM_RUNE_LEVELUP:
                return new SMRuneLevelUp();
            case (ushort)MSGID_GAMESVR.SM_RUNE_SELL:
                return new SMRuneSell();
            case (ushort)MSGID_GAMESVR.SM_FRIEND_ADD:
                return new SMFriendAdd();
            case (ushort)MSGID_GAMESVR.SM_FRIEND_DEL:
                return new SMFriendDel();
            case (ushort)MSGID_GAMESVR.SM_FRIEND_LIST:
                return new SMFriendList();
            case (ushort)MSGID_GAMESVR.SM_FRIEND_ADD_AGREE:
                return new SMFriendAddAgree();
            case (ushort)MSGID_GAMESVR.SM_FRIEND_ADD_REFUSE:
                return new SMFriendAddRefuse();
            case (ushort)MSGID_GAMESVR.SM_BUY_CARDBAG:
                return new SMBuyCardBag();
            case (ushort)MSGID_GAMESVR.SM_BUY_ENERGY:
                return new SMBuyEnergy();
            case (ushort)MSGID_GAMESVR.SM_BUY_MONEY:
                return new SMBuyMoney();
            case (ushort)MSGID_GAMESVR.SM_CARD_DRAW:
                return new SMCardDraw();
            case (ushort)MSGID_GAMESVR.SM_GOLD_CARD_DRAW:
                return new SMGoldCardDraw();
            case (ushort)MSGID_GAMESVR.SM_GOLD_CARD_DRAW_STATE:
                return new SMGoldCardDrawState();
            case (ushort)MSGID_GAMESVR.SM_RECHARGE:
                return new SMRecharge();
            case (ushort)MSGID_GAMESVR.SM_BUY_ENERGY_STATE:
                return new SMBuyEnergyState();
            case (ushort)MSGID_GAMESVR.SM_BUY_MONEY_STATE:
                return new SMBuyMoneyState();
            case (ushort)MSGID_GAMESVR.SM_BUY_RUNEBAG:
                return new SMBuyRuneBag();
            case (ushort)MSGID_GAMESVR.SM_TEAM_LEADER:
                return new SMTeamLeader();
            case (ushort)MSGID_GAMESVR.SM_TEAM_MEMBERS:
                return new SMTeamMembers();
            case (ushort)MSGID_GAMESVR.SM_BONUS_LIST:
                return new SMBonusList();
            case (ushort)MSGID_GAMESVR.SM_BONUS_ACCEPT:
                return new SMBonusAccept();
            case (ushort)MSGID_GAMESVR.SM_RANDOM_BONUS_ACCEPT:
                return new SMRandomBonusAccept();
            case (ushort)MSGID_GAMESVR.SM_MAILBOX:
                return new SMMailBox();
            case (ushort)MSGID_GAMESVR.SM_MAIL_READ:
                return new SMMailRead();
            case (ushort)MSGID_GAMESVR.SM_MAIL_GET_ITEM:
                return new SMMailGetItem();
            case (ushort)MSGID_GAMESVR.SM_MAIL_DELETE:
                return new SMMailDelete();
            case (ushort)MSGID_GAMESVR.SM_EVENT_LIST:
                return new SMEventList();
            case (ushort)MSGID_GAMESVR.SM_INVITE_CODE_BONUS:
                return new SMInviteCodeBonus();
            case (ushort)MSGID_GAMESVR.SM_NEWER_GUIDE_STATE:
                return new SMNewerGuideState();
            case (ushort)MSGID_GAMESVR.SM_NEWER_GUIDE_UPDATE:
                return new SMNewerGuideUpdate();
            case (ushort)MSGID_GAMESVR.SM_NEWER_GUIDE_DRAW_CARD:
                return new SMNewerGuideDrawCard();
            // From SM_PLAYERINFO on, classes such as SMCardList and SMCardFragmentList hand a
            // whole list to an Init or Set call in run, not to an Add call.
            case (ushort)MSGID_GAMESVR.SM_PLAYERINFO:
                return new SMPlayerInfo();
            case (ushort)MSGID_GAMESVR.SM_CARDLIST:
                return new SMCardList();
            case (ushort)MSGID_GAMESVR.SM_TEAM:
                return new SMTeam();
            case (ushort)MSGID_GAMESVR.SM_EMBATTLE:
                return new SMEmbattle();
            case (ushort)MSGID_GAMESVR.SM_CARDFRAGMENTLIST:
                return new SMCardFragmentList();
            case (ushort)MSGID_GAMESVR.SM_ENERGY_UPDATE:
                return new SMEnergyUpdate();
            case (ushort)MSGID_GAMESVR.SM_RUNELIST:
                return new SMRuneList();
            case (ushort)MSGID_GAMESVR.SM_FIGHT_STATE:
                return new SMFightState();
            case (ushort)MSGID_GAMESVR.SM_OPERATE_HINT:
                return new SMOperateHint();
            case (ushort)MSGID_GAMESVR.SM_LEVEL_CLEAR_INFO:
                return new SMLevelClearInfo();
            // SMAppleRechargeList reads a table of products, while SMAppleRecharge reads the gold
            // total that follows a single purchase.
            case (ushort)MSGID_GAMESVR.SM_APPLE_RECHARGE_LIST:
                return new SMAppleRechargeList();
            case (ushort)MSGID_GAMESVR.SM_APPLE_RECHARGE:
                return new SMAppleRecharge();
            }
    		// Reached for any id without a case. Nothing here consumes or skips the packet body,
    		// so that is left to the caller.
    		return null;
        }

		/// <summary>
		/// Created once when the type is initialised and never reassigned, since it is readonly.
		/// Because the constructor is private, this is the only instance.
		/// </summary>
		public static readonly GameServerPacketFactory instance = new GameServerPacketFactory();
	}
}
