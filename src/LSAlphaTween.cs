/*
 * Blinks the attached UIWidget in a loop. Its alpha drops by 0.1 every 0.05 seconds to zero, rises
 * back to one, then holds for alphaFullDelay. StartEffect restarts the coroutine by name, so
 * starts do not stack, and StopEffect restores full alpha.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Makes a widget blink (StartEffect / StopEffect): it fades out and in, staying full for alphaFullDelay.
/// </summary>
public class LSAlphaTween : MonoBehaviour
{
    public float alphaFullDelay = 0.5f;
    const string func_Blink = "Blink";

    void StartEffect()
    {
        StopCoroutine(func_Blink);
        StartCoroutine(func_Blink);
    }

    void StopEffect()
    {
        StopCoroutine(func_Blink);
        GetComponent<UIWidget>().alpha = 1f;
    }

    IEnumerator Blink()
    {
        UIWidget widget = GetComponent<UIWidget>();
        WaitForSeconds wfs = new WaitForSeconds(0.05f);
        while (true)
        {
            while (widget.alpha > 0f)
            {
                widget.alpha -= 0.1f;
                yield return wfs;
            }
            while (widget.alpha < 1f)
            {
                widget.alpha += 0.1f;
                yield return wfs;
            }
            // Repeated 0.1 steps may not land exactly on 1, so alpha is pinned there before the
            // pause.
            widget.alpha = 1f;
            yield return new WaitForSeconds(alphaFullDelay);
        }
    }
}
