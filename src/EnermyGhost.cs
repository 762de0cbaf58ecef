/*
 * Fades a texture from opaque to transparent in 0.05 steps every 0.02 seconds, then destroys its
 * object.
 */
using UnityEngine;

public class EnermyGhost : MonoBehaviour{
	public UITexture tex;
	
	void Awake(){
		StartCoroutine("Fade");
	}
	
	System.Collections.IEnumerator Fade(){
		var wfs=new WaitForSeconds(0.02f);
		float alpha=1.0f;
		while(alpha>=0){
			alpha-=0.05f;
			tex.alpha=alpha;
			yield return wfs;
		}
		
		DestroyImmediate(gameObject);
	}
}
