/*
 * Points this object's button message target at the GameGUI object.
 */
using UnityEngine;

public class SetTarget : MonoBehaviour
{
    public SetTarget()
    {
    }

    private void Awake()
    {
        base.GetComponent<UIButtonMessage>().target = GameGUI.instance.gameObject;
    }
}
