/*
 * Applies a rune loadout to one hero. The reply lists the rune uids to place and the hero's card
 * uid.
 */
using System.IO;

namespace GameNetwork{
public class SMRuneEquip : SMMessage{
	private int errCode;
	private int[] _runeUIds;
	private int _cardUid;
	private int _count;

	public SMRuneEquip(){
		msgId = (ushort)MSGID_GAMESVR.SM_RUNE_EQUIP;
	}

	public override void readFromStream(Stream stream){
		BinaryReader br = new BinaryReader(stream);
		errCode = br.ReadSByte();

		if(errCode != 0) return;

		_count = br.ReadInt16();
		_runeUIds = new int[_count];
		for(int i = 0; i < _count; ++i){
			_runeUIds[i] = br.ReadInt32();
		}

		_cardUid = br.ReadInt32();
		
		Log_QL.Debug("_runeUIds._count=" + _count);
	}
	
	public override void run(EventReceiver eventReceiver){
		HeroInfo heroInfo = GameManager.instance.heroManager.GetHeroInfo(_cardUid);
		if(heroInfo == null){
			Log_QL.Debug("heroInfo not find uid=" + _cardUid);
			if(eventReceiver != null)
				eventReceiver.Send();
			return;
		}

		// First all six slots are emptied and each former rune's bagPostion is reset to 0. Then
		// slots 0 to _count-1 are filled in the received order with bagPostion 1. Example: slots
		// [5,0,9,0,0,0] with runes [9,12] end as [9,12,0,0,0,0], leaving rune 5 at 0 and runes 9
		// and 12 at 1.
		for(int i = 0; i < 6; ++i){
			int runeUid = heroInfo.heroData.runes[i];
			if (runeUid != 0) {
				heroInfo.heroData.runes [i] = 0;
				global::Data.RuneData runeData = GameManager.instance.runeManager.GetRuneData (runeUid);
				runeData.bagPostion = 0;
			}
		}

		for(int i = 0; i < _count; ++ i){
			global::Data.RuneData runeData = GameManager.instance.runeManager.GetRuneData(_runeUIds[i]);
			heroInfo.heroData.runes[i] = runeData.uid;
			runeData.bagPostion = 1;
		}

		// Properties are recalculated once, after every slot is set.
		heroInfo.RecalcProperties ();

		if(eventReceiver != null)
			eventReceiver.Send();
	}
}
}
