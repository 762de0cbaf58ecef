/*
 * An empty component with only an explicit parameterless constructor and no state.
 */
using UnityEngine;

public class StoneManager : MonoBehaviour
{
    public StoneManager()
    {
    }
}
