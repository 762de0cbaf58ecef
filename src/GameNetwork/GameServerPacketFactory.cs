namespace GameNetwork {
public class GameServerPacketFactory {
        GameServerPacketFactory() {
        }

        public TCPMessage createMessage(ushort ptcl) {
            switch (ptcl) {
            case 1:
                return new SMKey();
            case 2:
                return new SMServerError();
            case 15:
                return new SMTest();
            case 17:
                return new SMPacket();
            case 32:
                return new SMEnterGame();
            case 33:
                return new SMCreateChar();
            case 34:
	            return new SMErrorPlayerNotFound();
	        case 35:
		        return new SMBindAccount();
    	    case 36:
    		    return new SMExitGame();
            case 49:
                return new SMCardSell();
            case 50:
                return new SMCardLevelUp();
            case 51:
                return new SMCardFragmentCombine();
            case 52:
                return new SMCardRegist();
            case 53:
                return new SMCardRegistAccept();
            case 54:
                return new SMCardRegistAdvAccept();
            case 55:
                return new SMCardStrengthen();
            case 56:
                return new SMCardDecompose();
            case 57:
                return new SMStoneDraw();
            case 58:
                return new SMStoneAdjust();
            case 59:
                return new SMStoneAccept();
            case 60:
                return new SMCardUnStrengthen();
            case 61:
                return new SMCardTupo();
            case 62:
                return new SMStoneDrawState();
            case 63:
                return new SMCardRegistList();
            case 66:
                return new SMStartFight();
            case 67:
                return new SMContinueFight();
            case 68:
                return new SMFightEnd();
            case 69:
                return new SMRevive();
            case 70:
                return new SMFightFriends();
            case 81:
                return new SMRuneDraw();
            case 82:
                return new SMRuneEquip();
            case 83:
                return new SMRuneFragmentCombine();
            case 84:
                return new SMRuneLevelUp();
            case 85:
                return new SMRuneSell();
            case 86:
                return new SMFriendAdd();
            case 87:
                return new SMFriendDel();
            case 88:
                return new SMFriendList();
            case 89:
                return new SMFriendAddAgree();
            case 90:
                return new SMFriendAddRefuse();
            case 97:
                return new SMBuyCardBag();
            case 98:
                return new SMBuyEnergy();
            case 99:
                return new SMBuyMoney();
            case 100:
                return new SMCardDraw();
            case 101:
                return new SMGoldCardDraw();
            case 102:
                return new SMGoldCardDrawState();
            case 103:
                return new SMRecharge();
            case 104:
                return new SMBuyEnergyState();
            case 105:
                return new SMBuyMoneyState();
            case 106:
                return new SMBuyRuneBag();
            case 113:
                return new SMTeamLeader();
            case 114:
                return new SMTeamMembers();
            case 129:
                return new SMBonusList();
            case 130:
                return new SMBonusAccept();
            case 137:
                return new SMRandomBonusAccept();
            case 131:
                return new SMMailBox();
            case 132:
                return new SMMailRead();
            case 133:
                return new SMMailGetItem();
            case 134:
                return new SMMailDelete();
            case 135:
                return new SMEventList();
            case 136:
                return new SMInviteCodeBonus();
            case 145:
                return new SMNewerGuideState();
            case 146:
                return new SMNewerGuideUpdate();
            case 147:
                return new SMNewerGuideDrawCard();
            case 513:
                return new SMPlayerInfo();
            case 514:
                return new SMCardList();
            case 515:
                return new SMTeam();
            case 516:
                return new SMEmbattle();
            case 517:
                return new SMCardFragmentList();
            case 518:
                return new SMEnergyUpdate();
            case 519:
                return new SMRuneList();
            case 520:
                return new SMFightState();
            case 521:
                return new SMOperateHint();
            case 522:
                return new SMLevelClearInfo();
            case 769:
                return new SMAppleRechargeList();
            case 770:
                return new SMAppleRecharge();
            }
    		return null;
        }

		public static readonly GameServerPacketFactory instance = new GameServerPacketFactory();
	}
}
