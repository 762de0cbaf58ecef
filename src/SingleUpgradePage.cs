/*
 * Runs the single-hero upgrade screen, where one hero consumes the material heroes in the static
 * heroes2BeEaten list. Callers set hero2BeUpgraded and heroes2BeEaten before the page is shown.
 * ShowPageInfo then works out the exp the materials give, the money cost, the level they would
 * reach and where the exp bar would start and end, and starts two blinking coroutines that preview
 * the result. OnUpgradeBtn checks the request and sends CMCardLevelUp to the server;
 * GetUpgradeInfo handles the reply by stopping the preview and starting _Upgrading. _Upgrading
 * drives IncSliderBar, whose BarFullCallBack and IncFinishedCallBack update the stats level by
 * level and then settle the final values.
 */
using UnityEngine;
using System.Collections;
using GameNetwork;

public class SingleUpgradePage : Page {
	
	/// <summary>
	/// Set in Awake so other code can reach the live page.
	/// </summary>
	public static SingleUpgradePage instance;

	#region 横板模式 bottom 基本控件
	UILabel atkLabel;
	UILabel defLabel;
	UILabel hpLabel;
	
	UILabel atkAddLabel;
	UILabel defAddLabel;
	UILabel hpAddLabel;

	UILabel levelLabel;
	
	UISlider expAddSlider;
	IncSliderBar incSliderBar;
	
	UILabel expNeededLabel;
	UILabel expGotLabel;
	UILabel moneyLabel;

	UISprite expForeGnd;
	
	/// <summary>
	/// Bonus the hero has over its card's base attack; BarFullCallBack adds it to each new level's
	/// base value so the bonus stays visible while levelling.
	/// </summary>
	int extraAtk;
	int extraDef;
	int extraHp;
	

	GameObject matOffset;
    #endregion 横板模式 bottom 基本控件
	
	public static System.Collections.Generic.List<HeroInfo> heroesSelected;
	/// <summary>
	/// Read without a null check throughout the page, so it must be assigned before the page is
	/// shown.
	/// </summary>
	public static HeroInfo hero2BeUpgraded;

	/// <summary>
	/// Material heroes to consume; an empty list hides the upgrade button and the stat gains.
	/// </summary>
	public static System.Collections.Generic.List<HeroInfo> heroes2BeEaten = new System.Collections.Generic.List<HeroInfo>();

	GameObject hero_dockParent;
	Hero_Dock hero_dock;

	bool levelFull = false;


	const string appearAnim = "singleUpgradePageAppear";
	const string floatAnim = "singleUpgradePage_float";

	/// <summary>
	/// The bar values below are fractions (0..1) of the exp span within a single level.
	/// </summary>
	int _expGot;
	int _targetLevel;
	int _currLevel;
	int _formerHp;
	int _formerAtk;
	int _formerDef;

	float _barStart;
	float _barEnd;

	int _nextLevelExp;
	int _currLevelExp;
	int _currSumExp;

	/// <summary>
	/// Cost is the gameMoney of the hero's current quality/level row times the number of materials;
	/// e.g. 500 per material with 3 materials costs 1500.
	/// </summary>
	int _money4Upgrading = 0;

    GameObject upgrade_effect;
    GameObject effectClone;

	AudioSource incBarAS;
	AudioClip expBarClip;

	AudioSource barFullAS;
	AudioClip barFullClip;

	
	/// <summary>
	/// Material icon i sits at x = -240 + 120*i, so the third icon (i=2) lands at x = 0.
	/// </summary>
	Vector3 mat0Pos = new Vector3(-240f, -273f, -100f);
	float itemsInterval = 120f;
	System.Collections.Generic.List<HeadIcon> matHeadIcons = new System.Collections.Generic.List<HeadIcon>();

	GameObject effect_matDis;

	float timeInter = 0.1f;
	/// <summary>
	/// Coroutines are started and stopped by these names; Unity's StopCoroutine(string) only stops
	/// coroutines started through the string overload, so both calls must use the names.
	/// </summary>
	static string func_GhostAddLabel = "_GhostAddLabel";
	static string func_GhostExpBar = "_GhostExpBar";
	static string func_Upgrading = "_Upgrading";

	/// <summary>
	/// Loads effects and clips, creates a looping AudioSource for the filling bar and a one-shot
	/// one for each level gained, and finds the child widgets by exact name.
	/// </summary>
	void Awake() {
		leftFunc = "ToUpgradePage";
		title = "shengji";
		
		upgrade_effect = Resources.Load(Spells.newEffect + "Effect_AddExp") as GameObject;

		string path = "Audio/";
		expBarClip = Resources.Load(path + "upgrade_expBar") as AudioClip;
		barFullClip = Resources.Load(path + "upgrade") as AudioClip;

		effect_matDis = Resources.Load(Spells.newEffect + "Effect_MaterialDis") as GameObject;

		incBarAS = gameObject.AddComponent<AudioSource>();
		incBarAS.playOnAwake = false;
		incBarAS.loop = true;
		incBarAS.clip = expBarClip;

		barFullAS = gameObject.AddComponent<AudioSource>();
		barFullAS.playOnAwake = false;
		barFullAS.loop = false;
		barFullAS.clip = barFullClip;

		// Labels that this search does not find stay null, and the pivot assignments below would
		// then throw.
		Transform[] ts = GetComponentsInChildren<Transform>();
		for(int i = 0; i < ts.Length; i++) {
			if (ts[i].name == "mat_offset") {
				matOffset = ts[i].gameObject;
			}
			//横板
			else if (ts[i].name == "gongjili") {
				atkLabel = ts[i].GetComponent<UILabel>();
			}
			else if (ts[i].name == "fangyuli") {
				defLabel = ts[i].GetComponent<UILabel>();
			}
            else if (ts[i].name == "shengmingli") {
                hpLabel = ts[i].GetComponent<UILabel>();
            }
            else if (ts[i].name == "gongjili+") {
                atkAddLabel = ts[i].GetComponent<UILabel>();
            }
            else if (ts[i].name == "fangyuli+") {
                defAddLabel = ts[i].GetComponent<UILabel>();
            }
            else if (ts[i].name == "shengmingli+") {
                hpAddLabel = ts[i].GetComponent<UILabel>();
            }
            else if (ts[i].name == "level") {
				levelLabel = ts[i].GetComponent<UILabel>();
			}
			else if (ts[i].name == "expBar") {
				expAddSlider = ts[i].GetComponent<UISlider>();
				incSliderBar = ts[i].gameObject.GetComponent<IncSliderBar>();
				// IncSliderBar reports each full bar to BarFullCallBack and the end of the whole
				// fill to IncFinishedCallBack.
				incSliderBar.barFullCallBack = new EventReceiver(gameObject, "BarFullCallBack");
				incSliderBar.incFinishedCallBack = new EventReceiver(gameObject, "IncFinishedCallBack");
			}
			else if (ts[i].name == "expNeededLabel") {
				expNeededLabel = ts[i].GetComponent<UILabel>();
			}
			else if (ts[i].name == "expGotLabel") {
				expGotLabel = ts[i].GetComponent<UILabel>();
				expGotLabel.text = "0";
			}
			else if (ts[i].name == "moneyLabel") {
				moneyLabel = ts[i].GetComponent<UILabel>();
			}
			else if (ts[i].name == "Foreground") {
				expForeGnd = ts[i].GetComponent<UISprite>();
			}
            else if (ts[i].name == "hero_dockParent") {
                hero_dockParent = ts[i].gameObject;
            }
		}

		atkAddLabel.pivot = UIWidget.Pivot.Left;
		defAddLabel.pivot = UIWidget.Pivot.Left;
		hpAddLabel.pivot = UIWidget.Pivot.Left;

		atkLabel.pivot = UIWidget.Pivot.Left;
		defLabel.pivot = UIWidget.Pivot.Left;
		hpLabel.pivot = UIWidget.Pivot.Left;

		rightFunc = "OnUpgradeBtn";

        instance = this;

        // During the level-2 upgrade guide step a transparent black mask is shown over the screen.
        if (NEWER.guideStep == NEWER.LEVEL2_UPGRADE && playerLevel == 2) {
            gameGUI.SetBlackMaskActive(true);
            gameGUI.SetBlackMaskTransp(true);
        }
	}
	/// <summary>
	/// Rebuilds the view and the preview on every showing and returns the length of the appear
	/// animation.
	/// </summary>
	public override float ShowPageInfo() {
        GameGUI.rightBtn.target = gameObject;
		levelLabel.color = Color.white;
		rightBtnText = "shengji";
		
		if (heroes2BeEaten.Count == 0) {
			NGUITools.SetActive(GameGUI.rightBtn.gameObject, false);
		}

		// Icons left from the previous showing are destroyed before the list is rebuilt.
		for(int i = 0; i < matHeadIcons.Count; i++) {
			DestroyImmediate(matHeadIcons[i].gameObject);
		}
		matHeadIcons.Clear();

		// The hero dock is created once and reused; later showings only swap its heroInfo.
		if (hero_dock == null) {
			GameObject go = Resources.Load("lsTemplate/hero_dock") as GameObject;
			hero_dock = NGUITools.AddChild(hero_dockParent, go).GetComponent<Hero_Dock>();
			hero_dock.magnifier = 200f/256;
		}
		hero_dock.heroInfo = hero2BeUpgraded;
		hero_dock.Float();

		NGUITools.SetActive(atkLabel.gameObject, true);
		NGUITools.SetActive(defLabel.gameObject, true);
        NGUITools.SetActive(hpLabel.gameObject, true);
		if (heroes2BeEaten.Count == 0) {
			NGUITools.SetActive(atkAddLabel.gameObject, false);
			NGUITools.SetActive(defAddLabel.gameObject, false);
			NGUITools.SetActive(hpAddLabel.gameObject, false);
		}
		else {
			NGUITools.SetActive(atkAddLabel.gameObject, true);
			NGUITools.SetActive(defAddLabel.gameObject, true);
			NGUITools.SetActive(hpAddLabel.gameObject, true);
		}

		// Exp value of the current level's row; it is the lower bound of the bar span.
		Data.CardExpData cardExpData = DAO.CardExpTable.GetCardData(hero2BeUpgraded.quality, hero2BeUpgraded.level);
		_currLevelExp = cardExpData.exp;

		atkLabel.text = hero2BeUpgraded.attackPoint.ToString();
		_formerAtk = hero2BeUpgraded.cardData.atk;
		// E.g. attackPoint 150 on a card with base atk 120 gives extraAtk 30.
		extraAtk = hero2BeUpgraded.attackPoint - _formerAtk;

		defLabel.text = hero2BeUpgraded.defencePoint.ToString();
		_formerDef = hero2BeUpgraded.cardData.def;
		extraDef = hero2BeUpgraded.defencePoint - _formerDef;

		hpLabel.text = hero2BeUpgraded.HP.ToString();
		_formerHp = hero2BeUpgraded.cardData.hp;
		extraHp = hero2BeUpgraded.HP - _formerHp;

		// Placeholder only; the exp lookup below overwrites it.
		expNeededLabel.text = hero2BeUpgraded.level.ToString();
		
		_expGot = 0;
		
        cardExpData = DAO.CardExpTable.GetCardData(hero2BeUpgraded.quality, hero2BeUpgraded.level);
        _money4Upgrading = cardExpData.gameMoney * heroes2BeEaten.Count;

		HeadIcon hi;
		// Each material adds a row to the icon strip and adds its output exp. A per-hero special
		// row overrides the default quality/level row, so materials giving 100 and a special 250
		// total 350.
		for(int i = 0; i < heroes2BeEaten.Count; i++) {
			hi = NGUITools.AddChild(matOffset.gameObject, matHeadIconPrefab).GetComponent<HeadIcon>(); 
			hi.click2ShowInfo = false;
			
			hi.GetComponent<Transform>().localPosition = mat0Pos + new Vector3(itemsInterval*i, 0f, 0f);
			hi.heroInfo = heroes2BeEaten[i];
			matHeadIcons.Add(hi);
			cardExpData = DAO.CardExpTable.GetCardData(heroes2BeEaten[i].quality, heroes2BeEaten[i].level);
			
			Data.CardExpSpData spData = DAO.CardExpSpTable.GetCardData(heroes2BeEaten[i].heroDataId);
			if (spData != null) {
				_expGot += spData.outputExp;
			}
			else{
				_expGot += cardExpData.outputExp;
			}
		}
		expGotLabel.text = _expGot.ToString();
		moneyLabel.text = _money4Upgrading.ToString();

		// The level comes from the card data, not from hero2BeUpgraded.level.
		_currLevel = hero2BeUpgraded.cardData.level;
		levelLabel.text = _currLevel.ToString() + "/" + GetQualityMaxLevel(hero2BeUpgraded.quality);

		//要更新level，exp可能会发生改变
		//eg. 吃卡片导致等级提升
		_currSumExp = hero2BeUpgraded.exp;

		// With upgradeId 0 the lookup stays at the current level instead of the next one, so
		// _nextLevelExp matches the current level's threshold.
		if (hero2BeUpgraded.cardData.upgradeId == 0) {
			cardExpData = DAO.CardExpTable.GetCardData(hero2BeUpgraded.cardData.quality, _currLevel);
		}
		else {
			cardExpData = DAO.CardExpTable.GetCardData(hero2BeUpgraded.cardData.quality, _currLevel + 1);
		}
		if (cardExpData == null) {
			expNeededLabel.text = string.Empty;
		}
		else {
			_nextLevelExp = cardExpData.exp;
			expNeededLabel.text = (_nextLevelExp - _currSumExp).ToString();
		}

		// E.g. current level exp 100, next 300, hero exp 150: (150-100)/(300-100) = 0.25. Equal
		// thresholds give a full bar and avoid dividing by zero.
		_barStart = _nextLevelExp == _currLevelExp ? 1f : (float)(_currSumExp - _currLevelExp) / (float)(_nextLevelExp - _currLevelExp);
		
		int passLevelExp = 0;
		_targetLevel = hero2BeUpgraded.cardData.level;
		if (heroes2BeEaten.Count > 0) {
			if (_currSumExp + _expGot >= _nextLevelExp) {
				// Each pass raises _targetLevel by one and measures _barEnd inside the new level.
				// E.g. hero exp 150 plus 400 gives 550 against threshold 300: the level rises
				// once, the level+1 row gives 600, the level row gives 300, so _barEnd =
				// (550-300)/(600-300) ≈ 0.83, and 550 < 600 ends the loop.
				while (_currSumExp + _expGot >= _nextLevelExp) {
					// This reads the unchanged card of hero2BeUpgraded, so it either breaks on the
					// first pass or never.
					if (hero2BeUpgraded.cardData.upgradeId == 0) {
						levelFull = true;   //not found next level card data
						break;
					}
					levelFull = false;
					_targetLevel += 1;
					cardExpData = DAO.CardExpTable.GetCardData(hero2BeUpgraded.cardData.quality, 1+_targetLevel);
					// At the top of the exp table the bar ends full and the loop stops with
					// _targetLevel already raised.
					if (cardExpData == null) {          //just can't found __next-next__ level card data
						_barEnd = 1f;
						break;
					}
					_nextLevelExp = cardExpData.exp;

					passLevelExp = DAO.CardExpTable.GetCardData(hero2BeUpgraded.cardData.quality, _targetLevel).exp;
                    cardExpData = DAO.CardExpTable.GetCardData(hero2BeUpgraded.cardData.quality, 1 + _targetLevel);
					float targetLevelExp = cardExpData.exp;

					_barEnd = (float)(_currSumExp + _expGot - passLevelExp) / (float)(targetLevelExp - passLevelExp);
					Log_QL.Debug("eeee " + _currSumExp  + ", " + _expGot + ", " + passLevelExp + ", " + targetLevelExp + ", " + passLevelExp + ". " +  _barEnd);
				}

				// The gains shown are the target card's base stats minus the current base stats,
				// without the extra bonuses.
				int newCardDataId = DAO.CardTable.GetNewId(hero2BeUpgraded.cardData.id, hero2BeUpgraded.quality, _targetLevel);
				Data.CardData newCardData = DAO.CardTable.GetCardData(newCardDataId);

				if (levelFull) {
					atkAddLabel.text = string.Empty;
					defAddLabel.text = string.Empty;
					hpAddLabel.text = string.Empty;
				}
				else {
					atkAddLabel.text = "+" + (newCardData.atk - _formerAtk).ToString();
					defAddLabel.text = "+" + (newCardData.def - _formerDef).ToString();
					hpAddLabel.text = "+" + (newCardData.hp - _formerHp).ToString();
					
					StartCoroutine(func_GhostAddLabel);
					StartCoroutine(func_GhostExpBar);
				}
			}
			else {
				// Not enough exp for a level: the bar only moves within the level, e.g.
				// (150+100-100)/(300-100) = 0.75, and the stat gains are hidden.
				_barEnd = (float)(_currSumExp + _expGot - _currLevelExp) / (float)(_nextLevelExp - _currLevelExp);
				cardExpData = DAO.CardExpTable.GetCardData(hero2BeUpgraded.cardData.quality, _currLevel+1);
				NGUITools.SetActive(atkAddLabel.gameObject, false);
				NGUITools.SetActive(defAddLabel.gameObject, false);
				NGUITools.SetActive(hpAddLabel.gameObject, false);

				StartCoroutine(func_GhostExpBar);
			}
		}
		else {
			// With no materials the bar is fixed at its current position and nothing blinks.
			expAddSlider.sliderValue = _barStart;
		}
		Log_QL.Debug("barstart is:" + _barStart + ";barend is:" + _barEnd);
		// HidePageInfo plays the same clip in reverse.
		anim = GetComponent<Animation>();
		anim[appearAnim].speed = 1f;
		anim[appearAnim].time = 0f;
		anim.Play(appearAnim);

		// The guide hint appears 0.2 s after the appear animation finishes.
		if (NEWER.guideStep == NEWER.LEVEL2_UPGRADE && playerLevel == 2) {
			Invoke("ForNewer", anim[appearAnim].length + 0.2f);
		}

		return anim[appearAnim].length;
	}

	/// <summary>
	/// Points the guide at the material strip while it is empty, otherwise at the upgrade button.
	/// </summary>
	void ForNewer() {
		if (heroes2BeEaten.Count == 0) {
			NEWER.MakeNewer(matOffset.gameObject, -200);
		}
		else {
			NEWER.MakeNewer(GameGUI.rightBtn.gameObject);
		}
	}
	
	/// <summary>
	/// Returns any guide-highlighted objects from newerGUITrans to their own parents, removes the
	/// level-up effect and stops the fill coroutine before playing the appear clip backwards.
	/// </summary>
	public override float HidePageInfo() {
		if (NEWER.guideStep == NEWER.LEVEL2_UPGRADE && playerLevel == 2) {
			if (GameGUI.rightBtn.GetComponent<Transform>().parent == Page.newerGUITrans) {
				NEWER.RecoverNewer(GameGUI.rightBtn.gameObject);
			}

			if (matOffset.GetComponent<Transform>().parent == Page.newerGUITrans) {
				NEWER.RecoverNewer(matOffset);
			}
		}


		if (effectClone != null) {
            DestroyImmediate(effectClone.gameObject);
		}

        StopCoroutine(func_Upgrading);

		anim = GetComponent<Animation>();
		anim[appearAnim].normalizedTime = 1f;
		anim[appearAnim].speed = -1f;
		anim.Play(appearAnim);
		return anim[appearAnim].length;
	}

	/// <summary>
	/// Sets one alpha on the three gain labels and the level label so they blink together.
	/// </summary>
	float addLabelAlpha {
		set {
			atkAddLabel.alpha = value;
			defAddLabel.alpha = value;
			hpAddLabel.alpha = value;
			levelLabel.alpha = value;
		}
	}

	float expBarAlpha {
		set {
			expForeGnd.alpha = value;
		}
	}

	/// <summary>
	/// Loops until stopped by name: it alternates the current and the target level text, fading in
	/// and out in 0.2 alpha steps every timeInter (0.1 s), and turns the target level green when it
	/// is higher.
	/// </summary>
	IEnumerator _GhostAddLabel() {
		WaitForSeconds wfs = new WaitForSeconds(timeInter);
		float currAlpha;
		while(true) {
			levelLabel.text = _currLevel.ToString() + "/" + GetQualityMaxLevel(hero2BeUpgraded.quality);
			levelLabel.color = Color.white;
			for(currAlpha = 0f; currAlpha < 1f; currAlpha += 0.2f) {
				addLabelAlpha = currAlpha;
				yield return wfs;
			}
			
			for(currAlpha = 1f; currAlpha >= 0f; currAlpha -= 0.2f) {
				addLabelAlpha = currAlpha;
				yield return wfs;
			}

			if (_targetLevel > _currLevel) {
				levelLabel.color = Color.green;
			}
			levelLabel.text = _targetLevel.ToString() + "/" + GetQualityMaxLevel(hero2BeUpgraded.quality);
			for(currAlpha = 0f; currAlpha < 1f; currAlpha += 0.2f) {
				addLabelAlpha = currAlpha;
				yield return wfs;
			}
			
			for(currAlpha = 1f; currAlpha >= 0f; currAlpha -= 0.2f) {
				addLabelAlpha = currAlpha;
				yield return wfs;
			}
		}
	}

	/// <summary>
	/// Uses the same rhythm as the label blink but swaps the slider between _barStart and _barEnd,
	/// so the bar shows where the exp stands now and where it would end.
	/// </summary>
	IEnumerator _GhostExpBar() {
		WaitForSeconds wfs = new WaitForSeconds(timeInter);
		float currAlpha;
		while(true) {
			for(currAlpha = 0f; currAlpha < 1f; currAlpha += 0.2f) {
				expForeGnd.alpha = currAlpha;
				expAddSlider.sliderValue = _barStart;
				yield return wfs;
			}
			for(currAlpha = 1f; currAlpha >= 0f; currAlpha -= 0.2f) {
				expForeGnd.alpha = currAlpha;
				expAddSlider.sliderValue = _barStart;
				yield return wfs;
			}
			
			for(currAlpha = 0f; currAlpha < 1f; currAlpha += 0.2f) {
				expForeGnd.alpha = currAlpha;
				expAddSlider.sliderValue = _barEnd;
				yield return wfs;
			}
			for(currAlpha = 1f; currAlpha >= 0f; currAlpha -= 0.2f) {
				expForeGnd.alpha = currAlpha;
				expAddSlider.sliderValue = _barEnd;
				yield return wfs;
			}
		}
	}

	/// <summary>
	/// Checks in turn for max level, no materials, too little money and no further card; then a
	/// black mask blocks input while CMCardLevelUp (the hero id plus the material ids) waits for
	/// the reply in GetUpgradeInfo.
	/// </summary>
	void OnUpgradeBtn() {
        if (NEWER.guideStep == NEWER.LEVEL2_UPGRADE && playerLevel == 2) {
            gameGUI.HideGuideArrow();
            gameGUI.SetBlackMaskActive(true);
            gameGUI.SetBlackMaskTransp(true);
        }

		if (hero2BeUpgraded.isMaxLevel) {
			FeedBack(StringResource.LEVEL_FULL_CANNOT_UPGRADE);
			return;
		}
		
		if (heroes2BeEaten.Count == 0)
			return;

		// Too little money opens the recharge dialog, which leads to the mall page.
		if (_money4Upgrading > GameManager.instance.playerManager.money) {
			LSShowRechargeDialog(StringResource.MSG_MALL_MONEY_NOT_ENOUGH, "ToMallPage");
			return;
		}

		if (hero2BeUpgraded.upgradeId == 0) {
			FeedBack(StringResource.LEVELFULL_CANNOT_UPGRADE);
			return;
		}

		gameGUI.SetBlackMaskActive(true);
		gameGUI.SetBlackMaskTransp(true);

        int hero2BeUpgradedId = hero2BeUpgraded.heroId;
        int[] materialsId = new int[heroes2BeEaten.Count];
        for (int i = 0; i < heroes2BeEaten.Count; i++) {
            materialsId[i] = heroes2BeEaten[i].heroId;
        }
		if (GameManager.instance.playerManager.money < _money4Upgrading) {
			FeedBack(StringResource.MONEY_NOT_ENOUGH);
			return;
		}

		CMCardLevelUp msg = new CMCardLevelUp(hero2BeUpgradedId, materialsId);
		Server.instance.Send(msg, new EventReceiver(gameObject, "GetUpgradeInfo"));
		
	}

    /// <summary>
    /// Every failure path removes the black mask so the page does not stay locked.
    /// </summary>
    void GetUpgradeInfo(EventReceiver eventReceiver) {
        if (!CheckMessage<SMCardLevelUp>(eventReceiver)) {
            gameGUI.SetBlackMaskActive(false);
            return;
        }
        else if (eventReceiver.code == ErrorCode.Success) { }
		else {
			gameGUI.SetBlackMaskActive(false);
			return;
		}

		// A successful upgrade during the level-2 guide moves the guide on to the card-draw step.
		if (NEWER.guideStep == NEWER.LEVEL2_UPGRADE && playerLevel == 2 && 
		    GameGUI.rightBtn.GetComponent<Transform>().parent == Page.newerGUITrans) {
			NEWER.RecoverNewer(GameGUI.rightBtn.gameObject);
            NEWER.guideStep = NEWER.LEVEL2_DRAWCARD;
		}

		heroes2BeEaten.Clear();
		expGotLabel.text = "0";
		moneyLabel.text = "0";

		SMCardLevelUp msg = eventReceiver.message as SMCardLevelUp;
		if (msg == null) {
			Log_QL.Error("upgrade Error");
            gameGUI.SetBlackMaskActive(false);
            return;
        }
        else if (msg.errCode != 0) {
            Log_QL.Error("upgrade fail. err code = " + msg.errCode);
            FeedBack(StringResource.MSG_CARD_LEVELUP_FAIL);
            gameGUI.SetBlackMaskActive(false);
            return;
        }

        Data.CardData newCardData = DAO.CardTable.GetCardData(msg.cardId);
        Log_QL.Debug(msg.cardId);
        if (newCardData == null) {
            Log_QL.Error("new card data is null. cardId=" + msg.cardId);
            gameGUI.SetBlackMaskActive(false);
            return;
        }
		
		GlobalInfo.UpdateHeroesInfo();

		// The preview coroutines must stop first, or they keep rewriting the slider and the alphas
		// during the real fill.
		StopCoroutine(func_GhostAddLabel);
		StopCoroutine(func_GhostExpBar);
        StartCoroutine(func_Upgrading);
		atkAddLabel.text = string.Empty;
		defAddLabel.text = string.Empty;
		hpAddLabel.text = string.Empty;
	}
	/// <summary>
	/// Writing the bar also starts the looping fill sound if it is silent.
	/// </summary>
	float currBarValue {
		get {
			return expAddSlider.sliderValue;
		}
		set {
			expAddSlider.sliderValue = value;
			CheckPlayBarClip();
		}
	}

	void CheckPlayBarClip() {
		if (!incBarAS.isPlaying) {
			incBarAS.Play();
		}
	}

	/// <summary>
	/// In the editor, Space spawns the upgrade effect for testing. A mouse click or a single new
	/// touch skips the fill animation.
	/// </summary>
	void Update() {
		if (Application.isEditor && Input.GetKeyDown(KeyCode.Space)) {
			NGUITools.AddChild(hero_dockParent, upgrade_effect);
		}

		if (Input.GetMouseButtonDown(0)) {
			CheckFinishPlaying();
		}
		if (Input.touches.Length==1 && Input.touches[0].phase == TouchPhase.Began) {
			CheckFinishPlaying();
		}
	}

	/// <summary>
	/// Only acts while the fill runs, and clears the flag first so repeated taps do nothing more.
	/// </summary>
	void CheckFinishPlaying() {
		if (inUpgradingProcess) {
			inUpgradingProcess = false;
			incSliderBar.FinishPlaying();
		}
	}

	/// <summary>
	/// Swaps each material icon for a dissolve effect, detached from the icon so it survives the
	/// icon's destruction. After 0.2 s it hides the upgrade button, places the level-up effect 10
	/// units in front of the hero and starts the bar fill.
	/// </summary>
	IEnumerator _Upgrading() {
		inUpgradingProcess = true;

		incBarAS.Play();

		heroes2BeEaten.Clear();
		foreach(HeadIcon headIcon in matHeadIcons) {
			GameObject go = NGUITools.AddChild(headIcon.gameObject, effect_matDis);
			go.GetComponent<Transform>().parent = null;
			DestroyImmediate(headIcon.gameObject);
		}
		yield return new WaitForSeconds(0.2f);
		NGUITools.SetActive(GameGUI.rightBtn.gameObject, false);

		expBarAlpha = 1f;
		levelLabel.alpha = 1f;
		effectClone = NGUITools.AddChild(hero_dockParent, upgrade_effect);
		Transform tr = effectClone.GetComponent<Transform>();
		tr.localPosition += new Vector3(0f, 0f, -10f);
		
		// Number of levels gained, e.g. from 5 to 7 gives 2.
		int newLevel = _targetLevel - _currLevel;
		
		if (newLevel > 0) {
			levelLabel.color = Color.green;
		}
		else {
			levelLabel.color = Color.white;
		}

		// Start value that BarFullCallBack increases by one each time the bar fills.
		levelLabelValue = _currLevel;
		currBarValue = _barStart;
		incBarAS.Play();
		// A bar span of exactly 1 (e.g. 0 to 1) is passed to the fill as zero levels.
		if (_barEnd-_barStart == 1f) {
			newLevel = 0;
		}
		expAddSlider.GetComponent<IncSliderBar>().StartEffect(_barStart, _barEnd, newLevel, 0f);
		levelLabel.text = _targetLevel.ToString() + "/" + GetQualityMaxLevel(hero2BeUpgraded.quality);
	}
    bool inUpgradingProcess = false;
	/// <summary>
	/// For each full bar it raises the shown level, shows that level's base stats plus the extra
	/// bonuses (e.g. base atk 140 + 30 = 170) and plays the level-up sound.
	/// </summary>
	void BarFullCallBack() {
		levelLabelValue += 1;

        int newCardDataId = DAO.CardTable.GetNewId(hero2BeUpgraded.cardData.id, hero2BeUpgraded.quality, levelLabelValue);
        Data.CardData newCardData = DAO.CardTable.GetCardData(newCardDataId);
		atkLabel.text = (newCardData.atk + extraAtk).ToString();
		defLabel.text = (newCardData.def + extraDef).ToString();
		hpLabel.text = (newCardData.hp + extraHp).ToString();

		barFullAS.clip = barFullClip;
		barFullAS.Play();

		levelLabel.text = levelLabelValue.ToString() + "/" + GetQualityMaxLevel(hero2BeUpgraded.quality);
    }

	int levelLabelValue = 0;
    /// <summary>
    /// Ends the fill. It stops the loop sound, removes the effect and hides the gain labels, then
    /// shows the target level's base stats and the exp still needed for the hero's next level, or
    /// "0" when there is no next row.
    /// </summary>
    void IncFinishedCallBack() {
        inUpgradingProcess = false;

		incBarAS.Stop();
		
		Destroy(effectClone.gameObject);
		NGUITools.SetActive(defAddLabel.gameObject, false);
		NGUITools.SetActive(atkAddLabel.gameObject, false);
		NGUITools.SetActive(hpAddLabel.gameObject, false);

		GameManager.instance.heroManager.RemoveHeroes(heroes2BeEaten.ToArray());

		levelLabel.text = _targetLevel.ToString() + "/" + GetQualityMaxLevel(hero2BeUpgraded.quality);

		matHeadIcons.Clear();

		levelLabel.alpha = 1f;
		expForeGnd.alpha = 1f;
		levelLabel.color = Color.white;
		
		int newCardDataId = DAO.CardTable.GetNewId(hero2BeUpgraded.cardData.id, hero2BeUpgraded.quality, _targetLevel);
        Data.CardData newCardData = DAO.CardTable.GetCardData(newCardDataId);
		atkLabel.text = newCardData.atk.ToString();
		defLabel.text = newCardData.def.ToString();
		hpLabel.text = newCardData.hp.ToString();

        Data.CardExpData nextCardExpData = DAO.CardExpTable.GetCardData(hero2BeUpgraded.cardData.quality, hero2BeUpgraded.level+1);
		if (nextCardExpData != null) {
			expNeededLabel.text = (nextCardExpData.exp - hero2BeUpgraded.exp).ToString();
		}
		else {
			expNeededLabel.text = "0";
		}

		gameGUI.SetBlackMaskActive(false);

        // During the guide's card-draw step the page returns to the main page after 2 s.
        if (NEWER.guideStep == NEWER.LEVEL2_DRAWCARD && playerLevel == 2) {
            Invoke("Later2MainPage", 2f);
        }
        else {
            gameGUI.SetBlackMaskActive(false);
        }
	}

    void Later2MainPage() {
        GameGUI.instance.SendMessage("ToMainPage");
    }

	/// <summary>
	/// Tapping the main hero goes back to the upgrade selection page.
	/// </summary>
	void OnMainHeroClicked() {
		gameGUI.SendMessage("ToUpgradePage");
	}

	void OnAddBtn() {
		gameGUI.SendMessage("ToAddPage");
	}
}
