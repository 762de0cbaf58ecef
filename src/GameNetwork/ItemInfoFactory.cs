/*
 * Builds an empty ItemInfo for a wire item-type code and defines item bodies that parse
 * themselves. Create picks the body class from the code. The caller then calls read on that body
 * with the same BinaryReader, which consumes exactly that body's fixed-size fields, so the next
 * record starts straight after them. Codes without a case give null.
 */
using System.IO;

namespace GameNetwork {
	public class ItemInfoFactory {

		public ItemInfoFactory() {

		}

		/// <summary>
		/// Money, Gold, Energy, SoulStone, SpiritStone and StrStone all use IntValueItem, which is
		/// given the type code. Card, RuneFragment, CardFragment and Rune each get their own body
		/// class.
		/// </summary>
		public static ItemInfo Create(int itemType) {
			switch (itemType) {
				case (int)ItemType.Money:
					return new ItemInfo(itemType, new IntValueItem(itemType));
				case (int)ItemType.Gold:
					return new ItemInfo(itemType, new IntValueItem(itemType));
				case (int)ItemType.Energy:
					return new ItemInfo(itemType, new IntValueItem(itemType));
				case (int)ItemType.Card:
					return new ItemInfo(itemType, new CardInfo());
				case (int)ItemType.SoulStone:
					return new ItemInfo(itemType, new IntValueItem(itemType));
				case (int)ItemType.RuneFragment:
					return new ItemInfo(itemType, new RuneFragmentInfo());
				case (int)ItemType.CardFragment:
					return new ItemInfo(itemType, new FragmentInfo());
                case (int)ItemType.Rune:
                    return new ItemInfo(itemType, new GameNetwork.Data.RuneInfo());
				case (int)ItemType.SpiritStone:
					return new ItemInfo(itemType, new IntValueItem(itemType));
				case (int)ItemType.StrStone:
					return new ItemInfo(itemType, new IntValueItem(itemType));
				default:
					break;
			}

			return null;
		}
	}

	/// <summary>
	/// Every body overrides read to take its fields from the reader in wire order. A body that
	/// reads too few or too many bytes shifts every field after it in the same packet.
	/// </summary>
	public abstract class ItemBase {
		public abstract void read(BinaryReader reader);

	};

	public class CardInfo : ItemBase {
		public int uid;
		public int cardId;
		public int exp;
		public int strType0_lv;
		public int strType1_lv;
		public int strType2_lv;
		public int position1; //1精魄位
		public int position2; //2精魄位
		public int position3; //3精魄位
		public int position4; //4精魄位
		public int position5; //5精魄位
		public int position6; //龙鳞位
		public int tupoCount; //卡牌突破计数

		/// <summary>
		/// Consumes 40 bytes. That is three Int32 values (12), three single bytes for the strType
		/// levels (15), six Int32 position values (39) and a final byte.
		/// </summary>
		public override void read(BinaryReader reader) {
			uid = reader.ReadInt32();
			cardId = reader.ReadInt32();
			exp = reader.ReadInt32();
			strType0_lv = reader.ReadByte();
			strType1_lv = reader.ReadByte();
			strType2_lv = reader.ReadByte();
            position1 = reader.ReadInt32();
            position2 = reader.ReadInt32();
            position3 = reader.ReadInt32();
            position4 = reader.ReadInt32();
            position5 = reader.ReadInt32();
            position6 = reader.ReadInt32();
			tupoCount = reader.ReadByte();
		}
	}

    public class FragmentInfo : ItemBase
    {
        public int fragmentId;
        public int count;

        /// <summary>
        /// Reads 8 bytes: the fragment id first, then the count.
        /// </summary>
        public override void read(BinaryReader reader)
        {
            fragmentId = reader.ReadInt32();
            count = reader.ReadInt32();
        }
    }

    /// <summary>
    /// 符文碎片数据
    /// </summary>
    public class RuneFragmentInfo : ItemBase
    {
        public int count;

        /// <summary>
        /// Only a 4-byte count is read for this body; it has no id.
        /// </summary>
        public override void read(BinaryReader reader)
        {
            count = reader.ReadInt32();
        }
    }   
}
