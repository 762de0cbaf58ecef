/*
 * Decodes a rune sale: on a zero error code, the new money total and the sold rune uids. run then
 * stores the money and removes those runes from the rune manager before signalling the receiver.
 */
using System.IO;

namespace GameNetwork
{
	public class SMRuneSell : SMMessage
	{
		public int errCode;

		public int money;
		public int[] sellRuneUids;
		
		public SMRuneSell(){
			msgId = (ushort)MSGID_GAMESVR.SM_RUNE_SELL;
		}
		
		public override void run(EventReceiver eventReceiver){
			if(errCode == 0){
				GameManager.instance.playerManager.money = money;
				GameManager.instance.runeManager.RemoveRunes(sellRuneUids);
			}
			
			if(eventReceiver != null)
				eventReceiver.Send();
		}

		public override void readFromStream(Stream stream){
			BinaryReader br = new BinaryReader(stream);
			errCode = br.ReadSByte();
			if(errCode != 0) return;
			money = br.ReadInt32();
			int count = br.ReadInt16();
			sellRuneUids = new int[count];
			for(int i=0; i<count; ++i){
				sellRuneUids[i] = br.ReadInt32();
			}
		}
	}
}
