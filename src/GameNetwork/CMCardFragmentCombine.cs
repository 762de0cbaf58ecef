/*
 * Asks to combine card fragments, sending the fragment id and then a one-byte soul stone mode. The
 * two-argument constructor turns soul stone use on and lets the caller choose the first flag. The
 * one-argument constructor leaves both flags false, so mode 0 goes out unless a caller sets the
 * public fields.
 */
using System.IO;

namespace GameNetwork
{
    //卡牌碎片合成请求
    public class CMCardFragmentCombine : CMPlayerMessage
    {
        private int _fragmentId = 0;
        public bool useSoulStone; //若碎片不足是否启用灵魂石
        public bool useSoulStoneFirst;

        public CMCardFragmentCombine(int fragmentId, bool useSoulStoneFirst)
        {
            msgId = CM_PROTOCOL.CM_CARDFRAG_COMBINE;
            _fragmentId = fragmentId;
            useSoulStone = true;
            this.useSoulStoneFirst = useSoulStoneFirst;
        }

        public CMCardFragmentCombine(int fragmentId)
        {
            msgId = CM_PROTOCOL.CM_CARDFRAG_COMBINE;
            _fragmentId = fragmentId;
        }

        public override void writeToStream(Stream stream)
        {
            base.writeToStream(stream);
            BinaryWriter writer = new BinaryWriter(stream);

            writer.Write(_fragmentId);
            // The mode is 0 whenever useSoulStone is off, whatever useSoulStoneFirst says;
            // otherwise it is 3 when first is set, else 1.
            byte soulUse = 0;
            if (useSoulStone)
            {
                if (useSoulStoneFirst)
                {
                    soulUse = 3;
                }
                else
                {
                    soulUse = 1;
                }
            }
            writer.Write(soulUse);
        }
    }
}
