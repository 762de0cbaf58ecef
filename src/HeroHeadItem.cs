/*
 * Base for list items that carry a head icon. Init instantiates Page.headIconPrefab as a child at
 * Item.localPosition, enables click-to-info on it and makes it draggable. Job2Sprite maps a job
 * number to a sprite name.
 */
using UnityEngine;

public class HeroHeadItem : Item {
	public UISprite jobSprite;
	//prefab
	[HideInInspector]
	public HeadIcon headIcon;
	protected HeroInfo _heroInfo;
	
	protected override void Init ()
	{
		// Only logs when the prefab is missing, and AddChild still runs afterwards.
		if(Page.headIconPrefab == null){
			Log_QL.Error("haha");
		}
		GameObject icon = NGUITools.AddChild(gameObject, Page.headIconPrefab);
		icon.GetComponent<Transform>().localPosition = Item.localPosition;
		headIcon = icon.GetComponent<HeadIcon>();
		headIcon.click2ShowInfo = true;
		icon.AddComponent<LSDraggableItem>();
	}
	
	public static string Job2Sprite(int jobInt)
	{
		// 0 maps to job_str, 1 to job_dod, and any other value, negatives included, to job_int.
		if(jobInt == 0){
			return "job_str";
		}
		if(jobInt == 1){
			return "job_dod";
		}
		return "job_int";
	}
}
