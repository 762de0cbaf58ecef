/*
 * Holds one integer amount of an item, which read fills from a single 32-bit value.
 */
using System.IO;

namespace GameNetwork
{
	/// <summary>
	/// 数值类物品：金钱、元宝、体力、魂魄、精魄、强化石等
	/// </summary>
	public class IntValueItem : ItemBase
	{
		public int itemValue;

		public IntValueItem(int itemType)
		{
		}

		public override void read(BinaryReader reader)
		{
			itemValue = reader.ReadInt32();
		}
	}
}
