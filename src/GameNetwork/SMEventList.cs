/*
 * Event list from the server: decodes the server's current time as a 64-bit value and a
 * byte-counted list of events, then hands both to the event manager's Init before signalling the
 * receiver.
 */
using UnityEngine;
using System.IO;
using System.Text;

namespace GameNetwork
{
	public class SMEventList : SMMessage
	{
        public long curTime;
		public EventData[] eventList;


		public SMEventList(){
			msgId = (ushort)MSGID_GAMESVR.SM_EVENT_LIST;
		}

		override public void readFromStream(Stream stream)
		{
			BinaryReader br = new BinaryReader(stream, Encoding.Unicode);

            curTime = br.ReadInt64();
			// Allows up to 255 events. Each carries, in order, an id, three strings, a type, a
			// detail id, open weeks, 32-bit start and end times and a one-byte remaining time.
			int eventCount = br.ReadByte();
			eventList = new EventData[eventCount];
			for(int i = 0; i < eventCount; i++)
			{
				eventList[i].eventId = br.ReadInt32();
				eventList[i].eventName = readS(br);
				eventList[i].explain = readS(br);
				eventList[i].img = readS(br);
				eventList[i].eventType = br.ReadSByte();
				eventList[i].detailId = br.ReadInt32();
				eventList[i].openWeeks = br.ReadSByte();
				eventList[i].startTime = br.ReadInt32();
				eventList[i].endTime = br.ReadInt32();
				eventList[i].remainTime = br.ReadSByte();
			}

		}

		override public void run(EventReceiver eventReceiver)
		{

            GameManager.instance.eventManager.Init(curTime, eventList);
			
			if (eventReceiver != null)
			{
				eventReceiver.Send();            
			}

		}
	}
}
