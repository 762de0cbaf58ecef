/*
 * Shows a hint prefab while the object is held down and destroys it on release.
 */
using UnityEngine;

public class MainPlayerInfoHintShow : MonoBehaviour {

    public GameObject prefab;
    private GameObject hintObject;
    public Vector3 showPosition = new Vector3(0, -360, -300);

    /// <summary>
    /// Handler for press event.
    /// </summary>
    void OnPress(bool pressed) {
        if (pressed) {
            ShowHint();
        } else {
            HideHint();
        }
    }

    void ShowHint() {
        // The hint is created only when absent, so a repeated press reuses the existing hint and
        // just resets its position to showPosition.
        if (!hintObject) {
            hintObject = NGUITools.AddChild(gameObject, prefab);
        }
        hintObject.transform.localPosition = showPosition;
    }

    void HideHint() {
        if (hintObject) {
            Destroy(hintObject);
        }
    }
}
