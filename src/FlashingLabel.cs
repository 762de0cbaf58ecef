/*
 * Flashes a label: it fades out, fades in red, fades out, fades back in its original colour, fades
 * out once more and ends fully opaque. A new flash stops any running one first. Disabling the
 * object stops the flash and restores the original colour.
 */
using UnityEngine;

public class FlashingLabel : MonoBehaviour{
	private UILabel label;
	private Color initColor;
	private const float timeInter=0.02f;
	
	void Awake(){
		label=GetComponent<UILabel>();
		initColor=label.color;
	}
	
	public void FlashLabel(){
		this.StopCoroutine("FlashLabel2");
		// The flash starts only while the object is active.
		if(gameObject.active)
			StartCoroutine("FlashLabel2");
	}
	
	void OnDisable(){
		this.StopCoroutine("FlashLabel2");
		label.color=initColor;
	}
	
	private System.Collections.IEnumerator FlashLabel2(){
		var wfs=new WaitForSeconds(timeInter);
		label.color=initColor;
		while(label.alpha>0){
			label.alpha-=0.1f;
			yield return wfs;
		}
		label.color=new Color(1f,0f,0f,label.alpha);
		while(label.alpha<1){
			label.alpha+=0.1f;
			yield return wfs;
		}
		while(label.alpha>0){
			label.alpha-=0.1f;
			yield return wfs;
		}
		label.color=new Color(initColor.r,initColor.g,initColor.b,label.alpha);
		while(label.alpha<1){
			label.alpha+=0.1f;
			yield return wfs;
		}
		while(label.alpha>0){
			label.alpha-=0.1f;
			yield return wfs;
		}
		label.alpha=1;
	}
}
