/*
 * Reads the result of registering cards. On ERR_OK it holds a list of card uids and a list of
 * per-quality registration data. run calls Init on the registration manager, stores each quality's
 * data, and then removes the listed cards from the hero manager. A failure is only logged, and the
 * receiver is notified in both cases.
 */
using System.IO;

namespace GameNetwork
{
    public class SMCardRegist : SMMessage
	{
        /************************success*****************************/
        public const int ERR_OK = 0;
        /**************服务器内部错误**************/
        public const int ERR_SERVER_INTERNAL_ERROR = -1 ;
        /*============卡片没找到==================*/
        public const int ERR_CARD_NOT_FOUND = 1;
        /*************网签注册卡片数据不存在****************/
        public const int ERR_CARD_REGIST_NOT_FOUND = 2 ;
        /************注册的卡片不满足要求********************/
        public const int ERR_CARD_IS_INVALID = 3 ;

		public int errCode;
        /// <summary>
        /// Private, so these arrays are used only by run, and only after a successful read.
        /// </summary>
        private int[] cardUids;
        private SMCardRegistList.Data[] datas;

		public SMCardRegist() {
			msgId = (ushort)MSGID_GAMESVR.SM_CARD_REGIST;
		}

		public override void readFromStream(Stream stream) {
			var reader = new BinaryReader(stream);
			errCode = reader.ReadSByte();
			if (errCode != ERR_OK) {
				return;
			}

            // The uid section is read in full before the second signed 16-bit count, which reuses
            // the same cnt variable.
            int cnt = reader.ReadInt16();
			cardUids = new int[cnt];
			for (int i=0 ; i<cnt ; ++i) {
				cardUids[i] = reader.ReadInt32();
			}
            
            cnt = reader.ReadInt16();
            datas = new SMCardRegistList.Data[cnt];

			for (int index = 0 ; index < cnt ; ++index) {
                datas[index] = new SMCardRegistList.Data();
                // Each entry takes 1 + 1 + 4 × 4 = 18 bytes: a quality byte, a row byte, then four
                // Int32 counts.
                datas[index].quality = reader.ReadByte();
				datas[index].data.row = reader.ReadByte() ;
                datas[index].data.regist1Count = reader.ReadInt32();
                datas[index].data.regist2Count = reader.ReadInt32();
                datas[index].data.regist3Count = reader.ReadInt32();
                datas[index].data.exchangeCount = reader.ReadInt32();
			}
		}

	    public override void run(EventReceiver eventReceiver) {
	        if (errCode == ERR_OK) {
                // Init runs first, then SetData once for each entry in wire order, and only then
                // are the listed heroes removed.
                GameManager.instance.cardRegistManager.Init();
                foreach (var data in datas)
                {
                    GameManager.instance.cardRegistManager.SetData(data.quality, data.data);
                }
                GameManager.instance.heroManager.RemoveHeroes(cardUids);
			}
			else {
				Log_QL.Warn("err code is:" + errCode);
			}
			if (eventReceiver != null) {
				eventReceiver.Send();
			}
	    }
	}
}
