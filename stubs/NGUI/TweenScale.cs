// Replacement for NGUI: TweenScale (UITweener's Play/ResetToBeginning), scaling the transform from -> to in duration seconds.
using UnityEngine;

public class TweenScale : MonoBehaviour
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;
    public float duration = 1f;

    float mFactor = 0f;
    float mDirection = 1f;

    public void ResetToBeginning()
    {
        mFactor = mDirection < 0f ? 1f : 0f;
        Sample();
    }

    public void Play(bool forward)
    {
        mDirection = forward ? 1f : -1f;
        enabled = true;
    }

    /// <summary>
    /// Plays once only; NGUI's tweener can also loop, ping-pong, apply an animation curve and fire
    /// onFinished.
    /// </summary>
    void Update()
    {
        mFactor += duration > 0f ? mDirection * Time.deltaTime / duration : mDirection;
        if (mFactor > 1f || mFactor < 0f)
        {
            mFactor = Mathf.Clamp01(mFactor);
            enabled = false;
        }
        Sample();
    }

    void Sample()
    {
        transform.localScale = Vector3.Lerp(from, to, mFactor);
    }
}
