/*
 * Fixes the buff icon sprite at 23 by 23 on wake.
 */
using UnityEngine;

public class BuffIcon : MonoBehaviour {
	public UISprite iconSprite;
	public int count=0;
	
	void Awake(){
		iconSprite.SetDimensions(23,23);
	}
}
