/*
 * Runs the pre-battle formation screen: a horizontal strip of formation icons under formatsMt that
 * the player drags or steps through with arrow buttons, snapping to one formation and saving its
 * id in the player data. ShowPageInfo builds the strip from the player's formation list and places
 * it on the current formation. OnPress, FixedUpdate and OnDrag track a drag, FormatSliderReleased
 * picks the index, and SliderReleased2 animates the snap and then calls MyTroop.SetFormation.
 * Level-gated tutorial steps share the guide fields guidingInfoText, guidingInfoOverCallBack and
 * blackMaskFunc, and each step names the method the next finished text or mask click should call.
 */
using UnityEngine;
using System.Collections;

public class MyArmyPage : Page
{
	/// <summary>
	/// Shared with whoever opens this page. An empty value makes the back button use the default
	/// Return2Level route; otherwise its backPageCommand and backPageParam are sent back. It is
	/// cleared on hide and after returning.
	/// </summary>
	public static PageParam pageParam;
    public Transform formatsMt;
    public Animation formatsAnim;
	/// <summary>
	/// Spacing between formation icons: icon i sits at i * 600, and centring index k means moving
	/// formatsMt to x = -k * 600.
	/// </summary>
	float formatItemWidth = 600;

    int noOfFormations = 3;
    /// <summary>
    /// Initial list only; ShowPageInfo replaces it, and noOfFormations, with the player's own
    /// formations.
    /// </summary>
    int[] formatIds = new int[] { 27, 9, 1 };
    public MyTroop myTroop;
	
	public static MyArmyPage instance;
	private GameObject fightBtn;
	
	/// <summary>
	/// Index into formatIds of the centred formation; snaps, arrow steps and the description text
	/// all read it.
	/// </summary>
	int currFormatIndex = 0;

	GameObject leftBtn;
	GameObject rightBtn;
	/// <summary>
	/// Strip position captured in Awake; OnDrag clamps against it.
	/// </summary>
	Vector3 initMtLocalPos;
	UISprite leftArrow;
	UISprite rightArrow;
	public int formation;
	UILabel formatInfoLabel;
	GameObject jobInstruPrefab;
	GameObject fingerNewerAnim;
	GameObject jobInstruObj;
	GameObject jobInstruObj2;
	GameObject newerUI_formation;
	GameObject newerUI_unit;

	/// <summary>
	/// Drag tracking: startX and startTime open the window used for release speed, and lastX and
	/// lastTime hold the latest sample from FixedUpdate.
	/// </summary>
	float speed;
	float startTime;
	float startX;
	float lastTime;
	float lastX;

	/// <summary>
	/// While the level 1 job icons are shown, the guide label is narrowed by 20 and shifted right
	/// by 30; SwitchJobInstru stage two restores both.
	/// </summary>
	int lineWidth = 20;
	Vector3 lineOffsetVec = new Vector3(30f, 0f, 0f);
	/// <summary>
	/// Length of the first tutorial paragraph; Check2ndIcon waits until the typed guide text grows
	/// past it.
	/// </summary>
	int inf1Length = StringResource.newer_typeInfo_str.Length;
	
	// Use this for initialization
	void Awake()
	{
		instance = this;
		initMtLocalPos = formatsMt.localPosition;
		
		leftFunc = "Return2Level";
        title = "buzhen";

        // Caches widgets by exact child name; a child that is not found leaves its field null.
        Transform[] children = GetComponentsInChildren<Transform>();
        for (int i = 0; i < children.Length; ++i)
        {
            if ("fightBtn" == children[i].name)
            {
                fightBtn = children[i].gameObject;
            }
            else if ("LeftButton" == children[i].name)
            {
                leftBtn = children[i].gameObject;
            }
            else if ("RightButton" == children[i].name)
            {
                rightBtn = children[i].gameObject;
            }
			else if("leftArrow" == children[i].name)
			{
				leftArrow = children[i].GetComponent<UISprite>();
			}
			else if("rightArrow" == children[i].name)
			{
				rightArrow = children[i].GetComponent<UISprite>();
			}
			else if("newerGuiding" == children[i].name)
			{
				newerUI_formation = children[i].gameObject;
				NGUITools.SetActive(children[i].gameObject, false);
            }
            else if ("newerGuiding_exchange" == children[i].name)
            {
                newerUI_unit = children[i].gameObject;
                NGUITools.SetActive(children[i].gameObject, false);
                Vector3 pos = children[i].localPosition;
                pos.z = -186;
                children[i].localPosition = pos;
            }
			else if("formatInfoLabel" == children[i].name)
			{
				formatInfoLabel = children[i].GetComponent<UILabel>();
				// Adds the text tweener if missing, because ShowPageInfo, FormatSliderReleased and
				// both arrow handlers call StartEffect on it.
				if(formatInfoLabel.GetComponent<AlphaTextTweener>() == null)
					formatInfoLabel.gameObject.AddComponent<AlphaTextTweener>();
            }
            else if ("fingerNewerAnim" == children[i].name)
            {
                fingerNewerAnim = children[i].gameObject;
            }
            // The job-info prefab is loaded only if the player is level 1 when Awake runs; the
            // level 1 tutorial in ShowPageInfo and Check2ndIcon instantiate it.
            if (playerLevel == 1)
            {
                jobInstruPrefab = Resources.Load(LSString.lsTemplate + "myArmyPageNewerJobInfo") as GameObject;
            }
        }
	}

    private void OnFightDown()
    {
        Log_QL.Debug("Fight Button is down");
		// Returns without starting the fight when current energy is below the selected level's
		// energy cost.
		if(GameManager.instance.playerManager.playerData.currentEnergy < LevelPage.selectedLevel.energy)
        {
            Log_QL.Debug("not enough energy");
			return;
        }

        // Marks battle state and passes the same page parameter on to the fighting page before
        // GameGUI switches to it.
        GlobalInfo.inBattle = true;
		FightingPage.pageParam = pageParam;
		
		GameGUI.instance.SendMessage ("ToFightingPage");
    }

    /// <summary>
    /// Shared hint object: ShowNewFormation hides it, ShowInfoAboutFormation shows it, and
    /// HideGuideGirl destroys it after the level 5 step.
    /// </summary>
    public static GameObject newFormationInstru = null;

	public override float ShowPageInfo ()
	{
        GlobalInfo.inBattle = false;
		// With no parameter no back receiver is set here; otherwise this page receives it, and
		// Return2Level routes back.
		if(pageParam.isEmpty)
		{
			leftFuncReceiver = null;
		}
		else
		{
			leftFuncReceiver = gameObject;
		}
		formatIds = GameManager.instance.playerManager.GetFormations ();
        noOfFormations = formatIds.Length;
        // A single formation cannot be swiped, so both arrow buttons are hidden and the fade loop
        // is not started.
        if (noOfFormations == 1)
        {
            NGUITools.SetActive(leftBtn, false);
            NGUITools.SetActive(rightBtn, false);
        }
        else
        {
            NGUITools.SetActive(leftBtn, true);
            NGUITools.SetActive(rightBtn, true);
            // Started by name so HidePageInfo can stop it by the same string.
            StartCoroutine("FadeArrowSprite");
        }
		GameObject go;
		Transform mt;
        int[] pos;
        GameObject formatmt = Resources.Load("lsTemplate/formats") as GameObject;
        for (int i = 0; i < noOfFormations; ++ i)
        {
            Data.FormationData formation = DAO.FormationTable.GetOneFormation(formatIds[i]);
            pos = formation.position;
            // Each formation gets a copy of the template under the strip. Its own UIPanel is
            // removed immediately, and the copy is offset by i * 600, so the third icon sits at x
            // 1200.
            go = NGUITools.AddChild(formatsMt.gameObject, formatmt);
            UIPanel panel = go.GetComponent<UIPanel>();
            if (panel)
                DestroyImmediate(panel);
            FormatIcons fi = go.GetComponent<FormatIcons>();
            fi.formatPos = pos;
            fi.formatNameLabel.text = formation.name;
            mt = go.GetComponent<Transform>();
            mt.localPosition += new Vector3(i * formatItemWidth, 0.0f, 0.0f);
        }
       
		MyTroop.enableDistribution = true;
        int currFormatId = GameManager.instance.playerManager.playerData.formation;
        // Finds the player's saved formation in the list; if it is absent, currFormatIndex keeps
        // its previous value, which is 0 on first show.
        for (int j = 0; j < formatIds.Length; ++j)
		{
            if (currFormatId == formatIds[j])
			{
                currFormatIndex = j;
				break;
			}
		}
		
		// Puts the strip straight on the current formation without animation, e.g. index 2 gives x
		// -1200.
		formatsMt.localPosition = new Vector3(-currFormatIndex * formatItemWidth, formatsMt.localPosition.y, formatsMt.localPosition.z);
		Data.FormationData curFormation = DAO.FormationTable.GetOneFormation(formatIds[currFormatIndex]);
		
		formatInfoLabel.GetComponent<AlphaTextTweener>().StartEffect(curFormation.information);
        myTroop.SetFormation();

        // Level 1 tutorial: shows the first job icon and starts Check2ndIcon to add the second
        // when the text reaches its second paragraph. It also narrows the guide label and, once
        // the text finishes, arms SwitchJobInstru for the next mask click.
        if (NEWER.guideStep == NEWER.LEVEL1_FUBEN && playerLevel == 1)
        {
            gameGUI.SetGuideGirlActive(true, LSString.newFunc);

            jobInstruObj = NGUITools.AddChild(gameObject, jobInstruPrefab);
			jobInstruObj.transform.localPosition = new Vector3(-20f, -290f, -860);
            jobInstruObj.GetComponent<MyArmyPageNewerJobInfo>().SwitchInstru(0);

            StartCoroutine(func_Check2ndIcon);

            guidingInfoText = StringResource.newer_typeInfo_str + "\n\n" + StringResource.newer_typeInfo_dod;
            guidingInfoLabel.lineWidth -= lineWidth;
            guidingInfoLabel.transform.localPosition += lineOffsetVec;

            blackMaskFunc = LSString.nullfunc;
            guidingInfoOverCallBack = SetMsg2SwitchJobInstru;
        }
        else if (NEWER.guideStep == NEWER.LEVEL5_NEW_FORMATION && playerLevel == 5)
		{
            ShowNewFormation();
        }
        else if (NEWER.guideStep == NEWER.LEVEL20_NEWFORMATION && playerLevel == 20)
        {
            ShowNewFormation();
            NEWER.ToNextStep();
        }
        else if (NEWER.guideStep == NEWER.LEVEL35_NEW_FORMATION && playerLevel == 35)
        {
            ShowNewFormation();
            NEWER.ToNextStep();
        }
        else if (NEWER.guideStep == NEWER.LEVEL50_NEW_FORMATION && playerLevel == 50)
        {
            ShowNewFormation();
            NEWER.ToNextStep();
        }
        else if (NEWER.guideStep == NEWER.LEVEL65_NEW_FORMATION && playerLevel == 65)
        {
            ShowNewFormation();
            NEWER.ToNextStep();
        }
        else if (NEWER.guideStep == NEWER.LEVEL80_NEW_FORMATION && playerLevel == 80)
        {
            ShowNewFormation();
            NEWER.ToNextStep();
        }
        else if (NEWER.guideStep == NEWER.LEVEL100_NEW_FORMATION && playerLevel == 100)
        {
            ShowNewFormation();
            NEWER.ToNextStep();
        }

        return 0.1f;
	}

    /// <summary>
    /// Polls every 0.1 s until the typed guide text is longer than the first paragraph, then adds
    /// the second job icon at y -356, which is 66 below the first.
    /// </summary>
    IEnumerator Check2ndIcon()
    {
        WaitForSeconds wfs = new WaitForSeconds(.1f);
        while (guidingInfoLabel.text.Length <= inf1Length)
        {
            yield return wfs;
        }
		jobInstruObj2 = NGUITools.AddChild(gameObject, jobInstruPrefab);
        jobInstruObj2.transform.localPosition = new Vector3(-20f, -356f, -860);
        jobInstruObj2.GetComponent<MyArmyPageNewerJobInfo>().SwitchInstru(1);
        StopCoroutine(func_Check2ndIcon);
    }
    /// <summary>
    /// Coroutine name used to start and stop Check2ndIcon by string.
    /// </summary>
    const string func_Check2ndIcon = "Check2ndIcon";

    int jobInstruStep = 0;
    /// <summary>
    /// Guide-text callback: makes the next mask click call SwitchJobInstru.
    /// </summary>
    private void SetMsg2SwitchJobInstru()
    {
        blackMaskFunc = "SwitchJobInstru";
    }

    /// <summary>
    /// Advances the level 1 job tutorial one stage per call. Stage 1 swaps in the second text and
    /// instruction and removes the second icon. Stage 2 removes the first icon, shows the drag hint
    /// and undoes the label narrowing from ShowPageInfo. Any later stage closes the guide and shows
    /// the unit-swap finger.
    /// </summary>
    void SwitchJobInstru()
	{
		jobInstruStep ++;
		if( jobInstruStep == 1)
		{
            blackMaskFunc = LSString.nullfunc;
            string str = StringResource.newer_typeInfo_gen + "\n\n[ffff96]" + StringResource.newer_job_information;
            guidingInfoText = str;
            jobInstruObj.GetComponent<MyArmyPageNewerJobInfo>().SwitchInstru(2);
            guidingInfoOverCallBack = SetMsg2SwitchJobInstru;
            Destroy(jobInstruObj2);
        }
		else if(jobInstruStep == 2)
		{
			Destroy(jobInstruObj);
            guidingInfoText = StringResource.newer_drag;
            blackMaskFunc = LSString.nullfunc;
            guidingInfoLabel.lineWidth += lineWidth;
            guidingInfoLabel.transform.localPosition -= lineOffsetVec;
		}
		else
		{
			Destroy(jobInstruObj);
			
			gameGUI.SetGuideGirlActive(false);
			gameGUI.SetBlackMaskActive(false);

			SetUnitFingerActive(true);
		}
	}

	void SetFormationFingerActive(bool active)
	{
		NGUITools.SetActive(newerUI_formation, active);
    }

    /// <summary>
    /// Opens the new-formation guide: it masks the screen, uses newFunc at level 5 and goodMsg
    /// otherwise, and hides the shared hint. If the level table grants a formation at the player's
    /// level, its layout is shown in gameGUI.newFormationInfo; SetBlackMaskMsg runs once the text
    /// is done.
    /// </summary>
    void ShowNewFormation()
    {
        gameGUI.SetBlackMaskActive(true);
        if (playerLevel == 5)
            gameGUI.SetGuideGirlActive(true, LSString.newFunc);
        else
            gameGUI.SetGuideGirlActive(true, LSString.goodMsg);

        NGUITools.SetActive(newFormationInstru, false);

        guidingInfoText = StringResource.TEXT_EARN_NEW_FORMATION;
		guidingInfoOverCallBack = SetBlackMaskMsg;

        Data.PlayerLevelData levelData = DAO.PlayerLevelTable.GetCardData(GameManager.instance.playerManager.playerData.level);
        if (levelData.formation != 0)
        {
            NGUITools.SetActive(gameGUI.newFormationInfo.gameObject, true);
            Data.FormationData formationData = DAO.FormationTable.GetOneFormation(levelData.formation);
            gameGUI.newFormationInfo.formatPos = formationData.position;
        }
    }

    /// <summary>
    /// At level 5 the next mask click first explains the formation and then hides the guide; at
    /// other levels it hides the guide at once.
    /// </summary>
    void SetBlackMaskMsg()
    {
        if (playerLevel == 5)
            blackMaskFunc = "ShowInfoAboutFormation";
        else
            blackMaskFunc = func_HideGuideGirl;
    }

    const string func_HideGuideGirl = "HideGuideGirl";

    /// <summary>
    /// Clears the guide text and swaps the formation preview for the shared hint; the following
    /// click hides the guide.
    /// </summary>
    void ShowInfoAboutFormation()
	{
        guidingInfoLabel.text = string.Empty;
        NGUITools.SetActive(gameGUI.newFormationInfo.gameObject, false);
        NGUITools.SetActive(newFormationInstru, true);
        blackMaskFunc = func_HideGuideGirl;
	}

	void HideGuideGirl()
	{
        NGUITools.SetActive(gameGUI.newFormationInfo.gameObject, false);
        gameGUI.SetGuideGirlActive(false);
		gameGUI.SetBlackMaskActive(false);
        // Only during the level 5 step: points the finger at the strip and destroys the shared
        // hint, so the next swipe release continues the tutorial in FormatSliderReleased.
        if (NEWER.guideStep == NEWER.LEVEL5_NEW_FORMATION && playerLevel == 5)
        {
            SetFormationFingerActive(true);
            newerUI_formation.SendMessage("FormationPlayAnim");
            Destroy(newFormationInstru);
        }
    }

	/// <summary>
	/// Hides the unit finger and masks the screen; at the level 1 step it has NEWER highlight the
	/// fight button, which HidePageInfo later restores.
	/// </summary>
	void Newer_HighLightFightBtn()
	{
		SetUnitFingerActive(false);
        gameGUI.SetBlackMaskActive(true);
        blackMaskFunc = LSString.nullfunc;
        if (NEWER.guideStep == NEWER.LEVEL1_FUBEN && playerLevel == 1)
		{
            NEWER.MakeNewer(fightBtn);
		}
	}

	void SetUnitFingerActive(bool active)
	{
		NGUITools.SetActive(newerUI_unit, active);
		if(active)
		{
			fingerNewerAnim.SendMessage("UnitFingerAnim");
		}
	}

    /// <summary>
    /// Stops the arrow fade and clears the page parameter. At the level 1 step it records the team
    /// tutorial as seen in the per-player file, and it undoes the fight-button highlight if that is
    /// still active.
    /// </summary>
    public override float HidePageInfo()
    {
        StopCoroutine("FadeArrowSprite");
        pageParam.Empty();
        if (NEWER.guideStep == NEWER.LEVEL1_FUBEN && playerLevel == 1)
        {
            teamExInstructed = true;
        }
		if(NEWER.isNEWERBtn(fightBtn.gameObject))
		{
			NEWER.RecoverNewer(fightBtn);
			gameGUI.SetBlackMaskActive(false);
		}

        return 0.2f;
    }

    /// <summary>
    /// A press opens a drag window at the current strip x. A release turns the distance moved since
    /// the window start into units per second, e.g. -300 over 0.3 s gives -1000, then calls
    /// FormatSliderReleased.
    /// </summary>
    private void OnPress(bool press)
    {
        presssed = press;
        if (press)
        {
            speed = 0;
            startTime = Time.time;
            startX = formatsMt.localPosition.x;
            lastTime = startTime;
        }
        else
        {
            float time = Time.time - startTime;
            float len = formatsMt.localPosition.x - startX;
            speed = len / time;
            FormatSliderReleased();
        }
    }

    bool presssed = false;

    /// <summary>
    /// While pressed, samples the strip position at most every 0.2 s. Once the window is older than
    /// 0.4 s its start moves to the previous sample, so release speed reflects only the end of a
    /// long drag.
    /// </summary>
    private void FixedUpdate()
    {
        if (!presssed)
            return;
        float currentTime = Time.time;
        if (currentTime - lastTime > 0.2f)
        {
            if (currentTime - startTime > 0.4f)
            {
                startX = lastX;
                startTime = lastTime;
            }
            lastTime = currentTime;
            lastX = formatsMt.localPosition.x;
        }
    }

    private void OnDrag(Vector2 delta)
    {
        // Moves the strip by twice the pointer delta and clamps it just inside the first and last
        // icons. With three formations and a start x of 0 that range is -1199.9 to -0.1; y and z
        // are reset to their start values.
        float len = formatsMt.localPosition.x + delta.x * 2;
        len = Mathf.Clamp(len, initMtLocalPos.x - (noOfFormations - 1) * formatItemWidth + 0.1f, initMtLocalPos.x - 0.1f);
        formatsMt.localPosition = new Vector3(len, initMtLocalPos.y, initMtLocalPos.z);
    }

    const string func_SliderReleased2 = "SliderReleased2";

    /// <summary>
    /// Builds a 0.2 s legacy clip that moves strip x from its current value to -600 times the
    /// current index, holding y and z, plays it, and saves the chosen formation id. It then
    /// refreshes the troop layout after the clip time on a swipe, or at once for the arrow buttons.
    /// </summary>
    private IEnumerator SliderReleased2(bool awake)
    {
        AnimationClip lerp2Steady = new AnimationClip();
        lerp2Steady.legacy = true;
        Keyframe moveX0 = new Keyframe(0.0f, formatsMt.localPosition.x);
        Keyframe moveX1 = new Keyframe(0.2f, -formatItemWidth * currFormatIndex);

        Keyframe moveY0 = new Keyframe(0.0f, formatsMt.localPosition.y);
        Keyframe moveY1 = new Keyframe(0.2f, formatsMt.localPosition.y);

        Keyframe moveZ0 = new Keyframe(0.0f, formatsMt.localPosition.z);
        Keyframe moveZ1 = new Keyframe(0.2f, formatsMt.localPosition.z);

        AnimationCurve movex = new AnimationCurve();
        AnimationCurve movey = new AnimationCurve();
        AnimationCurve movez = new AnimationCurve();

        movex.AddKey(moveX0);
        movex.AddKey(moveX1);

        movey.AddKey(moveY0);
        movey.AddKey(moveY1);

        movez.AddKey(moveZ0);
        movez.AddKey(moveZ1);

        lerp2Steady.SetCurve(string.Empty, typeof(Transform), LSString.LocalPositionX, movex);
        lerp2Steady.SetCurve(string.Empty, typeof(Transform), LSString.LocalPositionY, movey);
        lerp2Steady.SetCurve(string.Empty, typeof(Transform), LSString.LocalPositionZ, movez);

        string animName = "2Steady";
        formatsAnim.AddClip(lerp2Steady, animName);

        formatsAnim.Play(animName);

        GameManager.instance.GetPlayerData().formation = formatIds[currFormatIndex];

        if (!awake)
            yield return new WaitForSeconds(0.2f);
        else
            yield return new WaitForSeconds(0.0f);

        myTroop.SetFormation();
    }

    void FormatSliderReleased()
    {
        FormatSliderReleased(false);
    }

    /// <summary>
    /// Projects the release 0.3 s ahead at drag speed and picks the icon whose ±300 band holds that
    /// x. With three formations, x -500 and speed -1000 give a target of -800. That is not above
    /// -300 or below -900, and it falls in index 1's band from -900 to -300, so index 1 is chosen.
    /// </summary>
    void FormatSliderReleased(bool awake)
    {
        float targetX = formatsMt.localPosition.x + speed * 0.3f;

        // Anything past half an icon before the first snaps to index 0, and anything beyond half
        // an icon after the last snaps to the last index, so flings cannot overshoot.
        if (targetX > -formatItemWidth / 2)
        {
            currFormatIndex = 0;
        }
        else if (targetX < formatItemWidth / 2 - (noOfFormations - 1) * formatItemWidth)
        {
            currFormatIndex = noOfFormations - 1;
        }
        else
        {
            for (int i = 1; i < noOfFormations - 1; ++i)
            {
                if (targetX > -formatItemWidth / 2 + i * -formatItemWidth &&
                    targetX < formatItemWidth / 2 + i * -formatItemWidth)
                {
                    currFormatIndex = i;
                    Log_QL.Debug("currFormatIndex" + i);
                    break;
                }
            }
        }

        // Started by name because the coroutine takes the awake flag as its single argument.
        StartCoroutine(func_SliderReleased2, awake);

        // Level 5 tutorial: a real swipe, not an arrow step, closes the finger hint and shows the
        // formation text; its callback leads to OnPanelClickLv5, which advances the step.
        if (!awake && NEWER.guideStep == NEWER.LEVEL5_NEW_FORMATION && playerLevel == 5)
        {
            SetFormationFingerActive(false);
            gameGUI.SetBlackMaskActive(true);
            gameGUI.SetGuideGirlActive(true);
            guidingInfoText = StringResource.INFO_FORMATION_YAN;
            guidingInfoOverCallBack = SetMsg;
        }

        Data.FormationData curFormation = DAO.FormationTable.GetOneFormation(formatIds[currFormatIndex]);
        formatInfoLabel.GetComponent<AlphaTextTweener>().StartEffect(curFormation.information);
    }

    void SetMsg()
    {
        blackMaskFunc = "OnPanelClickLv5";
    }

    void OnPanelClickLv5()
    {
        gameGUI.SetGuideGirlActive(false);
        gameGUI.SetBlackMaskActive(false);
        NEWER.ToNextStep();
    }

    /// <summary>
    /// Steps one formation left, stopping at 0, snaps without the swipe delay and updates the
    /// description.
    /// </summary>
    void OnLeftClick()
    {
        if (currFormatIndex > 0)
            currFormatIndex--;

        StartCoroutine(func_SliderReleased2, true);
        formatInfoLabel.GetComponent<AlphaTextTweener>().StartEffect(DAO.FormationTable.GetOneFormation(formatIds[currFormatIndex]).information);
    }

    /// <summary>
    /// Mirror of OnLeftClick, capped at the last index.
    /// </summary>
    void OnRightClick()
    {
        if (currFormatIndex < noOfFormations - 1)
            currFormatIndex++;

        StartCoroutine(func_SliderReleased2, true);
        formatInfoLabel.GetComponent<AlphaTextTweener>().StartEffect(DAO.FormationTable.GetOneFormation(formatIds[currFormatIndex]).information);
    }

    /// <summary>
    /// Endless pulse of both arrows. Alpha rises in 0.1 steps every 0.06 s until it passes 1, holds
    /// for 0.4 s, falls the same way until below 0, then rests 2 s. It runs until HidePageInfo
    /// stops it.
    /// </summary>
    protected IEnumerator FadeArrowSprite()
    {
        WaitForSeconds wfs = new WaitForSeconds(0.06f);
        while (true)
        {
            float alpha = 0f;
            while (alpha <= 1f)
            {
                alpha += .1f;
                leftArrow.alpha = alpha;
                rightArrow.alpha = alpha;
                yield return wfs;
            }
			
			yield return new WaitForSeconds(0.4f);
			
            while (alpha >= 0f)
            {
                alpha -= .1f;
                leftArrow.alpha = alpha;
                rightArrow.alpha = alpha;
                yield return wfs;
            }
			
			yield return new WaitForSeconds(2f);
			
        }
    }

    /// <summary>
    /// Back-button target named by leftFunc. Without a page parameter it asks GameGUI for its
    /// default Return2Level; otherwise it sends the parameter's command and argument. If sending
    /// throws, it resends leftFunc with DontRequireReceiver, and the parameter is cleared either
    /// way.
    /// </summary>
    private void Return2Level()
    {
        try
        {
			if(pageParam.isEmpty)
			{
				gameGUI.SendMessage("Return2Level");
			}
			else
			{
				GameGUI.instance.gameObject.SendMessage(pageParam.backPageCommand, pageParam.backPageParam);
			}
		}
        catch
        {
            GameGUI.instance.gameObject.SendMessage(leftFunc, SendMessageOptions.DontRequireReceiver);
        }

		pageParam.Empty();
	}

    string _path;
    /// <summary>
    /// Built once per page instance from the persistent data folder and the player's name, so each
    /// player name has its own flag file.
    /// </summary>
    string path
    {
        get
        {
            if (string.IsNullOrEmpty(_path))
                _path = Application.persistentDataPath + "/" + GameManager.instance.playerManager.playerData.playerName + "teamExInstruct.dat";
            return _path;
        }
    }

    /// <summary>
    /// Per-player flag stored as one BinaryWriter boolean. Reading with no file creates one holding
    /// false and returns false; otherwise the first stored boolean is returned. Setting writes the
    /// value at the start of the file.
    /// </summary>
    bool teamExInstructed
    {
        get
        {
            if (!System.IO.File.Exists(path))
            {
                System.IO.Stream Write = System.IO.File.Create(path);
                System.IO.BinaryWriter binWrite = new System.IO.BinaryWriter(Write);
                binWrite.Write(false);
                binWrite.Close();
                Write.Close();
                return false;
            }
            else
            {
                System.IO.Stream read = System.IO.File.OpenRead(path);
                System.IO.BinaryReader r = new System.IO.BinaryReader(read);
                bool val = r.ReadBoolean();
                read.Close();
                r.Close();
                return val;
            }
        }
        set
        {
            System.IO.Stream Write = System.IO.File.OpenWrite(path);
            System.IO.BinaryWriter binWrite = new System.IO.BinaryWriter(Write);
            binWrite.Write(value);
            binWrite.Close();
            Write.Close();
        }
    }
}
