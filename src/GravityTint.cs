/*
 * Moves the object's local position within 15 units of its starting x and y, following the device
 * tilt read from Input.acceleration on each physics step.
 */
using UnityEngine;

public class GravityTint : MonoBehaviour {
	
	public float	force = 10000;
	private float	thresholdX = 15;
	private float	thresholdY = 15;
	
	private Vector3	initPos;
	private Transform trans;
	
	private float	xMax;	
	private float	xMin;
	private float	yMin;
	private float	yMax;
	
	void Awake()
	{
		trans = GetComponent<Transform>();
		initPos = trans.localPosition;
		
		xMin = initPos.x - thresholdX;
		xMax = initPos.x + thresholdX;
		yMin = initPos.y - thresholdY;
		yMax = initPos.y + thresholdY;
	}
	void FixedUpdate()
	{
		// An acceleration x of -1 gives a factor of 1 (xMax) and +1 gives 0 (xMin); Mathf.Lerp
		// clamps the factor to the range 0 to 1.
		float lerpX = (-Input.acceleration.x + 1) / 2;
		float lerpY = (-Input.acceleration.y);
		
		trans.localPosition = new Vector3(Mathf.Lerp(xMin, xMax, lerpX), 
			Mathf.Lerp(yMin, yMax, lerpY), trans.localPosition.z);
	}	
}
