using UnityEngine;

/// <summary>
/// The newbie's job instructions on the army page: one child per instruction, SwitchInstru shows one.
/// </summary>
public class MyArmyPageNewerJobInfo : MonoBehaviour
{
    public void SwitchInstru(int index)
    {
        Transform trans = GetComponent<Transform>();
        for (int i = 0; i < trans.childCount; i++)
        {
            NGUITools.SetActive(trans.GetChild(i).gameObject, i == index);
        }
    }
}
