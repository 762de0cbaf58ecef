/*
 * Lets the player raise one of a hero's three strengthening tracks (attack, defence, HP) through
 * an NGUI page. Clicking a track button goes through the strTarget property, which fills the side
 * panels from the strengthen table for the next level, colours any cost the hero or player can't
 * meet and shows a warning. The right-hand top button then sends a strengthen request to the
 * server, and StrengthenOver reacts to the reply with sound and an effect, then redraws the panel
 * for the level the server returns. The hero comes from the static hero2Strengthen, which must be
 * set before the page is shown because selecting a track reads its fields. Show and hide play the
 * same appear animation forward and backward.
 */
using UnityEngine;
using Data;

//武将强化页面
public class HeroStrengthenPage : Page
{
    #region 静态
    /// <summary>
    /// The hero being strengthened is held statically so it can be set before the page is shown;
    /// ShowPageInfo, the track selection and the Update methods read it without checking for null.
    /// </summary>
    static HeroInfo _hero2Strengthen;
    static public HeroInfo hero2Strengthen
    {
        get { return _hero2Strengthen; }
        set { _hero2Strengthen = value; }
    }
    /// <summary>
    /// Set in Awake to the most recently awoken instance of this page.
    /// </summary>
    static public HeroStrengthenPage instance;
    #endregion

    #region Unity 引擎方法
    /// <summary>
    /// Binds the right-hand top button to OnStrengthenBtn by method name, loads the effect and
    /// sound into an AudioSource of their own, and finds child widgets by exact object name; a
    /// child renamed in the scene leaves its field null.
    /// </summary>
    void Awake()
    {
        instance = this;
        leftFunc = "ToStrengthenPage";
        title = "wujiangqianghua";
        rightFunc = "OnStrengthenBtn";
        // The effect prefab and the clip are loaded once here and reused for every successful
        // strengthen.
        str_effect = Resources.Load(Spells.newEffect + "Effect_str1")as GameObject;
        strClip = Resources.Load("Audio/strAudio")as AudioClip;
        strAS = gameObject.AddComponent<AudioSource>();
        strAS.playOnAwake = false;
        strAS.clip = strClip;
        Transform[] trans = GetComponentsInChildren<Transform>();
        for (int i = 0; i < trans.Length; i++)
        {
            if ("atk_Btn" == trans[i].name)
            {
                atk_Btn = trans[i].gameObject;
            }
            else if ("def_Btn" == trans[i].name)
            {
                def_Btn = trans[i].gameObject;
            }
            else if ("hp_Btn" == trans[i].name)
            {
                hp_Btn = trans[i].gameObject;
            }
            else if ("strWarningLabel" == trans[i].name)
            {
                strWarningLabel = trans[i].GetComponent<UILabel>();
            }
            else if ("strInstruLabel" == trans[i].name)
            {
                strInstrLabelObj = trans[i].gameObject;
            }
        }
        // The page starts with the warning hidden, which needs strWarningLabel to have been found
        // in the loop above.
        HideWarningStr();
    }

    /// <summary>
    /// 玩家强化石数量
    /// </summary>
    private int playerStone { get { return GameManager.instance.playerManager.playerData.strStoneCount; } }
    /// <summary>
    /// 玩家金钱数量
    /// </summary>
    private int playerMoney { get { return GameManager.instance.playerManager.money; } }
    #endregion

    #region Page 继承

    /// <summary>
    /// Builds the hero dock, points it at the current hero, restarts the appear animation forward
    /// from its start and selects the attack track.
    /// </summary>
    public override float ShowPageInfo()
    {
        rightBtnSprite.spriteName = "top_qianghua";
        GameGUI.rightBtn.target = gameObject;
        // The dock is created only on the first show; later shows reuse it.
        if (heroDock == null)
        {
            GameObject go = Resources.Load("lsTemplate/hero_dock") as GameObject;
            heroDock = NGUITools.AddChild(hero_dockParent, go).GetComponent<Hero_Dock>();
            heroDock.magnifier = 0.68359375f;
        }
        heroDock.Float();
        // The dock shows whatever hero2Strengthen holds at show time.
        heroDock.heroInfo = _hero2Strengthen;

        stoneLabel.text = GameManager.instance.playerManager.playerData.strStoneCount.ToString();
        lq = GetComponent<Animation>();
        lq[appearAnim].speed = 1f;
        lq[appearAnim].normalizedTime = 0;
        lq.Play(appearAnim);
        // Assigning the property, not the field, redraws the panel for the hero's current attack
        // level and resets the warning and the right button.
        strTarget = StrTarget.Atk;
        strInstrLabelObj.SendMessage(LSString.StartEffect);
        // The caller gets the animation length as the time the show takes.
        return lq[appearAnim].length;
    }

    /// <summary>
    /// First guide step: shows the guide girl with the guide text and a black mask, and stores
    /// SetBlackMaskMsg in guidingInfoOverCallBack.
    /// </summary>
    void ShowGuideGirl()
    {
        gameGUI.SetGuideGirlActive(true);
        guidingInfoText = StringResource.GUIDE_STR;
     gameGUI.HideGuideArrow();
        gameGUI.SetBlackMaskActive(true);
        guidingInfoOverCallBack = SetBlackMaskMsg;

    }
    void SetBlackMaskMsg()
    {
        UIButtonMessage blackBtnMsg = gameGUI.blackMask.GetComponent<UIButtonMessage>();
        blackMaskMsg.target = gameObject;
        blackMaskMsg.functionName = "OnPanelClicked";

    }
    /// <summary>
    /// After the mask is clicked, stops further mask clicks and closes the guide girl and the
    /// formation info, but keeps the mask. It then marks the three track buttons with NEWER and
    /// points the guide arrow at the attack button.
    /// </summary>
    void OnPanelClicked()
    {
        gameGUI.blackMask.GetComponent<UIButtonMessage>().enabled = false;
        NGUITools.SetActive(gameGUI.newFormationInfo.gameObject, false);
        gameGUI.SetGuideGirlActive(false);
        gameGUI.SetBlackMaskActive(true);

        NEWER.MakeNewer(atk_Btn);
        NEWER.MakeNewer(def_Btn);
        NEWER.MakeNewer(hp_Btn);
        gameGUI.ShowGuideArrowAt(atk_Btn.gameObject, 40);
    }
    #endregion

    #region 强化结果更新
    /// <summary>
    /// 计算出属性提升数值，注意属性提升值数据类型
    /// </summary>
    int CalcAddValue(StrengthenData nextData, int baseValue, int strType, int strLevel)
    {
        if (nextData == null)
        {
            return 0;
        }

        // Level 0 has no current row to subtract. For example, base 200 with perAdd 15 and absAdd
        // 10 gives 200*15/100 + 10 = 40.
        if (strLevel == 0)
        {
            return (int)(baseValue * nextData.perAdd / 100 + nextData.absAdd);
        }

        StrengthenData currentData = DAO.StrengthenTable.GetStrengthenData(strType, strLevel);
        // A missing current row is treated like level 0.
        if (currentData == null)
        {
            return (int)(baseValue * nextData.perAdd / 100 + nextData.absAdd);
        }

        // Each row is taken as the total bonus at its level, so the gain is next minus current.
        // For example, base 200, next perAdd 15 and absAdd 10, current perAdd 10 and absAdd 5 give
        // 30 - 20 + 10 - 5 = 15; the cast to int drops any fraction.
        return (int)(baseValue * nextData.perAdd / 100 - baseValue * currentData.perAdd / 100 + nextData.absAdd - currentData.absAdd);
    }
    /// <summary>
    /// 强化结果返回处理
    /// </summary>
    void StrengthenOver(EventReceiver eventReceiver)
    {
        // Replies that are not a card strengthen message are ignored.
        if (!CheckMessage<GameNetwork.SMCardStrengthen>(eventReceiver))
        {
            return;
        }

        GameNetwork.SMCardStrengthen message = eventReceiver.message as GameNetwork.SMCardStrengthen;
        // A non-zero errCode means the server refused the request. Known codes map to player
        // messages; any other code is shown raw and logged.
        if (message.errCode != 0)
        {
            if (message.errCode == 5)
            {
                FeedBack(StringResource.PLAYER_LEVEL_TOO_LOW);
            }
            else if (message.errCode == 4)
            {
                FeedBack(StringResource.MONEY_NOT_ENOUGH);
            }
            else if (message.errCode == 7)
            {
                FeedBack(StringResource.STONE_NOT_ENOUGH);
            }
            else if (message.errCode == 6)
            {
                FeedBack(StringResource.STRLEVEL_IS_ALREADY_FULL);
            }
            else if (message.errCode == 3)
            {
                FeedBack(StringResource.HERO_LEVEL_TOO_LOW);
            }
            else
            {
                FeedBack(message.errCode.ToString());
                Log_QL.Warn(message.errCode.ToString());
            }
        }
        else
        {
            // On success, plays the strengthen sound, then spawns the effect under the dock 10
            // units nearer on z and destroys it after two seconds.
            strAS.Play();
            #region 特效
            GameObject effectGameObject = NGUITools.AddChild(hero_dockParent.gameObject, str_effect);
            Transform effectTransform = effectGameObject.GetComponent<Transform>();
            effectTransform.localPosition += new Vector3(0, 0, -10f);
            GameObject.Destroy(effectGameObject, 2f);
            #endregion
            // Only the track named in the reply is redrawn, using the level the server returns; an
            // unknown strType leaves the panel as it is.
            if (message.strType == (int)StrType.strTypeAtk)
            {
                UpdateAtk(message.strLevel);
            }
            else if (message.strType == (int)StrType.strTypeDef)
            {
                UpdateDef(message.strLevel);
            }
            else if (message.strType == (int)StrType.strTypeHp)
            {
                UpdateHp(message.strLevel);
            }
            gameGUI.FlashLabel(stoneLabel);
            // The stone count shown is taken from the reply, not from local player data.
            stoneLabel.text = message.stoneCount.ToString();
        }
    }

    /// <summary>
    /// Plays the float animation only while the appear animation runs forward, so it never starts
    /// during the reversed hide.
    /// </summary>
    void FloatHeroAndDock()
    {
        if (lq[appearAnim].speed > 0)
        {
            lq.Play("strengthen_float");
        }
    }

    #region 强化（大按钮）

    /// <summary>
    /// Next-level table rows for each track, filled by the Update methods. Null means the track is
    /// at max level or has no row, and OnStrengthenBtn then refuses to send.
    /// </summary>
    Data.StrengthenData atkNextData;
    Data.StrengthenData defNextData;
    Data.StrengthenData hpNextData;

    /// <summary>
    /// The same clip drives showing (forward, in ShowPageInfo) and hiding (reversed, in
    /// HidePageInfo).
    /// </summary>
    const string appearAnim = "singleStrengthenAppear";
    const string bkHighLightSprite = "inFrameYellowFine";
    const string bkNormalSprite = "inFrameBlackFine";

    /// <summary>
    /// Cost labels use enoughColor when the requirement is met.
    /// </summary>
    public Color enoughColor = Color.white;
    public Color notEnoughColor2 = Color.red;
    /// <summary>
    /// Reading this colour also disables the right-hand button, so any unmet cost found in an
    /// Update method blocks strengthening until the next track selection enables the button again.
    /// </summary>
    public Color notEnoughColor { get { (GameGUI.rightBtn).SendMessage("SetDisableButton", true); return notEnoughColor2; } }

    /// <summary>
    /// 强化最大等级
    /// </summary>
    int maxStrLevel { get { return hero2Strengthen == null ? 0 : hero2Strengthen.maxStrLevel; } }

    //obj
    GameObject atk_Btn;
    GameObject def_Btn;
    GameObject hp_Btn;
    GameObject str_effect;
    GameObject strInstrLabelObj;
    public UILabel stoneLabel;
    UILabel strWarningLabel;
    public UISprite atkBtnBkSprite;
    public UISprite defBtnBkSprite;
    public UISprite hpBtnBkSprite;
    public GameObject hero_dockParent;

    public Color atkEffectColor = Color.red;
    public Color defEffectColor = Color.yellow;
    public Color hpEffectColor = Color.blue;

    //强化属性目标
    enum StrTarget
    { Atk, Def, Hp }

    //强化页面左侧面板
    [System.Serializable]
    public class StrengthenResult
    {
        /// <summary>
        /// Left panel: the track's name, its current value, the gain at the next level and the gold
        /// cost.
        /// </summary>
        public UILabel strLabel;
        public UILabel originLabel;
        public UILabel addLabel;
        public UILabel needMoneyLabel;
    }

    //强化页面左下
    [System.Serializable]
    public class StrengthenAbout
    {
        /// <summary>
        /// All three are set to empty text when the track has no next level.
        /// </summary>
        public UILabel strLevelLabel;       //强化等级                       
        public UILabel stoneCostLabel;      //消耗强化石数量
        public UILabel levelRequiredLabel;  //所需武将等级
    }

    public StrengthenResult strResult;
    public StrengthenAbout strAbout;
    Hero_Dock heroDock;
    AudioClip strClip;
    AudioSource strAS;
    /// <summary>
    /// Which requirement is short; used only to pick the warning text.
    /// </summary>
    enum StrCondition
    {
        LevelRequired,
        StoneCost,
        Gold,
    }
    /// <summary>
    /// 强化提示信息，所需武将等级不足，强化石不足，所需财富名不足
    /// </summary>
    void SetWarningStr(StrCondition condition)
    {
        // There is a single label, so when several requirements are short the last call wins. The
        // Update methods check hero level, then gold, then stones, so a stone warning takes
        // precedence.
        NGUITools.SetActive(strWarningLabel.gameObject, true);
        if (condition == StrCondition.LevelRequired)
        {
            strWarningLabel.text = StringResource.STR_LEVELREQUIRED_NOTENOUGH;
        }
        else if (condition == StrCondition.StoneCost)
        {
            strWarningLabel.text = StringResource.STR_STONG_NOTENOUGH;
        }
        else if (condition == StrCondition.Gold)
        {
            strWarningLabel.text = StringResource.STR_GOLD_NOTENOUGH;
        }
    }
    /// <summary>
    /// 隐藏强化提示信息
    /// </summary>
    void HideWarningStr()
    {
        NGUITools.SetActive(strWarningLabel.gameObject, false);
    }

    /// <summary>
    /// 刷新界面->攻击强化等级的各个信息
    /// </summary>
    void UpdateAtk(int atkStrLevel)
    {
        // At or above the max level, the next row is dropped and the cost fields are emptied. The
        // max is 0 when no hero is set, so every level counts as maxed then.
        if (atkStrLevel >= maxStrLevel)
        {
            atkNextData = null;

            strResult.addLabel.text = string.Empty;

            strAbout.levelRequiredLabel.text = string.Empty;
            strAbout.stoneCostLabel.text = string.Empty;
            strResult.needMoneyLabel.text = string.Empty;
        }
        else
        {
            // Looks up the row for the level after the current one.
            atkNextData = DAO.StrengthenTable.GetStrengthenData((int)StrType.strTypeAtk, atkStrLevel + 1);
            if (atkNextData == null)
            {
                strResult.addLabel.text = string.Empty;

                strAbout.levelRequiredLabel.text = string.Empty;
                strAbout.stoneCostLabel.text = string.Empty;
                strResult.needMoneyLabel.text = string.Empty;
            }
            else
            {
                // The gain is computed from the card's base attack, while the origin label below
                // shows attackPoint.
                int addValue = CalcAddValue(atkNextData, hero2Strengthen.cardData.atk, (int)StrType.strTypeAtk, atkStrLevel);

                strResult.addLabel.text = "+" + addValue.ToString();

                strAbout.levelRequiredLabel.text = atkNextData.cardLevel.ToString();
                // Each cost is coloured and warned about only when the requirement is strictly
                // greater than what the hero or player has; being equal counts as enough.
                strAbout.levelRequiredLabel.color = (atkNextData.cardLevel > hero2Strengthen.cardData.level) ? notEnoughColor : enoughColor;
                if (atkNextData.cardLevel > hero2Strengthen.cardData.level)
                {
                    SetWarningStr(StrCondition.LevelRequired);
                }
                strResult.needMoneyLabel.text = atkNextData.gameMoney.ToString();
                strResult.needMoneyLabel.color = (atkNextData.gameMoney > playerMoney) ? notEnoughColor : enoughColor;
                if (atkNextData.gameMoney > playerMoney)
                {
                    SetWarningStr(StrCondition.Gold);
                }
                strAbout.stoneCostLabel.text = atkNextData.stoneCount.ToString();
                strAbout.stoneCostLabel.color = (atkNextData.stoneCount > playerStone) ? notEnoughColor : enoughColor;
                if (atkNextData.stoneCount > playerStone)
                {
                    SetWarningStr(StrCondition.StoneCost);
                }
            }
        }

        // The current value and level/max are written on every branch.
        strResult.originLabel.text = hero2Strengthen.attackPoint.ToString();

        // For example, level 3 of a max of 10 shows "3/10".
        strAbout.strLevelLabel.text = string.Format("{0}/{1}", atkStrLevel, maxStrLevel);
    }

    /// <summary>
    /// 刷新界面->防御强化等级的各个信息
    /// </summary>
    void UpdateDef(int defStrLevel)
    {
        // Clears any earlier warning before the checks below may set it again.
        HideWarningStr();

        if (defStrLevel >= maxStrLevel)
        {
            defNextData = null;

            strResult.addLabel.text = string.Empty;

            strAbout.levelRequiredLabel.text = string.Empty;
            strAbout.stoneCostLabel.text = string.Empty;

            strResult.needMoneyLabel.text = string.Empty;
        }
        else
        {
            defNextData = DAO.StrengthenTable.GetStrengthenData((int)StrType.strTypeDef, defStrLevel + 1);

            if (defNextData == null)
            {
                strResult.addLabel.text = string.Empty;

                strAbout.levelRequiredLabel.text = string.Empty;
                strAbout.stoneCostLabel.text = string.Empty;

                strResult.needMoneyLabel.text = string.Empty;
            }
            else
            {
                int addValue = CalcAddValue(defNextData, hero2Strengthen.cardData.def, (int)StrType.strTypeDef, defStrLevel);

                strResult.addLabel.text = "+" + addValue.ToString();

                strAbout.levelRequiredLabel.text = defNextData.cardLevel.ToString();
                strAbout.levelRequiredLabel.color = (defNextData.cardLevel > hero2Strengthen.cardData.level) ? notEnoughColor : enoughColor;
                if (defNextData.cardLevel > hero2Strengthen.cardData.level)
                {
                    SetWarningStr(StrCondition.LevelRequired);
                }

                strResult.needMoneyLabel.text = defNextData.gameMoney.ToString();
                strResult.needMoneyLabel.color = (defNextData.gameMoney > playerMoney) ? notEnoughColor : enoughColor;
                if (defNextData.gameMoney > playerMoney)
                {
                    SetWarningStr(StrCondition.Gold);
                }
                strAbout.stoneCostLabel.text = defNextData.stoneCount.ToString();
                strAbout.stoneCostLabel.color = (defNextData.stoneCount > playerStone) ? notEnoughColor : enoughColor;
                if (defNextData.stoneCount > playerStone)
                {
                    SetWarningStr(StrCondition.StoneCost);
                }
            }
        }
        strResult.originLabel.text = hero2Strengthen.defencePoint.ToString();

        strAbout.strLevelLabel.text = string.Format("{0}/{1}", defStrLevel, maxStrLevel);
    }

    /// <summary>
    /// 刷新界面->体力强化等级的各个信息
    /// </summary>
    void UpdateHp(int hpStrLevel)
    {
        HideWarningStr();

        if (hpStrLevel >= maxStrLevel)
        {
            hpNextData = null;

            strResult.addLabel.text = string.Empty;

            strAbout.stoneCostLabel.text = string.Empty;
            strAbout.levelRequiredLabel.text = string.Empty;
            strResult.needMoneyLabel.text = string.Empty;
        }
        else
        {
            hpNextData = DAO.StrengthenTable.GetStrengthenData((int)StrType.strTypeHp, hpStrLevel + 1);

            if (hpNextData == null)
            {
                strResult.addLabel.text = string.Empty;

                strAbout.levelRequiredLabel.text = string.Empty;
                strAbout.stoneCostLabel.text = string.Empty;

                strResult.needMoneyLabel.text = string.Empty;
            }
            else
            {
                // Same steps as UpdateAtk, using the card's base hp and the HP track.
                int addValue = CalcAddValue(hpNextData, hero2Strengthen.cardData.hp, (int)StrType.strTypeHp, hpStrLevel);

                strResult.addLabel.text = "+" + addValue.ToString();

                strAbout.levelRequiredLabel.text = hpNextData.cardLevel.ToString();
                strAbout.levelRequiredLabel.color = (hpNextData.cardLevel > hero2Strengthen.cardData.level) ? notEnoughColor : enoughColor;
                if (hpNextData.cardLevel > hero2Strengthen.cardData.level)
                {
                    SetWarningStr(StrCondition.LevelRequired);
                }

                strResult.needMoneyLabel.text = hpNextData.gameMoney.ToString();
                strResult.needMoneyLabel.color = (hpNextData.gameMoney > playerMoney) ? notEnoughColor : enoughColor;
                if (hpNextData.gameMoney > playerMoney)
                {
                    SetWarningStr(StrCondition.Gold);
                }
                strAbout.stoneCostLabel.text = hpNextData.stoneCount.ToString();
                strAbout.stoneCostLabel.color = (hpNextData.stoneCount > playerStone) ? notEnoughColor : enoughColor;
                if (hpNextData.stoneCount > playerStone)
                {
                    SetWarningStr(StrCondition.StoneCost);
                }
            }
        }
        strResult.originLabel.text = hero2Strengthen.HP.ToString();

        strAbout.strLevelLabel.text = string.Format("{0}/{1}", hpStrLevel, maxStrLevel);
    }
    /// <summary>
    /// Reverses the appear animation and returns its full length as the hide duration.
    /// </summary>
    public override float HidePageInfo()
    {
        // With normalizedTime 1 and speed -1, the clip plays from its end back to its start.
        lq[appearAnim].normalizedTime = 1;
        lq[appearAnim].speed = -1f;
        lq.Play(appearAnim);
        float length = lq[appearAnim].length;
        // PreHide runs at 80% of the length; for a 0.5 s clip that is after 0.4 s.
        Invoke("PreHide", length * 0.8f);
        return length;
    }
    /// <summary>
    /// Undoes any disable set through notEnoughColor, so the shared right button works on the next
    /// page.
    /// </summary>
    void PreHide()
    {
        GameGUI.rightBtn.SendMessage("SetDisableButton", false);
    }
    /// <summary>
    /// 强化按钮响应
    /// </summary>
    void OnStrengthenBtn()
    {
        // Runs the local checks in order before sending. Money and stones are not checked here, so
        // those shortfalls come back from the server as error codes 4 and 7.
        HideWarningStr();
        if (strTarget == StrTarget.Atk)
        {
            // Null next data means max level or no table row.
            if (atkNextData == null)
            {
                FeedBack(StringResource.STRLEVEL_IS_ALREADY_FULL);
                return;
            }
            if (hero2Strengthen.level < atkNextData.cardLevel)
            {
                FeedBack(StringResource.HERO_LEVEL_TOO_LOW);
                return;
            }
            if (hero2Strengthen.atkStrLevel == maxStrLevel)
            {
                FeedBack(StringResource.STRLEVEL_IS_ALREADY_FULL);
                return;
            }

            //强化
            GameNetwork.CMCardStrengthen strengthenMessage = new GameNetwork.CMCardStrengthen();
            strengthenMessage.cardUid = hero2Strengthen.heroId;
            strengthenMessage.strType = (int)StrType.strTypeAtk;

            // The reply is handled by StrengthenOver on this object; nothing here changes the
            // hero's levels locally.
            GameNetwork.Server.instance.Send(strengthenMessage, new EventReceiver(gameObject, "StrengthenOver"));
        }
        else if (strTarget == StrTarget.Def)
        {
            if (defNextData == null)
            {
                FeedBack(StringResource.STRLEVEL_IS_ALREADY_FULL);
                return;
            }
            if (hero2Strengthen.level < defNextData.cardLevel)
            {
                FeedBack(StringResource.HERO_LEVEL_TOO_LOW);
                return;
            }
            if (hero2Strengthen.defStrLevel == maxStrLevel)
            {
                FeedBack(StringResource.STRLEVEL_IS_ALREADY_FULL);
                return;
            }

            //强化
            GameNetwork.CMCardStrengthen strengthenMessage = new GameNetwork.CMCardStrengthen();
            strengthenMessage.cardUid = hero2Strengthen.heroId;
            strengthenMessage.strType = (int)StrType.strTypeDef;

            GameNetwork.Server.instance.Send(strengthenMessage, new EventReceiver(gameObject, "StrengthenOver"));
        }
        else if (strTarget == StrTarget.Hp)
        {
            if (hpNextData == null)
            {
                FeedBack(StringResource.STRLEVEL_IS_ALREADY_FULL);
                return;
            }
            if (hero2Strengthen.level < hpNextData.cardLevel)
            {
                FeedBack(StringResource.HERO_LEVEL_TOO_LOW);
                return;
            }
            if (hero2Strengthen.hpStrLevel == maxStrLevel)
            {
                FeedBack(StringResource.STRLEVEL_IS_ALREADY_FULL);
                return;
            }

            //强化
            GameNetwork.CMCardStrengthen strengthenMessage = new GameNetwork.CMCardStrengthen();
            strengthenMessage.cardUid = hero2Strengthen.heroId;
            strengthenMessage.strType = (int)StrType.strTypeHp;

            GameNetwork.Server.instance.Send(strengthenMessage, new EventReceiver(gameObject, "StrengthenOver"));
        }
    }

    /// <summary>
    /// Backing field for strTarget; set it through the property so the panel redraws.
    /// </summary>
    StrTarget _strTarget;
    /// <summary>
    /// 从点击的强化按键颜色改变
    /// </summary>
    StrTarget strTarget
    {
        get { return _strTarget; }
        set
        {
            // Hides the warning and enables the right button before the chosen Update method runs,
            // so a short cost found there can disable it again. It then highlights only the chosen
            // track's background and sets its label.
            HideWarningStr();
            (GameGUI.rightBtn).SendMessage("EnableBtn");
            _strTarget = value;
            if (_strTarget == StrTarget.Atk)
            {
                atkBtnBkSprite.SendMessage("SetActive", true);
                defBtnBkSprite.SendMessage("SetActive", false);
                hpBtnBkSprite.SendMessage("SetActive", false);

                strResult.strLabel.text = StringResource.LABEL_ATK;

                // Uses the hero's stored attack level, so the panel reflects hero2Strengthen as it
                // is right now.
                UpdateAtk(hero2Strengthen.atkStrLevel);
            }
            else if (_strTarget == StrTarget.Def)
            {
                atkBtnBkSprite.SendMessage("SetActive", false);
                defBtnBkSprite.SendMessage("SetActive", true);
                hpBtnBkSprite.SendMessage("SetActive", false);

                strResult.strLabel.text = StringResource.LABEL_DEF;

                UpdateDef(hero2Strengthen.defStrLevel);
            }
            else if (_strTarget == StrTarget.Hp)
            {
                atkBtnBkSprite.SendMessage("SetActive", false);
                defBtnBkSprite.SendMessage("SetActive", false);
                hpBtnBkSprite.SendMessage("SetActive", true);

                strResult.strLabel.text = StringResource.LABEL_HP;

                UpdateHp(hero2Strengthen.hpStrLevel);
            }
        }
    }

    /// <summary>
    /// Click handler for the three track buttons, matched by object name; clicks from objects with
    /// any other name are ignored.
    /// </summary>
    void SelectStrTarget(GameObject go)
    {
        if (go.name == "atk_Btn")
        {
            strTarget = StrTarget.Atk;
        }
        else if (go.name == "def_Btn")
        {
            strTarget = StrTarget.Def;
        }
        else if (go.name == "hp_Btn")
        {
            strTarget = StrTarget.Hp;
        }
    }
    #endregion

    #endregion
}
