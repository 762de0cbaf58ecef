/*
 * Decodes the mailbox. A one-byte count (0 to 255) is followed, for each mail, by its id, type,
 * title, content, read flag, remaining seconds and an optional attached item. run applies nothing;
 * it only signals the receiver.
 */
using System;
using System.IO;

namespace GameNetwork
{
	public class SMMailBox : SMMessage
	{
		public MailInfo[] mailList;
		
		public SMMailBox(){
			msgId = (ushort)MSGID_GAMESVR.SM_MAILBOX;
		}
		
		public override void readFromStream(Stream stream){
			BinaryReader reader = new BinaryReader(stream, System.Text.Encoding.Unicode);
			int count = reader.ReadByte();
			mailList = new MailInfo[count];
			//将System.DateTime类型改为秒数
			//删除邮件的时间倒计时改为服务器返回的秒数计算
			for(int i = 0; i < count; ++i){
				mailList[i].id = reader.ReadInt32();
				mailList[i].mailType = reader.ReadByte();
				mailList[i].title = readS(reader);
				mailList[i].content = readS(reader);
				mailList[i].hasRead = reader.ReadByte() != 0;
				mailList[i].remainSeconds = reader.ReadInt32();
				// The delete time is fixed when the message is decoded: remainSeconds 3600 gives a
				// time one hour after this read.
				mailList[i].deleteTime = DateTime.Now.AddSeconds(mailList[i].remainSeconds);
				mailList[i].hasItem = reader.ReadByte() != 0;
				// The item fields are on the wire only when the has-item byte is nonzero;
				// otherwise they keep their defaults.
				if(mailList[i].hasItem){
					mailList[i].hasGetitem = reader.ReadByte() != 0;
					mailList[i].itemTitle = readS(reader);
					mailList[i].itemKind = reader.ReadByte();
					mailList[i].itemId = reader.ReadInt32();
					mailList[i].itemCount = reader.ReadInt32();
				}
			}
		}
		
		public override void run(EventReceiver eventReceiver){
			if(eventReceiver != null)
				eventReceiver.Send();
			}
	}
}
