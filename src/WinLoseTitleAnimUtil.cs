/*
 * Drives the win and lose title screens. The win path hides every winner part, plays winningTitle
 * and reveals the parts through the Show methods, with a curve-driven glow on the sprite
 * background. The lose path plays a sound, fades the panel in and plays losingSprite slowly. Count
 * and the end of the fade-out notify FightingPage by message name. Awake must run first, since it
 * caches the Animation and creates the AudioSource.
 */
using UnityEngine;
using System;
using System.Collections;

public class WinLoseTitleAnimUtil : MonoBehaviour {

    [Serializable]
    public class WinnerUI
    {
        public GameObject head;
        public GameObject bondadge;
        public GameObject winningSprite;
        public UISprite winningSpriteBk;
        public AnimationCurve bkAlphaCurve;
        public UISprite shinningBk;
    }

    [Serializable]
    public class LoserUI
    {
        public UISprite swordLeft;
        public UISprite swordRight;
        public GameObject head;
        public GameObject losingSprite;
    }

    public WinnerUI winnerUI;
    public LoserUI loserUI;
    

    Animation anim;

    UIPanel loserPanel;

    AudioSource myAS;
    AudioClip fightLoseClip;

    void Awake()
    {
        anim = gameObject.GetComponent<Animation>();

        myAS = gameObject.AddComponent<AudioSource>();
        // Turning off play-on-awake keeps the lose clip silent until PlayLosing assigns and starts
        // it.
        myAS.playOnAwake = false;
        myAS.loop = false;
        fightLoseClip = Resources.Load("Audio/fightLoseClip") as AudioClip;
    }

    void PlayWinningAnim()
    {
        // Every winner part starts hidden, so each Show method reveals one piece on an empty
        // title.
        NGUITools.SetActive(winnerUI.head, false);
        NGUITools.SetActive(winnerUI.bondadge, false);
        NGUITools.SetActive(winnerUI.winningSprite, false);
        NGUITools.SetActive(winnerUI.winningSpriteBk.gameObject, false);
        NGUITools.SetActive(winnerUI.shinningBk.gameObject, false);
        anim.Play("winningTitle");
    }

    void ShowWinningHead()
    {
        NGUITools.SetActive(winnerUI.head, true);
    }

    void ShowWinningBondadge()
    {
        NGUITools.SetActive(winnerUI.bondadge, true);
    }

    void ShowWinningSprite()
    {
        NGUITools.SetActive(winnerUI.winningSprite, true);
        NGUITools.SetActive(winnerUI.shinningBk.gameObject, true);
        GlorifyWinningSprite();
    }

    void GlorifyWinningSprite()
    {
        NGUITools.SetActive(winnerUI.winningSpriteBk.gameObject, true);
        StartCoroutine("Glorify2");
    }

    IEnumerator Glorify2()
    {
        float time = 0;
        bool bkShowed = false;
        // The curve is evaluated at the elapsed time each frame; once 80% of bkAlphaCurve.length
        // has passed, the shiny background is shown a single time.
        while (time < winnerUI.bkAlphaCurve.length)
        {
            winnerUI.winningSpriteBk.alpha = winnerUI.bkAlphaCurve.Evaluate(time);
            time += Time.deltaTime;
            if (time >= 0.8f*winnerUI.bkAlphaCurve.length && !bkShowed)
            {
                bkShowed = true;
                ShowShinningBk();
            }
            yield return null;
        }
    }

    void ShowShinningBk()
    {
        NGUITools.SetActive(winnerUI.shinningBk.gameObject, true);
    }

    void Count()
    {
        FightingPage.instanceOfThisType.SendMessage("Start2Count");
    }



    void PlayLosing()
    {
        myAS.clip = fightLoseClip;
        myAS.Play(); 
        StartCoroutine("LoserSpriteFadeIn");
    }

    IEnumerator LoserSpriteFadeIn()
    {
        WaitForSeconds wfs = new WaitForSeconds(0.02f);
        loserPanel = gameObject.GetComponent<UIPanel>();
        loserPanel.alpha = 0;
        // Alpha rises 0.05 every 0.02 s, about 20 steps or 0.4 s, before losingSprite plays at 0.3
        // speed.
        while (loserPanel.alpha < 1)
        {
            loserPanel.alpha += 0.05f;
            yield return wfs;
        }
        string animName = "losingSprite";
        anim[animName].speed=0.3f;
        anim.Play(animName);
        yield break;
    }

    void LosingSpriteFadeOut()
    {
        StartCoroutine("LosingSpriteFadeOut2");
    }

    IEnumerator LosingSpriteFadeOut2()
    {
        UIPanel uiPanel = GetComponent<UIPanel>();
        WaitForSeconds wfs = new WaitForSeconds(0.08f);
        // At 0.05 every 0.08 s the fade lasts about 1.6 s; alpha is then pinned to 0, and
        // FightingPage is told one second later.
        while (uiPanel.alpha > 0)
        {
            uiPanel.alpha -= 0.05f;
            yield return wfs;
        }
        uiPanel.alpha = 0;
        yield return new WaitForSeconds(1);
        FightingPage.instanceOfThisType.SendMessage("OnLosingSpriteFadeOut");
    }
}
