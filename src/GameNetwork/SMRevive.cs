/*
 * Handles the reply to reviving a card in battle. run takes the result from eventReceiver.message,
 * which SMPacket.run sets to its main message, rather than from its own fields.
 */
using System.IO;

namespace GameNetwork{
public class SMRevive : SMMessage{
	public const int ERR_OK = 0;
	public const int ERR_MONEY_NOT_ENOUGH = 1;
	public const int ERR_IS_NOT_DEAD = 2;
	public const int ERR_CARD_NOT_FOUND = 3;
	public const int ERR_NOT_IN_BATTLE = 4;

	public int errCode;
		
	public int cardUid;
	public int money;

	public SMRevive(){
		msgId = (ushort)MSGID_GAMESVR.SM_REVIVE;
	}

	public override void readFromStream(Stream stream){
		BinaryReader br = new BinaryReader(stream);
		errCode = br.ReadSByte();
		if(errCode != ERR_OK)
			return;
		cardUid = br.ReadInt32();
		money = br.ReadInt32();
	}

	public override void run(EventReceiver eventReceiver){
		SMRevive msg =  eventReceiver.message as SMRevive;
		// Both branches clear FightingPage.inRevivingProcess. Only success revives the hero,
		// stores the new money and increments revivingTimes.
		if(msg.errCode != SMRevive.ERR_OK){
			Log_QL.Warn(msg.errCode + " error happens");
			FightingPage.inRevivingProcess = false;
			eventReceiver.Send();
			return;
		}

		CallaBex.BattleManager.instance.myTroop.ReviveHero(msg.cardUid);
		GameManager.instance.playerManager.money = msg.money;
        FightingPage.revivingTimes ++;
        FightingPage.inRevivingProcess = false;
		if(eventReceiver != null)
			eventReceiver.Send();
	}
}
}
