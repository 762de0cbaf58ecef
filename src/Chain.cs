/*
 * Animates a chain that grows from a start point toward a target one link at a time, with a head
 * piece at its tip. It then retracts link by link and removes the head. Pressing Space plays it
 * from the origin to (2, 2, 0).
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 链式地物经验的动画效果
/// </summary>
public class Chain : MonoBehaviour {

	public GameObject chain;
	public GameObject chainHeadPrefab;
	public float interval = 0.1f;
	private List<GameObject> chains;

	void Awake () {
		chains = new List<GameObject> ();
		if (chain == null) {
			chain = Resources.Load ("singleChain") as GameObject;
		}
		if (chainHeadPrefab == null) {
			chainHeadPrefab = Resources.Load ("chainHead") as GameObject;
		}
	}
	
	public void GenerateChainedExp (Vector3 myPos, Vector3 targetPos) {
		StartCoroutine (GenerateChainedExp2 (myPos, targetPos));
	}
	
	private IEnumerator GenerateChainedExp2 (Vector3 myPos, Vector3 targetPos) {
		Vector3 me2Target = targetPos - myPos;
		me2Target.Normalize ();
		
		Vector3 lerpPos = myPos + me2Target * 0.15f;
		WaitForSeconds wfs = new WaitForSeconds (0.015f);
		Vector3 vecInterval = me2Target * interval;
		List<GameObject> chains = new List<GameObject> ();
		
		float angleZ = Mathf.Atan2 (me2Target.y, me2Target.x) * Mathf.Rad2Deg;
		GameObject chainHead = Object.Instantiate (chainHeadPrefab, myPos, Quaternion.identity);
		chainHead.transform.eulerAngles = new Vector3 (0, 0, angleZ);
		// The dot product stays non-negative until lerpPos passes the target along the line. With
		// interval 0.1 and the Space test, which is about 2.83 long, positions 0.15 to 2.75 pass
		// the check, so about 27 links spawn.
		while (Vector3.Dot (targetPos - myPos, targetPos - lerpPos) >= 0) {
			lerpPos += vecInterval;
			GameObject currObj = Object.Instantiate (chain, lerpPos, Quaternion.identity);

			// The head is kept one interval ahead of the newest link.
			chainHead.transform.position = lerpPos + vecInterval;
			
			currObj.transform.eulerAngles = new Vector3 (0, 0, angleZ);
			chains.Add (currObj);
			yield return wfs;
		}

		// Retraction walks from the newest link back to the first, moving the head onto each link
		// before destroying it. A link that is already gone only skips the head move.
		int index = chains.Count - 1;
		while (index >= 0) {
			if (chains[index] != null) {
				chainHead.transform.position = chains[index].transform.position;
			}
			Object.DestroyImmediate (chains[index]);
			index--;
			yield return wfs;
		}
		Object.DestroyImmediate (chainHead);
	}
	
	void Update () {
		if (Input.GetKeyDown (KeyCode.Space)) {
			GenerateChainedExp (Vector3.zero, 2 * (Vector3.right + Vector3.up));
		}
	}
}
