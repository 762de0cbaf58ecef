/*
 * Marks its GameObject to survive scene loads, from Awake.
 */
using UnityEngine;

[AddComponentMenu("Global Object")]
public class GlobalObject : MonoBehaviour
{
    void Awake()
    {
        //--- 切换场景不删除
        DontDestroyOnLoad(gameObject);
    }
}
