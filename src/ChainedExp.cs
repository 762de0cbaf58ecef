/*
 * Spawns a trail of effects along the line from a start point to a target, one every 0.02 s, each
 * destroyed 0.9 s after it appears. Space runs it from the origin to one unit along X.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 链式地物经验的动画效果
/// </summary>
public class ChainedExp : MonoBehaviour {

	public GameObject expPrefab;
	public float interval = 0.1f;

	void Awake () {
		if (expPrefab == null) {
			expPrefab = Resources.Load ("cast_pillar_fire_son") as GameObject;
		}
	}
	
	public void GenerateChainedExp (Vector3 myPos, Vector3 targetPos) {
		StartCoroutine (GenerateChainedExp2 (myPos, targetPos));
	}
	
	private IEnumerator GenerateChainedExp2 (Vector3 myPos, Vector3 targetPos) {
		Vector3 me2Target = targetPos - myPos;
		me2Target.Normalize ();
		
		Vector3 lerpPos = myPos + me2Target * 0.2f;
		WaitForSeconds wfs = new WaitForSeconds (0.020f);
		// Stops once lerpPos passes the target. In the Space test, spawns land at about 0.3
		// through 1.1, so about nine effects appear.
		while (Vector3.Dot (targetPos - myPos, targetPos - lerpPos) >= 0) {
			lerpPos += me2Target * interval;
			Object.Destroy (Object.Instantiate (expPrefab, lerpPos, Quaternion.identity), 0.9f);
			yield return wfs;
		}
	}
	
	void Update () {
		if (Input.GetKeyDown (KeyCode.Space)) {
			GenerateChainedExp (Vector3.zero, Vector3.right);
		}
	}
}
