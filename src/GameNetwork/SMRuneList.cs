/*
 * Reads every rune in the list and hands the array to the rune manager's Init; run does nothing
 * else.
 */
using System.IO;

namespace GameNetwork
{
	public class SMRuneList : SMMessage
	{
		public Data.RuneInfo[] runes;
		
		public SMRuneList(){
			msgId = (ushort)MSGID_GAMESVR.SM_RUNELIST;
		}
		
		public override void readFromStream(Stream stream){
			BinaryReader reader = new BinaryReader(stream, System.Text.Encoding.Unicode);
			// The count is unsigned 16-bit, so it ranges from 0 to 65535 runes.
			int count = reader.ReadUInt16();
			runes = new Data.RuneInfo[count];
			for(int i = 0; i < count; ++i){
				runes[i] = new Data.RuneInfo();
				runes[i].read(reader);
			}
		}

		public override void run(EventReceiver eventReceiver){
			GameManager.instance.runeManager.Init(runes);
		}
	}
}
