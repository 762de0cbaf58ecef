/*
 * Plays the configured hide or show clip on this object after an optional delay; an empty clip
 * name makes the call do nothing.
 */
using UnityEngine;
using System.Collections;

public class MallPageItem : MonoBehaviour
{
    public string hideAnimation;
    public string showAnimation;

    IEnumerator OnHidePage(float delay)
    {
        if (string.IsNullOrEmpty(hideAnimation))
            yield break;

        if (delay > 0f)
        {
            yield return new WaitForSeconds(delay);
        }

        GetComponent<Animation>().Play(hideAnimation);
    }


    IEnumerator OnShowPage(float delay)
    {
        // The show clip is stopped before the delay, so a call made while it plays rewinds it.
        if (string.IsNullOrEmpty(showAnimation))
            yield break;
        else
            GetComponent<Animation>().Stop(showAnimation);

        if (delay > 0f)
        {
            yield return new WaitForSeconds(delay);
        }

        GetComponent<Animation>().Play(showAnimation);
    }
}
