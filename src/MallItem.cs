using UnityEngine;

public class MallItem : Item
{
    private void SetHalfSize()
    {
        Transform component = this.itemHighLight.GetComponent<Transform>();
        component.localScale = new Vector3(283f, 121f, 1f);
        component.localPosition = new Vector3(122f, 0.5f, component.localPosition.z);
    }

    private void Start()
    {
        Transform component = this.itemHighLight.GetComponent<Transform>();
        component.localScale = new Vector3(321f, 102f, 1f);
        component.localPosition = new Vector3(122f, 0f, component.localPosition.z);
    }
}
