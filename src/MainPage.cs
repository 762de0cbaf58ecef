/*
 * Drives the main menu page: six function buttons set on a rotatable disc, the team's head icons
 * and leader portrait, a pulsing lion head that opens the event list, and a random-bonus box.
 * Awake caches child objects by name and builds the icons, and ShowPageInfo refreshes the team,
 * labels and snap angles and runs the tutorial step for the player's level; HidePageInfo undoes
 * that step's highlights. Pressing a button stops any spin, and Update turns the per-frame angle
 * change into a fling speed. On release the button either opens its page, spins with decay in
 * AutoRotate, or eases back onto a snap angle in AutoStablize. When the game manager reports a
 * random bonus, ten counted rounds of spinning reveal a box, and clicking it asks the server for
 * the reward and shows it in a panel.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public partial class MainPage : Page
{
	public enum ArrowInstru
	{
		Activity = 0,
		Str = 1,
		Rune = 2,
		None = 3,
	}

	/// <summary>
	/// Drag state of the disc buttons; Click is set on press and means "open this button's page" if
	/// the finger lifts without the mode changing, Sub makes the buttons shake and lets a release
	/// swap places with a nearby button.
	/// </summary>
	private enum ButtonMode
	{
		Move = 0,
		Sub = 1,
		Click = 2,
	}

	private enum RotationDir
	{
		ClockWise = 0,
		CounterClockWise = 1,
	}

	/// <summary>
	/// Set in Awake, so it points at the most recently woken main page.
	/// </summary>
	public static MainPage instance;
	/// <summary>
	/// Loaded once in Awake and shared by every instance; GenerateFlash clones it.
	/// </summary>
	public static GameObject effect_getBonus;
	public static ArrowInstru arrowInstru = ArrowInstru.None;

	private const int btnsInitZ = 0;
	private const string func_InCheck = "InCheck";
	private const string func_RoundLabelAlpha = "RoundLabelAlpha";
	private const string fubenScale = "fubenScale";
	private static readonly string func_GenerateFlash = "GenerateFlash";

	private Transform fragsBtnTrans;
	private Transform heroBtnTrans;
	private Transform runeBtnTrans;
	private Transform strBtnTrans;
	private Transform upgradeBtnTrans;
	private Transform wujiangluBtnTrans;
	private Transform innerRingTrans;
	private Transform outerRingTrans;
	/// <summary>
	/// Backing field; always assign through buttonMode so the shake animations follow the mode.
	/// </summary>
	private ButtonMode _buttonMode;
	/// <summary>
	/// True for two seconds after each press (see btnPressedTime and InCheck).
	/// </summary>
	private bool inCheckTime;
	private UILabel zhandouliLabel;
	private UILabel tongshualiLabel;
	private GameObject activityBtn;
	public HeroInfo[] myHeroesArray;
	public List<HeroInfo> myHeroesList;
	private Transform rotatingCenter;
	private Vector2 rotatingCenterScreenPos;
	private AudioSource myAS;
	private AudioClip mainpageDrag;
	private UISprite lionHeadEyeAndMouthGloom;
	private UISprite lionHeadSpriteShielder;
	private UISprite lionHeadBkGloom;
	private GameObject preciousBtnSprite;
	private GameObject preciousBtn;
	private GameObject mailBoxBtn;
	private Hero_Dock m_LeaderImage;
	private GameObject auxHero2;
	private GameObject newer_upgradeBtn;
	private GameObject newer_storeBtn;
	private int newer_heroId;
	private string _path;
	private Animation lionHeadAnim;
	private UISprite lionHeadSprite;
	private GameObject newIconOnGeBtn;
	private bool activityInstructing;
	/// <summary>
	/// Level-1 tutorial progress driven by OnBlackMaskClicked and RevealGirlLater: 0 before the
	/// first mask click, 1 once the girl reappears, 2 after the dungeon button is highlighted.
	/// </summary>
	private int level1Step;
	/// <summary>
	/// Guards the level-1 first click so a second click during the one-second wait does not restart
	/// RevealGirlLater.
	/// </summary>
	private bool girlRevealsLater;
	private HeroInfo[] myTroops;
	private Vector2 _fingerOffset;
	/// <summary>
	/// Rotation of the button disc in degrees, kept in [0, 360) by the btnsAngle setter.
	/// </summary>
	private float _btnsAngle;
	private float _ringAngle;
	/// <summary>
	/// Angle the disc should come to rest at; AutoStablize eases towards it and AutoRotate updates
	/// it when passing a snap angle.
	/// </summary>
	private float _steadyAngle;
	private float lastBtnsAngle;
	/// <summary>
	/// Direction of the slow idle drift applied to the rings in Update while nothing is touched.
	/// </summary>
	private RotationDir easeRDir;
	/// <summary>
	/// Degrees between neighbouring buttons, 360 divided by the number of visible buttons, so 60
	/// with the six buttons added in Awake.
	/// </summary>
	private float _angleInter;
	private float _rolledAngle;
	private float _btnPressedTime;
	private Transform _touchedBtnTrans;
	private bool steady;
	/// <summary>
	/// Fling speed measured in Update as 100 times the per-frame angle change; AutoRotate moves by
	/// one hundredth of it per frame.
	/// </summary>
	private float autoRotatingSpd;
	private Vector2 lastFingerPos;
	private bool fingerDown;
	private Vector2 headUpDelta;
	/// <summary>
	/// Disc angle on the previous frame while a finger is down, used to measure autoRotatingSpd.
	/// </summary>
	private float lastFrameBtnsAngle;
	/// <summary>
	/// Disc angle at release; AutoRotate counts rounds by crossings of this angle.
	/// </summary>
	private float releasedAngle;
	private float lastRoundBtnsAngle;
	/// <summary>
	/// Counted rounds since release, starting at -1 so the first, immediate count in AutoRotate
	/// brings it to 0 without showing the label.
	/// </summary>
	private int rotatingRound;
	private bool inArrowClickInstru;
	private UILabel roundLabel;
	private Animation roundLabelAnim;
	private string _rollingfingerPath;
	private GameObject newIconOnStrBtn;
	private float lastFubenScaleTime;
	private bool lionHeadScaleEnabled;
	private bool bonusReadEnabled;
	private Transform lionHeadBkGloomTrans;
	private float lionHeadBkGloomSize;
	private ParticleSystem particleLeftEye;
	private ParticleSystem particleRightEye;
	private UILabel randBonusInstruLabel;
	private GameObject rollingFingerInstru;
	private UITexture goldenRing1;
	private GameObject preciousBox;
	private UISprite preciousBoxSprite;
	private bool hasRandBonus;
	private Color32 initParticleColor;
	private float initParticleSize;
	private bool goldenRingFlashing;
	/// <summary>
	/// Set when the tenth round is counted while a bonus is pending; AutoRotate shows the box once
	/// the disc settles.
	/// </summary>
	private bool showBoxWhenSteady;
	private GameObject randBonusPanel;
	private HeadIcon bonusHeadIcon;
	private RuneIcon bonusRuneIcon;
	private UISprite bonusSprite;
	private UILabel bonusNameLabel;
	/// <summary>
	/// Three animated plus-signs, filled from children addSprite0 to addSprite2 in Awake.
	/// </summary>
	private Animation[] addSprites = new Animation[3];
	/// <summary>
	/// Four disc particle systems p0 to p3; their start size and colour are swapped to red and
	/// doubled while a bonus is pending.
	/// </summary>
	private ParticleSystem[] fourParticles = new ParticleSystem[4];
	/// <summary>
	/// Placeholder transforms for the lead and three auxiliary hero slots, whose positions the
	/// created head icons copy.
	/// </summary>
	private Transform[] heroIconsPoses = new Transform[4];
	/// <summary>
	/// Snap angles the disc can settle on, one per visible button, rebuilt in ShowPageInfo.
	/// </summary>
	private List<float> attachAngles = new List<float>();
	private HeadIcon[] heroIcons = new HeadIcon[4];
	private List<float> crossAngles = new List<float>();
	/// <summary>
	/// Idle ring drift in degrees per second.
	/// </summary>
	private float _rotationSpd = 5f;
	/// <summary>
	/// Buttons placed on the disc; a release in Sub mode can swap two entries.
	/// </summary>
	private List<Transform> _visibleBtns = new List<Transform>();
	/// <summary>
	/// Shared 0.01-second wait reused by RoundLabelAlpha to avoid allocating one per step.
	/// </summary>
	private WaitForSeconds wfs = new WaitForSeconds(0.01f);
	private Color32 redTint = new Color32(255, 150, 0, 255);
	/// <summary>
	/// Name used to start and stop FlashGoldenRing; only coroutines started by this string can be
	/// stopped with it.
	/// </summary>
	private string func_FlashGoldenRing = "FlashGoldenRing";

	/// <summary>
	/// Setting the mode also drives the shake clip on every visible button: Sub plays it at six
	/// times speed and lifts the touched button's depth by 20 so it draws above the others; any
	/// other mode freezes the clip at time 0 and samples it so the buttons snap back to their rest
	/// pose.
	/// </summary>
	private ButtonMode buttonMode
	{
		get { return _buttonMode; }
		set
		{
			_buttonMode = value;
			string shakeClip = "mainPageBtnShake";
			if (_buttonMode == ButtonMode.Sub)
			{
				foreach (Transform btn in _visibleBtns)
				{
					Animation anim = btn.GetComponent<Animation>();
					anim[shakeClip].normalizedSpeed = 6f;
					anim.Play(shakeClip);
				}
				if (touchedBtnTrans != null && touchedBtnTrans.GetComponent<MainPageBtn>() != null)
				{
					touchedBtnTrans.GetComponent<MainPageBtn>().DepthOffset = 20;
				}
			}
			else
			{
				foreach (Transform btn in _visibleBtns)
				{
					Animation anim = btn.GetComponent<Animation>();
					anim[shakeClip].normalizedSpeed = 0f;
					anim[shakeClip].normalizedTime = 0f;
					anim.Sample();
					anim.Rewind();
				}
			}
		}
	}

	/// <summary>
	/// Caches scene children by name, prepares audio and icons, and registers for player data
	/// updates; the page relies on every named child existing, since later code uses the cached
	/// references without null checks.
	/// </summary>
	private void Awake()
	{
		instance = this;
		myAS = gameObject.AddComponent<AudioSource>();
		title = null;
		useBkFrame = false;
		myHeroesList = new List<HeroInfo>();
		GameManager.instance.playerManager.updateReceivers.Add(new MessageReceiver(gameObject, "OnPlayerDataChanged"));
		myAS = gameObject.AddComponent<AudioSource>();
		myAS.loop = false;
		myAS.playOnAwake = false;
		mainpageDrag = Resources.Load("Audio/mainpageDrag") as AudioClip;
		myAS.clip = mainpageDrag;

		// Stays at the origin if no child is named leader_pos.
		Vector3 leaderPos = new Vector3();
		foreach (Transform child in GetComponentsInChildren<Transform>())
		{
			switch (child.name)
			{
				case "Disc2":
					innerRingTrans = child;
					break;
				case "bonusHeadIcon":
					bonusHeadIcon = child.GetComponent<HeadIcon>();
					break;
				case "bonusRuneIcon":
					bonusRuneIcon = child.GetComponent<RuneIcon>();
					break;
				case "bonusSprite":
					bonusSprite = child.GetComponent<UISprite>();
					break;
				case "Disc1":
					outerRingTrans = child;
					break;
				case "rollingFinger":
					rollingFingerInstru = child.gameObject;
					break;
				case "addSprite0":
					addSprites[0] = child.GetComponent<Animation>();
					break;
				case "addSprite1":
					addSprites[1] = child.GetComponent<Animation>();
					break;
				case "lionHeadSprite":
					lionHeadSprite = child.GetComponent<UISprite>();
					break;
				case "roundLabel":
					roundLabel = child.GetComponent<UILabel>();
					roundLabelAnim = child.GetComponent<Animation>();
					NGUITools.SetActive(child.gameObject, false);
					break;
				case "preciousBox":
					preciousBox = child.gameObject;
					NGUITools.SetActive(preciousBox, false);
					UIButtonMessage boxMsg = preciousBox.AddComponent<UIButtonMessage>();
					boxMsg.target = gameObject;
					boxMsg.functionName = "OnBoxClicked";
					break;
				case "preciousBoxSprite":
					preciousBoxSprite = child.GetComponent<UISprite>();
					break;
				case "bonusNameLabel":
					bonusNameLabel = child.GetComponent<UILabel>();
					break;
				case "addSprite2":
					addSprites[2] = child.GetComponent<Animation>();
					break;
				case "fragsBtn":
					fragsBtnTrans = child;
					break;
				case "heroBtn":
					heroBtnTrans = child;
					break;
				case "runeBtn":
					runeBtnTrans = child;
					break;
				case "lionHead":
					activityBtn = child.gameObject;
					lionHeadAnim = child.GetComponent<Animation>();
					break;
				case "strengthenBtn":
					strBtnTrans = child;
					break;
				case "upgradeBtn":
					upgradeBtnTrans = child;
					break;
				case "wujiangluBtn":
					wujiangluBtnTrans = child;
					break;
				case "zhandouliLabel":
					zhandouliLabel = child.GetComponent<UILabel>();
					break;
				case "tongshuailiLabel":
					tongshualiLabel = child.GetComponent<UILabel>();
					break;
				// The first particle system's start size and colour are kept so RecoverFromBonus
				// can restore all four after the red bonus look.
				case "p0":
					fourParticles[0] = child.GetComponent<ParticleSystem>();
					initParticleSize = fourParticles[0].startSize;
					initParticleColor = fourParticles[0].startColor;
					break;
				case "p1":
					fourParticles[1] = child.GetComponent<ParticleSystem>();
					break;
				case "p2":
					fourParticles[2] = child.GetComponent<ParticleSystem>();
					break;
				case "p3":
					fourParticles[3] = child.GetComponent<ParticleSystem>();
					break;
				case "leadHero":
					heroIconsPoses[0] = child;
					AddMsg(child.gameObject);
					break;
				case "auxHero0":
					heroIconsPoses[1] = child;
					AddMsg(child.gameObject);
					break;
				case "auxHero1":
					heroIconsPoses[2] = child;
					AddMsg(child.gameObject);
					break;
				case "auxHero2":
					heroIconsPoses[3] = child;
					auxHero2 = child.gameObject;
					AddMsg(child.gameObject);
					break;
				case "rotatingCenter":
					rotatingCenter = child;
					break;
				case "newIconOnStrBtn":
					newIconOnStrBtn = child.gameObject;
					break;
				case "lionHeadEyeAndMouthGloom":
					lionHeadEyeAndMouthGloom = child.GetComponent<UISprite>();
					break;
				case "lionHeadBkGloom":
					lionHeadBkGloom = child.GetComponent<UISprite>();
					lionHeadBkGloomTrans = child;
					lionHeadBkGloomSize = child.localScale.x;
					break;
				case "particleLeftEye":
					particleLeftEye = child.GetComponent<ParticleSystem>();
					break;
				case "particleRightEye":
					particleRightEye = child.GetComponent<ParticleSystem>();
					break;
				case "newIconOnGeBtn":
					newIconOnGeBtn = child.gameObject;
					break;
				case "preciousBtnSprite":
					preciousBtnSprite = child.gameObject;
					break;
				case "preciousBtn":
					preciousBtn = child.gameObject;
					break;
				case "mailBoxBtn":
					mailBoxBtn = child.gameObject;
					break;
				case "randBonusInstruLabel":
					randBonusInstruLabel = child.GetComponent<UILabel>();
					break;
				case "goldenRing1":
					goldenRing1 = child.GetComponent<UITexture>();
					break;
				case "leader_pos":
					leaderPos = child.gameObject.GetComponent<Transform>().localPosition;
					break;
				case "randBonusPanel":
					randBonusPanel = child.gameObject;
					break;
			}
		}

		// Shared static effect, so only the first page to wake loads it.
		if (effect_getBonus == null)
		{
			effect_getBonus = Resources.Load(Spells.newEffect + "effect_getBonus") as GameObject;
		}
		// Starts with no bonus shown and allows FixedUpdate to pick up a pending bonus.
		RecoverFromBonus();
		// Each call recomputes _angleInter; with these six buttons it ends at 60 degrees.
		AddDisplayBtn(heroBtnTrans);
		AddDisplayBtn(upgradeBtnTrans);
		AddDisplayBtn(strBtnTrans);
		AddDisplayBtn(wujiangluBtnTrans);
		AddDisplayBtn(fragsBtnTrans);
		AddDisplayBtn(runeBtnTrans);
		// The backing field and the setter are both set, and the rest angle matches so
		// AutoStablize has nothing to do at start.
		_btnsAngle = 150f;
		btnsAngle = 150f;
		_steadyAngle = 150f;

		// One head icon per slot, placed at its placeholder and taking its name so GetLarger and
		// OnMainPageHeroIcon can tell slots apart; all start hidden until ShowPageInfo fills them.
		for (int i = 0; i < 4; i++)
		{
			HeadIcon icon = NGUITools.AddChild(gameObject, Page.headIconPrefab).GetComponent<HeadIcon>();
			heroIcons[i] = icon;
			icon.name = heroIconsPoses[i].name;
			heroIcons[i].click2ShowInfo = false;
			UIButtonMessage iconMsg = icon.gameObject.AddComponent<UIButtonMessage>();
			iconMsg.target = gameObject;
			iconMsg.functionName = "OnMainPageHeroIcon";
			icon.GetComponent<Transform>().localPosition = heroIconsPoses[i].localPosition;
			NGUITools.SetActive(icon.gameObject, false);
		}
		// Slot 0 is named explicitly because OnMainPageHeroIcon and GetLarger look for this exact
		// name.
		heroIcons[0].name = "leadHero";

		m_LeaderImage = NGUITools.AddChild(gameObject, Hero_Dock.prefab).GetComponent<Hero_Dock>();
		m_LeaderImage.GetComponent<Transform>().localPosition = leaderPos;
		m_LeaderImage.magnifier = 1f;
		if (GlobalInfo.myTeamArr[0] != null)
		{
			Texture2D leaderTexture = Resources.Load(GlobalInfo.cardsPath + GlobalInfo.myTeamArr[0].bigImg) as Texture2D;
			m_LeaderImage.fullImg.mainTexture = leaderTexture;
			NGUITools.SetActive(m_LeaderImage.gameObject, true);
		}
	}

	private void OnDestroy()
	{
		// Undoes the registration made in Awake with the same target and method name.
		GameManager.instance.playerManager.updateReceivers.Remove(new MessageReceiver(gameObject, "OnPlayerDataChanged"));
	}

	/// <summary>
	/// Refreshes the two stat labels; the second reads used over total, summing governing over
	/// non-empty team slots, so team values 10, 15 and 12 against a player total of 50 give
	/// "37/50".
	/// </summary>
	private void OnPlayerDataChanged()
	{
		PersistentData.PlayerData playerData = GameManager.instance.GetPlayerData();
		zhandouliLabel.text = playerData.zhandouli.ToString();
		int usedGoverning = 0;
		foreach (HeroInfo hero in GlobalInfo.myTeamArrNoNull)
		{
			usedGoverning += hero.governing;
		}
		tongshualiLabel.text = usedGoverning.ToString() + "/" + playerData.governing.ToString();
	}

	/// <summary>
	/// Built once per page from the player name and cached, so a later name change keeps the old
	/// path.
	/// </summary>
	private string path
	{
		get
		{
			if (string.IsNullOrEmpty(_path))
			{
				_path = Application.persistentDataPath + "/" + GameManager.instance.playerManager.playerData.playerName + "newerActivi.dat";
			}
			return _path;
		}
	}

	private bool activityInfomed
	{
		get { return ReadFlag(path); }
		set { WriteFlag(path, value); }
	}

	/// <summary>
	/// Reads a one-byte boolean flag file, creating it holding false first if absent, so a new
	/// player always reads false.
	/// </summary>
	private static bool ReadFlag(string flagPath)
	{
		if (!File.Exists(flagPath))
		{
			Stream created = File.Create(flagPath);
			BinaryWriter writer = new BinaryWriter(created);
			writer.Write(false);
			created.Close();
			writer.Close();
		}
		Stream stream = File.OpenRead(flagPath);
		BinaryReader reader = new BinaryReader(stream);
		bool flag = reader.ReadBoolean();
		reader.Close();
		stream.Close();
		return flag;
	}

	/// <summary>
	/// Overwrites the single byte at the start of the file; ReadFlag reads only that byte.
	/// </summary>
	private static void WriteFlag(string flagPath, bool value)
	{
		Stream stream = File.OpenWrite(flagPath);
		BinaryWriter writer = new BinaryWriter(stream);
		writer.Write(value);
		writer.Close();
		stream.Close();
	}

	/// <summary>
	/// Prepares the page each time it is shown and returns 0.1 as the page's timing value; the
	/// order of branches below matters because only the first tutorial step matching both guide
	/// step and exact level runs.
	/// </summary>
	public override float ShowPageInfo()
	{
		Log_QL.Debug(Application.persistentDataPath + "/" + GameManager.instance.playerManager.playerData.playerName + "_setting.dat");
		Log_QL.Debug("--------------->guidstep is:" + NEWER.guideStep);
		ScrollPage.girlAlreadyAppeard = false;
		randBonusInstruLabel.SendMessage(LSString.StartEffect, SendMessageOptions.DontRequireReceiver);

		// Mail and reward buttons stay hidden below level 3.
		if (playerLevel < 3)
		{
			NGUITools.SetActive(mailBoxBtn, false);
			NGUITools.SetActive(preciousBtn, false);
		}
		else
		{
			bool drawBonus = GameManager.instance.drawBonus;
			NGUITools.SetActive(preciousBtn, drawBonus);
			if (drawBonus)
			{
				preciousBtnSprite.SendMessage(LSString.StartEffect);
			}
			else
			{
				preciousBtnSprite.SendMessage(LSString.StopEffect, SendMessageOptions.DontRequireReceiver);
			}
			NGUITools.SetActive(mailBoxBtn, GameManager.instance.haveMail);
		}

		NGUITools.SetActive(rollingFingerInstru, false);
		NGUITools.SetActive(roundLabel.gameObject, false);
		// Resets drag state so a page shown mid-spin starts still and idle-drifting clockwise.
		buttonMode = ButtonMode.Move;
		easeRDir = RotationDir.ClockWise;
		steady = true;
		inCheckTime = false;
		FlashAddSprites();
		if (playerLevel >= 10)
		{
			lionHeadSprite.spriteName = "Disc5_Open";
		}
		gameGUI.SetBlackMaskActive(true);
		NGUITools.SetActive(newIconOnGeBtn, false);
		// The lion head's scale pulse in FlashLion is only enabled for levels 10 to 20.
		lionHeadScaleEnabled = playerLevel >= 10 && playerLevel <= 20;

		// Level 1: full black mask, guide girl with the start text and a voice clip; clicks then
		// follow OnBlackMaskClicked once the text ends and SetBlackMaskMsg routes the mask.
		if (NEWER.guideStep == NEWER.LEVEL1_FUBEN && playerLevel == 1)
		{
			Page.blackMaskSprite.alpha = 1f;
			Page.blackMaskSprite.color = Color.black;
			gameGUI.SetGuideGirlActive(true);
			guidingInfoText = StringResource.GUIDE_GAMESTART;
			guidingInfoOverCallBack = new Page.GuidingInfoOverCallBack(SetBlackMaskMsg);
			AudioSource voice = gameObject.AddComponent<AudioSource>();
			voice.loop = false;
			voice.playOnAwake = false;
			voice.clip = Resources.Load(LSString.audioPath + "mmFirstTime") as AudioClip;
			voice.Play();
		}
		else if (NEWER.guideStep == NEWER.LEVEL2_UPGRADE && playerLevel == 2)
		{
			gameGUI.guideGirlOffset = gameGUI.guideGirlInitOffset;
			guidingInfoText = StringResource.UPGRADE_INSTRUCTION;
			gameGUI.SetGuideGirlActive(true, LSString.newFunc);
			guidingInfoOverCallBack = new Page.GuidingInfoOverCallBack(SetBlackMaskMsg);
		}
		else if (NEWER.guideStep == NEWER.LEVEL2_DRAWCARD && playerLevel == 2)
		{
			gameGUI.SetGuideGirlActive(true);
			guidingInfoText = StringResource.GUIDE_DRAWCARD;
			guidingInfoOverCallBack = new Page.GuidingInfoOverCallBack(SetBlackMaskMsg);
		}
		else if (NEWER.guideStep == NEWER.LEVEL2_EQUIPNEWCARD && playerLevel == 2)
		{
			// With fewer than four heroes the empty fourth slot is highlighted and the mask
			// ignores clicks; otherwise the girl congratulates and a later mask click ends this
			// step.
			if (GlobalInfo.myTeamArrNoNull.Length < 4)
			{
				NEWER.MakeNewer(auxHero2);
				SetBlackMaskNotResponsable();
			}
			else
			{
				blackMaskFunc = "nullfunc";
				gameGUI.SetGuideGirlActive(true, LSString.goodMsg);
				guidingInfoText = StringResource.GUIDE_NEWCARDEQUIPED;
				gameGUI.guideGirlOffset = gameGUI.guideGirlInitOffset;
				guidingInfoOverCallBack = new Page.GuidingInfoOverCallBack(SetBlackMaskMsg);
			}
		}
		else if (playerLevel == 10 && NEWER.guideStep == NEWER.LEVEL10_LEVELACTIVITY)
		{
			activityInstructing = true;
			inArrowClickInstru = true;
			activityInfomed = true;
			lionHeadAnim.Stop();
			lionHeadAnim.Rewind();
			gameGUI.SetBlackMaskActive(false);
			gameGUI.ShowGuideArrowAt(activityBtn, 60);
			gameGUI.guideArrowTrans.parent = Page.newerGUITrans;
			Refresh(gameGUI.guideArrowTrans.gameObject);
			gameGUI.guideArrowTrans.localPosition = new Vector3(0f, -117f, 0f);
			NEWER.ToNextStep();
		}
		else if (NEWER.guideStep == NEWER.LEVEL15_GENERALRECORD_AT_CD && playerLevel == 15)
		{
			inArrowClickInstru = true;
			gameGUI.SetBlackMaskActive(false);
			gameGUI.ShowGuideArrowAt(wujiangluBtnTrans.gameObject, 50);
			NEWER.ToNextStep();
		}
		else if (NEWER.guideStep == NEWER.LEVEL22_ACTIVITY2 && playerLevel == 22)
		{
			gameGUI.SetBlackMaskActive(false);
			NEWER.ToNextStep();
			activityInstructing = true;
			gameGUI.ShowGuideArrowAt(activityBtn, 60);
			gameGUI.guideArrowTrans.parent = Page.newerGUITrans;
			Refresh(gameGUI.guideArrowTrans.gameObject);
			gameGUI.guideArrowTrans.localPosition = new Vector3(0f, -117f, 0f);
		}
		else if (NEWER.guideStep == NEWER.LEVEL25_BREAKTHROUGH && playerLevel == 25)
		{
			inArrowClickInstru = true;
			gameGUI.ShowGuideArrowAt(strBtnTrans.gameObject, 60);
			gameGUI.guideArrowTrans.parent = Page.newerGUITrans;
			Refresh(gameGUI.guideArrowTrans.gameObject);
			gameGUI.SetBlackMaskActive(false);
			NGUITools.SetActive(newIconOnStrBtn, true);
			NEWER.ToNextStep();
		}
		else if (NEWER.guideStep == NEWER.LEVEL20_STR && playerLevel == 20)
		{
			inArrowClickInstru = true;
			gameGUI.ShowGuideArrowAt(strBtnTrans.gameObject, 60);
			gameGUI.guideArrowTrans.parent = Page.newerGUITrans;
			Refresh(gameGUI.guideArrowTrans.gameObject);
			NEWER.ToNextStep();
			gameGUI.SetBlackMaskActive(false);
		}
		else if (NEWER.guideStep == NEWER.LEVEL30_RUNE && playerLevel == 30)
		{
			inArrowClickInstru = true;
			gameGUI.ShowGuideArrowAt(runeBtnTrans.gameObject, 60);
			gameGUI.guideArrowTrans.parent = Page.newerGUITrans;
			Refresh(gameGUI.guideArrowTrans.gameObject);
			NEWER.ToNextStep();
			gameGUI.SetBlackMaskActive(false);
		}
		else
		{
			gameGUI.SetBlackMaskActive(false);
			gameGUI.HideGuideArrow();
			NGUITools.SetActive(GameGUI.bottomGUI.gameObject, true);
			NGUITools.SetActive(GameGUI.topGUI.gameObject, true);
		}

		OnPlayerDataChanged();
		rightBtnText = "chushou";
		// The list is rebuilt from the team without empty slots, so index 0 is the leader only
		// when slot 0 is filled.
		myHeroesArray = GlobalInfo.myTeamArrNoNull;
		myHeroesList.Clear();
		myHeroesList.AddRange(myHeroesArray);

		if (GlobalInfo.myTeamArr[0] != null)
		{
			NGUITools.SetActive(heroIcons[0].gameObject, true);
			heroIcons[0].heroInfo = myHeroesList[0];
			m_LeaderImage.fullImg.mainTexture = Resources.Load(GlobalInfo.cardsPath + GlobalInfo.myTeamArr[0].bigImg) as Texture2D;
			NGUITools.SetActive(m_LeaderImage.gameObject, true);
		}
		else
		{
			NGUITools.SetActive(heroIcons[0].gameObject, false);
			NGUITools.SetActive(m_LeaderImage.gameObject, false);
		}
		// Auxiliary icons are filled from the compacted list, so a gap in the team moves later
		// heroes up one icon; icons past the team size are hidden.
		for (int i = 1; i < myHeroesList.Count; i++)
		{
			NGUITools.SetActive(heroIcons[i].gameObject, true);
			heroIcons[i].cardData = myHeroesList[i].cardData;
		}
		for (int i = myHeroesList.Count; i < 4; i++)
		{
			NGUITools.SetActive(heroIcons[i].gameObject, false);
		}

		// Snap angles start at 30 and step by _angleInter: with six buttons 30, 90, 150, 210, 270
		// and 330.
		attachAngles.Clear();
		for (int i = 0; i < _visibleBtns.Count; i++)
		{
			attachAngles.Add(GetRegularAngle(30f + _angleInter * i));
		}
		crossAngles.Clear();
		for (int i = 1; i < _visibleBtns.Count; i++)
		{
			crossAngles.Add(_angleInter * i);
		}

		// The lion head reacts to clicks and glows only from level 10, matching OnActivityBtn's
		// level check.
		bool lionActive = playerLevel >= 10;
		lionHeadAnim.GetComponent<UIButtonScale>().enabled = lionActive;
		NGUITools.SetActive(lionHeadEyeAndMouthGloom.gameObject, lionActive);
		NGUITools.SetActive(lionHeadBkGloom.gameObject, lionActive);
		if (lionActive)
		{
			StartCoroutine("FlashLion");
		}
		// Restarts the ring flash if a bonus was still pending when the page was last hidden.
		if (goldenRingFlashing)
		{
			StartCoroutine(func_FlashGoldenRing);
		}
		return 0.1f;
	}

	/// <summary>
	/// Fades the shielding sprite out in 0.1 steps every 0.02 seconds, then hides it and enables
	/// the lion head's scale pulse.
	/// </summary>
	private IEnumerator RevealGoldenLionHead()
	{
		WaitForSeconds wait = new WaitForSeconds(0.02f);
		lionHeadSpriteShielder.alpha = 1f;
		while (lionHeadSpriteShielder.alpha > 0f)
		{
			lionHeadSpriteShielder.alpha -= 0.1f;
			yield return wait;
		}
		NGUITools.SetActive(lionHeadSpriteShielder.gameObject, false);
		lionHeadScaleEnabled = true;
	}

	/// <summary>
	/// Shows the new marker on the strengthen button and lets the mask take clicks again.
	/// </summary>
	private void ShowNewIconOnStrBtn()
	{
		NGUITools.SetActive(newIconOnStrBtn, true);
		SetBlackMaskMsg();
	}

	/// <summary>
	/// Routes the next black mask click to OnBlackMaskClicked and ends the arrow-click tip.
	/// </summary>
	private void SetBlackMaskMsg()
	{
		blackMaskFunc = "OnBlackMaskClicked";
		inArrowClickInstru = false;
	}

	/// <summary>
	/// Advances the tutorial for the current guide step and level on each black mask click.
	/// </summary>
	private void OnBlackMaskClicked()
	{
		if (NEWER.guideStep == NEWER.LEVEL1_FUBEN && playerLevel == 1)
		{
			// Step 0 hides girl and mask, and RevealGirlLater brings them back after a second at
			// step 1; the next click at step 1 highlights the dungeon button.
			if (level1Step == 0)
			{
				if (girlRevealsLater)
				{
					return;
				}
				gameGUI.SetGuideGirlActive(false);
				Page.blackMaskSprite.alpha = 0f;
				StartCoroutine("RevealGirlLater");
			}
			else if (level1Step == 1)
			{
				level1Step = 2;
				NEWER.MakeNewer(GameGUI.fubenBtn);
			}
		}
		else if (NEWER.guideStep == NEWER.LEVEL2_UPGRADE && playerLevel == 2)
		{
			// Level 2 upgrade: a copy of the upgrade button is placed over the real one on the
			// tutorial layer, its disc behaviour removed, and its click sent straight to the
			// upgrade page, with an arrow on it; the mask stops reacting.
			blackMaskFunc = "nullfunc";
			gameGUI.SetGuideGirlActive(false);
			newer_upgradeBtn = NGUITools.AddChild(Page.newerGUIObj, upgradeBtnTrans.gameObject);
			Transform copyTrans = newer_upgradeBtn.GetComponent<Transform>();
			copyTrans.position = upgradeBtnTrans.GetComponent<Transform>().position;
			copyTrans.localPosition += NEWER.newerOffset;
			Destroy(newer_upgradeBtn.GetComponent<MainPageBtn>());
			UIButtonMessage msg = newer_upgradeBtn.AddComponent<UIButtonMessage>();
			msg.target = gameGUI.gameObject;
			msg.functionName = "ToUpgradePage";
			ShowGuideArrowAt(newer_upgradeBtn, 50);
		}
		else if (NEWER.guideStep == NEWER.LEVEL2_DRAWCARD && playerLevel == 2)
		{
			gameGUI.SetGuideGirlActive(false);
			NEWER.MakeNewer(GameGUI.storeBtn);
			blackMaskFunc = "nullfunc";
		}
		else if (NEWER.guideStep == NEWER.LEVEL2_EQUIPNEWCARD && playerLevel == 2)
		{
			gameGUI.SetGuideGirlActive(false);
			gameGUI.SetBlackMaskActive(false);
			// Equip step ends here by jumping the guide to the level-5 step, then the dungeon
			// button pulses twice after one second.
			NEWER.guideStep = NEWER.LEVEL5_NEW_FORMATION;
			StartCoroutine("ScaleFubenBtnTwice", 1f);
		}
	}

	/// <summary>
	/// Waits one second, then shows a half-transparent white mask with the girl telling the player
	/// to tap the dungeon button, and moves level1Step to 1.
	/// </summary>
	private IEnumerator RevealGirlLater()
	{
		girlRevealsLater = true;
		yield return new WaitForSeconds(1f);
		Page.blackMaskSprite.alpha = 0.5f;
		Page.blackMaskSprite.color = Color.white;
		gameGUI.SetBlackMaskActive(true);
		gameGUI.SetGuideGirlActive(true);
		guidingInfoText = StringResource.CLICK_ON_FUBEN;
		gameGUI.guideGirlOffset = -150;
		guidingInfoOverCallBack = new Page.GuidingInfoOverCallBack(SetBlackMaskMsg);
		level1Step = 1;
	}

	/// <summary>
	/// Alternative path for the level-1 and level-2 upgrade steps; the copy's existing button
	/// messages are removed with DestroyImmediate so they are gone before the new message is added
	/// in the same frame.
	/// </summary>
	private void GuidingInfoOver()
	{
		if (NEWER.guideStep == NEWER.LEVEL1_FUBEN && playerLevel == 1)
		{
			NEWER.MakeNewer(GameGUI.fubenBtn);
		}
		else if (NEWER.guideStep == NEWER.LEVEL2_UPGRADE && playerLevel == 2)
		{
			newer_upgradeBtn = NGUITools.AddChild(Page.newerGUIObj, upgradeBtnTrans.gameObject);
			Transform copyTrans = newer_upgradeBtn.GetComponent<Transform>();
			copyTrans.position = upgradeBtnTrans.GetComponent<Transform>().position;
			copyTrans.localPosition += NEWER.newerOffset;
			foreach (UIButtonMessage oldMsg in newer_upgradeBtn.GetComponents<UIButtonMessage>())
			{
				DestroyImmediate(oldMsg);
			}
			UIButtonMessage msg = newer_upgradeBtn.AddComponent<UIButtonMessage>();
			msg.target = gameGUI.gameObject;
			msg.functionName = "ToUpgradePage";
			ShowGuideArrowAt(newer_upgradeBtn, 60);
		}
	}

	private void HideGuideGirl()
	{
		gameGUI.SetGuideGirlActive(false);
	}

	/// <summary>
	/// Stops the page's looping effects and removes whichever tutorial highlight ShowPageInfo or
	/// the mask clicks set up for this level; returns 0.1 like ShowPageInfo.
	/// </summary>
	public override float HidePageInfo()
	{
		StopCoroutine("FlashAddSprites");
		StopCoroutine("FlashLion");
		if (NEWER.guideStep == NEWER.LEVEL1_FUBEN && playerLevel == 1)
		{
			NEWER.RecoverNewer(GameGUI.fubenBtn);
		}
		else if (NEWER.guideStep == NEWER.LEVEL2_UPGRADE && playerLevel == 2)
		{
			if (newer_upgradeBtn != null)
			{
				DestroyImmediate(newer_upgradeBtn);
			}
			gameGUI.HideGuideArrow();
		}
		else if (NEWER.guideStep == NEWER.LEVEL2_DRAWCARD && playerLevel == 2)
		{
			NEWER.RecoverNewer(GameGUI.storeBtn);
		}
		else if (NEWER.guideStep == NEWER.LEVEL2_EQUIPNEWCARD && playerLevel == 2)
		{
			NEWER.RecoverNewer(auxHero2);
		}
		return 0.1f;
	}

	private float btnsAngle
	{
		get { return _btnsAngle; }
		// Normalises every assigned angle into [0, 360), so callers can add or subtract freely.
		set { _btnsAngle = GetRegularAngle(value); }
	}

	/// <summary>
	/// Turns the outer ring to the angle and the inner ring twice as far the other way, so at 10
	/// degrees the inner ring sits at -20.
	/// </summary>
	private float ringAngle
	{
		get { return _ringAngle; }
		set
		{
			_ringAngle = value;
			outerRingTrans.localEulerAngles = new Vector3(0f, 0f, _ringAngle);
			innerRingTrans.localEulerAngles = new Vector3(0f, 0f, -2f * _ringAngle);
		}
	}

	/// <summary>
	/// Registers a disc button and recomputes the spacing; clears snap angles because they depend
	/// on the spacing and are rebuilt in ShowPageInfo.
	/// </summary>
	private void AddDisplayBtn(Transform btn2Display)
	{
		_visibleBtns.Add(btn2Display);
		_angleInter = 360f / _visibleBtns.Count;
		attachAngles.Clear();
	}

	/// <summary>
	/// Returns the shorter way round between two angles in [0, 360), always between 0 and 180; for
	/// 350 and 10 the raw gap 340 becomes 20.
	/// </summary>
	private float DiffAngle(float angle1, float angle2)
	{
		float diff = Mathf.Abs(angle1 - angle2);
		if (diff > 180f)
		{
			if (diff > 270f)
			{
				diff = 360f - diff;
			}
			else
			{
				diff = 360f - diff;
			}
		}
		if (Mathf.Abs(diff) > 180f)
		{
			Log_QL.Error("wrong here");
		}
		return diff;
	}

	/// <summary>
	/// Wraps by repeated 360-degree steps: 390 becomes 30 and -30 becomes 330.
	/// </summary>
	private float GetRegularAngle(float angle)
	{
		float result = angle;
		while (result >= 360f)
		{
			result -= 360f;
		}
		while (result < 0f)
		{
			result += 360f;
		}
		return result;
	}

	/// <summary>
	/// Setting the press time opens a fresh two-second check window, restarting InCheck so an older
	/// window cannot end the new one early.
	/// </summary>
	private float btnPressedTime
	{
		get { return _btnPressedTime; }
		set
		{
			_btnPressedTime = value;
			inCheckTime = true;
			StopCoroutine(func_InCheck);
			StartCoroutine(func_InCheck);
		}
	}

	private IEnumerator InCheck()
	{
		yield return new WaitForSeconds(2f);
		inCheckTime = false;
	}

	private Transform touchedBtnTrans
	{
		get { return _touchedBtnTrans; }
		set { _touchedBtnTrans = value; }
	}

	/// <summary>
	/// Called on pressing a disc button: stops any spin or easing, records the start angles for
	/// fling measurement, assumes a click until the mode changes, and restarts the disc particles.
	/// </summary>
	private void MainPageBtnPressed(GameObject go)
	{
		lastBtnsAngle = btnsAngle;
		lastFrameBtnsAngle = btnsAngle;
		fingerDown = true;
		StopCoroutine("AutoRotate");
		StopCoroutine("AutoStablize");
		// Screen position of the disc centre, taken once per press.
		rotatingCenterScreenPos = Camera.main.WorldToScreenPoint(rotatingCenter.position);
		buttonMode = ButtonMode.Click;
		btnPressedTime = Time.time;
		headUpDelta = Vector2.zero;
		touchedBtnTrans = go.GetComponent<Transform>();
		lastFingerPos = UICamera.currentTouch.pos;
		for (int i = 0; i < 4; i++)
		{
			fourParticles[i].Stop();
			fourParticles[i].Play();
		}
		steady = false;
		if (inCheckTime && touchedBtnTrans == null)
		{
			buttonMode = ButtonMode.Move;
			inCheckTime = false;
		}
	}

	private void MainPageBtnOut(GameObject go)
	{
		fingerDown = false;
		buttonMode = ButtonMode.Move;
		touchedBtnTrans = null;
	}

	/// <summary>
	/// Called on release: a click opens the button's page, Sub mode swaps the button with any other
	/// within 20 units, and then the disc either keeps spinning or eases back depending on the
	/// measured fling speed.
	/// </summary>
	private void MainPageBtnReleased(GameObject go)
	{
		releasedAngle = btnsAngle;
		lastRoundBtnsAngle = btnsAngle;
		// Both round markers start at the release angle so AutoRotate's first frame counts round 0
		// without showing a label.
		rotatingRound = -1;
		// The idle drift continues in the direction of the fling.
		easeRDir = autoRotatingSpd > 0f ? RotationDir.ClockWise : RotationDir.CounterClockWise;
		inCheckTime = false;
		touchedBtnTrans = null;
		Transform releasedTrans = go.GetComponent<Transform>();
		int releasedIndex = 0;
		MainPageBtn pageBtn = go.GetComponent<MainPageBtn>();
		if (pageBtn != null)
		{
			pageBtn.ResetDepth();
		}

		if (buttonMode == ButtonMode.Click)
		{
			BtnFunction(go.name);
		}
		else if (buttonMode == ButtonMode.Sub)
		{
			for (int i = 0; i < _visibleBtns.Count; i++)
			{
				if (_visibleBtns[i] == releasedTrans)
				{
					releasedIndex = i;
					break;
				}
			}
			Vector2 releasedPos = new Vector2(releasedTrans.localPosition.x, releasedTrans.localPosition.y);
			for (int i = 0; i < _visibleBtns.Count; i++)
			{
				if (_visibleBtns[i] == releasedTrans)
				{
					continue;
				}
				Transform other = _visibleBtns[i];
				Vector2 otherPos = new Vector2(other.localPosition.x, other.localPosition.y);
				// Only the first button within 20 units of the released one is swapped, by
				// exchanging their places in _visibleBtns.
				if (Vector2.Distance(otherPos, releasedPos) < 20f)
				{
					_visibleBtns[i] = releasedTrans;
					_visibleBtns[releasedIndex] = other;
					break;
				}
			}
		}

		buttonMode = ButtonMode.Move;
		myAS.Stop();
		// Flings of at least 60 spin freely; slower ones ease back to the last rest angle.
		if (Mathf.Abs(autoRotatingSpd) >= 60f)
		{
			StartCoroutine("AutoRotate");
		}
		else
		{
			StartCoroutine("AutoStablize");
		}
		fingerDown = false;
	}

	/// <summary>
	/// A drag clears the touched button so a release counts as a move rather than a click.
	/// </summary>
	private void OnDrag(Vector2 delta)
	{
		touchedBtnTrans = null;
		OnBtnDragged(delta);
	}

	/// <summary>
	/// Hides any tutorial arrow on the first mouse click or touch, measures fling speed while a
	/// finger is down, and drifts the rings when the disc is idle.
	/// </summary>
	private void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			if (activityInstructing)
			{
				activityInstructing = false;
				gameGUI.HideGuideArrow();
			}
			if (inArrowClickInstru)
			{
				gameGUI.HideGuideArrow();
				inArrowClickInstru = false;
			}
		}
		if (Input.touches.Length > 0 && Input.touches[0].phase == TouchPhase.Began)
		{
			if (activityInstructing)
			{
				activityInstructing = false;
				gameGUI.HideGuideArrow();
			}
			if (inArrowClickInstru)
			{
				inArrowClickInstru = false;
				gameGUI.HideGuideArrow();
			}
		}
		if (fingerDown)
		{
			// Handles crossing 0/360 so the speed keeps its sign: last 355 and now 5 gives 100 x
			// (5 + 360 - 355) = 1000; last 5 and now 355 gives -1000.
			if (btnsAngle > 340f && lastFrameBtnsAngle < 100f)
			{
				autoRotatingSpd = -100f * (360f - btnsAngle + lastFrameBtnsAngle);
			}
			else if (btnsAngle < 100f && lastFrameBtnsAngle > 340f)
			{
				autoRotatingSpd = 100f * (btnsAngle + 360f - lastFrameBtnsAngle);
			}
			else
			{
				autoRotatingSpd = (btnsAngle - lastFrameBtnsAngle) * 100f;
			}
			lastFrameBtnsAngle = btnsAngle;
		}
		// Idle drift of _rotationSpd degrees per second, 5 by default.
		float step = _rotationSpd * Time.deltaTime;
		if (!fingerDown && steady)
		{
			if (easeRDir == RotationDir.ClockWise)
			{
				ringAngle += step;
			}
			else
			{
				ringAngle -= step;
			}
		}
	}

	/// <summary>
	/// Spins the disc after a fast release: first with speed decaying by 1% per frame until 60 or
	/// below, then at that constant speed until it lands within 2 degrees of a snap angle, where it
	/// snaps and becomes steady.
	/// </summary>
	private IEnumerator AutoRotate()
	{
		steady = false;
		while (Mathf.Abs(autoRotatingSpd) > 60f)
		{
			float autoRotatingDelta = autoRotatingSpd * 0.01f;
			btnsAngle += autoRotatingDelta;
			ringAngle += autoRotatingDelta;
			autoRotatingSpd *= 0.99f;
			// Counts a round whenever the angle is on the other side of the release angle from the
			// last counted angle, or on it; since the angle wraps at 360, wrapping past 0 also
			// flips the side, so released at 150 a counter-increasing spin counts at 0 and again
			// at 150.
			if ((lastRoundBtnsAngle - releasedAngle) * (btnsAngle - releasedAngle) <= 0f && !steady)
			{
				rotatingRound++;
				if (rotatingRound > 0)
				{
					UpdateRoundLabel();
				}
				lastRoundBtnsAngle = btnsAngle;
			}
			// Passing near a snap angle during the fast phase updates the rest angle without
			// stopping.
			foreach (float attachAngle in attachAngles)
			{
				if (Mathf.Abs(btnsAngle - attachAngle) < 2f)
				{
					_steadyAngle = btnsAngle;
					break;
				}
			}
			yield return null;
		}
		// At speed 60 or below each frame moves at most 0.6 degrees, less than the 2-degree snap
		// window, so the disc cannot skip past every snap angle.
		while (!steady)
		{
			float autoRotatingDelta = autoRotatingSpd * 0.01f;
			btnsAngle += autoRotatingDelta;
			ringAngle += autoRotatingDelta;
			foreach (float attachAngle in attachAngles)
			{
				if (Mathf.Abs(btnsAngle - attachAngle) < 2f)
				{
					btnsAngle = attachAngle;
					_steadyAngle = btnsAngle;
					steady = true;
					break;
				}
			}
			yield return null;
		}
		if (showBoxWhenSteady)
		{
			showBoxWhenSteady = false;
			PreciousBoxJumpsOut();
		}
	}

	/// <summary>
	/// Eases the disc back towards _steadyAngle by 3 degrees per frame until within 2 degrees, then
	/// snaps; from 158 towards 150 it steps to 155, 152, 149 and snaps to 150.
	/// </summary>
	private IEnumerator AutoStablize()
	{
		while (DiffAngle(_steadyAngle, btnsAngle) > 2f)
		{
			if (btnsAngle > _steadyAngle)
			{
				btnsAngle -= 3f;
				ringAngle -= 3f;
				easeRDir = RotationDir.ClockWise;
			}
			else
			{
				btnsAngle += 3f;
				ringAngle += 3f;
				easeRDir = RotationDir.CounterClockWise;
			}
			yield return null;
		}
		btnsAngle = _steadyAngle;
		steady = true;
	}

	/// <summary>
	/// Shows the round count with a pop animation and fade; reaching exactly round 10 while a bonus
	/// is pending arms the box, and the first count hides the rolling-finger tip.
	/// </summary>
	private void UpdateRoundLabel()
	{
		roundLabel.text = rotatingRound.ToString();
		if (rotatingRound == 10)
		{
			showBoxWhenSteady = hasRandBonus;
		}
		if (rollingFingerInstru.activeSelf)
		{
			NGUITools.SetActive(rollingFingerInstru, false);
		}
		NGUITools.SetActive(roundLabel.gameObject, true);
		roundLabelAnim.Rewind();
		roundLabelAnim.Play("mainPageRoundLabel");
		StopCoroutine(func_RoundLabelAlpha);
		StartCoroutine(func_RoundLabelAlpha);
	}

	private string rollingfingerPath
	{
		get
		{
			if (string.IsNullOrEmpty(_rollingfingerPath))
			{
				_rollingfingerPath = Application.persistentDataPath + "/" + GameManager.instance.playerManager.playerData.playerName + "newerRolling.dat";
			}
			return _rollingfingerPath;
		}
	}

	/// <summary>
	/// File flag recording that the player has seen the rolling-finger tip; ShowRandBonusUI reads
	/// it.
	/// </summary>
	private bool rollingFingerInfomed
	{
		get { return ReadFlag(rollingfingerPath); }
		set { WriteFlag(rollingfingerPath, value); }
	}

	/// <summary>
	/// Fades the round label in by 0.1 every 0.01-second wait, holds for a second, fades it out and
	/// hides it.
	/// </summary>
	private IEnumerator RoundLabelAlpha()
	{
		NGUITools.SetActive(roundLabel.gameObject, true);
		roundLabel.alpha = 0f;
		while (roundLabel.alpha <= 1f)
		{
			roundLabel.alpha += 0.1f;
			yield return wfs;
		}
		roundLabel.alpha = 1f;
		yield return new WaitForSeconds(1f);
		while (roundLabel.alpha >= 0f)
		{
			roundLabel.alpha -= 0.1f;
			yield return wfs;
		}
		roundLabel.alpha = 0f;
		NGUITools.SetActive(roundLabel.gameObject, false);
	}

	/// <summary>
	/// Maps a disc button name to the GameGUI page message; fragment, rune and general record
	/// buttons show a bubble and stop instead when there are no fragments or the player is below
	/// the required level.
	/// </summary>
	private void BtnFunction(string btnName)
	{
		string message = null;
		switch (btnName)
		{
			case "fragsBtn":
				if (GameManager.instance.cardFragmentManager.GetFragments().Length == 0)
				{
					BubbleDialog.instance.ShowBubble(StringResource.NOFRAGST0COMBINE);
					return;
				}
				message = "ToFragCombinePage";
				break;
			case "heroBtn":
				message = "ToHeroesPage";
				break;
			case "runeBtn":
				if (playerLevel < GameConfig.OPEN_LEVEL_RUNE)
				{
					BubbleDialog.instance.ShowBubble(string.Format(StringResource.OPEN_AT_LEVEL, GameConfig.OPEN_LEVEL_RUNE), 2f);
					return;
				}
				message = "ToRunePage";
				break;
			case "strengthenBtn":
				message = "ToStrengthenPage";
				break;
			case "upgradeBtn":
				message = "ToUpgradePage";
				break;
			case "wujiangluBtn":
				if (playerLevel < GameConfig.OPEN_LEVEL_CARD_REGIST)
				{
					BubbleDialog.instance.ShowBubble(string.Format(StringResource.OPEN_AT_LEVEL, GameConfig.OPEN_LEVEL_CARD_REGIST), 2f);
					return;
				}
				NGUITools.SetActive(newIconOnGeBtn, false);
				message = "ToGeneralRecordPage";
				break;
		}
		if (message != null)
		{
			GameGUI.instance.SendMessage(message);
		}
	}

	/// <summary>
	/// Prepares the hero select page for the tapped slot; auxiliary slots index the team without
	/// empty slots and pass null when that slot has no hero.
	/// </summary>
	private void OnMainPageHeroIcon(GameObject go)
	{
		HeroInfo[] team = GlobalInfo.myTeamArrNoNull;
		if (go.name == "leadHero")
		{
			if (GlobalInfo.myTeamArr[0] != null)
			{
				HeroSelectPage.leadHeroId = GlobalInfo.myTeamArr[0].heroId;
				HeroSelectPage.headUpHero = GlobalInfo.myTeamArr[0];
				HeroSelectPage.currSelectMode = HeroSelectPage.SelectMode.LeadHero;
			}
		}
		else if (go.name == "auxHero0")
		{
			HeroSelectPage.currSelectMode = HeroSelectPage.SelectMode.AuxHero;
			HeroSelectPage.headUpHero = team.Length > 1 ? team[1] : null;
		}
		else if (go.name == "auxHero1")
		{
			HeroSelectPage.currSelectMode = HeroSelectPage.SelectMode.AuxHero;
			HeroSelectPage.headUpHero = team.Length > 2 ? team[2] : null;
		}
		else if (go.name == "auxHero2")
		{
			HeroSelectPage.currSelectMode = HeroSelectPage.SelectMode.AuxHero;
			HeroSelectPage.headUpHero = team.Length > 3 ? team[3] : null;
		}
		GameGUI.instance.SendMessage("ToHeroSelectPage");
	}

	private void FlashAddSprites()
	{
		foreach (Animation addSprite in addSprites)
		{
			addSprite.Play("addSprite");
		}
	}

	/// <summary>
	/// Each tick: key A plays the flash effect, a pending random bonus is picked up once until
	/// RecoverFromBonus allows the next, and for levels 2 to 9 with no black mask the dungeon
	/// button pulses every 15 seconds.
	/// </summary>
	private void FixedUpdate()
	{
		if (Input.GetKeyDown(KeyCode.A))
		{
			StartCoroutine(GenerateFlash());
		}
		if (bonusReadEnabled && GameManager.instance.randomBonus)
		{
			bonusReadEnabled = false;
			ShowRandBonusUI();
		}
		if (playerLevel >= 2 && playerLevel < 10 && !gameGUI.blackMask.activeSelf && Time.time - lastFubenScaleTime > 15f)
		{
			StartCoroutine("ScaleFubenBtnTwice", 0f);
			lastFubenScaleTime = Time.time;
		}
	}

	/// <summary>
	/// Waits the given delay, then plays the dungeon button's scale clip twice back to back,
	/// waiting one clip length between them.
	/// </summary>
	private IEnumerator ScaleFubenBtnTwice(float delay)
	{
		yield return new WaitForSeconds(delay);
		Animation fubenBtnAnim = GameGUI.fubenBtn.GetComponent<Animation>();
		fubenBtnAnim.Play(fubenScale);
		yield return new WaitForSeconds(fubenBtnAnim[fubenScale].length);
		fubenBtnAnim.Play(fubenScale);
	}

	/// <summary>
	/// Adds two messages to a hero slot placeholder: press enlarges its icon, release restores
	/// sizes.
	/// </summary>
	private void AddMsg(GameObject go)
	{
		UIButtonMessage msg = go.AddComponent<UIButtonMessage>();
		msg.target = gameObject;
		msg.trigger = UIButtonMessage.Trigger.OnPress;
		msg.functionName = "GetLarger";
		msg = go.AddComponent<UIButtonMessage>();
		msg.target = gameObject;
		msg.trigger = UIButtonMessage.Trigger.OnRelease;
		msg.functionName = "RecoverSize";
	}

	/// <summary>
	/// Enlarges the icon matching the pressed slot to 1.2 in x and y.
	/// </summary>
	private void GetLarger(GameObject go)
	{
		Vector3 largerScale = new Vector3(1.2f, 1.2f, 1f);
		if (go.name == "leadHero")
		{
			heroIcons[0].GetComponent<Transform>().localScale = largerScale;
		}
		else if (go.name == "auxHero0" && heroIcons[1] != null)
		{
			heroIcons[1].GetComponent<Transform>().localScale = largerScale;
		}
		else if (go.name == "auxHero1" && heroIcons[2] != null)
		{
			heroIcons[2].GetComponent<Transform>().localScale = largerScale;
		}
		else if (go.name == "auxHero2" && heroIcons[3] != null)
		{
			heroIcons[3].GetComponent<Transform>().localScale = largerScale;
		}
	}

	/// <summary>
	/// Resets the pressed placeholder and every icon to scale 1.
	/// </summary>
	private void RecoverSize(GameObject go)
	{
		go.GetComponent<Transform>().localScale = Vector3.one;
		foreach (HeadIcon icon in heroIcons)
		{
			if (icon != null)
			{
				icon.GetComponent<Transform>().localScale = Vector3.one;
			}
		}
	}

	/// <summary>
	/// The lion head opens the event list from level 10; the page parameter names this page as the
	/// one to return to.
	/// </summary>
	private void OnActivityBtn()
	{
		if (GameManager.instance.playerManager.playerData.level < 10)
		{
			return;
		}
		gameGUI.SendMessage("ToEventListPage", new PageParam(null, "ToMainPage"));
	}

	/// <summary>
	/// Loops forever until stopped: fades the glow out over ten 0.06-second steps, stopping the eye
	/// particles and pulsing the head on the fifth step, waits 5 seconds, then fades back in,
	/// bursting 50 particles per eye and growing the back glow up to 1.2 times its original size.
	/// </summary>
	private IEnumerator FlashLion()
	{
		float alpha = 1f;
		WaitForSeconds wait = new WaitForSeconds(0.06f);
		while (true)
		{
			for (int i = 0; i < 10; i++)
			{
				if (i == 4)
				{
					particleLeftEye.Stop();
					particleRightEye.Stop();
					if (lionHeadScaleEnabled)
					{
						lionHeadAnim.Play("lionHeadScale");
					}
				}
				alpha -= 0.1f;
				lionHeadEyeAndMouthGloom.alpha = alpha;
				lionHeadBkGloom.alpha = alpha;
				yield return wait;
			}
			lionHeadEyeAndMouthGloom.alpha = 0f;
			lionHeadBkGloom.alpha = 0f;
			yield return new WaitForSeconds(5f);
			for (int i = 0; i < 10; i++)
			{
				if (i == 4)
				{
					particleLeftEye.Emit(50);
					particleRightEye.Emit(50);
				}
				alpha += 0.1f;
				lionHeadEyeAndMouthGloom.alpha = alpha;
				lionHeadBkGloom.alpha = alpha;
				lionHeadBkGloomTrans.localScale = Vector3.one * (1f + alpha * 0.2f) * lionHeadBkGloomSize;
				yield return wait;
			}
		}
	}

	private void OnPreciousBtn()
	{
		gameGUI.SendMessage("ToBonusPage");
	}

	private void OnMailBoxBtn()
	{
		gameGUI.SendMessage("ToMailBoxPage");
	}

	/// <summary>
	/// Marks a random bonus as pending: shows the tip label, shows the rolling-finger tip once per
	/// player for levels 16 to 19, starts the red ring flash and doubles the disc particles in red.
	/// </summary>
	private void ShowRandBonusUI()
	{
		hasRandBonus = true;
		NGUITools.SetActive(randBonusInstruLabel.gameObject, true);
		if (playerLevel >= 16 && playerLevel <= 19 && !rollingFingerInfomed)
		{
			rollingFingerInfomed = true;
			NGUITools.SetActive(rollingFingerInstru, true);
		}
		randBonusInstruLabel.SendMessage(LSString.StartEffect);
		StopCoroutine(func_FlashGoldenRing);
		StartCoroutine(func_FlashGoldenRing);
		foreach (ParticleSystem particle in fourParticles)
		{
			particle.startSize = 2f * initParticleSize;
			particle.startColor = Color.red;
		}
	}

	/// <summary>
	/// Ping-pongs the golden ring between white and the red tint in 0.1 steps every 0.04 seconds;
	/// loops until stopped, and the flag lets ShowPageInfo restart it.
	/// </summary>
	private IEnumerator FlashGoldenRing()
	{
		goldenRingFlashing = true;
		WaitForSeconds wait = new WaitForSeconds(0.04f);
		float lerp = 0f;
		while (true)
		{
			while (lerp < 1f)
			{
				lerp += 0.1f;
				goldenRing1.color = Color.Lerp(Color.white, redTint, lerp);
				yield return wait;
			}
			while (lerp > 0f)
			{
				lerp -= 0.1f;
				goldenRing1.color = Color.Lerp(Color.white, redTint, lerp);
				yield return wait;
			}
		}
	}

	/// <summary>
	/// Returns the page to its no-bonus look, restores the particles from the values saved in
	/// Awake, and lets FixedUpdate pick up the next bonus.
	/// </summary>
	private void RecoverFromBonus()
	{
		hasRandBonus = false;
		NGUITools.SetActive(randBonusPanel, false);
		NGUITools.SetActive(randBonusInstruLabel.gameObject, false);
		NGUITools.SetActive(preciousBox, false);
		goldenRingFlashing = false;
		StopCoroutine(func_FlashGoldenRing);
		goldenRing1.color = Color.white;
		foreach (ParticleSystem particle in fourParticles)
		{
			particle.startSize = initParticleSize;
			particle.startColor = initParticleColor;
		}
		bonusReadEnabled = true;
	}

	/// <summary>
	/// Server reply to the box click: schedules the panel to appear after a second, hides all three
	/// icon kinds and shows the sprite and text for the reward type; types not listed are only
	/// logged.
	/// </summary>
	private void GetRandBonus(EventReceiver r)
	{
		StartCoroutine(ShowRandBonusPanel());
		GameNetwork.SMRandomBonusAccept bonus = r.message as GameNetwork.SMRandomBonusAccept;
		NGUITools.SetActive(bonusHeadIcon.gameObject, false);
		NGUITools.SetActive(bonusRuneIcon.gameObject, false);
		NGUITools.SetActive(bonusSprite.gameObject, false);
		switch ((GameNetwork.ItemType)bonus.item.itemType)
		{
			case GameNetwork.ItemType.Energy:
				ShowBonusSprite("Icon_energy", bonus.item.GetItem<GameNetwork.IntValueItem>().itemValue.ToString() + StringResource.ENERGY);
				break;
			case GameNetwork.ItemType.Money:
				ShowBonusSprite("Icon_money", bonus.item.GetItem<GameNetwork.IntValueItem>().itemValue.ToString() + StringResource.MONEY);
				break;
			case GameNetwork.ItemType.Gold:
				ShowBonusSprite("Icon_gold", bonus.item.GetItem<GameNetwork.IntValueItem>().itemValue.ToString() + StringResource.GOLD);
				break;
			case GameNetwork.ItemType.SoulStone:
				ShowBonusSprite("Icon_soul", StringResource.SOUL + bonus.item.GetItem<GameNetwork.IntValueItem>().itemValue.ToString() + StringResource.NUMBER);
				break;
			case GameNetwork.ItemType.SpiritStone:
				ShowBonusSprite("Icon_RefinedSoul", StringResource.SPIRIT + bonus.item.GetItem<GameNetwork.IntValueItem>().itemValue.ToString() + StringResource.NUMBER);
				break;
			case GameNetwork.ItemType.StrStone:
				ShowBonusSprite("Icon_StrengthenStone", StringResource.STRENGTHEN_STONE + bonus.item.GetItem<GameNetwork.IntValueItem>().itemValue.ToString() + StringResource.NUMBER);
				break;
			case GameNetwork.ItemType.RuneFragment:
				ShowBonusSprite("Icon_RuneFrag", StringResource.RUNEFRAG + bonus.item.GetItem<GameNetwork.IntValueItem>().itemValue.ToString() + StringResource.NUMBER);
				break;
			default:
				Log_QL.Error(bonus.item.itemType + " has not been handled");
				break;
		}
	}

	private void ShowBonusSprite(string spriteName, string bonusText)
	{
		NGUITools.SetActive(bonusSprite.gameObject, true);
		bonusSprite.spriteName = spriteName;
		bonusNameLabel.text = bonusText;
	}

	/// <summary>
	/// Shows the closed box; clicking it calls OnBoxClicked.
	/// </summary>
	private void PreciousBoxJumpsOut()
	{
		preciousBoxSprite.spriteName = "box";
		NGUITools.SetActive(preciousBox, true);
	}

	/// <summary>
	/// The open sprite name doubles as a guard so a second click does not send another request; the
	/// reply arrives at GetRandBonus.
	/// </summary>
	private void OnBoxClicked()
	{
		if (preciousBoxSprite.spriteName == "boxOpen")
		{
			return;
		}
		preciousBoxSprite.spriteName = "boxOpen";
		StartCoroutine(func_GenerateFlash);
		Animation boxAnim = preciousBoxSprite.GetComponent<Animation>();
		boxAnim.Play("mainPageRandBonusOpenScale");
		preciousBoxSprite.MakePixelPerfect();
		GameNetwork.Server.instance.Send(new GameNetwork.CMRandomBonusAccept(), new EventReceiver(gameObject, "GetRandBonus"));
		GenerateLittleStar();
	}

	/// <summary>
	/// Spawns three yellow stars at random spots in the upper-middle area, each destroyed after one
	/// second; the integer Random.Range excludes its upper bound.
	/// </summary>
	private void GenerateLittleStar()
	{
		GameObject starPrefab = Resources.Load(LSString.itemEffectPath + "starOnGold") as GameObject;
		for (int i = 0; i < 3; i++)
		{
			GameObject star = NGUITools.AddChild(gameObject, starPrefab);
			star.GetComponent<ParticleSystem>().startColor = Color.yellow;
			star.transform.localPosition = new Vector3(Random.Range(-100, 100), Random.Range(-100, 0), -500f);
			Destroy(star, 1f);
		}
	}

	/// <summary>
	/// Spawns five bonus effects in random colours at random spots, 0.4 to 0.5 seconds apart.
	/// </summary>
	private IEnumerator GenerateFlash()
	{
		int times = 5;
		for (int i = 0; i < times; i++)
		{
			GameObject effectClone = NGUITools.AddChild(gameObject, effect_getBonus);
			effectClone.GetComponent<ParticleSystem>().startColor = new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f), 1f);
			Transform tempTrans = effectClone.GetComponent<Transform>();
			tempTrans.localPosition = new Vector3(Random.Range(-300, 300), Random.Range(-450, 450), -150f);
			yield return new WaitForSeconds(Random.Range(0.4f, 0.5f));
		}
	}

	/// <summary>
	/// Waits one second so the box animation plays first, then shows and animates the reward panel.
	/// </summary>
	private IEnumerator ShowRandBonusPanel()
	{
		yield return new WaitForSeconds(1f);
		Animation panelAnim = randBonusPanel.gameObject.GetComponent<Animation>();
		NGUITools.SetActive(randBonusPanel, true);
		panelAnim.Play("mainPageRandBonusPanel");
	}

	/// <summary>
	/// Closing the panel resets the bonus state and stops the flash effect that OnBoxClicked
	/// started by name.
	/// </summary>
	private void OnCloseClick()
	{
		RecoverFromBonus();
		StopCoroutine(func_GenerateFlash);
	}
}
