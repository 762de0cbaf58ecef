/*
 * Lazily loads one shared bonus-icon prefab from Resources, and fills an icon's sprite, name label
 * and a count label prefixed with "X".
 */
using UnityEngine;

public class BonusIcon : MonoBehaviour {
	
	public static GameObject BonusIconPrefab
	{
		get
		{
			if(prefab2==null)
				prefab2=Resources.Load(LSString.lsTemplate+"bonusIcon") as GameObject;
			return prefab2;
		}
	}
	
	private static GameObject prefab2;
	public UISprite bonusSprite;
	public UILabel nameLabel;
	public UILabel countLabel;
	
	public void SetIconAndCount(string spriteName,string name,int count)
	{
		bonusSprite.spriteName=spriteName;
		nameLabel.text=name;
		// A count of 3 is shown as "X3".
		countLabel.text="X"+count.ToString();
	}
}
