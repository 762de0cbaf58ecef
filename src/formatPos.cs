/*
 * While enabled, pulses a texture's alpha without end. It rises from 0.2 to 1 and falls back in
 * 0.05 steps every 0.03 seconds.
 */
using System.Collections;
using UnityEngine;

public class formatPos : MonoBehaviour{
	private static WaitForSeconds wfs= new WaitForSeconds(0.03f);
	public UITexture icon;
	
	void OnEnable()
	{
		StartCoroutine(flash());
	}
	
	IEnumerator flash()
	{
		float currAlpha=0;
		
		while(true)
		{
			currAlpha=0.2f;
			while(currAlpha<=1)
			{
				icon.alpha=currAlpha;
				yield return wfs;
				currAlpha+=0.05f;
			}
			currAlpha=1;
			while(currAlpha>=0.2f)
			{
				icon.alpha=currAlpha;
				yield return wfs;
				currAlpha-=0.05f;
			}			
		}
	}
}
