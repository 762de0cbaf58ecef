/*
 * Hero head item for decomposing fragments that only adds a serializable holder for a name label.
 */
using UnityEngine;

public class FragDecomposeItem : HeroHeadItem {

	[System.Serializable]
	public class FragDecomposeItemInfo{
		public UILabel nameLabel;
	}
	
	public FragDecomposeItemInfo itemInfo;
}
