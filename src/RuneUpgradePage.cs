/*
 * Shows a rune picked for upgrading beside the material runes chosen for it, previews the level it
 * would reach, and plays the upgrade animation once the server confirms it. Materials come in
 * through the static selectComplete, which RuneUpgradeSelectPage calls. ShowPageInfo then lays out
 * the material icons, adds their outputExp into _expGot and starts two looping coroutines that
 * fade between the current and the predicted level, bonus and bar fill. OnUpgradeBtn sends the
 * material uids, and OnUpgradeOver applies the server's new rune id and exp and runs _Upgrading,
 * which hands the bar to IncSliderBar. IncSliderBar calls back BarFullCallBack for each filled bar
 * and IncFinishedCallBack at the end, and IncFinishedCallBack redraws the page through
 * ShowPageInfo.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Data;

public class RuneUpgradePage : Page {

    public static RuneUpgradePage instance;
    private UILabel attrNameLabel;
    private UILabel attrValueLabel;
    private UILabel attrAddLabel;
    private UILabel levelLabel;
    private UILabel expNeedLabel;
    private UILabel expGotLabel;
    private UISlider expSlider;
    private UISprite expForeGnd;
    /// <summary>
    /// _barStart and _barEnd are fill fractions of the current level's bar: where the rune's exp
    /// sits now, and where it would sit after eating the selected materials.
    /// </summary>
    private float _barStart = 1.0f;
    private float _barEnd = 1.0f;
    /// <summary>
    /// Nothing in this class assigns runeBeUpgraded, so it must hold the target rune before the
    /// page is shown. runesSelected is refilled by selectComplete and emptied once an upgrade
    /// succeeds.
    /// </summary>
    public static RuneData runeBeUpgraded;
    public static List<RuneData> runesSelected = new List<RuneData>();
    /// <summary>
    /// _currLevel is the rune's level and _targetLevel the level it would reach. Both are set by
    /// _GhostAddLabel and read by the addLabelAlpha setter and by _Upgrading.
    /// </summary>
    private int _targetLevel;
    private int _currLevel;
    IncSliderBar incSliderBar;
    RuneIcon rune2BeUpgraded;
    GameObject matContainer;
    List<GameObject> matsList;
    int _expGot;
    /// <summary>
    /// Material icons start at mat0Pos and are spaced hInter apart along a row, with the second row
    /// offset by vInter.
    /// </summary>
    Vector3 mat0Pos = new Vector3(-244, -124, -150);
    int hInter = 120;
    int vInter = -126;

    GameObject effect_matDis;
    GameObject effect_runeUpgrade;
    GameObject effectClone;

    AudioClip incBarClip;
    AudioClip barFullClip;  // 启动AudioSource非循环播放
    AudioSource incBarAS;
    AudioSource barFullAS;

    float currBarValue
    {
        get { return expSlider.sliderValue; }
        set { expSlider.sliderValue = value; }
    }

    int _expNeed;

    float expBarAlpha
    {
        set
        {
            expForeGnd.alpha = value;
        }
    }

    /// <summary>
    /// Fades the bonus label, and fades the level label as well only when a level-up is predicted,
    /// so an unchanged level stays steady while the bonus pulses.
    /// </summary>
    float addLabelAlpha
    {
        set
        {
            attrAddLabel.alpha = value;
            if (_targetLevel != _currLevel)
            {
                levelLabel.alpha = value;
            }
        }
    }

    float particleStartTime = 0;

    /// <summary>
    /// Child widgets are found by GameObject name, so a child renamed in the scene leaves its
    /// matching field null. The left and right buttons are wired by method name.
    /// </summary>
    void Awake()
    {
        leftFunc = "ToRunePackagePage";
        rightFunc = "OnUpgradeBtn";
        instance = this;
        title = "fuwenshengji";
        _expGot = 0;

        effect_runeUpgrade = (GameObject)Resources.Load(Spells.newEffect + "Effect_runeUpgrade");
        effect_matDis = (GameObject)Resources.Load(Spells.newEffect + "Effect_MaterialDis");

        string url = "Audio/";
        incBarClip = (AudioClip)Resources.Load(url + "upgrade_expBar");
        barFullClip = (AudioClip)Resources.Load(url + "upgrade");
        
        // 为吃符文时的进度条声音
        incBarAS = this.gameObject.AddComponent<AudioSource>();
        incBarAS.loop = true;
        incBarAS.playOnAwake = false;   // 由代码调用开始播放
        incBarAS.clip = incBarClip;
        // 为进度条满一格时的声音
        barFullAS = this.gameObject.AddComponent<AudioSource>();
        barFullAS.loop = false;
        barFullAS.playOnAwake = false;  // 由代码调用开始播放
        barFullAS.clip = barFullClip;

        matsList = new List<GameObject> ();
        // GetComponentsInChildren also returns this object's own Transform, and it skips inactive
        // children by default.
        Transform[] _all = gameObject.GetComponentsInChildren<Transform>();
        foreach (Transform _child in _all)
        {
            if ("matContainer" == _child.name)
            {
                matContainer = _child.gameObject;
                continue;
            }

            if ("rune2BeUpgraded" == _child.name) rune2BeUpgraded = _child.GetComponent<RuneIcon>();
            else if ("attrNameLabel" == _child.name) attrNameLabel = _child.GetComponent<UILabel>();
            else if ("attrValueLabel" == _child.name) attrValueLabel = _child.GetComponent<UILabel>();
            else if ("attrAddLabel" == _child.name) attrAddLabel = _child.GetComponent<UILabel>();
            else if ("levelLabel" == _child.name) levelLabel = _child.GetComponent<UILabel>();
            else if ("expNeedLabel" == _child.name) expNeedLabel = _child.GetComponent<UILabel>();
            else if ("expGotLabel" == _child.name) expGotLabel = _child.GetComponent<UILabel>();
            else if ("expSlider" == _child.name)
            {
                expSlider = _child.GetComponent<UISlider> ();
                // v22.03.EnhSys
                incSliderBar = expSlider.gameObject.GetComponent<IncSliderBar>();
                // IncSliderBar reports each filled bar and the end of the run back to this object
                // by method name, so BarFullCallBack and IncFinishedCallBack must keep these exact
                // names.
                incSliderBar.barFullCallBack = new EventReceiver(
                    this.gameObject,
                    "BarFullCallBack");
                incSliderBar.incFinishedCallBack = new EventReceiver(
                    this.gameObject,
                    "IncFinishedCallBack");
            }
                
            else if ("expFg" == _child.name) expForeGnd = _child.GetComponent<UISprite> ();
        }
    }

    /// <summary>
    /// Copies the entries into the shared runesSelected instead of keeping the caller's list. Later
    /// edits on the select page therefore leave this page's materials unchanged until the selection
    /// is confirmed again.
    /// </summary>
    public static void selectComplete (List<RuneData> _runesSelected)
    {
        runesSelected.Clear ();
        for (int i = 0; i < _runesSelected.Count; i++)
        {
            runesSelected.Add(_runesSelected[i]);
        }
    }

    /// <summary>
    /// Fills the labels from the rune's current template and works out how much exp is still needed
    /// for the next level. When there is no next-level template, it blanks the needed label and
    /// returns early, leaving the icon and _barStart as they were.
    /// </summary>
    void UpdateLabels()
    {
        if (runeBeUpgraded == null)
        {
            Log_QL.Warn("runeBeUpgraded is null");
        }
        attrNameLabel.text = runeBeUpgraded.runeTmp.GetShuxingStr ();
        attrValueLabel.text = runeBeUpgraded.runeTmp.runeValue.ToString ();
        levelLabel.text = runeBeUpgraded.runeTmp.level.ToString ();
        RuneTmp nextLvRuneTmp = DAO.RuneTable.GetRuneTmp(runeBeUpgraded.runeTmp.upgradeId);
        if (null == nextLvRuneTmp)
        {
            expNeedLabel.text = string.Empty;
            return;
        }
        // Example: the next level needs 300 total exp and the rune has 220, so 80 is shown.
        _expNeed = nextLvRuneTmp.exp - runeBeUpgraded.runeExp;
        expNeedLabel.text = _expNeed.ToString ();

        rune2BeUpgraded.rune = runeBeUpgraded.runeTmp;
        rune2BeUpgraded.frameIcon.spriteName = rune2BeUpgraded.rune.getQualityKuang();

        // Gives the fill fraction within the current level. With level exp 100, next level 300 and
        // rune exp 220, the result is (220-100)/(300-100) = 0.6. The float cast avoids integer
        // division.
        _barStart = ( (float) (runeBeUpgraded.runeExp - runeBeUpgraded.runeTmp.exp))/(nextLvRuneTmp.exp - runeBeUpgraded.runeTmp.exp);
        expSlider.sliderValue = _barStart;
    }

    /// <summary>
    /// Rebuilds the page on every show, including after an upgrade through IncFinishedCallBack. Old
    /// material icons are destroyed and recreated from runesSelected, so icons never pile up.
    /// </summary>
    public override float ShowPageInfo()
    {
        rightBtnText = "shengji";
        GameGUI.rightBtn.target = this.gameObject;
        UpdateLabels();
        _expGot = 0;
        for (int i = 0; i < matsList.Count; i++)
        {
            GameObject.Destroy(matsList[i]);
        }
        matsList.Clear();
        for (int i = 0; i < runesSelected.Count; i++)
        {
            GameObject go = NGUITools.AddChild(matContainer, matRuneIconPrefab);
            // The collider is removed so the material icons on this page do not react to clicks.
            GameObject.Destroy(go.GetComponent<BoxCollider>());
            matsList.Add(go);
            Transform trans = go.GetComponent<Transform>();
            // Indices 0 to 4 fill the first row, and 5 and up go on a second row starting again
            // from the left. For example, i=6 sits at mat0Pos + (120, -126, 0).
            if (i <= 4)
            {
                trans.localPosition = mat0Pos + new Vector3(hInter*i, 0, 0);
            }
            else
            {
                trans.localPosition = mat0Pos + new Vector3(hInter*(i-5), vInter, 0);
            }
            RuneIcon runeIcon = go.GetComponent<RuneIcon>();
            runeIcon.rune = runesSelected[i].runeTmp;
            runeIcon.SetFrameMatSprite();

            _expGot += runesSelected[i].outputExp;
        }
        // The upgrade button is shown only while at least one material is picked.
        if (runesSelected.Count >= 1)
        {
            if (!GameGUI.rightBtn.gameObject.activeSelf)
            {
                NGUITools.SetActive(GameGUI.rightBtn.gameObject, true);
            }
        }
        else
        {
            NGUITools.SetActive(GameGUI.rightBtn.gameObject, false);
        }
        expGotLabel.text = _expGot.ToString ();
        // An upgradeId of 0 marks a rune with no next level. There is then no preview, the needed
        // exp shows 0, and the method returns 0.3 without starting the preview coroutines.
        if (0 == runeBeUpgraded.runeTmp.upgradeId)
        {
            attrAddLabel.text = string.Empty;
            expNeedLabel.text = "0";
            return 0.3f;
        }
        if (runesSelected.Count == 0)
        {
            // Coroutines are started and stopped by string name, so these strings must match the
            // method names.
            StopCoroutine("_GhostAddLabel");
            StopCoroutine("_GhostExpBar");
            attrAddLabel.text = string.Empty;
        }
        else
        {
            StartCoroutine("_GhostAddLabel");
            StartCoroutine("_GhostExpBar");
        }
        return base.ShowPageInfo();
    }

    /// <summary>
    /// Passes the target uid and a copy of the current materials to the select page, so it can
    /// leave out the target and pre-check what is already chosen.
    /// </summary>
    void OnAddRuneBtn()
    {
        RuneUpgradeSelectPage.runeUid = runeBeUpgraded.uid;
        RuneUpgradeSelectPage.runesSelect.Clear();
        for (int i = 0; i < runesSelected.Count; i++)
        {
            RuneUpgradeSelectPage.runesSelect.Add(runesSelected[i]);
        }
        GameGUI.instance.SendMessage("ToRuneUpgradeSelectPage");
    }

    /// <summary>
    /// Sends only uids. Local rune data is changed later, in OnUpgradeOver, when the reply arrives.
    /// The bonus label is hidden in the meantime.
    /// </summary>
    void OnUpgradeBtn()
    {
        if (runesSelected.Count == 0)
        {
            Log_QL.Debug("no select runes");
            return;
        }
        if (0 == runeBeUpgraded.runeTmp.upgradeId)
        {
            FeedBack(StringResource.RUNELEVELFULL_CANNOT_UPGRADE);
            return;
        }
        int[] uids = new int[runesSelected.Count];
        for (int i = 0; i < runesSelected.Count; i++) {
            uids[i] = runesSelected[i].uid;
        }
        GameNetwork.CMRuneLevelUp cmRuneLevelUp = new GameNetwork.CMRuneLevelUp(runeBeUpgraded.uid, uids);
        GameNetwork.Server.instance.Send(cmRuneLevelUp, new EventReceiver(this.gameObject, "OnUpgradeOver"));
        attrAddLabel.alpha = 0;
        Log_QL.Debug("send CMRuneLevelUp");
    }

    /// <summary>
    /// Runs on the server's reply. Nothing changes locally unless the message type checks out and
    /// code is 0.
    /// </summary>
    void OnUpgradeOver (EventReceiver eventReceiver)
    {
        if (!CheckMessage<GameNetwork.SMRuneLevelUp>(eventReceiver))
        {
            return;
        }
        if (eventReceiver.code != 0)
        {
            Log_QL.Warn("OnUpgradeOver code = " + eventReceiver.code);
            return;
        }

        // The black mask is switched on here and switched off again in IncFinishedCallBack.
        gameGUI.SetBlackMaskActive(true);
        gameGUI.SetBlackMaskTransp(true);

        // v22.03.EnhSys 将选择的runesSelected散开
        {
            GameObject _go;
            for (int i = 0; i < matsList.Count; i++)
            {
                // The scatter effect is created under each icon and then moved to matContainer, so
                // it outlives the Destroy of that icon on the next line.
                _go = NGUITools.AddChild(matsList[i], effect_matDis);
                _go.GetComponent<Transform>().parent = matContainer.GetComponent<Transform>();
                GameObject.Destroy(matsList[i]);
            }
        }
        matsList.Clear();

        runesSelected.Clear();
        GameNetwork.SMRuneLevelUp levelUpMsg = eventReceiver.message as GameNetwork.SMRuneLevelUp;
        
        // The server's runeId differs when the rune gained a level, and the template is reloaded
        // so runeTmp matches the new level. Exp is taken as sent in either case.
        if (runeBeUpgraded.runeId != levelUpMsg.runeId)
        {
            runeBeUpgraded.runeId = levelUpMsg.runeId;
            runeBeUpgraded.runeTmp = DAO.RuneTable.GetRuneTmp(levelUpMsg.runeId);
        }
        runeBeUpgraded.runeExp = levelUpMsg.runedExp;

        GameManager.instance.runeManager.RemoveRunes(levelUpMsg.addRuneUids);
        _expGot = 0;
        // The preview loops stop here. _Upgrading then uses _currLevel, _targetLevel, _barStart
        // and _barEnd as the previews last left them, which is the state before the upgrade.
        StopCoroutine("_GhostAddLabel");
        StopCoroutine("_GhostExpBar");
        StartCoroutine("_Upgrading");
    }

    /// <summary>
    /// Predicts the level after adding _expGot by walking the upgradeId chain, then loops until
    /// stopped, fading between the current and the predicted level.
    /// </summary>
    IEnumerator _GhostAddLabel()
    {
        _currLevel = RuneUpgradePage.runeBeUpgraded.runeTmp.level;
        _targetLevel = _currLevel;
        int _expOfRune = RuneUpgradePage.runeBeUpgraded.runeExp + _expGot;
        int rune2BeUpgradedId = RuneUpgradePage.runeBeUpgraded.runeTmp.upgradeId;
        if (0 != rune2BeUpgradedId)
        {
            int _beforeExp = RuneUpgradePage.runeBeUpgraded.runeTmp.exp;
            RuneTmp runeNextLevelTmp = DAO.RuneTable.GetRuneTmp(rune2BeUpgradedId);
            RuneTmp runeTargetLevelTmp = RuneUpgradePage.runeBeUpgraded.runeTmp;
            // Walks templates while the total exp reaches the next threshold. Example: exp 220
            // plus 500 from materials gives 720. With thresholds 300, 600 and 1000, the loop
            // passes two levels, leaving _beforeExp at 600 and the next threshold at 1000, so
            // _barEnd is (720-600)/(1000-600) = 0.3.
            while (_expOfRune >= runeNextLevelTmp.exp)
            {
                _targetLevel++;
                _beforeExp = runeNextLevelTmp.exp;
                runeTargetLevelTmp = runeNextLevelTmp;
                rune2BeUpgradedId = runeNextLevelTmp.upgradeId;
                if (0 == rune2BeUpgradedId)
                {
                    // 符文等级已满 无法升级
                    break;
                }
                runeNextLevelTmp = DAO.RuneTable.GetRuneTmp(rune2BeUpgradedId);
            }
            // When the chain ends at a template with no next level, the bar is shown full.
            _barEnd = 0 == rune2BeUpgradedId ? 1.0f : (_expOfRune - _beforeExp) / ((float)(runeNextLevelTmp.exp - _beforeExp));
            if (_currLevel == _targetLevel)
            {
                attrAddLabel.text = string.Empty;
                levelLabel.color = Color.white;
            }
            else
            {
                // The bonus is the runeValue of the target template minus the current one.
                attrAddLabel.text = "+" + (runeTargetLevelTmp.runeValue - RuneUpgradePage.runeBeUpgraded.runeTmp.runeValue).ToString();
            }
        }
        else
        {
            yield break;
        }
        // Each fade steps alpha by 0.2 every 0.08 s, so one fade in or out takes roughly five
        // steps, about 0.4 s.
        WaitForSeconds wfs = new WaitForSeconds(0.08f);
        while (true)
        {
            // 当前级别渐现
            levelLabel.text = _currLevel.ToString();
            levelLabel.color = Color.white;
            float currAlpha = 0;
            while (currAlpha < 1.0f)
            {
                addLabelAlpha = currAlpha;
                yield return wfs;
                currAlpha += 0.2f;
            }
            // 当前级别渐灭
            currAlpha = 1.0f;
            while (currAlpha >= 0.0f)
            {
                addLabelAlpha = currAlpha;
                yield return wfs;
                currAlpha -= 0.2f;
            }
            // 目标级别渐现
            if (_targetLevel != _currLevel)
            {
                levelLabel.color = Color.green;
            }
            levelLabel.text = _targetLevel.ToString();
            currAlpha = 0;
            while (currAlpha < 1.0f)
            {
                addLabelAlpha = currAlpha;
                yield return wfs;
                currAlpha += 0.2f;
            }
            //目标级别渐灭
            currAlpha = 1.0f;
            while (currAlpha >= 0.0f)
            {
                addLabelAlpha = currAlpha;
                yield return wfs;
                currAlpha -= 0.2f;
            }
        }
    }


    /// <summary>
    /// Uses the same timing as _GhostAddLabel. The bar sits at _barStart for one fade in and out,
    /// then at _barEnd for the next, repeating until stopped.
    /// </summary>
    IEnumerator _GhostExpBar()
    {
        WaitForSeconds wfs = new WaitForSeconds(0.08f);
        while (true)
        {
            float currAlpha = 0;
            while (currAlpha < 1.0f)
            {
                expForeGnd.alpha = currAlpha;
                expSlider.sliderValue = _barStart;
                yield return wfs;
                currAlpha += 0.2f;
            }
            currAlpha = 1.0f;
            while (currAlpha >= 0.0f)
            {
                expForeGnd.alpha = currAlpha;
                expSlider.sliderValue = _barStart;
                yield return wfs;
                currAlpha -= 0.2f;
            }
            currAlpha = 0;
            while (currAlpha < 1.0f)
            {
                expForeGnd.alpha = currAlpha;
                expSlider.sliderValue = _barEnd;
                yield return wfs;
                currAlpha += 0.2f;
            }
            //目标级别渐灭
            currAlpha = 1.0f;
            while (currAlpha >= 0.0f)
            {
                expForeGnd.alpha = currAlpha;
                expSlider.sliderValue = _barEnd;
                yield return wfs;
                currAlpha -= 0.2f;
            }
        }
    }

    // 进度条的净化闪动效果，这里是开场动画
    IEnumerator _Upgrading()
    {
        incBarAS.Play();    // 播放进度条的声音

        NGUITools.SetActive(GameGUI.rightBtn.gameObject, false);
        expBarAlpha = 1.0f;
        levelLabel.alpha = 1.0f;
        // times is the number of level-ups predicted by _GhostAddLabel. Example: _barStart 0.6,
        // _barEnd 0.3 and times 1 give an effect length of (1-0.6+0.3+1)/0.03*0.02 ≈ 1.13, which
        // is passed to the effect's StartEffect.
        int times = _targetLevel - _currLevel;
        // 进度条闪动效果特效的时长
        float effectLength = (1.0f - _barStart + _barEnd + times) / 0.03f * 0.02f;
        // Any earlier effect is destroyed first, so only one upgrade effect hangs under the icon.
        if (effectClone != null)
            GameObject.Destroy(effectClone);
        effectClone = NGUITools.AddChild(rune2BeUpgraded.gameObject, effect_runeUpgrade);
        effectClone.GetComponent<Effect_RuneUpgrade>().SendMessage(
            LSString.StartEffect,
            effectLength);

        if (times > 0) levelLabel.color = Color.green;
        else levelLabel.color = Color.white;
        // levelLabelValue and nextLevelRune start at the pre-upgrade level and template, since
        // UpdateLabels last set rune2BeUpgraded.rune before the upgrade. BarFullCallBack then
        // moves them on one level per filled bar.
        levelLabelValue = _currLevel;
        nextLevelRune = rune2BeUpgraded.rune;
        incSliderBar.StartEffect(_barStart, _barEnd, times, 0);
        yield return null;
    }

    // 每次进度条闪完之后执行的回调函数
    void BarFullCallBack()
    {
        levelLabelValue++;
        barFullAS.Play();
        levelLabel.text = levelLabelValue.ToString();
        // 这里执行的是升级的逻辑，
        if (nextLevelRune.upgradeId != 0)
        {
            nextLevelRune = DAO.RuneTable.GetRuneTmp(nextLevelRune.upgradeId);
            attrValueLabel.text = nextLevelRune.runeValue.ToString();
            levelLabel.text = nextLevelRune.level.ToString();
        }
    }

    // 当整个流程走完之后执行的回调
    void IncFinishedCallBack() 
    {
        levelLabel.text = _targetLevel.ToString();
        gameGUI.SetBlackMaskActive(false);
        incBarAS.Stop();
        GameObject.Destroy(effectClone);
        ShowPageInfo();
    }

    int levelLabelValue = 0;
    static RuneTmp nextLevelRune;

    public override float HidePageInfo()
    {
        StopCoroutine("_Upgrading");
        return 0.0f;
    }
    ParticleSystem[] particles;

}
