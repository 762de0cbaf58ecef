/*
 * An empty component with only an explicit parameterless constructor and no state.
 */
using UnityEngine;

public class Stone : MonoBehaviour
{
    public Stone()
    {
    }
}
