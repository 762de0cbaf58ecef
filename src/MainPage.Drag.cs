using System;
using UnityEngine;

/// <summary>
/// The ring of buttons on the main page turns with the finger (Move); a button held for the check time and then
/// dragged leaves the ring to be put in another button's place (Sub). The buttons sit on the ring at btnsAngle.
/// </summary>
public partial class MainPage
{
	private const float dragThreshold = 10f;
	private float _btnsRadius;

	private void OnBtnDragged(Vector2 delta)
	{
		// Movement accumulates, so the button stays in Click mode until the total drag reaches
		// dragThreshold.
		headUpDelta += delta;
		if (buttonMode == ButtonMode.Click)
		{
			if (headUpDelta.magnitude < dragThreshold)
			{
				return;
			}
			// The mode is chosen only once, when the threshold is first crossed.
			buttonMode = (inCheckTime || touchedBtnTrans == null) ? ButtonMode.Move : ButtonMode.Sub;
		}

		if (buttonMode == ButtonMode.Move)
		{
			Vector2 fingerPos = lastFingerPos + delta;
			float lastAngle = FingerAngle(lastFingerPos);
			float angle = FingerAngle(fingerPos);
			// Wraps the step into -180..180 so that crossing Atan2's ±180 seam does not spin the
			// ring. For example, moving from 179 to -179 gives -358, which becomes +2.
			float diff = angle - lastAngle;
			if (diff > 180f)
			{
				diff -= 360f;
			}
			else if (diff < -180f)
			{
				diff += 360f;
			}
			btnsAngle += diff;
			ringAngle += diff;
			_rolledAngle += Mathf.Abs(diff);
			lastFingerPos = fingerPos;
			if (!myAS.isPlaying)
			{
				myAS.Play();
			}
		}
		else if (buttonMode == ButtonMode.Sub)
		{
			Vector3 uiDelta = GameGUI.ScreenToUI(new Vector3(delta.x, delta.y));
			touchedBtnTrans.localPosition += new Vector3(uiDelta.x, uiDelta.y, 0f);
		}
	}

	/// <summary>
	/// Angle in degrees of the finger around the ring's centre on the screen.
	/// </summary>
	private float FingerAngle(Vector2 fingerPos)
	{
		Vector2 v = fingerPos - rotatingCenterScreenPos;
		return Mathf.Atan2(v.y, v.x) * 180f / (float)Math.PI;
	}

	private void LateUpdate()
	{
		// A radius of 0 means not yet measured. It is taken once from the first visible button, so
		// at least one must be visible.
		if (_btnsRadius == 0f)
		{
			Vector3 offset = _visibleBtns[0].localPosition - rotatingCenter.localPosition;
			_btnsRadius = new Vector2(offset.x, offset.y).magnitude;
		}
		Vector3 center = rotatingCenter.localPosition;
		for (int i = 0; i < _visibleBtns.Count; i++)
		{
			Transform btn = _visibleBtns[i];
			// The dragged button follows the finger, so the ring layout leaves it alone.
			if (buttonMode == ButtonMode.Sub && btn == touchedBtnTrans)
			{
				continue;
			}
			double rad = (btnsAngle + _angleInter * i) * Math.PI / 180.0;
			btn.localPosition = new Vector3(center.x + _btnsRadius * (float)Math.Cos(rad), center.y + _btnsRadius * (float)Math.Sin(rad), btnsInitZ);
		}
	}
}
