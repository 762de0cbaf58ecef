/*
 * Reply to a request to continue a battle. On success it decodes the level, wave index, fight
 * data, two five-slot drop flag sets and appended sub-packets. run executes those sub-packets and,
 * when a battle manager exists, stops its network check. Level, wave and fight data are exposed
 * only through read-only properties.
 */
using CallaBex;
using System.IO;

namespace GameNetwork
{
	public class SMContinueFight : SMMessage
	{
		public const int ERR_OK = 0;
		public const int ERR_INVALID_LEVELID = -1;
		public const int ERR_INVALID_WAVEID = -2;
		public const int ERR_INVALID_FORMATIONID = -3;
		public const int ERR_NOT_IN_BATTLE = 21;				// Didn't goto to a level.
		public const int ERR_HAVE_NOT_NEXT_WAVE = 22;			// Not found the next wave id.

		public int errCode;

        private int _levelId;
        private int _waveIndex;
        private NetFightData _fightData;
        public SMSubPackets appendPackets;
        public bool[] dropCardFlag = new bool[5]; 
        public bool[] dropFragmentFlag = new bool[5];

        public SMContinueFight()
		{
			msgId = (ushort)MSGID_GAMESVR.SM_CONTINUEFIGHT;
		}

		override public void run(EventReceiver eventReceiver)
		{
			if (errCode == ERR_OK)
			{
				appendPackets.run(null);
				if(BattleManager.instance != null)
				{
					BattleManager.instance.StopNetWorkCheck();
				}
			}

			if(eventReceiver != null)
			{
				eventReceiver.Send();
			}
		}

		override public void readFromStream(Stream stream)
		{
			BinaryReader br = new BinaryReader(stream);
			
			errCode = br.ReadSByte();
			
			if(errCode != ERR_OK)
			{
				return;
			}

            _levelId = br.ReadInt32();

            _waveIndex = br.ReadByte();
            _fightData = new NetFightData();
            _fightData.read(br);

            // Each 32-bit word is a bit set over five slots, where bit i marks slot i. For
            // example, cardFlag 18 (binary 10010) sets dropCardFlag[1] and dropCardFlag[4]; bits
            // above 4 are ignored.
            int cardFlag = br.ReadInt32();
            int fragmentFlag = br.ReadInt32();
            for (int i = 0; i < 5; i++ )
            {
                int mask = 1 << i;
                dropCardFlag[i] = (cardFlag & mask) != 0;
                dropFragmentFlag[i] = (fragmentFlag & mask) != 0;
            }

            // The appended sub-packets follow in the same stream and are parsed from it directly.
            appendPackets = new SMSubPackets();
            appendPackets.readFromStream(stream);

		}

        public int levelId
        {
            get { return _levelId; }
        }
        public int waveIndex
        {
            get { return _waveIndex; }
        }
        public FightData fightData
        {
            get { return _fightData; }
        }
	}
}
