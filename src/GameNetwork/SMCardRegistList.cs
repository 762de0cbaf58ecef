/*
 * Carries the card-regist table as a list of quality-keyed row counters. run calls Init on the
 * card-regist manager, then stores each entry with SetData in stream order, then signals the
 * receiver.
 */
using UnityEngine;
using System.IO;


namespace GameNetwork
{
	public class SMCardRegistList : SMMessage
	{
		private Data[] datas;
		



		public SMCardRegistList()
		{
			this.msgId = (ushort)MSGID_GAMESVR.SM_CARD_REGIST_LIST;
		}
		
		override public void readFromStream(Stream stream)
		{
			BinaryReader br = new BinaryReader(stream);

			// The entry count is a signed 16-bit value. Each entry is a one-byte quality, a
			// one-byte row and four 32-bit counters.
			int count = br.ReadInt16();
			datas = new Data[count];
			for(int i = 0; i < count; i++)
			{
				datas[i] = new Data();
				datas[i].quality = br.ReadByte();
				datas[i].data.row = br.ReadByte();
				datas[i].data.regist1Count = br.ReadInt32();
				datas[i].data.regist2Count = br.ReadInt32();
				datas[i].data.regist3Count = br.ReadInt32();
				datas[i].data.exchangeCount = br.ReadInt32();
			}

		}
		
		override public void run(EventReceiver eventReceiver)
		{
			GameManager.instance.cardRegistManager.Init();
			foreach(Data data in datas)
			{
				GameManager.instance.cardRegistManager.SetData(data.quality, data.data);
			}

			if(eventReceiver != null)
			{
				eventReceiver.Send();
			}	
		}	
		

		public class Data
		{
			public int quality;
			public CardRegistData data;
		}
	}

	
}
