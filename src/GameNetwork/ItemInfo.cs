/*
 * Pairs a numeric item type with the parsed item body and gives typed access to that body.
 * ReadItem reads one type byte, asks ItemInfoFactory for an empty ItemInfo of that type, and then
 * lets the body's read method consume the rest of the record.
 */
using System.IO;

namespace GameNetwork {
	public class ItemInfo {
		private int _itemType;
		private ItemBase _item;

        public ItemInfo(int itemType, ItemBase item) {
            _itemType = itemType;
            _item = item;
        }

        public int itemType { 
        	get {
        		return _itemType;
        	}
        }

        public ItemBase item { 
        	get {
        		return _item;
        	}
        }

        public bool isCardBonus {
            get {
                return itemType == (int)ItemType.MainCard || itemType == (int)ItemType.CardFragment || itemType == (int)ItemType.Card;
            }
        }

        public bool isCardFrag {
            get {
                return itemType == (int)ItemType.CardFragment;
            }
        }

        /// <summary>
        /// Returns the body cast to T. It returns null when the body is another ItemBase subclass
        /// or is null, so callers can try several types in turn.
        /// </summary>
        public T GetItem<T>() where T : ItemBase
        {
            if (_item is T)
            {
                return _item as T;
            }
            return null;
        }

        /// <summary>
        /// The type byte must be one that ItemInfoFactory.Create has a case for, because Create
        /// returns null for any other value.
        /// </summary>
        public static ItemInfo ReadItem(BinaryReader reader) {
			var type = reader.ReadByte();
			var item = ItemInfoFactory.Create(type);
            
			item.item.read(reader);

			return item;
		}

	}
}
