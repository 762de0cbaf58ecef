/*
 * Shows or hides the label's GameObject on request, doing nothing if no label is assigned.
 */
using UnityEngine;

public class LabelShow : MonoBehaviour
{
    public UILabel label;

    private void HideLabel()
    {
        if (this.label)
        {
            this.label.gameObject.SetActive(false);
        }
    }

    private void ShowLabel()
    {
        if (this.label)
        {
            this.label.gameObject.SetActive(true);
        }
    }
}
