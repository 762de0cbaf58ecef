/*
 * Shows a change to a stat as an icon with an up or down arrow. Both are chosen from an
 * underscore-separated buff name, and a matching rise or fall animation plays. FadeIn and FadeOut
 * step the alpha of both sprites together, and fading out ends by destroying the object.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuffInfo : MonoBehaviour{
	private const string downAnim="buffInfoGoesDown";
	private const string upAnim="buffInfoGoesUp";
	private const string upArrow="buff_upArrow";
	private const string downArrow="buff_downArrow";
	
	public UISprite buffSprite;
	public UISprite buffArrow;
	
	private Animation anim;
	private bool isUpArrow=true;
	
	private Transform mtPt;
	private Transform scaler;
	
	private const float factor=0.01f;
	private static Dictionary<string,int> lp;
	
	void Awake(){
		anim=GetComponent<Animation>();
	}
	
	public void StartBuffInfo(string buffName){
		string tt=string.Empty;
		// The name needs at least three parts, with the direction second and the stat key third.
		// For example, "x_up_atk" gives buff_atk with an up arrow. An unknown key leaves the
		// sprite name empty.
		string[] temp=buffName.Split('_');
		Log_QL.Debug(temp[2]);
		switch(temp[2])
		{
			case "atk":
				tt="buff_atk";
				break;
			case "def":
				tt="buff_def";
				break;
			case "hit":
				tt="buff_hit";
				break;
			case "dod":
				tt="buff_dodge";
				break;
			case "crt":
				tt="buff_critic";
				break;
			case "tough":
				tt="buff_tenacity";
				break;
			case "mp":
				tt="buff_magic";
				break;
			case "skill":
				tt="buff_skill";
				break;
		}
		
		// Any direction other than exactly "up" gets the down arrow and the down animation.
		isUpArrow=temp[1]=="up";
		buffSprite.spriteName=tt;
		buffSprite.MakePixelPerfect();
		Log_QL.Debug(buffSprite.spriteName);
		if(isUpArrow){
			buffArrow.spriteName=upArrow;		
			anim.Play(upAnim);					
		}else{
			buffArrow.spriteName=downArrow;
			anim.Play(downAnim);
		}
	}
	
	private void FadeIn(){
		StartCoroutine("FadeIn2");
	}
	
	private System.Collections.IEnumerator FadeIn2(){
		// Each step raises alpha by 0.1 and waits factor seconds, about ten steps of 0.01 seconds.
		var wfs=new WaitForSeconds(factor);
		float alpha=0f;
		while(alpha<=1f){
			buffArrow.alpha=alpha;
			buffSprite.alpha=alpha;
			alpha+=0.1f;
			yield return wfs;
		}
	}
	
	private void FadeOut(){
		StartCoroutine("FadeOut2");
	}
	
	private System.Collections.IEnumerator FadeOut2(){
		var wfs=new WaitForSeconds(factor);
		float alpha=1f;
		// Alpha steps down from 1 until it drops below zero, and only then is the object
		// destroyed.
		while(alpha>=0f){
			buffArrow.alpha=alpha;
			buffSprite.alpha=alpha;
			alpha-=0.1f;
			yield return wfs;
		}
		alpha=0f;
		DestroyImmediate(gameObject);
	}
}
