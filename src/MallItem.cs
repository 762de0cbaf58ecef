/*
 * Resizes and repositions the inherited highlight child of a shop entry, keeping the z set by
 * Item.Awake.
 */
using UnityEngine;

public class MallItem : Item
{
    /// <summary>
    /// Half-size layout: 283 by 121, at x 122 and y 0.5.
    /// </summary>
    private void SetHalfSize()
    {
        Transform highLightTransform = this.itemHighLight.GetComponent<Transform>();
        highLightTransform.localScale = new Vector3(283f, 121f, 1f);
        highLightTransform.localPosition = new Vector3(122f, 0.5f, highLightTransform.localPosition.z);
    }

    private void Start()
    {
        // Start runs after Awake, so the highlight already exists here; it sets 321 by 102 at x
        // 122.
        Transform highLightTransform = this.itemHighLight.GetComponent<Transform>();
        highLightTransform.localScale = new Vector3(321f, 102f, 1f);
        highLightTransform.localPosition = new Vector3(122f, 0f, highLightTransform.localPosition.z);
    }
}
