/*
 * Hero head item for combining fragments. Assigning sumCount writes "have/need" and sets
 * canCombine, which switches between the collected and uncollected objects.
 */
using UnityEngine;

public class FragCombineItem : HeroHeadItem {

	public UILabel nameLabel;
	public UILabel fragInfo;
	public GameObject collected;
	public GameObject uncollected;

	public bool canCombine2 = false;//是否可以合成

	public int countRequired;//合成需要的碎片数
	
	private int _sumCount;
	public int sumCount{
		set{
			_sumCount = value;
			// countRequired must be set first. For example, 3 against 10 shows "3/10" and
			// canCombine becomes false, while 10 or more makes it true.
			fragInfo.text = _sumCount + "/" + countRequired;
			if(_sumCount < countRequired){
				canCombine = false;
			}else{
				canCombine = true;
			}
		}
		get{
			return _sumCount;
		}
	}
	
	/// <summary>
	/// Wraps the public canCombine2 field, so writing that field directly skips the object toggle.
	/// </summary>
	public bool canCombine {
		get {
			return canCombine2;
		}
		set {
			canCombine2 = value;
			if(value)
			{
				collected.SetActive(true);
				uncollected.SetActive(false);
			}else{
				collected.SetActive(false);
				uncollected.SetActive(true);
			}
		}
	}
	
	public int cardFragmentId;//卡牌碎片id
}
