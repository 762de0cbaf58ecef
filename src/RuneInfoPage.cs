/*
 * Shows the rune held in the static runeShow field: its name, level, icon, attribute text, value
 * and frame, its experience toward the next level, and which hero, if any, has it equipped.
 * Callers set runeShow and isCanLock before ShowPageInfo runs. isCanLock decides whether the lock
 * toggle and closeBt1 appear, or only closeBt2. Awake caches the experience and equipper widgets
 * by child name and publishes the instance. OnLockBtn flips runeShow.isLock, swaps the lock sprite
 * and builds a LockRuneMessage, which RunePackagePage listens for to update its list.
 */
using UnityEngine;
using Data;

public class RuneInfoPage : Page
{
    /// <summary>
    /// Set to whichever page instance ran Awake last.
    /// </summary>
    public static RuneInfoPage instance;
    private UISlider expBar;
    public UILabel nameLabel;
    public UISprite runeIcon;
    public UISprite runeKuang;
    public UILabel dengji;
    public UILabel gongjili;
    public UILabel shuxingValue;
    private UILabel lsLevelLabel;
    private UILabel lsExpLabel;
    private UILabel equiperInfoLabel;
    public UISprite lockIcon;
    public UISprite bklockIcon;
    public GameObject closeBt1;
    public GameObject closeBt2;

    /// <summary>
    /// Static so another page can choose the rune before this one is shown; both ShowPageInfo and
    /// OnLockBtn read it.
    /// </summary>
    public static RuneData runeShow;
    public static bool isCanLock;

    void Awake()
    {
        RuneInfoPage.instance = this;
        // Matches children by exact name; a widget whose name is not found leaves its field null.
        Transform[] ts = gameObject.GetComponentsInChildren<Transform>();
        foreach (Transform t in ts)
        {
            if ("expBar" == t.name)
            {
                expBar = t.GetComponent<UISlider>();
            }
            else if ("lsExpLabel" == t.name)
            {
                lsExpLabel = t.GetComponent<UILabel>();
            }
            else if ("lsLevelLabel" == t.name)
            {
                lsLevelLabel = t.GetComponent<UILabel>();
            }
            else if ("equiperInfoLabel" == t.name)
            {
                equiperInfoLabel = t.GetComponent<UILabel>();
            }
        }
    }

    void OnCloseButtonClick()
    {
        NGUITools.SetActive(gameObject, false);
    }

    public override float ShowPageInfo()
    {
        if (runeShow != null)
        {
            nameLabel.text = runeShow.runeTmp.name;
            dengji.text = runeShow.runeTmp.level.ToString();
            runeIcon.spriteName = runeShow.runeTmp.img;
            gongjili.text = runeShow.runeTmp.GetShuxingStr();
            shuxingValue.text = "+" + runeShow.runeTmp.runeValue.ToString();
            runeKuang.spriteName = runeShow.runeTmp.getQualityKuang(1);
        }
        // The lock sprite is btn_jiesuo for a locked rune (isLock 1) and btn_jiasuo otherwise;
        // OnLockBtn swaps the two the same way.
        if (isCanLock && runeShow != null)
        {
            if (runeShow.isLock == 1)
            {
                lockIcon.spriteName = "btn_jiesuo";
            }
            else
            {
                lockIcon.spriteName = "btn_jiasuo";
            }
            NGUITools.SetActive(lockIcon.gameObject, true);
            NGUITools.SetActive(bklockIcon.gameObject, true);
            NGUITools.SetActive(closeBt1.gameObject, true);
            NGUITools.SetActive(closeBt2.gameObject, false);
        }
        else
        {
            NGUITools.SetActive(lockIcon.gameObject, false);
            NGUITools.SetActive(bklockIcon.gameObject, false);
            NGUITools.SetActive(closeBt1.gameObject, false);
            NGUITools.SetActive(closeBt2.gameObject, true);
        }
        // Without a rune, only the header and lock widgets are handled; the experience and
        // equipper labels keep what they last showed.
        if (runeShow == null)
        {
            return 0;
        }

        lsLevelLabel.text = runeShow.runeTmp.level.ToString();
        RuneTmp runeUpgradeTmp = DAO.RuneTable.GetRuneTmp(runeShow.runeTmp.upgradeId);
        int upgradeExp;
        
        // When upgradeId is 0 the bar is measured against the rune's own exp, otherwise against
        // the exp of the template upgradeId names. Example: runeExp 30 with upgradeExp 120 gives
        // the label 30/120 and a slider value of 0.25.
        if (runeShow.runeTmp.upgradeId == 0)
        {
            upgradeExp = runeShow.runeTmp.exp;
        }
        else
        {
            runeUpgradeTmp = DAO.RuneTable.GetRuneTmp(runeShow.runeTmp.upgradeId);
            upgradeExp = runeUpgradeTmp.exp;
        }
        lsExpLabel.text = runeShow.runeExp.ToString() + "/" + upgradeExp.ToString();
        expBar.sliderValue = (float)runeShow.runeExp / upgradeExp;

        // Only heroes with equipRune set are searched. The break leaves only the inner loop, so if
        // several heroes list the uid, the last one found is named.
        bool isEquip = false;
        HeroInfo[] heroes = GlobalInfo.heroesInfo;
        HeroInfo equiper = null;
        for (int i = 0; i < heroes.Length; ++i)
        {
            if (!heroes[i].equipRune)
            {
                continue;
            }
            int[] heroRunes = heroes[i].heroData.runes;
            for (int j = 0; j < heroRunes.Length; ++j)
            {
                if (runeShow.uid == heroRunes[j])
                {
                    isEquip = true;
                    equiper = heroes[i];
                    break;
                }
            }
        }
        if (isEquip)
        {
            // [f0d25f] is an NGUI colour code that tints the word after the hero's name.
            equiperInfoLabel.text = "<" + equiper.name + ">" + "[f0d25f]" + StringResource.WORD_EQUIP;
        }
        else
        {
            equiperInfoLabel.text = string.Empty;
        }
        return 0;
    }

    void OnLockBtn()
    {
        if (!isCanLock)
        {
            return;
        }
        // For a locked rune, isLock becomes 0 and the message carries 1, which RunePackagePage
        // treats as hiding the lock icon; the other branch does the reverse with 0.
        if (runeShow.isLock == 1)
        {
            lockIcon.spriteName = "btn_jiasuo";
            runeShow.isLock = 0;
            new LockRuneMessage(runeShow.uid, 1);
        }
        else
        {
            lockIcon.spriteName = "btn_jiesuo";
            new LockRuneMessage(runeShow.uid, 0);
            runeShow.isLock = 1;
        }
    }
}
