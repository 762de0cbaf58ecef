/*
 * Copies bundled files out of the Android package into persistent storage. StartInit waits while
 * the database file and three name lists are copied one after another.
 */
using System.Collections;
using System.IO;
using UnityEngine;

public class GameInit : MonoBehaviour
{
    void Start()
    {
    }

    public IEnumerator StartInit()
    {
        yield return StartCoroutine(InitAndroidStreamingFiles());
    }

    IEnumerator InitAndroidStreamingFiles()
    {
        yield return StartCoroutine(InitAndroidFile(DAO.Database.dbFileName));

        yield return StartCoroutine(InitAndroidFile("familyNames.txt"));
        yield return StartCoroutine(InitAndroidFile("names.txt"));
        yield return StartCoroutine(InitAndroidFile("namesMask.txt"));

        Log_QL.Debug("InitAndroidStreamingFiles end.");
    }

    IEnumerator InitAndroidFile(string filename)
    {
        string sourcePath = Application.dataPath + "!/assets/" + filename;
        string destPath = Application.persistentDataPath + "/" + filename;

        // Reads from inside the APK through a jar:file URL. On error nothing is written; on
        // success any existing copy is overwritten.
        WWW www = new WWW("jar:file://" + sourcePath);
        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            File.WriteAllBytes(destPath, www.bytes);
        }
    }

}
