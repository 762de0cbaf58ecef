/*
 * Plays the finger guide's swipe clips and fades the finger sprite in or out in 0.1 steps every
 * 0.01 seconds. Each fade starts from the current alpha and clamps to exactly 1 or 0 at the end.
 */
using UnityEngine;
using System.Collections;

public class FingerAnimUtil : MonoBehaviour{
	
	public UISprite fingerSprite;
	
	/// <summary>
	/// Both fades reuse this one wait object.
	/// </summary>
	readonly WaitForSeconds wfs=new WaitForSeconds(0.01f);
	
	void FormationPlayAnim(){
		GetComponent<Animation>().Play("fingerLeftToRight");
	}
	
	void UnitFingerAnim(){
		GetComponent<Animation>().Play("unitFingerLeft2Right");
	}
	
	void FingerFadeIn(){
		StartCoroutine("FadeIn2");
	}
	
	System.Collections.IEnumerator FadeIn2(){
		while(fingerSprite.alpha<=1){
			fingerSprite.alpha+=0.1f;
			yield return wfs;
		}
		
		fingerSprite.alpha=1;
	}
	
	void FingerFadeOut(){
		StartCoroutine("FadeOut2");
	}
	
	System.Collections.IEnumerator FadeOut2(){
		while(fingerSprite.alpha>=0){
			fingerSprite.alpha-=0.1f;
			yield return wfs;
		}
		
		fingerSprite.alpha=0;
	}
}
