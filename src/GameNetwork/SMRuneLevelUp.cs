/*
 * Decodes a rune level-up. On a zero error code it reads the rune's uid, runeId, runedExp and a
 * list of uids. run applies none of this; it only signals the receiver.
 */
using System.IO;

namespace GameNetwork
{
	public class SMRuneLevelUp : SMMessage
	{
		public int errCode;

		public int runeUid;
		public int runeId;
		public int runedExp;
		public int[] addRuneUids;
		
		public SMRuneLevelUp(){
			msgId = (ushort)MSGID_GAMESVR.SM_RUNE_LEVELUP;
		}
		
		public override void readFromStream(Stream stream){
			BinaryReader br = new BinaryReader(stream);
			errCode = br.ReadSByte();
			if(errCode != 0) return;
			runeUid = br.ReadInt32();
			runeId = br.ReadInt32();
			runedExp = br.ReadInt32();
			// The count is signed 16-bit, so the list holds at most 32767 uids.
			int count = br.ReadInt16();
			addRuneUids = new int[count];
			for(int i=0; i<count; ++i){
				addRuneUids[i] = br.ReadInt32();
			}
		}
		
		public override void run(EventReceiver eventReceiver){
			if(eventReceiver != null)
				eventReceiver.Send();
		}
	}
}
