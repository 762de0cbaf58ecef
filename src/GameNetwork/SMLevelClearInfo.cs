/*
 * Reads each level's id and remaining clear count, then hands the whole array to the level
 * manager's ResetData.
 */
using System.IO;

namespace GameNetwork
{
	public class SMLevelClearInfo : SMMessage
	{
		public LevelClearData[] datas;

		public SMLevelClearInfo(){
			msgId = (ushort)MSGID_GAMESVR.SM_LEVEL_CLEAR_INFO;
		}
		
		public override void readFromStream(Stream stream){
			BinaryReader br = new BinaryReader(stream);
			int count = br.ReadInt16();
			datas = new LevelClearData[count];
			for(int i=0; i<count; i++){
				// LevelClearData is a struct, so the array slots exist without construction and
				// their fields are set in place.
				datas[i].levelId = br.ReadInt32();
				// The remaining clear count comes from a single unsigned byte, 0 to 255.
				datas[i].remainClearCount = br.ReadByte();
			}
		}
		
		public override void run(EventReceiver eventReceiver){
			GameManager.instance.levelManager.ResetData(datas);
			if(eventReceiver != null)
				eventReceiver.Send();
		}

		public struct LevelClearData{
			public int levelId;
			public int remainClearCount;
		}
	}
}
