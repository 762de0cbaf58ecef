/*
 * Toggles the assigned black mask object on or off through NGUI's SetActive helper.
 */
using UnityEngine;

public class AngryEyesAnimUtil : MonoBehaviour
{
    public GameObject blackMaskObj;

    private void ShowMask()
    {
        NGUITools.SetActive(this.blackMaskObj, true);
    }

    private void HideMask()
    {
        NGUITools.SetActive(this.blackMaskObj, false);
    }
}
