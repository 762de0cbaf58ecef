/*
 * Start and end points of a slider animation, each a level paired with a float value.
 */
using UnityEngine;

public struct UISliderAnimationData
{
    public int startLevel;
    public float startValue;
    public int endLevel;
    public float endValue;
}
