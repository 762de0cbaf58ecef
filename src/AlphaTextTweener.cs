/*
 * Fades a UILabel out, puts in the text given to StartEffect, and fades it back in. Alpha moves
 * 0.1 every 0.03 seconds, so from full alpha each half takes about ten steps, roughly 0.3 seconds.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Fades the label out, changes its text, and fades it in again.
/// </summary>
public class AlphaTextTweener : MonoBehaviour
{
    static float inter = 0.03f;
    string lerpStr = string.Empty;

    public void StartEffect(string str)
    {
        lerpStr = str;
        string tempStr = "StartEffect2";
        // Stopping by name works only because the fade is also started by name. A call in mid-fade
        // starts over from the current alpha and shows the newest text.
        StopCoroutine(tempStr);
        StartCoroutine(tempStr);
    }

    IEnumerator StartEffect2()
    {
        UILabel label = GetComponent<UILabel>();
        WaitForSeconds wfs = new WaitForSeconds(inter);
        while (label.alpha > 0f)
        {
            label.alpha -= 0.1f;
            yield return wfs;
        }
        label.text = lerpStr;
        while (label.alpha < 1f)
        {
            label.alpha += 0.1f;
            yield return wfs;
        }
        // Steps of 0.1 need not land exactly on 1, so the end value is set outright.
        label.alpha = 1f;
    }
}
