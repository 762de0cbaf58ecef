/*
 * Fades the attached sprite in or out by 0.1 alpha every 0.02 seconds, so a full fade takes about
 * ten steps. SetActive stops the opposite fade before starting the new one, and the coroutines are
 * started by name so StopCoroutine by name can stop them.
 */
using UnityEngine;
using System.Collections;

public class GlorifyingFrame : MonoBehaviour {

	private UISprite sprite;
	private WaitForSeconds wfs = new WaitForSeconds(0.02f);
	
	void Awake(){
		sprite = GetComponent<UISprite>();
		sprite.spriteName = "gloriousFrame";
	}
	
	IEnumerator FadeIn(){
		while(sprite.alpha < 1f){
			sprite.alpha += 0.1f;
			yield return wfs;
		}
		// Summed 0.1 steps may overshoot 1, so the alpha is set to exactly 1 at the end.
		sprite.alpha = 1f;
	}
	
	IEnumerator FadeOut(){
		while(sprite.alpha > 0f){
			sprite.alpha -= 0.1f;
			yield return wfs;
		}
		// Sets exactly 0 in case the steps went below zero.
		sprite.alpha = 0f;
	}
	
	void SetActive(bool active){
		if(active){
			StopCoroutine("FadeOut");
			StartCoroutine("FadeIn");
		}else{
			StopCoroutine("FadeIn");
			StartCoroutine("FadeOut");
		}
	}
}
