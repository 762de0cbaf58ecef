/*
 * Shows a text bubble by playing an animation clip and fading the label and its background in,
 * then hides it 1.5 seconds later. A single alpha property drives both widgets, and the background
 * is always factor times the label's alpha. Showing stops any pending hide coroutine, and hiding
 * stops the show coroutine, so a new message cancels the hide of an older one. Hiding sets both
 * alphas to zero, starts the clip in reverse from 90 percent and deactivates the bubble object.
 */
using UnityEngine;
using System.Collections;

public class BubbleDialog : MonoBehaviour {

	public static UILabel bubbleInfoLabel=null;
	public static UISprite bubbleInfoBk;
	public UnityEngine.Animation bubble;
	public static bool bubbleOn;
	public static BubbleDialog instance;
	public float factor=0.7f;//bkAlpha/labelAlpha
	private const string anim="ShowBubble";
	private Vector3 initPos;
	
	void Awake()
	{
		instance=this;
		transform.localPosition=new Vector3 (0,0,-70);
		// Offsets passed to ShowBubble are added to this fixed base position.
		initPos=transform.localPosition;
		NGUITools.SetActive(bubble.gameObject,false);
	}

	public void ShowBubble(string str)
	{
		ShowBubble(str,0);
	}
	
	public void ShowBubble(string str,float localOffset)
	{
		var transform=this.GetComponent<Transform>();
		var localPos=initPos+new Vector3(0,localOffset,0);
		transform.localPosition=localPos;
		
		bubbleOn=true;
		NGUITools.SetActive(bubble.gameObject,true);
		bubble[anim].speed=2f;
		bubble[anim].time=0.99f;
		bubble.Play(anim);
		bubbleInfoLabel.text=str;
		this.StopCoroutine("HideBubble2");
		StartCoroutine("ShowBubbble2",str);
	}
	
	IEnumerator ShowBubbble2(string str)
	{
		float inter=bubble[anim].length/10;
		var wfs=new WaitForSeconds(inter/2);
		// The fade starts from the current alpha, so a half-visible bubble continues from where it
		// is. From 0 it takes ten steps, each waiting a twentieth of the clip length.
		float currAlpha=infoAlpha;
		while(currAlpha<1)
		{
			currAlpha+=0.1f;
			infoAlpha=currAlpha;
			yield return wfs;
		}
		infoAlpha=1;
		// Once the bubble is fully opaque it stays for 1.5 seconds before hiding begins.
		HideBubble(1.5f);
	}
	
	public void HideBubble()
	{
		HideBubble(0);		
	}
	
	public void HideBubble(float delay)
	{
		this.StopCoroutine("ShowBubbble2");
		StartCoroutine("HideBubble2",delay);
	}
	
	IEnumerator HideBubble2(float delay)
	{
		yield return new WaitForSeconds(delay);
		
		float inter=bubble[anim].length/40;
		var wfs=new WaitForSeconds(inter/2);
		
		infoAlpha=0;
		bubbleOn=false;
		bubble[anim].speed=-1;
		bubble[anim].normalizedTime=0.9f;
		bubble.Play(anim);
		float currAlpha=infoAlpha;
		while(currAlpha>0f)
		{
			currAlpha-=0.2f;
			infoAlpha=currAlpha;
			yield return wfs;
		}		
		
		NGUITools.SetActive(bubble.gameObject,false);
	}
	
	#region bubble_label
	
	private float infoAlpha
	{
		set
		{
			bubbleInfoLabel.alpha=value;
			bubbleInfoBk.alpha=value*factor;
		}
		get
		{
			return bubbleInfoLabel.alpha;
		}
	}
	#endregion
	
}
