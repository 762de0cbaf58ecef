/*
 * Runs the battle scene. On waking it caches the dialog and round-banner parts, loads the current
 * level's plot entries, picks the wave to resume at, and subscribes to the cease-time and continue
 * messages. StartFirstFight, and each continue message through MoveOn, launch the WalkAndPlayBack
 * coroutine. That coroutine plays plots, requests fight data from the server, walks the troop in,
 * shows the boss and round banners, then replays the server's rounds action by action on the
 * static hero arrays. Plot steps advance through ProceedPlot and ToNextPlot, and the coroutine
 * waits on plotSuspends until the last step clears it. GetFightData fills fightData from the
 * server reply, which the coroutine polls for. Flags such as currWaveIndex, suspendAttack,
 * gameOver and inCeaseTime are public and static, so they outlive this instance and can be read
 * from outside it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameNetwork;
using Data;

namespace CallaBex
{
/// <summary>
/// 战斗管理器.在战斗场景
/// </summary>
public class BattleManager:Page{
    /// <summary>
    /// 战士数组
    /// </summary>
    public MyTroop myTroop;

    /// <summary>
    /// 敌人数组
    /// </summary>
    public EnermyTroop enermyTroop;

    /// <summary>
    /// Texture that shows the round or boss banner; its parent carries the Animation that ShowRound
    /// and HideRound play.
    /// </summary>
    public UITexture round;

    /// <summary>
    /// Taken from round's parent in Awake, so the banner texture must sit under an object that has
    /// an Animation component.
    /// </summary>
    private Animation roundAnim;

    /// <summary>
    /// round数字纹理的路径
    /// </summary>
    static string roundStrPath="RoundPics/";

    /// <summary>
    /// Zero-based wave index; GetCurrPlots maps 0, 1 and any other value to wave1Id, wave2Id and
    /// wave3Id.
    /// </summary>
    private static int _currWaveIndex=0;

    /// <summary>
    /// Every read and write is logged at debug level, so reads inside loops also produce log lines.
    /// </summary>
    public static int currWaveIndex
    {
        get{
            Log_QL.Debug("currWaveIndex:"+_currWaveIndex);
            return _currWaveIndex;
        }
        set{
            _currWaveIndex=value;
            Log_QL.Debug("currWaveIndex:"+value);
        }
    }

	/// <summary>
	/// Speed-line effect texture, hidden in Awake and shown only briefly by FlashSpdLineTex.
	/// </summary>
	public UITexture spdLineTex;


    /// <summary>
    /// 对话框工具
    /// </summary>
    public GameObject dialogUtils;

    /// <summary>
    /// 对话框窗口
    /// </summary>
    public GameObject dialogBlock;

    /// <summary>
    /// Cached transform of dialogBlock, moved in StartDialog according to the side the speaker
    /// talks from.
    /// </summary>
    private Transform dialogBlockTrans;

    public UILabel dialogNameLabel;

    /// <summary>
    /// 人物对话内容
    /// </summary>
    public UILabel dialogLabel;

    public UITexture dialogTex;

    private Transform dialogTexTrans;

    /// <summary>
    /// 主线剧情人物位置
    /// </summary>
    public Transform[] dialogPoses;

    /// <summary>
    /// The banner textures are static and loaded only while round1 is null, so later instances of
    /// this scene reuse them instead of loading them again.
    /// </summary>
    static Texture2D round1;

    static Texture2D round2;

    static Texture2D round3;

    static Texture2D bossTex;
    
    /// <summary>
    /// 我的对象数组
    /// </summary>
    [HideInInspector]
    public static lsMyHero[] myHeroes=new lsMyHero[Troop.MAX_POS];

    /// <summary>
    /// 敌人对象数组
    /// </summary>
    [HideInInspector]
    public static lsEnermy[] enermyHeroes=new lsEnermy[Troop.MAX_POS];

    /// <summary>
    /// Set in Awake to the newest instance; SendContinueFightMessage needs it to be non-null.
    /// </summary>
    public static BattleManager instance;

    /// <summary>
    /// Listener delegates are kept in fields so OnDestroy can drop exactly the ones added in
    /// InitMsgs.
    /// </summary>
    private Listener ceaseTime_OnCeaseTime;

    private Listener ceaseTimeEnds_OnCeaseTimeEnds;

    /// <summary>
    /// True from a cease-time message until its end message; set by OnCeaseTime and cleared by
    /// OnCeaseTimeEnds.
    /// </summary>
    public static bool inCeaseTime=false;

    /// <summary>
    /// Plot entries for the selected level, loaded only when LevelPage.isNewLevel is true; null
    /// otherwise, which makes every GetCurrPlots call come back empty.
    /// </summary>
    static PlotData[] plotDatasOfThisLevel;

    /// <summary>
    /// Plot entries matching the current wave and timing, refilled by GetCurrPlots; currPlotStep
    /// indexes into this list.
    /// </summary>
    static List<PlotData> currPlots=new List<PlotData>();

    /// <summary>
    /// GetCurrPlots maps these timings to the inFormation values 0, 1 and 2.
    /// </summary>
    enum PlotTiming{PreWalk,BeforeFight,AfterFight}

    Listener continueBtn_MoveOn;

    static FightData currFightData;

    /// <summary>
    /// Cleared by StartFirstFight and set when the server's fight data reports a loss.
    /// </summary>
    public static bool gameOver=false;

    /// <summary>
    /// Index of the round being replayed, updated as WalkAndPlayBack loops.
    /// </summary>
    public static int currR=0;

    /// <summary>
    /// _cdTime is the length of the current hold; nextTime is the Time.time at which that hold
    /// ends.
    /// </summary>
    float _cdTime;
    float nextTime;
    /// <summary>
    /// Setting this restarts HoldAttack, which clears suspendAttack after the given number of
    /// seconds, unless the new hold would end before the running one. Example: at Time.time 10 with
    /// nextTime 12, setting 1 would end at 11 and is ignored, while setting 3 moves nextTime to 13
    /// and restarts the wait.
    /// </summary>
    public float cdTime
	{
		get
		{
			return _cdTime;
		}
		set
		{
            if(Time.time+value<nextTime)
            {
                return;
            }

			nextTime=Time.time+value;
			_cdTime=value;

			string func="HoldAttack";

            // Stopping by name before starting keeps a single HoldAttack running; StopCoroutine
            // with a string only finds coroutines started with the same string form.
            StopCoroutine(func);

			StartCoroutine(func);
		}
	}    
    /// <summary>
    /// Read by WalkAndPlayBack to add the boss entrance, the angry-eyes flash and the boss banner;
    /// boss must be set whenever this is true.
    /// </summary>
    public static bool hasBoss=false;

    /// <summary>
    /// 当前波次的boss
    /// </summary>
    public static lsEnermy boss=null;

    /// <summary>
    /// 是否允许攻击
    /// </summary>
    public static bool suspendAttack=false;

    public UILabel roundLabel;
    



    /// <summary>
    /// 是否发生了邂逅帮忙 一个

    /// </summary>
    public static bool enermyHasFriend=false;

    /// <summary>
    /// The level chosen on the level page, captured in Awake; its wave ids key the plot lookup.
    /// </summary>
    private static LevelData levelData;

    /// <summary>
    /// The coroutine name is kept in a field so CheckNetWork and StopNetWorkCheck use the same
    /// string.
    /// </summary>
    string func_CheckNetWork2="CheckNetWork2";

    /// <summary>
    /// True while a plot sequence is playing; WalkAndPlayBack waits on it, and ToNextPlot clears it
    /// after the last step.
    /// </summary>
    bool plotSuspends;

    /// <summary>
    /// Collider on dialogUtils; StartDialog enables it, and ToNextPlot disables it when the plot
    /// ends.
    /// </summary>
    BoxCollider dialogCol;

    /// <summary>
    /// Registers the instance, caches the dialog and round parts, and sets the starting wave before
    /// any fight begins.
    /// </summary>
    private void Awake()
    {
        instance=this;

        dialogTexTrans=dialogTex.GetComponent<Transform>();
        dialogBlockTrans=dialogBlock.GetComponent<Transform>();
        NGUITools.SetActive(dialogBlock, false);

        roundAnim=round.transform.parent.GetComponent<Animation>();
        string fileName="round";

        if (round1==null)
        {
            round1=Resources.Load(roundStrPath+(fileName+"1")) as Texture2D;
            round2=Resources.Load(roundStrPath+(fileName+"2")) as Texture2D;
            round3=Resources.Load(roundStrPath+(fileName+"3")) as Texture2D;
            bossTex=Resources.Load(roundStrPath+"boss") as Texture2D;
        }
       
        NGUITools.SetActive(roundLabel.gameObject, false);

        levelData=LevelPage.selectedLevel;

        // Plots play only on a level's first run; otherwise plotDatasOfThisLevel stays null and no
        // plot is ever found.
        if(LevelPage.isNewLevel)
        {
            plotDatasOfThisLevel=DAO.PlotTable.GetPlotDatas(levelData.levelId);
        }
        else
        {
            plotDatasOfThisLevel=null;
        }

        // When the last battle did not finish, the wave resumes from the saved index:
        // nextWaveIndex 2 gives currWaveIndex 1.
        if(BattleOverChecker.lastBattleIsOver)
        {
            currWaveIndex=0;
        }
        else
        {
            currWaveIndex=BattleOverChecker.nextWaveIndex-1;
        }

        

        dialogCol=dialogUtils.GetComponent<BoxCollider>();

        dialogCol.enabled=false;

        NGUITools.SetActive(spdLineTex.gameObject, false);

        spdLineTexAnim=spdLineTex.GetComponent<Animation>();
        // Listeners are added last, after everything their handlers touch has been cached.
        InitMsgs();
    }

    void InitMsgs()
    {
        ceaseTime_OnCeaseTime=new Listener(OnCeaseTime);
        lsMessageManager.AddListener(typeof(lsCeaseTimeMsg),ceaseTime_OnCeaseTime);

        ceaseTimeEnds_OnCeaseTimeEnds=new Listener(OnCeaseTimeEnds);
        lsMessageManager.AddListener(typeof(lsCeaseTimeEndsMsg),ceaseTimeEnds_OnCeaseTimeEnds);

        continueBtn_MoveOn=new Listener(MoveOn);
        lsMessageManager.AddListener(typeof(lsContinueBtnMsg),continueBtn_MoveOn);
    }

    void OnDestroy()
    {
        lsMessageManager.DropListener(ceaseTime_OnCeaseTime);
        lsMessageManager.DropListener(ceaseTimeEnds_OnCeaseTimeEnds);
        lsMessageManager.DropListener(continueBtn_MoveOn);
    }

    /// <summary>
    /// Cease time shows the dead heroes and turns on MyTroop.enableDistribution until the end
    /// message arrives.
    /// </summary>
    void OnCeaseTime(lsGameMessage msg)
    {
        MyTroop.instance.ShowDead();
        MyTroop.enableDistribution=true;
        inCeaseTime=true;
    }

    void OnCeaseTimeEnds(lsGameMessage msg)
    {
        MyTroop.enableDistribution=false;
        inCeaseTime=false;
    }


    /// <summary>
    /// Clears the game-over flag, locks distribution and starts the walk from wave 0, whatever wave
    /// Awake chose.
    /// </summary>
    public void StartFirstFight()
    {
         gameOver=false;

         MyTroop.enableDistribution=false;

        myTroop.SetFormation();
        myTroop.HideDistriBkPos();

        currWaveIndex=0;

        StartCoroutine(WalkAndPlayBack());
    }

    /// <summary>
    /// A continue message moves on one wave before walking, so the walk plays the following wave.
    /// </summary>
    void MoveOn(lsGameMessage msg)
    {
        currWaveIndex++;
        StartCoroutine(WalkAndPlayBack());
    }

    /// <summary>
    /// Waits for the last value set through cdTime, then releases attacks held by suspendAttack.
    /// </summary>
    IEnumerator HoldAttack()
    {
        yield return new WaitForSeconds(_cdTime);

        suspendAttack=false;
    }

    /// <summary>
    /// Drives one wave: plots and walk-in, server data, round banner, round-by-round replay, then
    /// win or loss handling. The timed waits keep the animations in order. Each loop that yields
    /// null waits for something outside this coroutine: clearing inRevivingProcess, plotSuspends or
    /// suspendAttack, or delivering fightData.
    /// </summary>
    IEnumerator WalkAndPlayBack()
    {
        // Outside auto fight mode an lsCeaseTimeEndsMsg is created, the message type
        // OnCeaseTimeEnds listens for.
        if(!FightingPage.inAutoFightMode)
        {
            new lsCeaseTimeEndsMsg();
        }

        myTroop.HideDistriBkPos();

        // Waits out any revive before plots or the walk begin.
        while(FightingPage.inRevivingProcess)
        {
            yield return null;
        }

        GetCurrPlots(PlotTiming.PreWalk);

            // Pre-walk plots get a 0.9 second pause and a dialog fade-in; the other timings start
            // without them.
            if(currPlots.Count>0)
            {
                plotSuspends=true;
                yield return new WaitForSeconds(0.9f);
                StartPlot();
                StartCoroutine("RevealDialog");
            }
            else
            {
                plotSuspends=false;
            }

            while(plotSuspends)
            {
                yield return null;
            }

        yield return new WaitForSeconds(0.5f);

        // Fight data is requested before the walk animation so the reply can arrive meanwhile; the
        // loop before the rounds waits for it.
        AskForFightData();

        BattleBkGnd.instance.MoveDown();

        myTroop.PlayWalk();

        yield return new WaitForSeconds(1.5f);

        yield return new WaitForSeconds(0.3f);

        enermyTroop.SetFormation();

        // A boss entrance adds the flash when animations are on, plus the time BossComesIn returns
        // and 0.7 more seconds.
        if(hasBoss)
        {
            if(!FightingPage.animShutDown)
            {
                string func="BossComeInFlash";
                FightingPage.instanceOfThisType.SendMessage(func);
                
                yield return new WaitForSeconds(2.4f);
            }
           
            yield return new WaitForSeconds(boss.BossComesIn()+0.7f);
        }

        GetCurrPlots(PlotTiming.BeforeFight);

        if (currPlots.Count>0)
        {
            plotSuspends=true;
            StartPlot();
        }
        else
        {
            plotSuspends=false;
        }

        
        while(plotSuspends)
        {
            yield return null;
        }

        yield return new WaitForSeconds(0.2f);


        // Only on the third wave with a boss: waits a fifth of the flash length plus 0.3 seconds,
        // so a 2 second flash gives 0.7 seconds.
        if(currWaveIndex==2 && hasBoss)
        {
            float angryEyesTime=FightingPage.instanceOfThisType.AngryEyesFlash();

            yield return new WaitForSeconds(angryEyesTime*0.2f+0.3f);
        }

        ShowRound(hasBoss);

        yield return new WaitForSeconds(1f);

        HideRound();

        _ShowAllHpSliders();

        yield return new WaitForSeconds(0.2f);
        
        // AskForFightData resets fightData and GetFightData fills it. Until a reply sets it this
        // loop keeps waiting, and CheckNetWork2, unless stopped, loads the main scene after 10
        // seconds.
        while ( fightData==null)
        {
            yield return null;
        }

        int roundNum=fightData.rounds.Length;

        NGUITools.SetActive(roundLabel.gameObject, true);

        //每回合
        for(int r=0;r<roundNum;r++)
        {
            

            // Skill-ready flashes are refreshed from the server's skill state at the start of each
            // round and after each attack.
            CheckBufferredSkill(fightData.rounds[r].battleSkillState);

            currR=r;
            FightData.ActionData[] currActionData=fightData.rounds[r].actionData;

            lsHero attacker=null;

            roundLabel.text=string.Format(StringResource.FMT_ROUND_FORMAT,(r+1).ToString(),30);

            //每个角色行动数据
            for(int i=0;i<currActionData.Length;i++)
            {
                // Null actions are logged and skipped, including the wait below.
                if(currActionData[i]==null)
                {
                    Log_QL.Warn("currActionData["+i+"] is null");
                    continue;
                }

                
                // Attack actions take the attacker from the enemy or own array by pos. When that
                // slot is empty the attacker's part is logged and skipped, but the skill state is
                // still applied.
                if(currActionData[i] is FightData.AttackActionData)
                {
                    FightData.AttackActionData action=(currActionData[i]) as FightData.AttackActionData;

                    if(action.isEnemy)
                    {
                        attacker=enermyHeroes[action.pos];
                    }
                    else
                    {
                        attacker=myHeroes[action.pos];
                    }
                    if(attacker==null)
                    {
                        Log_QL.Error("attacker is null at,"+action.isEnemy+action.pos);
                    }
                    else
                    {
                        attacker.StopBufferedSkillFlash();

                        attacker.AttackTargets(action);
                    }
                    
                    // Holds here while suspendAttack is true; HoldAttack, started through cdTime,
                    // is one path that clears it.
                    while(suspendAttack)
                    {
                        yield return null;
                    }

                    if(attacker!=null)
                    {
                        attacker.RecoverVector();
                    }

                    CheckBufferredSkill(action.battleSkillState);
                }
                else if(currActionData[i] is FightData.RemoveBuffActionData)
                {
                    // Buff removal uses the same side-and-pos lookup; each target's side and pos
                    // must point to a filled slot in the matching array.
                    FightData.RemoveBuffActionData buffData=(currActionData[i] as FightData.RemoveBuffActionData);

                    foreach(FightData.RemoveBuffActionData.Target target in buffData.targets)
                    {
                        lsHero hero=null;

                        if(target.isEnemy)
                        {
                            hero=enermyHeroes[target.pos];
                        }
                        else
                        {
                            hero=myHeroes[target.pos];
                        }

                        hero.RemoveBuff(target.detachBuff);
                    }
                }
                

                // Every action that is not null also waits here before the next action starts.
                while(BattleManager.suspendAttack)
                {
                    yield return null;
                }

                if(attacker!=null)
                {
                    attacker.RecoverVector();
                }
            }
        }

        // After the last round the label, HP bars and buffs are cleared, whether the fight was won
        // or lost.
        NGUITools.SetActive(roundLabel.gameObject, false);

        _HideAllHpSliders();
        _ClearAllBuff();
        
        // On a win the enemies hide and after-fight plots play. Cease time opens after waves 0 and
        // 1 outside auto mode, and then FightingPage is asked to check whether to continue.
        if(fightData.isWin)
        {
            yield return new WaitForSeconds(0.5f);

            HideEnermy();

            GetCurrPlots(PlotTiming.AfterFight);

            if (currPlots.Count>0)
            {
                plotSuspends=true;
                StartPlot();
            }
            else
            {
                plotSuspends=false;
            }
            
            while(plotSuspends)
            {
                yield return null;
            }

            if(currWaveIndex<2 && !FightingPage.inAutoFightMode)
            {
                new lsCeaseTimeMsg();
            }

            FightingPage.instanceOfThisType.SendMessage("CheckContinue");
        }
        else
        {
            // A loss ends the game and restores time scale 1, so the 1.2 second wait lasts 1.2
            // real seconds before the lose screen shows.
            gameOver=true;
            Time.timeScale=1;

            yield return new WaitForSeconds(1.2f);

            FightingPage.instanceOfThisType.SendMessage("ShowLoseGUI");
        }        
    }

    /// <summary>
    /// Walks every Troop.MAX_POS slot on both sides; each filled slot flashes if the state says its
    /// skill can act and stops flashing otherwise, so each call is a full refresh. Own heroes are
    /// checked with canAttackerActSkill, enemies with canDefenderActSkill.
    /// </summary>
    void CheckBufferredSkill(FightData.BattleSkillStateData battleSkillState)
    {
        for(int i=0;i<Troop.MAX_POS;i++)
        {
            if(myHeroes[i]!=null)
            {
                if(battleSkillState.canAttackerActSkill(i))
                {
                    myHeroes[i].SkillBufferrdFlash();
                }
                else
                {
                    myHeroes[i].StopBufferedSkillFlash();
                }
            }

            if(enermyHeroes[i]!=null)
            {
                if(battleSkillState.canDefenderActSkill(i))
                {
                    enermyHeroes[i].SkillBufferrdFlash();
                }
                else
                {
                    enermyHeroes[i].StopBufferedSkillFlash();
                }
            }
        }
    }

    UIPanel dialogPanel;

    /// <summary>
    /// Raises the panel's alpha by 0.05 every 0.03 seconds, about 20 steps or 0.6 seconds, then
    /// pins it at exactly 1 so float steps cannot leave it short or past.
    /// </summary>
    IEnumerator RevealDialog()
    {
        dialogPanel=dialogBlock.GetComponent<UIPanel>();

        dialogPanel.alpha=0;

        WaitForSeconds wfs=new WaitForSeconds(0.03f);

        while(dialogPanel.alpha<1)
        {
            dialogPanel.alpha+=0.05f;

            yield return wfs;
        }

        dialogPanel.alpha=1;
    }

    int currPlotStep;

    FightData fightData;

    /// <summary>
    /// Plays currPlots from step 0; callers first check that GetCurrPlots found at least one entry.
    /// </summary>
    void StartPlot()
    {
        currPlotStep=0;

        ProceedPlot(currPlotStep);
    }

    /// <summary>
    /// Event type 0 opens a talk dialog that waits for a click; type 1 brings in a helper and moves
    /// on by itself after 1.5 seconds. The parameter hides the field of the same name.
    /// </summary>
    void ProceedPlot(int currPlotStep)
    {
        // Starts hiding the previous dialog; StartDialog cancels that hide if this step is a talk.
        SetPlotDialogActive(false);

        

        PlotData plotData=currPlots[currPlotStep];

        if(currPlots[currPlotStep].eventType==0)
        {
            // talkPosition counts from 1 while dialogPoses counts from 0, so position 1 uses
            // dialogPoses[0].
            StartDialog(plotData.talkPosition-1,plotData.talkContent,plotData.cardId);
        }
        else if (currPlots[currPlotStep].eventType==1)
        {
            // Camp 0 sends the helper card to the own-troop slot of the chosen fight friend;
            // otherwise every enemy friend whose card id matches is activated and brought in.
            if(currPlots[currPlotStep].camp==0)
            {
                myTroop.fiveHeroes[FightFriendsPage.fightFriendPos].HelperComesIn(currPlots[currPlotStep].cardId);
            }
            else
            {
                //find position and helper comes in
                for(int i=0;i<enermyHeroes.Length;i++)
                {
                    if(enermyHeroes[i]==null)
                    {
                        continue;
                    }
                    lsEnermy enermy=enermyHeroes[i];

                    if(enermy.isEnermyFriend && enermy.heroInfo.cardData.id==currPlots[currPlotStep].cardId)
                    {
                        NGUITools.SetActive(enermy.gameObject,true);
                        enermy.HelperComesIn();
                    }
                }
            }

            Invoke("ToNextPlot",1.5f);
        }
    }

    /// <summary>
    /// Showing cancels any pending delayed hide and activates the block at once. Hiding waits 0.3
    /// seconds through HidePlotDialog2, so a show inside that window keeps the block visible.
    /// </summary>
    void SetPlotDialogActive(bool active)
    {
        string func="HidePlotDialog2";

        if(active)
        {
            StopCoroutine(func);
            NGUITools.SetActive(dialogBlock,true);
        }

        if(!active)
        {
            
            StartCoroutine(func);
        }
    }

    IEnumerator HidePlotDialog2()
    {
        yield return new WaitForSeconds(0.3f);

        NGUITools.SetActive(dialogBlock,false);
    }

    /// <summary>
    /// Clears fightData, starts the timeout, and sends CMStartFight for wave 0 or CMContinueFight
    /// for later waves; both replies go to GetFightData. GlobalInfo.cardIndices must hold at least
    /// five entries.
    /// </summary>
    void AskForFightData()
    {
        fightData=null;
        CheckNetWork();

        if(currWaveIndex==0)
        {
            int formationId=GameManager.instance.GetPlayerData().formation;

            Server.instance.Send
                (new CMStartFight()
                    {
                        embattle=new CMEmbattle()
                        {
                            cardIndex1=GlobalInfo.cardIndices[0],
                            cardIndex2=GlobalInfo.cardIndices[1],
                            cardIndex3=GlobalInfo.cardIndices[2],
                            cardIndex4=GlobalInfo.cardIndices[3],
                            cardIndex5=GlobalInfo.cardIndices[4]
                        },
                        formationId=formationId,
                        friendId=FightFriendsPage.friendId,
                        levelId=LevelPage.selectedLevel.levelId,
                        eventId=LevelPage.eventId
                    },
                    new EventReceiver(gameObject,"GetFightData"));
        
        }
        else
        {
            Server.instance.Send
                (new CMContinueFight()
                    {
                        embattle=new CMEmbattle()
                        {
                            cardIndex1=GlobalInfo.cardIndices[0],
                            cardIndex2=GlobalInfo.cardIndices[1],
                            cardIndex3=GlobalInfo.cardIndices[2],
                            cardIndex4=GlobalInfo.cardIndices[3],
                            cardIndex5=GlobalInfo.cardIndices[4]
                        }
                    },
                    new EventReceiver(gameObject,"GetFightData"));
        }
    }

    /// <summary>
    /// Static entry point for a continue request. With no instance it only logs, because the reply
    /// is routed to the instance's GetFightData.
    /// </summary>
    public static void SendContinueFightMessage()
    {
        if(instance==null)
        {
          Log_QL.Warn("BattleManager.instance is null.");

          return; 
        }

        Server.instance.Send
                (new CMContinueFight()
                    {
                        embattle=new CMEmbattle()
                        {
                            cardIndex1=GlobalInfo.cardIndices[0],
                            cardIndex2=GlobalInfo.cardIndices[1],
                            cardIndex3=GlobalInfo.cardIndices[2],
                            cardIndex4=GlobalInfo.cardIndices[3],
                            cardIndex5=GlobalInfo.cardIndices[4]
                        }
                    },
                    new EventReceiver(instance.gameObject,"GetFightData"));
    }

    /// <summary>
    /// Handles replies to both requests. Send failures and invalid messages stop here. fightData is
    /// assigned before the error code is checked, so WalkAndPlayBack receives whatever data the
    /// reply carried. A successful start removes the friend used in this fight from
    /// fightFriendManager.
    /// </summary>
    void GetFightData(EventReceiver arg)
    {
        if(arg.code!=0)
        {
            Log_QL.Warn("Send message fail. code="+arg.code);
            
            ProcessNetworkCode(arg.code);
            return;
        }
        if(ProcessInvalidMessage(arg.message))
        {
            return;
        }

        if(arg.message is SMStartFight)
        {
            SMStartFight message=arg.message as SMStartFight;

            fightData=message.fightData;

            if(message.errCode!=0)
            {
                Log_QL.Warn("Start fight error happens. errCode="+(arg.message as SMStartFight).errCode);

                Log_QL.Debug((arg.message as SMStartFight).errCode);

                // Already in battle: the start is retried as a continue, and its reply comes back
                // here.
                if(message.errCode==SMStartFight.ERR_ALREADY_IN_BATTLE)
                {
                    Server.instance.Send(new CMContinueFight()
                        {
                            embattle=new CMEmbattle()
                            {
                                cardIndex1=GlobalInfo.cardIndices[0],
                                cardIndex2=GlobalInfo.cardIndices[1],
                                cardIndex3=GlobalInfo.cardIndices[2],
                                cardIndex4=GlobalInfo.cardIndices[3],
                                cardIndex5=GlobalInfo.cardIndices[4]
                            }
                        },new EventReceiver(gameObject,"GetFightData"));
                }
                else if(message.errCode==SMStartFight.ERR_CARD_BAG_FULL)
                {
                    FeedBack(StringResource.MSG_CARDBAG_IS_FULL);
                    GameGUI.instance.SendMessage("ToMainPage");
                }
                else
                {
                    TurnToMain();
                }
                return;
            }
            else
            {
                GameManager.instance.fightFriendManager.Remove(FightFriendsPage.friendId);
            }
        }
        else if(arg.message is SMContinueFight)
        {
            SMContinueFight message=arg.message as SMContinueFight;

            fightData=message.fightData;

            if(message.errCode!=0)
            {
                Log_QL.Warn("Continue fight fail. errCode="+message.errCode);
                
                // Not in battle returns to the main page; no next wave sends CMFightEnd, with its
                // reply routed to FightingPage's GetRewardMsg.
                if(message.errCode==SMContinueFight.ERR_NOT_IN_BATTLE)
                {
                    GameGUI.instance.SendMessage("ToMainPage");
                }
                else if(message.errCode==SMContinueFight.ERR_HAVE_NOT_NEXT_WAVE)
                {
                    Server.instance.Send(new CMFightEnd(),new EventReceiver(FightingPage.instanceOfThisType.gameObject,"GetRewardMsg"));
                }

                return;
            }
        }
    }

    /// <summary>
    /// Fills in and places the talk dialog for one plot step. Card id 0 uses the player's first
    /// card with an empty name; other ids show the card's name followed by a full-width colon. "%n"
    /// in the content becomes the player's name.
    /// </summary>
    void StartDialog(int pos,string content,int cardId)
    {
        dialogCol.enabled=true;

        CardData cardData;

        if(cardId!=0)
        {
            cardData=DAO.CardTable.GetCardData(cardId);
        }
        else
        {
            cardData=DAO.CardTable.GetCardData(GameManager.instance.playerManager.playerData.firstCardId);
        }

        Log_QL.Debug("StartDialog "+cardId+", "+GameManager.instance.playerManager.playerData.firstCardId);

        // The block first takes the slot's position; for positions 0 to 3 the branches below then
        // set fixed offsets on the same transform.
        dialogBlock.GetComponent<Transform>().localPosition=dialogPoses[pos].localPosition;

        dialogTex.mainTexture=Resources.Load(GlobalInfo.cardsPath+cardData.bigImg) as Texture;

        if(cardId==0)
        {
            dialogNameLabel.text=string.Empty;
        }
        else
        {   
            dialogNameLabel.text=cardData.name+"：";
        }

        

        dialogLabel.text=content.Replace("%n",GameManager.instance.playerManager.playerData.playerName);

        if(pos==1 || pos==0)//右
        {
            dialogBlockTrans.localPosition=new Vector3(-96,180,-100);
            dialogTexTrans.localPosition=new Vector3(250,70,0);
        }
        else if(pos==2 || pos==3)//左
        {
            dialogBlockTrans.localPosition=new Vector3(-261,-180,-100);
            dialogTexTrans.localPosition=new Vector3(126,70,0);
        }
        else
        {
            Log_QL.Error("dialog pos wrong");
        }

        SetPlotDialogActive(true);
    }

    /// <summary>
    /// Clicks advance only talk steps; helper steps advance through their own delayed ToNextPlot.
    /// </summary>
    void OnPlotPanelClicked()
    {
        if(currPlots[currPlotStep].eventType==1)
        {
            return;
        }

        ToNextPlot();
    }

    /// <summary>
    /// Moves to the next step. After the last step it clears plotSuspends, which lets
    /// WalkAndPlayBack go on, then hides the dialog and disables its collider.
    /// </summary>
    void ToNextPlot()
    {
        if(currPlotStep<currPlots.Count-1)
        {
            currPlotStep++;
            ProceedPlot(currPlotStep);
        }
        else
        {
            plotSuspends=false;
            SetPlotDialogActive(false);

            dialogCol.enabled=false;
        }
    }

    /// <summary>
    /// Rebuilds currPlots from the level's entries whose waveId matches the current wave and whose
    /// inFormation matches the timing. Example: BeforeFight on wave index 1 keeps entries with
    /// waveId equal to wave2Id and inFormation 1. The list is cleared first, so a null plot table
    /// leaves it empty.
    /// </summary>
    void GetCurrPlots(PlotTiming plotTiming)
    {
        currPlots.Clear();

        int inFormationFlag=0;

        if(plotTiming==PlotTiming.PreWalk)
        {
            inFormationFlag=0;
        }
        else if(plotTiming==PlotTiming.BeforeFight)
        {
            inFormationFlag=1;
        }
        else if(plotTiming==PlotTiming.AfterFight)
        {
            inFormationFlag=2;
        }

        if(plotDatasOfThisLevel==null)
        {
            return;
        }

        int waveId;

        if(currWaveIndex==0)
        {
            waveId=levelData.wave1Id;
        }
        else if(currWaveIndex==1)
        {
            waveId=levelData.wave2Id;
        }
        else
        {
            waveId=levelData.wave3Id;
        }

        for(int i=0;i<plotDatasOfThisLevel.Length;i++)
        {
            if(plotDatasOfThisLevel[i].waveId==waveId
                && plotDatasOfThisLevel[i].inFormation==inFormationFlag)
            {
                currPlots.Add(plotDatasOfThisLevel[i]);
            }
        }

        // An empty result also clears plotSuspends, though the callers set the flag themselves as
        // well.
        if(currPlots.Count==0)
        {
            plotSuspends=false;
        }
    }

    void OnFight()
    {
        Log_QL.Error("this function is obsolete,fight in battle manager called");
    }



    /// <summary>
    /// Hides the HP bars of all five own slots; each slot must hold a hero.
    /// </summary>
    void _HideAllHpSliders()
    {
        for(int i=0;i<5;i++)
        {
            NGUITools.SetActive(myTroop.fiveHeroes[i].hpSlider.gameObject,false);
            NGUITools.SetActive(myTroop.fiveHeroes[i].hpRedBk.gameObject,false);
        }
    }

    /// <summary>
    /// Clears buffs and skill flashes on both troops, skipping empty slots.
    /// </summary>
    void _ClearAllBuff()
    {
        for(int i=0;i<5;i++)
        {
            if(myTroop.fiveHeroes[i]!=null)
            {
                myTroop.fiveHeroes[i].ClearBuff();

                myTroop.fiveHeroes[i].StopBufferedSkillFlash();
            }

            if(enermyTroop.fiveHeroes[i]!=null)
            {
                enermyTroop.fiveHeroes[i].ClearBuff();

                enermyTroop.fiveHeroes[i].StopBufferedSkillFlash();
            }
        }
    }

    /// <summary>
    /// Shows HP bars only for living heroes that have heroInfo, and sets the value to full for the
    /// living and empty for the dead; all five own slots must hold a hero.
    /// </summary>
    void _ShowAllHpSliders()
    {
        lsHero hero;

        for(int i=0;i<5;i++)
        {
            hero=myTroop.fiveHeroes[i];

            if(hero.heroInfo!=null && !hero.isDead)
            {
                NGUITools.SetActive(hero.hpSlider.gameObject,true);
                NGUITools.SetActive(hero.hpRedBk.gameObject,true);
            }
            else
            {
                NGUITools.SetActive(hero.hpSlider.gameObject,false);
                NGUITools.SetActive(hero.hpRedBk.gameObject,false);
            }

            if(!hero.isDead)
            {
                hero.hpSlider.sliderValue=1;
            }
            else
            {
                hero.hpSlider.sliderValue=0;
            }
        }
    }

    /// <summary>
    /// Chooses the banner by wave: round1, round2, then bossTex or round3 at index 2; for any other
    /// index the previous texture stays. Alpha is reset to 1 before the come-in animation plays.
    /// </summary>
    public void ShowRound(bool isBossFight)
    {
        round.alpha=1;

        NGUITools.SetActive(round.gameObject, true);
        if(currWaveIndex==0)
        {
            round.mainTexture=round1;
        }
        else if(currWaveIndex==1)
        {
            round.mainTexture=round2;
        }
        else if(currWaveIndex==2)
        {
            if(isBossFight)
            {
                round.mainTexture=bossTex;
            }
            else
            {
                round.mainTexture=round3;
            }
        }

        roundAnim.Play("roundLabelComeIn");
    }

    void HideRound()
    {
        roundAnim.Play("roundLabelGoAway");
    }

    /// <summary>
    /// Lowers alpha by 0.1 every 0.01 seconds until it drops below zero, then deactivates the
    /// banner.
    /// </summary>
    IEnumerator HideRound2()
    {
        WaitForSeconds wfs=new WaitForSeconds(0.01f);
        while(round.alpha>=0)
        {
            round.alpha-=0.1f;

            yield return wfs;
        }

        NGUITools.SetActive(round.gameObject,false);
    }

    /// <summary>
    /// Skips while the effect is already showing, so flashes do not overlap.
    /// </summary>
    void FlashSpdLineTex()
    {
        if(spdLineTex.gameObject.activeSelf)
        {
            return;
        }

        StartCoroutine(FlashSpdLineTex2());
    }

    const string spdLineAnimName="spdTexScaleIn";

    /// <summary>
    /// 跑线特效动画
    /// </summary>
	Animation spdLineTexAnim;

    /// <summary>
    /// Rewinds and restarts the scale-in animation, shows the texture for 0.07 seconds, then hides
    /// it again.
    /// </summary>
    IEnumerator FlashSpdLineTex2()
    {
        spdLineTexAnim.Rewind();

        spdLineTexAnim.Play(spdLineAnimName);

        NGUITools.SetActive(spdLineTex.gameObject,true);
        yield return new WaitForSeconds(0.07f);

        NGUITools.SetActive(spdLineTex.gameObject,false);
    }

    /// <summary>
    /// Hides every filled enemy slot; WalkAndPlayBack calls this after a win.
    /// </summary>
    void HideEnermy()
    {
        for(int i=0;i<5;i++)
        {
            if(enermyTroop.fiveHeroes[i]!=null)
            {
                enermyTroop.fiveHeroes[i].Hide();
            }
        }
    }

    void ShowEnermy()
    {
    }

    /// <summary>
    /// Starts the timeout by name so StopNetWorkCheck can cancel it.
    /// </summary>
    void CheckNetWork()
    {
        StartCoroutine(func_CheckNetWork2);
    }

    /// <summary>
    /// If not stopped, warns about a poor network after 8 seconds, then loads the main scene 2
    /// seconds later.
    /// </summary>
    IEnumerator CheckNetWork2()
    {
        yield return new WaitForSeconds(8);

        FeedBack(StringResource.MSG_POORNETWORK_BACK2MAINPAGE);

        yield return new WaitForSeconds(2);

        GameManager.LoadMainScene();
    }

    public void StopNetWorkCheck()
    {
        StopCoroutine(func_CheckNetWork2);
    }
}
}
