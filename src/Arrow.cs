/*
 * Moves a projectile in a straight line to a target by building a legacy animation clip at
 * runtime, then destroys it when the flight time ends. The flight time is a static shared by every
 * arrow, so setting flyMode before Fly2Target affects all later shots.
 */
using UnityEngine;

public class Arrow : MonoBehaviour {
	public static float arrowTime = 0.1f;
	public static float magicTime = 0.15f;
	public static float time2Fly = 0.1f;
	private Transform myTransform;
	private Animation myAnimation;

	void Awake () {
		myAnimation = GetComponent<Animation> ();
		myTransform = GetComponent<Transform> ();
	}
	
	/// <summary>
	/// Write-only switch: Bullet selects arrowTime (0.1 s), and any other mode selects magicTime
	/// (0.15 s).
	/// </summary>
	public static FlyMode flyMode {
		set {
			if (value == FlyMode.Bullet) {
				time2Fly = arrowTime;
				
			} else {
				time2Fly = magicTime;
			}
		}
	}
	
	public void Fly2Target (Vector3 targetPos) {
		// Destruction is scheduled for the same time2Fly that the curves span, so the object
		// disappears as the clip reaches the target.
		Destroy (gameObject, time2Fly);

		Vector3 direction = targetPos - myTransform.localPosition;
		// Turns about Z to face the target in the XY plane; a target straight above gives Atan2(1,
		// 0) = 90 degrees.
		float xZ = Mathf.Rad2Deg * Mathf.Atan2 (direction.y, direction.x);
		myTransform.localEulerAngles = new Vector3 (0, 0, xZ);
		
		AnimationCurve curveX = AnimationCurve.Linear(
			0.0F,
			myTransform.localPosition.x,
			time2Fly, 
			targetPos.x);
		
		AnimationCurve curveY = AnimationCurve.Linear(
			0.0F,
			myTransform.localPosition.y,
			time2Fly, 
			targetPos.y);
		
		// Both ends are lowered by 3, so the flight runs 3 units below the given z values.
		AnimationCurve curveZ = AnimationCurve.Linear(
			0.0F,
			myTransform.localPosition.z - 3f,
			time2Fly, 
			targetPos.z - 3f);
		
		AnimationClip clip = new AnimationClip();
		clip.legacy = true;
		
		clip.SetCurve(
			string.Empty,
			typeof(Transform),
			"localPosition.x",
			curveX);
		
		clip.SetCurve(
			string.Empty,
			typeof(Transform),
			"localPosition.y",
			curveY);
		
		clip.SetCurve(
			string.Empty,
			typeof(Transform),
			"localPosition.z",
			curveZ);
		
		myAnimation.AddClip(clip, "move");
		myAnimation.Play ("move");
	}
}
