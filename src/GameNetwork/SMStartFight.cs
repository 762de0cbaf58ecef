/*
 * Decodes the reply to starting a fight or wave: on success the level id, wave index, fight data,
 * drop masks and appended sub-packets. run runs the sub-packets with no receiver and signals the
 * caller's receiver. Then, if a BattleManager instance exists, it stops its network check.
 */
using System.IO;

namespace GameNetwork
{
	public class SMStartFight : SMMessage
	{
		public const int ERR_OK = 0;
		public const int ERR_INVALID_LEVELID = -1;
        public const int ERR_INVALID_WAVEID = -2;
		public const int ERR_INVALID_FORMATIONID = -3;
		public const int ERR_ALREADY_IN_BATTLE = 1;
		public const int ERR_ENERGY_NOT_ENOUGH = 2;
		public const int ERR_CARD_BAG_FULL = 3;
		public const int ERR_LEVEL_CLEAR_TIME_OVER = 4;
		public const int ERR_INVALID_EVENTID = 5;
		public const int ERR_EVENT_NOT_OPEN = 6;
		public const int ERR_EVENT_NO_MORE_TIME = 7;
		public const int ERR_FRONT_LEVEL_NOT_CLEAR = 8;

		public const int ERR_NOT_IN_BATTLE = 21;
		public const int ERR_HAVE_NOT_NEXT_WAVE = 22;

		public const int ERR_BATTLE_NOT_END = 31;

		public int errCode;
		private int _levelId;
		private int _waveIndex;

		private NetFightData _fightData;
		public SMSubPackets appendPackets;
		/// <summary>
		/// Both arrays are sized for five entries and filled only on success, so after an error
		/// every entry stays false.
		/// </summary>
		public bool[] dropCardFlag = new bool[5];
		public bool[] dropFragmentFlag = new bool[5];

		public SMStartFight(){
			msgId = (ushort)MSGID_GAMESVR.SM_STARTFIGHT;
		}
		
		public int levelId{
			get{
				return _levelId;
			}
		}
		
		public int waveIndex{
			get{
				return _waveIndex;
			}
		}

		public FightData fightData{
			get{
				return _fightData;
			}
		}
		
		public override void run(EventReceiver eventReceiver){
			if(errCode == ERR_OK){
				appendPackets.run(null);
			}

			if(eventReceiver != null)
				eventReceiver.Send();
            if (CallaBex.BattleManager.instance != null)
            {
                CallaBex.BattleManager.instance.StopNetWorkCheck();
            }
		}

		public override void readFromStream(Stream stream){
			BinaryReader br = new BinaryReader(stream);
			errCode = br.ReadSByte();
			if(errCode != ERR_OK)
				return;

			_levelId = br.ReadInt32();
			_waveIndex = br.ReadByte();

			_fightData = new NetFightData();
			_fightData.read(br);

			int cardFlag = br.ReadInt32();
			int fragmentFlag = br.ReadInt32();
			// Bit i of each mask sets entry i, and bits above 4 are ignored. Example: cardFlag 21
			// (0b10101) gives dropCardFlag true, false, true, false, true.
			for(int i = 0; i < 5; ++i){
				int flag = 0x01 << i;
				dropCardFlag[i] = (cardFlag & flag) != 0;
				dropFragmentFlag[i] = (fragmentFlag & flag) != 0;
			}
			
			// The sub-packets follow the drop masks on the same stream.
			appendPackets = new SMSubPackets();
			appendPackets.readFromStream(stream);
		}
	}
}
