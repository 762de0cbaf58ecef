using UnityEngine;

/// <summary>
/// The rune upgrade effect: it lasts as long as the exp bar fills (StartEffect(length)), then goes.
/// </summary>
public class Effect_RuneUpgrade : MonoBehaviour
{
    void StartEffect(float length)
    {
        Destroy(gameObject, length);
    }
}
