/*
 * Three kinds of UI page built on Page and ScrollPage. The breakthrough list filters the global
 * hero array, puts max-level heroes first, and hands a clicked hero to the breakthrough page
 * through a static field. The stone-draw page runs a server-driven game on a nine-slot grid.
 * ShowPageInfo requests the saved state; a draw or an adjustment reply carries a 1-based slot
 * index, and a coroutine rolls the frame toward it; accepting adds the reward and clears the grid.
 * The button's draw/adjust mode lives in a sprite name, while lastTarget and minLock carry the
 * frame position between rolls. Two event pages read an EventData from their PageInfo parameter:
 * one shows its text, the other checks and submits an invite code.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameNetwork;

public class BreakThroughSelectPage : ScrollPage
{
    HeroInfo[] heroesInfo;

    /// <summary>
    /// Rows shown by the list, indexed by infoIndex in ShowItemsInfo; cleared and rebuilt on every
    /// GetData call.
    /// </summary>
    List<HeroInfo> grossItems = new List<HeroInfo>();

    public BreakThroughSelectPage()
    {
    }


    protected override void InitializeVariables() {
        base.InitializeVariables();
        itemPrefab = Resources.Load("PageItems/breakThroughItem") as GameObject;
        leftFunc = "ToStrengthenPage";
        title = "wujiangtupo"; //无将突破.
    }

    protected override void  GetData()
    {
        // The field is static on ScrollPage, so the value of 5 stays set after this page.
        ScrollPage.noOfItemsPerScreen = 5;
        heroesInfo = GlobalInfo.heroesInfo;

        int heroesCount = heroesInfo.Length;

        grossItems.Clear();

        int quality;

        HeroInfo heroInfo;

        List<HeroInfo> fullStrengthenToUp = new List<HeroInfo>();

        for (int i = 0; i < heroesCount; i++)
        {
            heroInfo = heroesInfo[i];
            quality = heroesInfo[i].quality;

            //小兵是不能突破的  
            if (PersistentData.GameDataManager.IsLittleSoldier(heroInfo))
            {
                continue;
            } 


            // && binds tighter than ||, so a hero is skipped when its quality is at most 5 and
            // already equals its card's qualityMax, or whenever maxStrLevel is 40 whatever the
            // quality. E.g. quality 5 with qualityMax 5 is skipped; quality 6 with qualityMax 6 is
            // kept unless maxStrLevel is 40.
            if (quality <= 5 && quality == heroInfo.cardData.qualityMax || heroInfo.maxStrLevel == 40)
            {
                continue;
            }

            // Max-level heroes are set aside so they can be placed ahead of the rest.
            if (heroInfo.isMaxLevel)
            {
               fullStrengthenToUp.Add(heroInfo);
            }
            else //没有到满级的，不可突破
            {
                //继续强化，停止突破
                //满级的，可以优先突破.
                grossItems.Add(heroInfo);//显示出来
            }
        }

        // Walking backwards while inserting at 0 keeps the max-level heroes in their original
        // order. E.g. set-aside [A, C] and others [B]: inserting C gives [C, B], then A gives [A,
        // C, B].
        for (int i = fullStrengthenToUp.Count - 1; i >= 0; i--)
        {
            //跌入 grossItems ,置顶
            grossItems.Insert(0, fullStrengthenToUp[i]);
        }

        // Tells the base page how many rows grossItems holds.
        totalItemsCount = grossItems.Count;
    }


    /// <summary>
    /// Fills the row object at itemIndex from grossItems[infoIndex] and routes its click to
    /// OnItemClicked on this page.
    /// </summary>
    protected override void ShowItemsInfo(int itemIndex, int infoIndex)
    {
        BreakThroughItem itemScript = itemObjs[itemIndex].GetComponent<BreakThroughItem>();
        itemScript.heroInfo = grossItems[infoIndex];
        itemScript.nameLabel.text = itemScript.heroInfo.name;
        // All three stat lines share one cap, e.g. atk level 12 with maxStrLevel 40 shows
        // Lv:12/40.
        string maxStrText = "/" + itemScript.heroInfo.maxStrLevel;
        itemScript.atkLabel.text = "Lv:" + itemScript.heroInfo.atkStrLevel + maxStrText;
        itemScript.defLabel.text = "Lv:" + itemScript.heroInfo.defStrLevel + maxStrText;
        itemScript.hpLabel.text = "Lv:" + itemScript.heroInfo.hpStrLevel + maxStrText;
        itemScript.headIcon.heroInfo = itemScript.heroInfo;

        itemScript.levelLabel.text = GetQualityMaxLevel(itemScript.heroInfo.quality).ToString();
        UIButtonMessage btnSendFunction = itemScript.gameObject.AddComponent<UIButtonMessage>();
        btnSendFunction.target = gameObject;

        // Only max-level heroes are selectable. They get HighLight and their level-requirement
        // labels are hidden. Other heroes keep the labels, shown in red, and get DarkLight, which
        // OnItemClicked ignores.
        if (itemScript.heroInfo.isMaxLevel)
        {
            itemScript.btnMode = ItemBtnMode.HighLight;
            NGUITools.SetActive(itemScript.preLevelLabelObj, false);
            NGUITools.SetActive(itemScript.levelLabel.gameObject, false);
            NGUITools.SetActive(itemScript.postLevelLabelObj, false);
        }
        else
        {
            itemScript.levelLabel.color = Color.red;
            itemScript.btnMode = ItemBtnMode.DarkLight;
        }

        btnSendFunction.functionName = "OnItemClicked";
    }

    void OnItemClicked(GameObject go)
    {
        // Clicks are dropped while the base page's itemFuncNotResponsable flag is set.
        if(itemFuncNotResponsable) return;

        BreakThroughItem itemScript = go.GetComponent<BreakThroughItem>(); 

        if(itemScript.btnMode == ItemBtnMode.DarkLight){
            return;
        }

        // The hero is passed through a static field, so it must be set before the page switch is
        // requested.
        BreakThroughPage.hero2BreakThrough = itemScript.heroInfo;
        GameGUI.instance.SendMessage("ToHeroBreakThroughPage");
    }
}

/// <summary>
/// Nine-slot stone draw page; the server decides every result, and this class animates it and keeps
/// the two buttons in step.
/// </summary>
public class DrawStonePage : Page {

    /// <summary>
    /// UI references found by name in Awake.
    /// </summary>
    public class StrengthenStonePageInfo
    {
        public UILabel chouqucishuLable;
        public UILabel gaiyunLabel;
        public UISprite chouquSprite;
        public GameObject leftBtn;
        public GameObject rightBtn;
    }

    /// <summary>
    /// Frame that marks the current slot; its Animation holds the looping scale clip named by anim.
    /// </summary>
    private UITexture selectFrame;
    private Animation selectFrameAnim;

    //保持初始大小
    private Vector3 selectFrameInitScale;

    /// <summary>
    /// Static, so every instance shares the clip loaded by the most recent Awake.
    /// </summary>
    public static AudioClip getSthClip = null;
    private UILabel stoneCountLabel;

    private Transform _selectFrameTrans;

    StrengthenStonePageInfo pageInfo = new StrengthenStonePageInfo();
    /// <summary>
    /// Slots 0 to 8, filled by name in Awake; frameIndex and ShowFrags index into it.
    /// </summary>
    Transform[] stonesMatrix = new Transform[9];

    //此变量指示了选框从哪位置滚动的下限，从而指示了影响显示效果的因素：头框消失数量
    private int minLock = 0;

    /// <summary>
    /// Slot where the last roll or restored state stopped.
    /// </summary>
    private int lastTarget = 0; //最后的位置，初始是0


    /// <summary>
    /// Caps received from the server. They must be set before drawTime and adjTime, so that those
    /// labels show the new cap.
    /// </summary>
    private int _maxDrawTime = 0;
    private int _maxAdjTime = 0;
    private int _drawTime = 0;
    private int _adjTime = 0;

    /// <summary>
    /// Setting the property also rewrites the label as current/max, e.g. 2/5; writing the backing
    /// field alone does not.
    /// </summary>
    private int drawTime {
        get { return _drawTime; }
        set { 
            _drawTime = value;
            pageInfo.chouqucishuLable.text = string.Format("{0}/{1}", _drawTime, _maxDrawTime );
        }
    }

    private int adjTime {
        get { return _adjTime ; }
        set {
            _adjTime = value;
            pageInfo.gaiyunLabel.text = string.Format("{0}/{1}", _adjTime, _maxAdjTime);
        }
    }


    #region LOCAL VARIABLES
    private string anim = "selectFrameScale"; //动画名称

    #endregion

    /// <summary>
    /// True while a rolled result is waiting to be accepted or adjusted; read only by
    /// ResetUseStoneLabel.
    /// </summary>
    private bool _drawing = false;
    private AudioClip frameMovesClip;
    private AudioClip stoneBrokenClip;
    private AudioSource stoneBrokenAS;
    private AudioSource frameMoveAS;
    private AudioSource getMoneyAS;

    private GameObject effect_matDis;
    /// <summary>
    /// maxSpd scales both s and maxS in Start2RollSquare, so it cancels out and does not change the
    /// roll's timing.
    /// </summary>
    private float maxSpd = 4f;

    private const string appearAnim = "drawStonePageAppear";


    /// <summary>
    /// Step of the roll coroutine in seconds; the frame position is sampled once per step.
    /// </summary>
    public float deltaTime = 0.03f;



    void Awake() {

        leftFunc = "ToStrengthenPage";
        title = "chouqianghuashi";

        // Without includeInactive, GetComponentsInChildren skips inactive children. The stones and
        // the frame must therefore be active for this lookup, and the stones are hidden only
        // afterwards.
        Transform[] targetTransforms = GetComponentsInChildren<Transform>();
        pageInfo = new StrengthenStonePageInfo();

        string prePath = "Audio/";
        getSthClip = Resources.Load(prePath + "getSthClip") as AudioClip;
        stoneBrokenClip = Resources.Load(prePath + "drawStone_stoneBroken") as AudioClip;

        frameMovesClip = Resources.Load(prePath + "drawStone_frameMoves") as AudioClip;
        effect_matDis = Resources.Load(Spells.newEffect + "Effect_MaterialDis") as GameObject;
        
        stoneBrokenAS = gameObject.AddComponent<AudioSource>();
        stoneBrokenAS.playOnAwake = false;
        stoneBrokenAS.clip = stoneBrokenClip;

        frameMoveAS = gameObject.AddComponent<AudioSource>();
        frameMoveAS.playOnAwake = false;
        frameMoveAS.clip = frameMovesClip;

        getMoneyAS = gameObject.AddComponent<AudioSource>();
        getMoneyAS.playOnAwake = false;
        getMoneyAS.clip = getSthClip;


        for (int i = 0; i < targetTransforms.Length; i++)
        {
            if ("drawLabel" == targetTransforms[i].name) {
                pageInfo.chouqucishuLable = targetTransforms[i].GetComponent<UILabel>();
            }
            else if ("noOfGaiyunLabel" == targetTransforms[i].name) {
                pageInfo.gaiyunLabel = targetTransforms[i].GetComponent<UILabel>();
            }
            else if ("stoneCountLabel" == targetTransforms[i].name)
            {
                stoneCountLabel = targetTransforms[i].GetComponent<UILabel>();
            }
            else if ("chouquSprite" == targetTransforms[i].name)
            {
                pageInfo.chouquSprite = targetTransforms[i].GetComponent<UISprite>();
            }
            else if ("chouquBtn" == targetTransforms[i].name )
            {
                pageInfo.leftBtn = targetTransforms[i].gameObject;
            }
            else if ("getBtn" == targetTransforms[i].name )
            {
                pageInfo.rightBtn = targetTransforms[i].gameObject;
            }
            else if ("stone0" == targetTransforms[i].name)
            {
                stonesMatrix[0] = targetTransforms[i];
            }
            else if ("stone1" == targetTransforms[i].name)
            {
                stonesMatrix[1] = targetTransforms[i];
            }
            else if ("stone2" == targetTransforms[i].name)
            {
                stonesMatrix[2] = targetTransforms[i];
            }
            else if ("stone3" == targetTransforms[i].name)
            {
                stonesMatrix[3] = targetTransforms[i];
            }
            else if ("stone4" == targetTransforms[i].name)
            {
                stonesMatrix[4] = targetTransforms[i];
            }
            else if ("stone5" == targetTransforms[i].name)
            {
                stonesMatrix[5] = targetTransforms[i];
            }
            else if ("stone6" == targetTransforms[i].name)
            {
                stonesMatrix[6] = targetTransforms[i];
            }
            else if ("stone7" == targetTransforms[i].name)
            {
                stonesMatrix[7] = targetTransforms[i];
            }
            else if ("stone8" == targetTransforms[i].name)
            {
                stonesMatrix[8] = targetTransforms[i];
            }
            else if ("selectFrame" == targetTransforms[i].name) 
            {
                selectFrame = targetTransforms[i].GetComponent<UITexture>();
                selectFrameAnim = targetTransforms[i].GetComponent<Animation>();
                // The scale clip loops until OnDrawButton or OnGetBtn stops it.
                selectFrameAnim[anim].wrapMode = WrapMode.Loop;

                // Kept so the scale can be restored after the clip is stopped mid-cycle.
                selectFrameInitScale = targetTransforms[i].localScale;
            }
            else if ("useStoneLabel" == targetTransforms[i].name )
            {
                useStoneLabel = targetTransforms[i].GetComponent<UILabel>();
            }
        }

        for (int i = 0; i < 9; i++) //don't show, wait for drawing.
        {
            NGUITools.SetActive(stonesMatrix[i].gameObject, false); 
        }

        _selectFrameTrans = selectFrame.GetComponent<Transform>();
    }

    /// <summary>
    /// Resets the visible state and disables both buttons until GetDrawState restores them. It then
    /// requests the draw state and plays the appear clip forward from the start, returning the clip
    /// length as the show duration.
    /// </summary>
    public override float ShowPageInfo()
    {
        stoneCountLabel.text = GameManager.instance.playerManager.playerData.strStoneCount.ToString();
        NGUITools.SetActive(selectFrame.gameObject, false);
        //初始化
        NGUITools.SetActive(useStoneLabel.gameObject, false);
        // Sets the sprite directly; useStoneLabel was already hidden just above.
        pageInfo.chouquSprite.spriteName = chouquStr;
        DisableDrawBtn();
        DisableGetBtn();


        Server.instance.Send(new CMStoneDrawState(), new EventReceiver(gameObject, "GetDrawState"));

        lq = GetComponent<Animation>();
        lq[appearAnim].speed = 1.0F;
        lq[appearAnim].time = 0.0F;
        lq.Play(appearAnim);
        return lq[appearAnim].length;
    }


    /// <summary>
    /// Tutorial hook: with the black mask on, it points the guide at the get button in adjust mode,
    /// otherwise at the draw button.
    /// </summary>
    void ForNewer()
    {
        Log_QL.Warn("in newer");
        
        gameGUI.SetBlackMaskActive(true);
        if (chouquGaiyunBtnText == gaiyunStr)
        {
            NEWER.MakeNewer(pageInfo.rightBtn.gameObject);
            gameGUI.SetBlackMaskTransp(false);
        }
        else
        {
            Log_QL.Warn("left btn newer");
            NEWER.MakeNewer(pageInfo.leftBtn.gameObject);
        }
    }


    void OnPanelClicked()
    {
        NGUITools.SetActive(gameGUI.newFormationInfo.gameObject, false);
        gameGUI.SetGuideGirlActive(false);
        gameGUI.SetBlackMaskActive(true);
        NEWER.MakeNewer(pageInfo.leftBtn);
    }




    /// <summary>
    /// Plays the appear clip backwards from its end; ShowSelectFrame reads the negative speed as
    /// hiding.
    /// </summary>
    public override float HidePageInfo() {


        lq = GetComponent<Animation>();
        lq[appearAnim].normalizedTime = 1.0F;
        lq[appearAnim].speed = -1.0F;
        lq.Play(appearAnim);
        return lq[appearAnim].length;
    }

    /// <summary>
    /// Restores the page from the server. It sets both counters and, for a pending result, the
    /// frame slot, the stones before it (revealed without effects) and the get button.
    /// </summary>
    private void GetDrawState(EventReceiver eventReceiver) {

        if(!CheckMessage<SMStoneDrawState> (eventReceiver)) {return;}

        SMStoneDrawState message = eventReceiver.message as SMStoneDrawState;
        GameManager.instance.drawStone = message.drawTime > 0;
        GameManager.instance.NotifyOperateHintListener();

        _maxDrawTime = message.maxDrawTime;
        _maxAdjTime = message.maxAdjTime;

        drawTime = message.drawTime;
        adjTime = message.adjTime;

        _drawing = message.index > 0;

        // index is 1-based, with 0 meaning no result pending. E.g. index 4 puts the frame on slot
        // 3 and reveals slots 0 to 2.
        if (message.index - 1 < 0) {
            frameIndex = 0;
        }
        else {
            frameIndex = message.index - 1;
            ShowFrags (frameIndex, false);
            lastTarget = frameIndex; 
            EnableGetBtn();
        }

        // Draw stays enabled while draws remain or a result is pending, because the same button
        // then adjusts.
        if (message.drawTime > 0 || message.index != 0){
            EnableDrawBtn();
        } else {
            DisableDrawBtn();
        }

        // A pending result switches the button to adjust mode and restarts the looping clip.
        if (message.index != 0) {
            chouquGaiyunBtnText = gaiyunStr;
            selectFrameAnim.Play(anim);
        }
        else {
            chouquGaiyunBtnText = chouquStr;            
            DisableGetBtn();
        }



        // Index 9 is the last slot, 8, from which no further adjustment is offered.
        if (message.index == 9) {
            DisableDrawBtn();
        }

        ResetUseStoneLabel();
    }

    /// <summary>
    /// True once the stored stone count reaches GameConfig.MAX_STONE; both drawing and accepting
    /// are refused then.
    /// </summary>
    private bool stoneCountMax {
        get { if (GameManager.instance.playerManager.playerData.strStoneCount >= GameConfig.MAX_STONE) { return true; } return false;}
    }

    /// <summary>
    /// One button serves both modes, chosen by the current sprite name. If Send reports failure the
    /// method returns early and the button stays enabled.
    /// </summary>
    private void OnDrawButton() {
        if (stoneCountMax) {
            FeedBack(StringResource.STONECOUNT_IS_MAX_CANNOTDRAW);
            return;
        }
         
        if (chouquGaiyunBtnText == chouquStr) {

            if (drawTime == 0) {
                //抽取次数不足
                FeedBack(StringResource.DRAWTIME_OVER);
                return;
            }

            //绑定代码与回调函数
            if (!Server.instance.Send(new CMStoneDraw(), new EventReceiver(gameObject, "GetDrawData"), false)) { return; }
            //停止选框的呼吸动画
            selectFrameAnim.Stop();
            // Stopping the clip leaves the frame at whatever scale it had reached, so the initial
            // scale is restored.
            selectFrame.GetComponent<Transform>().localScale = selectFrameInitScale;


        } else { //gai yun
            if (!SendAdj()) { return; }
            selectFrameAnim.Stop();
            selectFrame.GetComponent<Transform>().localScale = selectFrameInitScale;
        }

        // Stays disabled until Start2RollSquare finishes, or until a draw reply with errCode 1
        // re-enables it.
        DisableDrawBtn();
    }

    /// <summary>
    /// Opens the recharge dialog and returns false when no free adjustments remain and gold is
    /// below DRAW_STONE_ADJUST_NEED_GOLD. Otherwise it sends the request and, before the reply
    /// arrives, breaks the stones in front of the frame.
    /// </summary>
    private bool SendAdj()
    {
        if (modelDialogShown)
        {
            HideModelDialog();
        }

        if (adjTime <= 0 && GameManager.instance.playerManager.gold < GameConfig.DRAW_STONE_ADJUST_NEED_GOLD)
        {
            ShowRechargeDialog();
            return false;
        }

        if (!Server.instance.Send(new CMStoneAdjust(), new EventReceiver(gameObject, "GetAdjustData"), false)) { return false; }

        // The next roll is confined to slots lastTarget to 8. E.g. with the frame on slot 3, slots
        // 0 to 2 break and the roll runs over 3 to 8.
        minLock = lastTarget;

        ShowFrags(lastTarget);
        return true;

    }

    int _frameIndex = 0;

    /// <summary>
    /// Setting moves the frame onto that stone, reparenting it to the stone's parent with a z
    /// offset of -70; the value must lie in 0 to 8.
    /// </summary>
    int frameIndex {
        get{ return _frameIndex; }
		set {
			_frameIndex = value;
			Vector3 relativePosBetweenFrameAndGrid;
			relativePosBetweenFrameAndGrid.x = 0;
			relativePosBetweenFrameAndGrid.y = 0;
			relativePosBetweenFrameAndGrid.z = -70;
			_selectFrameTrans.parent = stonesMatrix[value].parent;
			_selectFrameTrans.localPosition = stonesMatrix[value].localPosition + relativePosBetweenFrameAndGrid;  //显示选框  
		} 
    }


    const string chouquStr = "btn_chouqu"; //使用周易
    const string gaiyunStr = "btn_gaiyun"; //使用改运


    void ShowFrags(int index) {
        ShowFrags(index, true);
    }

    /// <summary>
    /// Activates each still-hidden stone in slots 0 to index-1. Active ones are skipped, so effects
    /// appear only on newly revealed stones, and the break sound plays at most once per call.
    /// </summary>
    void ShowFrags(int index, bool generateEffect) {

        GameObject targetEffect;

        bool haveEffect = false;

        for (int i = 0; i < index; i++) {
            if (stonesMatrix[i].gameObject.activeSelf) {
                continue;
            }
            else {

                NGUITools.SetActive(stonesMatrix[i].gameObject, true); 

                if (generateEffect) {
                    haveEffect = true;
                    targetEffect = NGUITools.AddChild( stonesMatrix[i].gameObject, effect_matDis);
                    // Shifts the effect by -50 in z relative to the stone.
                    targetEffect.GetComponent<Transform>().localPosition += new Vector3(0f, 0f, -50);
                }
            }
        }

        if (haveEffect) {
            stoneBrokenAS.Play();
        }
    }

    /// <summary>
    /// Draw reply: on success it starts the roll toward message.index and takes one draw off
    /// locally.
    /// </summary>
    private void GetDrawData(EventReceiver eventReceiver) {

        if(!CheckMessage<SMStoneDraw>(eventReceiver)) {return;}

        SMStoneDraw message = eventReceiver.message as SMStoneDraw;

        // errCode 1 re-enables both buttons and still returns at the next check; any other
        // non-zero code leaves them disabled.
        if (message.errCode == 1) {
            EnableDrawBtn();
            EnableGetBtn();
        }

        if (message.errCode != 0) {
            Log_QL.Warn("Unhandled exception:" + message.errCode);
            return;
        }

        GameManager.instance.drawStone = message.drawTime > 0;
        GameManager.instance.NotifyOperateHintListener();

        OnRoll(message.index);

        // Decrements the local count; message.drawTime feeds only the hint flag above.
        drawTime--;
        
    }

    /// <summary>
    /// Adjust reply: takes the remaining free adjustments from the server and rolls from the
    /// minLock set by SendAdj.
    /// </summary>
    private void GetAdjustData(EventReceiver eventReceiver) {

        if(!CheckMessage<SMStoneAdjust>(eventReceiver)) {return;}

        SMStoneAdjust message = eventReceiver.message as SMStoneAdjust;
        if (message.errCode != 0) {
            Log_QL.Debug("Unhandled exception");
            return;
        }

        adjTime = message.adjTime;

        OnRoll(message.index);
    }

    /// <summary>
    /// Accepts the current result. If Send succeeds it stops the looping clip and resets minLock,
    /// so the next draw rolls over all nine slots.
    /// </summary>
    private void OnGetBtn() {

        Log_QL.Warn("in get btn function");

        if (GameManager.instance.playerManager.playerData.strStoneCount >= GameConfig.MAX_STONE) {
            FeedBack(StringResource.STONECOUNT_IS_MAX_CANNOTDRAW);
            return;
        }

        // The sound plays here before sending and again in GetStone.
        getMoneyAS.Play();

            if (!Server.instance.Send(new CMStoneAccept(), new EventReceiver(gameObject, "GetStone"), false)) {return;}

        //停止动画，选框回放            
        selectFrameAnim.Stop();
            selectFrame.GetComponent<Transform>().localScale = selectFrameInitScale;

        minLock = 0;

        DisableGetBtn();


        // With no draws left nothing can follow the accept, so the draw button is disabled too.
        if (drawTime == 0) {
            DisableDrawBtn();
        }
    }

    /// <summary>
    /// Adds stoneNum to the local stone count, returns the button to draw mode and the frame to
    /// slot 0, and hides all stones for the next round.
    /// </summary>
    private void GetStone(EventReceiver eventReceiver) {
        if(!CheckMessage<SMStoneAccept> (eventReceiver)) { return; }
        Log_QL.Warn("in get stone callback");
        SMStoneAccept message = eventReceiver.message as SMStoneAccept;
        if (message.errCode != 0) {
            Log_QL.Debug("Unhandled exception");
            return;
        }

        getMoneyAS.Play();
        GameManager.instance.playerManager.playerData.strStoneCount += message.stoneNum; 
        stoneCountLabel.text = GameManager.instance.playerManager.playerData.strStoneCount.ToString();
        gameGUI.FlashLabel(stoneCountLabel);
        // Switching to draw mode also hides useStoneLabel through the setter.
        chouquGaiyunBtnText = chouquStr;

        frameIndex = 0;

        if (message.drawTime > 0)
        {
            EnableDrawBtn();
        }

        for (int i = 0; i < 9; i++) //don't show, wait for drawing.
        {
            NGUITools.SetActive(stonesMatrix[i].gameObject, false); 
        }
        
        _drawing = false;

        ResetUseStoneLabel();

    }

    UILabel useStoneLabel;


    /// <summary>
    /// nextTarget is the server's 1-based index, while the coroutine gets the 0-based slot, e.g. 6
    /// becomes slot 5. All GUI buttons stay disabled until the roll ends.
    /// </summary>
    void OnRoll(int nextTarget) {

        gameGUI.DisableAllBtns();

        DisableGetBtn();

        NGUITools.SetActive(selectFrame.gameObject, true);
  
        Log_QL.Debug ("next target is:" + nextTarget);
        StartCoroutine(Start2RollSquare(minLock, 2.5f, nextTarget -1));
    }



    /// <summary>
    /// Moves the frame over slots min to 8 for rollTime seconds and ends on target after extra
    /// laps. Speed follows a*t*t + b*t, which is 0 at both ends and peaks at maxSpd halfway.
    /// </summary>
    IEnumerator Start2RollSquare(int min, float rollTime, int target)
    {
        float a = -4 * maxSpd / (rollTime * rollTime);
        float b = 4 * maxSpd / (rollTime);
        float s = 0; //signed distance passed.
        // Distance covered at rollTime, equal to 2*maxSpd*rollTime/3: with 4 and 2.5 about 6.67. s
        // divided by it gives progress from 0 to 1.
        float maxS = a * rollTime * rollTime * rollTime/3 + b * rollTime * rollTime/2;

        int round = 3; //继续转3圈

        int singleTrackLength = target - min;
        // Steps to travel: from min to the target plus three full laps of the 9-min slots. E.g.
        // min 0, target 5: 5 + 9*3 = 32.
        int totalLength = singleTrackLength + (9 - min) * round;

        
        WaitForSeconds interval = new WaitForSeconds(deltaTime);
        
        float currTime = 0;

        Vector3 relativePosBetweenFrameAndGrid;
        relativePosBetweenFrameAndGrid.x = 0;
        relativePosBetweenFrameAndGrid.y = 0;
        relativePosBetweenFrameAndGrid.z = -70;
        
        while (currTime < rollTime ) //within time limit
        {
            s = a * currTime * currTime * currTime/3 + b * currTime * currTime/2;

            int indexRespond2s = Mathf.FloorToInt(totalLength * s / maxS);
            // Wraps the step count into min to 8; at full progress step 32 gives 0 + 32 % 9 = 5,
            // the target.
            int posPointer = min + indexRespond2s % (9 - min);
            // The move sound plays only when the slot actually changes.
            if (frameIndex != posPointer) {
                frameMoveAS.Play();
                frameIndex = posPointer;
            }
            currTime += deltaTime;
            
            yield return interval;
        }

		// The last sample comes just before rollTime, so the frame is placed on the target
		// explicitly. This sets the position only and bypasses frameIndex.
		_selectFrameTrans.localPosition = stonesMatrix[target].localPosition + relativePosBetweenFrameAndGrid;  //显示选框  
        lastTarget = target;

        chouquGaiyunBtnText = gaiyunStr;



        EnableDrawBtn();//local method..
        EnableGetBtn(); //local method..

        // Slot 8 ends the chain, so only accepting remains.
        if (target == 8)
        {
            DisableDrawBtn();
        }
        // Marks a pending result; ResetUseStoneLabel reads it just below.
        _drawing = true;

        ResetUseStoneLabel();

        //开始循环动画
        selectFrameAnim.Play(anim);

        // Re-enables what OnRoll disabled.
        gameGUI.EnableAllBtns();

    }



    /// <summary>
    /// The mode exists only as the sprite name, so the getter returns whatever sprite was last set,
    /// including the one set directly in ShowPageInfo.
    /// </summary>
    string chouquGaiyunBtnText {
        set {

            pageInfo.chouquSprite.spriteName = value;

            if (value == chouquStr) {
                NGUITools.SetActive(useStoneLabel.gameObject, false);
            }

        }
        get {
            return pageInfo.chouquSprite.spriteName;
        }
    }



    void DisableDrawBtn() {
        pageInfo.leftBtn.SendMessage(LSString.DisableBtn);
    }


    void DisableGetBtn() {
        pageInfo.rightBtn.SendMessage(LSString.DisableBtn);
    }

    void EnableDrawBtn() {
        pageInfo.leftBtn.SendMessage(LSString.EnableBtn);
    }
    
    void EnableGetBtn() {
        pageInfo.rightBtn.SendMessage(LSString.EnableBtn);
    }

    /// <summary>
    /// Shows the frame while the appear clip runs forward, and hides it when HidePageInfo plays it
    /// in reverse.
    /// </summary>
    void ShowSelectFrame()
    {
        if (GetComponent<Animation>()[appearAnim].speed > 0)
            NGUITools.SetActive(_selectFrameTrans.gameObject, true);
        else {
            NGUITools.SetActive(_selectFrameTrans.gameObject, false);
        }
    }

    /// <summary>
    /// useStoneLabel is shown only when a result is pending, no free adjustments remain and the
    /// frame is not on slot 8; every other case hides it.
    /// </summary>
    void ResetUseStoneLabel()
    {
        if ( !_drawing || _adjTime > 0 || _frameIndex == 8)
        {
            NGUITools.SetActive(useStoneLabel.gameObject, false);
        }
        else
        {
            NGUITools.SetActive(useStoneLabel.gameObject, true);
        }
    }

}
//We come here to display event details
public class EventIntroducePage : Page {
    public UILabel titleIntro; //description of event;
    public ComplexText text;    //The complex text used for detailed event page.

    /// <summary>
    /// Fills the title and the ComplexText from the PageInfo parameter when that component exists;
    /// the cast requires the parameter to be an EventData.
    /// </summary>
    public override float ShowPageInfo()
    {
        PageInfo pageInfo = GetComponent<PageInfo>();
        if (pageInfo)
        {
            GameNetwork.EventData data = (GameNetwork.EventData)pageInfo.param.param;
            titleIntro.text = data.eventName;
            text.json = data.explain;
        }

        return base.ShowPageInfo();
    }

    void OnBackClick()
    {
        gameGUI.SendMessage("ToEventListPage", new PageParam());        
    }

}//class EventIntroducePage
//Show activity content for player to input verification code
public class EventInviteCodePage : Page {

    public UIInput input;//Parent UIInput
    /// <summary>
    /// Set in ShowPageInfo only when the parameter is an EventData; OnGetClick reads its eventId.
    /// </summary>
    GameNetwork.EventData _eventData;

    public override float ShowPageInfo()
    {
        PageInfo pageInfo = GetComponent<PageInfo>();
        if (pageInfo) {
            if (pageInfo.param.param is GameNetwork.EventData)
            {
                _eventData = (GameNetwork.EventData)pageInfo.param.param;
            }
            else
            {
                Log_QL.Error("Page param is not EventData. " + pageInfo.param.param);
            }
        }
        else
        {
            Log_QL.Error("Page info not found. ");
        }

        return base.ShowPageInfo();
    }


    void OnBackClick()
    {
        gameGUI.SendMessage("ToEventListPage", new PageParam());
    }


    /// <summary>
    /// Checks the code locally, then sends the whole input text, prefix included, with the event
    /// id; the reply goes to OnInviteCodeBonusResponse.
    /// </summary>
    void OnGetClick()
    {
        if (!CheckActivateCode(input.text))
        {
            FeedBack(StringResource.MSG_INVITE_CODE_INVALID);
            return;
        }

        Server.instance.Send (new GameNetwork.CMInviteCodeBonus(_eventData.eventId, input.text), new EventReceiver(gameObject, "OnInviteCodeBonusResponse"));
    }

    /// <summary>
    /// Checks the activate code.
    /// Invite code structure - Prefix 2 Characters + Active code
    /// </summary>
    /// <returns><c>true</c>, if activate code was checked, <c>false</c> otherwise.</returns>
    /// <param name="code">Code.</param>
    bool CheckActivateCode(string code)
    {
        if (string.IsNullOrEmpty(code))
        {
            return false;
        }

		if (code.Length < 2)
        {
            return false;
        }

        // Only the part after the prefix is validated, e.g. AB12345 is checked as 12345.
        string aCode =  code.Substring(2);
        if (!ActiveCodeManager.isEffectiveCode(aCode))
        {
            return false;
        }

        return true;
    }

    void OnInviteCodeBonusResponse(EventReceiver r)
    {
        if (!CheckMessage<GameNetwork.SMInviteCodeBonus> (r)) {
			return;
		}
        
        GameNetwork.SMInviteCodeBonus resp = r.message as GameNetwork.SMInviteCodeBonus;
        // Error codes map to messages: 1 not open, 2 invalid, 3 already accepted, 4 used, any
        // other non-zero value a generic failure.
        if (resp.errCode != 0)
        {
            if (resp.errCode == 2)
            {
                FeedBack(StringResource.MSG_INVITE_CODE_INVALID);
            }
            else if (resp.errCode == 1)
            {
                FeedBack(StringResource.MSG_INVITE_CODE_NOT_OPEN);
            }
            else if (resp.errCode == 3)
            {
                FeedBack(StringResource.MSG_INVITE_CODE_ALREADY_ACCEPT);
            }
            else if (resp.errCode == 4)
            {
                FeedBack(StringResource.MSG_INVITE_CODE_IS_USED);
            }
            else
            {
                FeedBack(StringResource.MSG_INVITE_CODE_FAIL); 
            }

			return;
		}

        // On success the field is cleared before the check-mail message is shown.
        input.text = string.Empty;
        FeedBack(StringResource.MSG_INVITE_CODE_CHECK_MAIL);
        
    }
}
