/*
 * Acts as the hub page for runes: it links four child buttons to other rune pages and animates
 * them in and out. Awake fills btns by child name at indexes 0 to 3 and attaches a non-looping
 * audio source holding the runePage clip. ShowPageInfo clears RuneUpgradePage's selection, starts
 * the entry animation and plays the clip. HidePageInfo runs the base version and then starts the
 * exit animation.
 */
using UnityEngine;
using Data;
using System.Collections;

/// <summary>
/// 符文页面.
/// </summary>
public class RunePage : Page 
{
    /// <summary>
    /// The slots are fixed: 0 chouqufuwen, 1 fuwenbeibao, 2 zhuangbeifuwen, 3 fuwensuipian; both
    /// coroutines index all four.
    /// </summary>
    private GameObject[] btns = new GameObject[4];
    private AudioSource runePageAS;
    private AudioClip runePageClip;

    void Awake()
    {
        leftFunc = "ToMainPage";
        title = "fuwen";

        Transform[] srt = gameObject.GetComponentsInChildren<Transform>();
        runePageAS = gameObject.AddComponent<AudioSource>();
        runePageAS.loop = false;
        runePageAS.playOnAwake = false;
        runePageClip = Resources.Load(LSString.audioPath + "runePage") as AudioClip;
        runePageAS.clip = runePageClip;
        foreach (Transform s in srt)
        {
            if ("chouqufuwen" == s.name)
            {
                btns[0] = s.gameObject;
            }
            else if ("fuwenbeibao" == s.name)
            {
                btns[1] = s.gameObject;
            }
            else if ("zhuangbeifuwen" == s.name)
            {
                btns[2] = s.gameObject;
            }
            else if ("fuwensuipian" == s.name)
            {
                btns[3] = s.gameObject;
            }            
        }
    }

    public override float ShowPageInfo()
    {
        RuneUpgradePage.runeBeUpgraded = null;
        RuneUpgradePage.runesSelected.Clear();
        // Started by name so the animation runs over several frames while this method returns at
        // once.
        StartCoroutine("RotateInBtns");
        runePageAS.Play();
        return 0.5f;
    }

    public override float HidePageInfo()
    {
        base.HidePageInfo();
        // The base result is discarded and 0.5 is returned instead.
        StartCoroutine("RotateOutBtns");
        return 0.5f;
    }

    IEnumerator RotateOutBtns()
    {
        WaitForSeconds wfs = new WaitForSeconds(0.05f);
        // Buttons leave in reverse order, from 3 down to 0, each 0.05 seconds after the previous
        // one, so the last starts 0.15 seconds in.
        for (int i = 3; i >= 0; i--)
        {
            btns[i].SendMessage("RotateOut");
            yield return wfs;
        }
    }

    IEnumerator RotateInBtns()
    {
        WaitForSeconds wfs = new WaitForSeconds(0.05f);
        for (int i = 0; i < 4; i++)
        {
            // Inactive buttons are activated first so they can receive the RotateIn message.
            if (!btns[i].activeSelf)
            {
                NGUITools.SetActive(btns[i], true);
            }
            btns[i].SendMessage("RotateIn");
            yield return wfs;
        }
    }

    /// <summary>
    /// Each of the four button handlers asks GameGUI, by message name, to switch to the matching
    /// page.
    /// </summary>
    void OnDrawRuneBtn()
    {
        GameGUI.instance.SendMessage("ToRuneStorePage");
    }

    void OnRunePackageBtn()
    {
        GameGUI.instance.SendMessage("ToRunePackagePage");
    }

    void OnEquipRuneBtn()
    {
        GameGUI.instance.SendMessage("ToRuneEquipPage");
    }

    void OnRuneFragBtn()
    {
        GameGUI.instance.SendMessage("ToRuneFragmentPage");
    }
}
