/*
 * Lays out the player's team on the formation page and in battle. Each hero has a distriIndex,
 * which is its column and its slot in fiveHeroes and the camp data. Its teamIndex points into a
 * ten-entry position table: 0 to 4 form one row and 5 to 9 the other. SetFormation loads the
 * heroes once, assigns HeroInfo from camp data and places them. Press and release messages let the
 * player drop one hero onto another to swap them. ExchangeHeroes keeps camp data, fiveHeroes and
 * BattleManager.myHeroes in step.
 */
using UnityEngine;
using System.Collections.Generic;
using DAO;
using CallaBex;

public class MyTroop : Troop {
    public static int foreY = -170;
    public static int behindY = -270;
    public static int distriUpperY = -20;
    public static int distriLowerY = -120;
    public static int distriRightMost = 200;
    /// <summary>
    /// Slot x values step by distriRightMost/2, which is integer 100. Indices 0 to 4 sit at x -200,
    /// -100, 0, 100, 200 with y -20, and 5 to 9 repeat them at y -120. Each slot has its own z,
    /// from -40 to -54.
    /// </summary>
    public static Vector3[] distriPoses = new Vector3[]{
        new Vector3(-1 * distriRightMost, distriUpperY, -40f), new Vector3(-1 * distriRightMost/2, distriUpperY, -41f), new Vector3(0 * distriRightMost, distriUpperY, -42f), new Vector3(distriRightMost/2, distriUpperY, -43f), new Vector3(distriRightMost, distriUpperY, -44f), 
        new Vector3(-1 * distriRightMost, distriLowerY, -50f), new Vector3(-1 * distriRightMost/2, distriLowerY, -51f), new Vector3(0 * distriRightMost, distriLowerY, -52f), new Vector3(distriRightMost/2, distriLowerY, -53f), new Vector3(distriRightMost, distriLowerY, -54f)
    };

    public static Vector3[] battlePoses = new Vector3[]{
        new Vector3(-1 * rightMost, foreY, -40f), new Vector3(-1 * rightMost/2, foreY, -41f), new Vector3(0 * rightMost, foreY, -42f), new Vector3(rightMost/2, foreY, -43f), new Vector3(rightMost, foreY, -44f), 
        new Vector3(-1 * rightMost, behindY, -50f), new Vector3(-1 * rightMost/2, behindY, -51f), new Vector3(0 * rightMost, behindY, -52f), new Vector3(rightMost/2, behindY, -53f), new Vector3(rightMost, behindY, -54f)
        
    };
    public static MyTroop instance;

    /// <summary>
    /// The marker prefab is static, so it is loaded from Resources only once across all MyTroop
    /// instances.
    /// </summary>
    static GameObject formatPos;

    // Use this for initialization
    void Awake() {
        instance = this;
        formatPosesTrans = new Transform[PlayerInfo.teamSize];
        if (formatPos == null) {
            formatPos = Resources.Load("Prefabs/UI/formationPos") as GameObject;
        }
        for (int i = 0; i < PlayerInfo.teamSize; i++) {
            formatPosesTrans[i] = NGUITools.AddChild(gameObject, formatPos).GetComponent<Transform>();
            formatPosesTrans[i].localScale *= .8f;
        }
      
    }

    bool heroesLoaded;

    public static bool enableDistribution = true;
    /// <summary>
    /// This is the squared 2D distance under which a released hero counts as dropped on another;
    /// 0.03 means a distance of about 0.17 in pos2D units.
    /// </summary>
    float exchangeThreshold = .03f;
    /// <summary>
    /// Each hero gets two UIButtonMessage components aimed at this troop, one for press and one for
    /// release, which drive the drag-and-swap handlers. A hero already in the slot is destroyed
    /// before it is replaced.
    /// </summary>
    public void LoadFiveHeroes() {
        lsMyHero myHero;
        for (int i = 0; i < PlayerInfo.teamSize; i++) {
            myHero = NGUITools.AddChild(gameObject, heroPrefab).GetComponent<lsMyHero>();
            UIButtonMessage btnMsg = myHero.gameObject.AddComponent<UIButtonMessage>();
            btnMsg.target = gameObject;
            btnMsg.trigger = UIButtonMessage.Trigger.OnPress;
            btnMsg.functionName = "OnUnitPressed";

            btnMsg = myHero.gameObject.AddComponent<UIButtonMessage>();
            btnMsg.target = gameObject;
            btnMsg.trigger = UIButtonMessage.Trigger.OnRelease;
            btnMsg.functionName = "OnUnitReleased";

            myHero.distriIndex = i;
            if (fiveHeroes[i] != null) {
                DestroyImmediate(fiveHeroes[i].gameObject);
            }
            fiveHeroes[i] = myHero;
            myHero.trans.localPosition = new Vector3(myHero.trans.localPosition.x, myHero.trans.localPosition.y, -50f);
        }
    }

    public void ShowDead() {
        for (int i = 0; i < PlayerInfo.teamSize; i++) {
            if (fiveHeroes[i].isDead) {
                fiveHeroes[i].Show();
            }
        }
    }


    public Transform[] formatPosesTrans;

    public static bool[] casualty;

    /// <summary>
    /// The order matters: BattleManager slots are cleared before heroes are re-registered, and the
    /// heroes must exist before positions are assigned.
    /// </summary>
    public void SetFormation() {
        for (int i = 0; i < MAX_POS; i++) {
            BattleManager.myHeroes[i] = null;
        }
        if (!heroesLoaded) {
            LoadFiveHeroes();
            heroesLoaded = true;
        }
        for (int i = 0; i < PlayerInfo.teamSize; i++) {
            formatPosesTrans[i].GetComponent<UITexture>().MakePixelPerfect();
            formatPosesTrans[i].localScale *= .5f;
        }
        int formaIndex = GameManager.instance.GetPlayerData().formation;

        int[] formationPositions = FormationTable.GetOneFormation(formaIndex).position;
        Vector3[] poses;
        if (!GlobalInfo.inBattle) {
            poses = distriPoses;
        }
        else {
            poses = battlePoses;
        }

        //if inBattle use all heroes
        //in FightFriend page use 4 heroes and the 5th is a friend whose heroInfo is specified from server
        HeroInfo[] myHs = GlobalInfo.myTeamArr;
        // The team array is copied into a teamSize-long array, and entry 4 comes from
        // FightFriendsPage.friendInfo, so camp data can point at the friend.
        myHeroesArray = new HeroInfo[PlayerInfo.teamSize];
        for (int i = 0; i < myHs.Length; i++) {
            myHeroesArray[i] = myHs[i];
        }
        myHeroesArray[4] = FightFriendsPage.friendInfo;

        int[] campData = GameManager.instance.GetCampData();
        HeroInfo info;
        lsMyHero myHero;
        for (int i = 0; i < PlayerInfo.teamSize; i++) {
            myHero = fiveHeroes[i] as lsMyHero;

            // A camp entry of -1 marks an empty column whose hero gets null info; any other value
            // indexes myHeroesArray.
            if (campData[i] == -1) {
                info = null;
            }
            else {
                info = myHeroesArray[campData[i]];
            }

            // A formation position of 0 keeps the column's slot in the first row; any other value
            // adds teamSize. With teamSize 5, column 2 with position 1 gets teamIndex 7, which on
            // the formation page is (0, -120, -52).
            fiveHeroes[i].teamIndex = formationPositions[i] == 0 ? fiveHeroes[i].distriIndex : fiveHeroes[i].distriIndex + PlayerInfo.teamSize;

            fiveHeroes[i].trans.localPosition = poses[fiveHeroes[i].teamIndex];
            if (!GlobalInfo.inBattle) {
                formatPosesTrans[i].localPosition = fiveHeroes[i].trans.localPosition + new Vector3(2, -105f, 4f);
            }
            else {
                formatPosesTrans[i].localPosition = fiveHeroes[i].trans.localPosition + new Vector3(2, -105f, 4f);
            }

            myHero.heroInfo = info;
            myHero.distriIndex = i;

            int index = fiveHeroes[i].teamIndex;
            if (GlobalInfo.inBattle) {
                BattleManager.myHeroes[index] = fiveHeroes[i] as lsMyHero;
            }
        }


        // When the previous battle did not finish, heroes in slots flagged in casualty die again,
        // and a new lsCeaseTimeMsg is constructed for each one.
        if (!BattleOverChecker.lastBattleIsOver) {
            for (int i = 0; i < casualty.Length; i++) {
                if (casualty[i] && BattleManager.myHeroes[i] != null) {
                    BattleManager.myHeroes[i].Die();
                    new lsCeaseTimeMsg();
                }
            }
        }

        // In battle, a click handler is added so dead heroes can be tapped for revival.
        if (GlobalInfo.inBattle) {
            UIButtonMessage btnMsg;
            for (int i = 0; i < PlayerInfo.teamSize; i++) {
                btnMsg = fiveHeroes[i].gameObject.AddComponent<UIButtonMessage>();
                btnMsg.target = gameObject;
                btnMsg.functionName = "OnHeroClick";
                btnMsg.trigger = UIButtonMessage.Trigger.OnClick;
            }
        }
    }
    public static HeroInfo[] myHeroesArray = new HeroInfo[4];
    public void ShowDistriBkPos() {
        for (int i = 0; i < PlayerInfo.teamSize; i++) {
            NGUITools.SetActive(formatPosesTrans[i].gameObject, true);
        }
    }

    public void HideDistriBkPos() {
        for (int i = 0; i < PlayerInfo.teamSize; i++) {
            NGUITools.SetActive(formatPosesTrans[i].gameObject, false);
        }
    }

    public void ReviveHero(int heroUid) {
        for (int i = 0; i < PlayerInfo.teamSize; i++) {
            if (fiveHeroes[i].heroInfo != null && fiveHeroes[i].heroInfo.heroId == heroUid) {
                (fiveHeroes[i] as lsMyHero).Revive();
            }
        }
    }

    /// <summary>
    /// Every hero stops finger dragging, moves on and has its walk sound turned off. firstAliveHero
    /// is overwritten on each match, so the sound goes to the highest column that has info and is
    /// alive, or to column 0 if none is.
    /// </summary>
    public void PlayWalk() {
        int firstAliveHero = 0;
        lsMyHero myHero;
        for (int i = 0; i < PlayerInfo.teamSize; i++) {
            myHero = fiveHeroes[i] as lsMyHero;
            myHero.StopMovingWithFinger();
            myHero.MoveOn();
            myHero.walkSoundEnabled = false;
            if (myHero.heroInfo != null && !myHero.isDead) {
                firstAliveHero = i;
            }
        }
        (fiveHeroes[firstAliveHero] as lsMyHero).walkSoundEnabled = true;
    }

    /// <summary>
    /// Presses with more than one touch are ignored. During the level 1 guide step outside battle,
    /// only the hero at teamIndex 5 can be picked up.
    /// </summary>
    void OnUnitPressed(GameObject go) {
        if (!enableDistribution) { return; }
        if (Input.touches.Length > 1) { return; }
        lsMyHero.firstTouchDownPos = UICamera.currentTouch.pos;
        lsMyHero hero = go.GetComponent<lsMyHero>();

        //newer guide 1 !!!!!!!
        if (NEWER.guideStep == NEWER.LEVEL1_FUBEN && GameManager.instance.playerManager.playerData.level == 1 && !GlobalInfo.inBattle && hero.teamIndex != 5) {
            return;
        }
        hero.MoveWithFinger();
    }
    /// <summary>
    /// Squared 2D distances to the other heroes decide the drop. If even the closest is beyond
    /// exchangeThreshold, the hero snaps back to its own slot in the current table. Otherwise the
    /// first hero whose distance matches the minimum within 2e-4 becomes the swap partner.
    /// </summary>
    void OnUnitReleased(GameObject go) {
        if (!enableDistribution) { return; }
        lsMyHero origin = go.GetComponent<lsMyHero>();
        List<float> offsets = new List<float>();
        for (int i = 0; i < PlayerInfo.teamSize; i++) {
            if (i == origin.distriIndex) { continue; }
            float offset = Vector2.SqrMagnitude(origin.pos2D - fiveHeroes[i].pos2D);
            offsets.Add(offset);
        }
        float minOffset = Mathf.Min(offsets.ToArray());

        if (minOffset > exchangeThreshold) {
            if (GlobalInfo.inBattle) {
                origin.trans.localPosition = battlePoses[origin.teamIndex];
            }
            else {
                origin.trans.localPosition = distriPoses[origin.teamIndex];
            }
        }
        else {
            int whichPos = 0;
            for (int i = 0; i < PlayerInfo.teamSize; i++) {
                if (i == origin.distriIndex) { continue; }
                float offset = Vector2.SqrMagnitude(origin.pos2D - fiveHeroes[i].pos2D);
                float offsetSub = Mathf.Abs(offset - minOffset);
                if (offsetSub < 2e-4f) {
                    whichPos = i;
                    //newer guide 1 !!!!!!!
                    if (!GlobalInfo.inBattle && NEWER.guideStep == NEWER.LEVEL1_FUBEN && GameManager.instance.playerManager.playerData.level == 1 && whichPos != 1) {
                        origin.teamIndex = origin.teamIndex;
                        return;
                    }
                    ExchangeHeroes(origin, fiveHeroes[whichPos] as lsMyHero);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Swaps the two columns' camp entries in a copy and stores it. It then swaps teamIndex, whose
    /// lsMyHero setter moves each hero to its new slot, and swaps distriIndex. Both heroes are
    /// written back into fiveHeroes at their new columns, so array position still equals
    /// distriIndex.
    /// </summary>
    void ExchangeHeroes(lsMyHero origin, lsMyHero target) {
        Log_QL.Debug("exchange");
        int[] originCamp = GameManager.instance.GetCampData();
        int[] camp = new int[PlayerInfo.teamSize];
        for (int i = 0; i < PlayerInfo.teamSize; i++) {
            camp[i] = originCamp[i];
        }

        int temp = camp[origin.distriIndex];
        camp[origin.distriIndex] = camp[target.distriIndex];
        camp[target.distriIndex] = temp;

        GameManager.instance.SetCampData(camp);

        temp = origin.teamIndex;
        origin.teamIndex = target.teamIndex;
        target.teamIndex = temp;

        temp = origin.distriIndex;
        origin.distriIndex = target.distriIndex;
        target.distriIndex = temp;
        fiveHeroes[origin.distriIndex] = origin;
        fiveHeroes[target.distriIndex] = target;

        if (GlobalInfo.inBattle) {
            BattleManager.myHeroes[origin.teamIndex] = origin;
            BattleManager.myHeroes[target.teamIndex] = target;
        }
        //newer guide 1 !!!!!!!
        if (NEWER.guideStep == NEWER.LEVEL1_FUBEN && GameManager.instance.playerManager.playerData.level == 1 && !GlobalInfo.inBattle) {
            MyArmyPage.instance.SendMessage("Newer_HighLightFightBtn");
        }
    }

    /// <summary>
    /// Only dead, non-helper heroes react, and only in battle during cease time and outside
    /// auto-fight mode; the heroId is sent to the fighting page's CheckClientReviving.
    /// </summary>
    void OnHeroClick(GameObject go) {
        if (FightingPage.inAutoFightMode) { return; }
        lsHero hero = go.GetComponent<lsHero>();
        if (!hero.isDead || hero.isNPCHelper) {
            return;
        }
        if (GlobalInfo.inBattle && BattleManager.inCeaseTime) {
            int heroUid = go.GetComponent<lsHero>().heroInfo.heroId;
            FightingPage.instanceOfThisType.SendMessage("CheckClientReviving", heroUid);
        }
    }
}
