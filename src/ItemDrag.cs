/*
 * Holds a ScrollPage reference and receives drag events without acting on them.
 */
using UnityEngine;

public class ItemDrag : MonoBehaviour
{
    public ScrollPage panel;

    private void OnDrag(Vector2 delta)
    {
    }
}
