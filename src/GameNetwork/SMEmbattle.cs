/*
 * Formation update: decodes five card indexes and hands them to SetCampData as one array, in order
 * one to five.
 */
using System.IO;

namespace GameNetwork
{
	public class SMEmbattle : SMMessage
	{
		public int cardIndex1;
		public int cardIndex2;
		public int cardIndex3;
		public int cardIndex4;
		public int cardIndex5;
		
		public SMEmbattle()
		{
			this.msgId = (ushort)MSGID_GAMESVR.SM_EMBATTLE;
		}
		
		override public void readFromStream(Stream stream)
		{
			BinaryReader br = new BinaryReader(stream);
			
			// Each index is a signed byte, giving a range of -128 to 127.
			this.cardIndex1 = br.ReadSByte();
			this.cardIndex2 = br.ReadSByte();
			this.cardIndex3 = br.ReadSByte();
			this.cardIndex4 = br.ReadSByte();
			this.cardIndex5 = br.ReadSByte();
		}
		
		override public void run(EventReceiver eventReceiver)
		{
            GameManager.instance.SetCampData(new int[]{cardIndex1, cardIndex2, cardIndex3, cardIndex4, cardIndex5});
		}
	}
}
