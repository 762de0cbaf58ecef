/*
 * Pulses the transform in a loop from the scale it had when Pulse started. Ten 0.03-second steps
 * grow it, ten shrink it back, then it pauses 0.5 seconds. StartEffect restarts Pulse by name, so
 * pulses do not stack.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Makes an object pulse (StartEffect): it grows a little and shrinks back, over and over.
/// </summary>
public class LSScaleTween : MonoBehaviour
{
    const string func_Pulse = "Pulse";

    void StartEffect()
    {
        StopCoroutine(func_Pulse);
        StartCoroutine(func_Pulse);
    }

    IEnumerator Pulse()
    {
        Transform trans = GetComponent<Transform>();
        Vector3 initScale = trans.localScale;
        WaitForSeconds wfs = new WaitForSeconds(0.03f);
        while (true)
        {
            for (int i = 1; i <= 10; i++)
            {
                // Step i scales by 1 + 0.02*i, so i = 10 gives 1.2 times; the down loop ends at i
                // = 0, back at initScale.
                trans.localScale = initScale * (1f + 0.02f * i);
                yield return wfs;
            }
            for (int i = 9; i >= 0; i--)
            {
                trans.localScale = initScale * (1f + 0.02f * i);
                yield return wfs;
            }
            yield return new WaitForSeconds(0.5f);
        }
    }
}
