/*
 * Plays a looping flipbook on an NGUI texture by swapping in each entry of texes every timeInter
 * seconds. Start caches the texture and begins the loop, and OnEnable restarts it after
 * reactivation but skips the first enable, which comes before Start has run.
 */
using UnityEngine;
using System.Collections;

public class BossEffect : MonoBehaviour {
	public Texture[] texes;
	public int sizeX = 512;
	public int sizeY = 512;
	public float timeInter = 0.1f;
	
	private UITexture myTex;
	
	void Start () {
		myTex = gameObject.GetComponent<UITexture> ();
		myTex.MakePixelPerfect ();
		StartEffect ();
	}
	
	private static string str_StartEffect = "StartEffect2";
	
	private void StartEffect () {
		StartCoroutine (str_StartEffect);
	}
	
	void OnEnable () {
		if (myTex == null)
			return;
		StartCoroutine (str_StartEffect);
	}

	
	private IEnumerator StartEffect2 () {
		myTex.SetDimensions (sizeX, sizeY);
        WaitForSeconds wfs = new WaitForSeconds(timeInter);
		while (texes.Length > 0) {
			for (int i = 0; i < texes.Length; i++) {
				myTex.mainTexture = texes[i];
				yield return wfs;
			}
		}
	}
}
