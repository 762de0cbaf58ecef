/*
 * Record entry with level, frame and head widgets, whose Init only destroys the highlight and does
 * not call base.Init.
 */
using UnityEngine;
using Data;

public class GeneralRecordAdvItem : Item {
	public UISprite levelSprite;
	public UISprite frameSprite;
	
	public HeadIcon advIcon;
	
	public GameObject headBk;
	
	public UISprite wenhaoSprite;
	
	protected override void Init ()
	{
		Destroy(itemHighLight);
	}
}
