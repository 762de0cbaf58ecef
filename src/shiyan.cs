/*
 * Logs the first four characters of a fixed string, "this", on Awake.
 */
using UnityEngine;

public class shiyan : MonoBehaviour
{

    void Awake()
    {
        string testStr = "this is a test";
        string reducedStr = testStr.Substring(0, 4);
        Log_QL.Debug("-------------------------------"+reducedStr);
    }
}
