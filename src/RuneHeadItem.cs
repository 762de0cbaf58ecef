/*
 * Base for list items that carry a rune icon. Init instantiates Page.runeIconPrefab as a child,
 * points the icon's click message at ToRuneInfoPage and adds press and release messages aimed at
 * the icon. ToRuneInfoPage stores _runeData for RuneInfoPage and switches pages.
 */
using UnityEngine;

public class RuneHeadItem : Item {
	[HideInInspector]
	protected RuneIcon runeIcon;
	protected Data.RuneData _runeData;
	
	private UIButtonMessage msgPressed;
	private UIButtonMessage msgReleased;
	
	protected override void Init ()
	{
		base.Init();
		GameObject icon = NGUITools.AddChild(gameObject, Page.runeIconPrefab);
		icon.GetComponent<Transform>().localPosition = Item.localPosition;
		runeIcon = icon.GetComponent<RuneIcon>();
		
		// The prefab must already carry a UIButtonMessage, because it is retargeted here without a
		// null check.
		UIButtonMessage msg = runeIcon.GetComponent<UIButtonMessage>();
		msg.target = gameObject;
		msg.functionName = "ToRuneInfoPage";
		
		// These are null on a fresh item, so the first Init always adds both messages.
		if(msgPressed == null){
			msgPressed = runeIcon.gameObject.AddComponent<UIButtonMessage>();
			msgPressed.target = runeIcon.gameObject;
			msgPressed.functionName = "OnPressed";
			msgPressed.trigger = UIButtonMessage.Trigger.OnPress;
		}
		
		if(msgReleased == null){
			msgReleased = runeIcon.gameObject.AddComponent<UIButtonMessage>();
			msgReleased.target = runeIcon.gameObject;
			msgReleased.functionName = "OnReleased";
			msgReleased.trigger = UIButtonMessage.Trigger.OnRelease;
		}
	}
	
	void ToRuneInfoPage()
	{
		// Ignored during multi-touch.
		if(Input.touches.Length > 1) return;
		
		// Stored in a static field before the page switch so the info page can read it.
		RuneInfoPage.runeShow = _runeData;
		GameGUI.instance.SendMessage("ToRuneInfoPage");
	}	
	
}
