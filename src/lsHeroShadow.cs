/*
 * Exposes imageAlpha to set its UITexture's alpha, and Awake adds an Animation component when the
 * object has none.
 */
using UnityEngine;

public class lsHeroShadow : MonoBehaviour {
    public UITexture icon;
    public Animation anim;
    public Transform trans;

    public float imageAlpha {
        set { icon.alpha = value; }
    }
    void Awake() {
        if (GetComponent<Animation>() == null) {
            anim = gameObject.AddComponent<Animation>();
        }
    }
}
