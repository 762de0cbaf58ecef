/*
 * Swaps a label's text midway through squashing its y scale down and back up.
 */
using UnityEngine;
using System.Collections;


public class ScaleDataSwitcher : MonoBehaviour
{
	Transform trans;
	string lerpStr=string.Empty;
	static float inter=0.03f;

	public void StartEffect(string str)
	{
		lerpStr = str;
		string tempStr = "StartEffect2";
		StopCoroutine (tempStr);
		StartCoroutine (tempStr);
	}

	IEnumerator StartEffect2()
	{
		trans = GetComponent<Transform>();
		UILabel label = GetComponent<UILabel>();
		WaitForSeconds wfs = new WaitForSeconds (inter);
		Vector3 initScale = trans.localScale;
		Vector3 scale = trans.localScale;
		// The scale moves in steps of 3 every 0.03 s. From y 20 it goes 17, 14, 11, 8, 5, 2, then
		// climbs back 5 to 20 and is pinned to the starting scale.
		while (trans.localScale.y > 3) 
		{
			scale.y-=3;
			trans.localScale = scale;
			yield return wfs;
		}
		label.text = lerpStr;
		while (trans.localScale.y < initScale.y) 
		{
			scale.y+=3;
			trans.localScale = scale;
			yield return wfs;
		}
		trans.localScale = initScale;
	}
}
