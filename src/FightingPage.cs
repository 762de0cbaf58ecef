/*
 * Runs the battle page and its result screens around a battle scene that it adds as a child
 * prefab. On each show it resets its widgets, rebuilds the battle, and either starts the first
 * fight or resumes a saved wave. When the server answers the fight-end request, the reply is kept
 * in the static eventReceiver, and a chain of animations and coroutines reads it in turn: the box
 * drops and opens, the winning title plays, money, experience and the level bar count up, upgrade
 * rows fade in, and dropped cards, fragments and items fall into a grid. The private countStep
 * field records which phase is running, and OnPanelClicked uses it to speed up, skip or leave the
 * sequence. A lost battle takes the shorter ShowLoseGUI path, and either path can end on a friend
 * panel before returning to the section, level or main page.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FightingPage : Page
{
	#region static properties

	/// <summary>
	/// Static, so it outlives the page; ReturnToLevel and Return2SectionOrLevel use its back
	/// command when it is not empty, and HidePageInfo and ReturnToLevel empty it.
	/// </summary>
	public static PageParam pageParam;

	/// <summary>
	/// When true, SkillFlash hides the full skill image and black mask and spawns no skill effect;
	/// the skill name and flash animation still play.
	/// </summary>
	public static bool animShutDown = false;
	#endregion

	/// <summary>
	/// Set on the component; the child-name scan in Awake does not fill it.
	/// </summary>
	public SkillFlashUtil skillFlash;

	/// <summary>
	/// Seconds that GenerateEffect waits after a skill flash before it spawns the skill effect.
	/// </summary>
	public float startDelay = 0.17f;
	public float timeInter = 0.005f;
	private float size = 1500f;

	public class LevelCountInfo
	{
		public UILabel expLabel;
		public UILabel moneyLabel;

		public GameObject moneyTitle;
		public GameObject expTitle;

		public UILabel userLevelLabel;

		public GameObject trophiesIcon;

		public GameObject upgradeInfoPanel;

		public UpgradeInfoLabels upgradeLabels = new UpgradeInfoLabels();
		[System.Serializable]
		public class UpgradeInfoLabels
		{
			public GameObject levelInfo;
			public GameObject goverInfo;
			public GameObject hpInfo;
			public GameObject friendCountInfo;

			public UILabel dengjiLabel;
			public UISprite levelArrowSprite;
			public UILabel originLevelLabel;
			public UILabel currLevelLabel;

			public UILabel tongyuliLabel;
			public UISprite governingArrow;
			public UILabel originGoverningLabel;
			public UILabel currGoverningLabel;

			public UILabel tiliLabel;
			public UISprite energyArrow;
			public UILabel originEnergyLabel;
			public UILabel currEnergyLabel;

			public UILabel originNoOfFriendsLabel;
			public UILabel haoyouLabel;
			public UISprite friendArrow;
			public UILabel currNoOfFriendsLabel;

			public UILabel originNoOfCardsLabel;
			public UILabel packageLabel;
			public UISprite packageArrow;
			public UILabel currNoOfCardsLabel;

			/// <summary>
			/// Write-only setters that fade one upgrade row at once, each setting the alpha of that
			/// row's title label, arrow, old value and new value; ShowUpgradeInfo sets all five to
			/// 0 and then raises them one row after another.
			/// </summary>
			public float levelAlpha
			{
				set
				{
					dengjiLabel.alpha = value;
					levelArrowSprite.alpha = value;
					originLevelLabel.alpha = value;
					currLevelLabel.alpha = value;
				}
			}

			public float governingAlpha
			{
				set
				{
					tongyuliLabel.alpha = value;
					governingArrow.alpha = value;
					originGoverningLabel.alpha = value;
					currGoverningLabel.alpha = value;
				}
			}

			public float energyAlpha
			{
				set
				{
					tiliLabel.alpha = value;
					energyArrow.alpha = value;
					originEnergyLabel.alpha = value;
					currEnergyLabel.alpha = value;
				}
			}

			public float friendCountAlpha
			{
				set
				{
					originNoOfFriendsLabel.alpha = value;
					haoyouLabel.alpha = value;
					friendArrow.alpha = value;
					currNoOfFriendsLabel.alpha = value;
				}
			}

			public float packageAlpha
			{
				set 
				{
					originNoOfCardsLabel.alpha = value;
					packageLabel.alpha = value;
					packageArrow.alpha = value;
					currNoOfCardsLabel.alpha = value;
				}
			}

		}
	}

	/// <summary>
	/// Widgets of the panel shown after a battle fought with a friend's hero; Awake fills the
	/// fields by child name.
	/// </summary>
	public class FriendCountInfo
	{
		public UISprite friendTitleSprite;
		public UILabel friendNameLabel;

		public GameObject heroDockParent;
		/// <summary>
		/// Created on the first ShowInfo call and reused afterwards.
		/// </summary>
		private Hero_Dock heroDock;

		public GameObject friendAddBtn;
		public GameObject closeBtnRight;
		public GameObject closeBtnMiddle;

		public UILabel currFriendshipPtLabel;
		public UILabel friendshipPtGotLabel;
		public GameObject labelObj1;
		public GameObject labelObj2;

		/// <summary>
		/// Fills the dock with FightFriendsPage.friendInfo and picks the title sprite and buttons
		/// by whether the player is already a friend: an existing friend gets only the middle close
		/// button, anyone else gets the add button and the right close button.
		/// </summary>
		public void ShowInfo()
		{
			if (heroDock == null)
			{
				GameObject temp = Resources.Load("lsTemplate/hero_dock") as GameObject;
				heroDock = NGUITools.AddChild(heroDockParent, temp).GetComponent<Hero_Dock>();
				// 100/128 gives a magnifier of 0.78125.
				heroDock.magnifier = 100f/128f;
			}
			heroDock.heroInfo = FightFriendsPage.friendInfo;
			heroDock.Float();

			friendNameLabel.text = FightFriendsPage.friendHeroInfo.friendData.playerName;

			if (FightFriendsPage.isAlreadyFriend)
			{
				friendTitleSprite.spriteName = "title_haoyoujiesuan";
				NGUITools.SetActive(friendAddBtn, false);
				NGUITools.SetActive(closeBtnRight, false);
				NGUITools.SetActive(closeBtnMiddle, true);
			}
			else
			{
				friendTitleSprite.spriteName = "title_tianjiahaoyou";
				NGUITools.SetActive(friendAddBtn, true);
				NGUITools.SetActive(closeBtnRight, true);
				NGUITools.SetActive(closeBtnMiddle, false);
			}
		}
	}
	/// <summary>
	/// Box widgets; the two strings are clip names that DropPreciousBox and MakeBoxJump play on
	/// anim.
	/// </summary>
	public class PreciousBox 
	{
		public UISprite foreGnd;
		public UISprite bkGnd;
		public UISprite doubleSprite;
		public Animation anim;
		public string boxAppear = "preciousBoxAppear";
		public string boxJump = "preciousBoxJump";
	}

	[System.Serializable]
	public class SkillFlashUtil
	{
		public UITexture skill_fullImg;
		public UILabel skill_name;
		public Animation skill_FlashAnim;
	}

	/// <summary>
	/// Plain holder objects created here, so the child scan in Awake can write their fields
	/// directly.
	/// </summary>
	private LevelCountInfo levelCountInfo = new LevelCountInfo();
	private FriendCountInfo friendCountInfo = new FriendCountInfo();
	private PreciousBox preciousBox = new PreciousBox();
	
	/// <summary>
	/// Coroutine name, so HidePageInfo can stop the level-up fireworks with the same string that
	/// StartCoroutine used.
	/// </summary>
	private static readonly string func_GenerateFlash = "GenerateFlash";
	
	private UISlider expBar;
	private GameObject levelCountPanel;
	
	private GameObject friendCountPanel;

	private GameObject box;
	/// <summary>
	/// Static handle to the live page, set in Awake and again on each ShowPageInfo.
	/// </summary>
	public static FightingPage instanceOfThisType;

	/// <summary>
	/// Copied from each fight-end reply before its error code is checked.
	/// </summary>
	public static bool levelUp = false;
		
	private GameObject continueBtn;

	public VSMODE vsMode = VSMODE.PVE;

	/// <summary>
	/// The battle scene instance; ShowPageInfo destroys the previous one before it creates the
	/// next.
	/// </summary>
	private GameObject clone;
	
	/// <summary>
	/// Count of revives in the current battle and the exponent of the revive cost; it is restored
	/// from the battle checker when a battle is resumed.
	/// </summary>
	public static int revivingTimes = 0;

	/// <summary>
	/// Reward icons added by ShowTrophies; the next ShowPageInfo destroys and clears them.
	/// </summary>
	private List<GameObject> rewardObjs = new List<GameObject>();
	
	/// <summary>
	/// Grid origin for reward icons: index 0 lands here, and GenerateDropItemAnimation steps
	/// hInterval right and vInterval down from it, five per row.
	/// </summary>
	private Vector3 icon0Pos = new Vector3(-240, -120, -35);
	
	private const int hInterval = 120;
	private const int vInterval = 120;
	
	/// <summary>
	/// Serves both as the pause between two drops in ShowTrophies and as the length of each icon's
	/// drop clip; reset to 0.4 on each trophy run and cut to 0.2 by a panel click.
	/// </summary>
	private float cardDropTime = 0.4f;
	/// <summary>
	/// Shared 0.3 s wait before the money, experience and bar counters start.
	/// </summary>
	private WaitForSeconds incDelay = new WaitForSeconds(0.3f);
	/// <summary>
	/// Seconds between counter steps in IncMoneyLabel and IncExpLabel.
	/// </summary>
	private float deltaTime = 0.09f;
	/// <summary>
	/// Star effects from opening the box; HideBox destroys them.
	/// </summary>
	private List<GameObject> listOfEffects = new List<GameObject>();
	private const string str_OpenPreciousBox = "OpenPreciousBox";
	private string str_ToMainPage = "ToMainPage";

	[HideInInspector]
	public Animation skill_fullImgAnim;
	
	private AudioClip fightWinClip;
	private AudioClip fightLoseClip;

	private AudioSource myAS;

	private Animation anim;

	private GameObject win_blackMask;
	public static bool inAutoFightMode = false;
	private GameObject levelUpBk;
	private UILabel timeScaleLabel;

	private Listener skillFlashListener;
	public static int helperPos;
	private int reviveId;
	private int reviveCost;
	public static bool inRevivingProcess;
	
	/// <summary>
	/// Runs before any show. It resets auto mode below player level 20, loads audio and effect
	/// assets, creates two audio sources, and binds widgets by scanning child Transforms by name. A
	/// name that occurs twice keeps the last match. A missing name leaves its field null, and
	/// several such fields are dereferenced right after the loop or in ShowPageInfo.
	/// </summary>
	private void Awake()
	{
		Log_QL.Debug(animShutDown);
		instanceOfThisType = this;
		// Auto mode is static and would otherwise carry over; below level 20 it is forced off, the
		// same level from which ShowPageInfo shows the auto button.
		if (GameManager.instance.playerManager.playerData.level < 20)
		{
			inAutoFightMode = false;
		}
		Log_QL.Warn("inautofightMode :" + inAutoFightMode);
		myAS = gameObject.AddComponent<AudioSource>();
		anim = gameObject.GetComponent<Animation>();

		effect_skill = Resources.Load(Spells.newEffect + "Effect_skill") as GameObject;
		cardDrop = Resources.Load(LSString.audioPath + "cardDrop") as AudioClip;
		fightWinClip = Resources.Load(LSString.audioPath + "fightWin") as AudioClip;
		fightLoseClip = Resources.Load(LSString.audioPath + "fightLose") as AudioClip;
		angryEyesClip = Resources.Load(LSString.audioPath + "angryEyes") as AudioClip;
		boxOpenedClip = Resources.Load(LSString.audioPath + "boxOpened") as AudioClip;
		heartJumpsClip = Resources.Load(LSString.audioPath + "heartJumps") as AudioClip;
		bossComesClip = Resources.Load(LSString.audioPath + "bossComeDown") as AudioClip;
		
		// A separate source keeps the drop clip fixed while myAS switches among win, lose, box,
		// boss and heartbeat clips.
		cardDropAS = gameObject.AddComponent<AudioSource>();
		cardDropAS.playOnAwake = false;
		cardDropAS.loop = false;
		cardDropAS.clip = cardDrop;

		myAS.playOnAwake = false;
		myAS.loop = false;

		useBkFrame = false;

		// GetComponentsInChildren without includeInactive returns this object and only its active
		// children, so widgets that are inactive in the prefab are not bound.
		Transform[] trans = GetComponentsInChildren<Transform>();
		for (int i = 0; i < trans.Length; i++)
		{ 
			if("losingTitle" == trans[i].name)
			{
				loseTitle = trans[i].gameObject;
				HCenterize(trans[i]);
			}
			else if("friendCountPanel" == trans[i].name)
			{
				friendCountPanel = trans[i].gameObject;
				NGUITools.SetActive(trans[i].gameObject, false);
				HCenterize(trans[i]);
			}
			else if("levelCountPanel" == trans[i].name)
			{
				levelCountPanel = trans[i].gameObject;

				Vector3 temp = trans[i].localPosition;
				temp.x = 0;
				trans[i].localPosition = temp;
			}
			else if("moneyLabel_title" == trans[i].name)
			{
				levelCountInfo.moneyTitle = trans[i].gameObject;
				NGUITools.SetActive(trans[i].gameObject, false);
			}
			else if("levelUpBk" == trans[i].name)
			{
				levelUpBk = trans[i].gameObject;
			}
			else if("expLabel_title" == trans[i].name)
			{
				levelCountInfo.expTitle = trans[i].gameObject;
				NGUITools.SetActive(trans[i].gameObject, false);
			}		
			else if("expLabel" == trans[i].name)
			{
				levelCountInfo.expLabel = trans[i].GetComponent<UILabel>();
			}
			else if("continueBtn" == trans[i].name)
			{
				continueBtn = trans[i].gameObject;
				HCenterize(trans[i]);
			}
			else if("expBar" == trans[i].name)
			{
				expBar = trans[i].GetComponent<UISlider>();
				sliderIncer = trans[i].GetComponent<IncSliderBar>();
				// The slider reports each full bar to OnExpBarLevelUp, which raises the displayed
				// level.
				sliderIncer.barFullCallBack = new EventReceiver(gameObject, "OnExpBarLevelUp");
				sliderIncer.incFinishedCallBack = new EventReceiver(gameObject, "OnExpBarComplete");
			}
			else if("hit_meleeAS" == trans[i].name)
			{
				lsHero.hit_meleeAS = trans[i].GetComponent<AudioSource>();
			} 
			else if("redFlashTex" == trans[i].name)
			{
				redFlashTex = trans[i].GetComponent<UITexture>();
				// Stretched to a 640 by 990 overlay at z -180 for BossComeInFlash2 and hidden
				// until that runs.
				trans[i].localScale = new Vector3(640, 990, 1);
				trans[i].localPosition = new Vector3(0, 0, -180);
				NGUITools.SetActive(trans[i].gameObject, false);
			}
			else if("moneyLabel" == trans[i].name)
			{
				levelCountInfo.moneyLabel = trans[i].GetComponent<UILabel>();
			}
			else if("userLevelLabel" == trans[i].name)
			{
				levelCountInfo.userLevelLabel = trans[i].GetComponent<UILabel>();
			}
			else if("originLevelLabel" == trans[i].name)
			{
				levelCountInfo.upgradeLabels.originLevelLabel = trans[i].GetComponent<UILabel>();
			}
			else if("1dengji" == trans[i].name)
			{
				levelCountInfo.upgradeLabels.dengjiLabel = trans[i].GetComponent<UILabel>();
			}
			else if("levelArrow" == trans[i].name)
			{
				levelCountInfo.upgradeLabels.levelArrowSprite = trans[i].GetComponent<UISprite>();
			}
			else if("currLevelLabel" == trans[i].name)
			{
				levelCountInfo.upgradeLabels.currLevelLabel = trans[i].GetComponent<UILabel>();
			}
			else if("originGoverningLabel" == trans[i].name)
			{
				levelCountInfo.upgradeLabels.originGoverningLabel = trans[i].GetComponent<UILabel>();
			}
			else if("2tongyuli" == trans[i].name)
			{
				levelCountInfo.upgradeLabels.tongyuliLabel = trans[i].GetComponent<UILabel>();
			}
			else if("governingArrow" == trans[i].name)
			{
				levelCountInfo.upgradeLabels.governingArrow = trans[i].GetComponent<UISprite>();
			}
			else if("currGoverningLabel" == trans[i].name)
			{
				levelCountInfo.upgradeLabels.currGoverningLabel = trans[i].GetComponent<UILabel>();
			}
			else if("originNoOfFriendsLabel" == trans[i].name)
			{
				levelCountInfo.upgradeLabels.originNoOfFriendsLabel = trans[i].GetComponent<UILabel>();
			}
			else if("currNoOfFriendsLabel" == trans[i].name)
			{
				levelCountInfo.upgradeLabels.currNoOfFriendsLabel = trans[i].GetComponent<UILabel>();
			}
			else if("4haoyou" == trans[i].name)
			{
				levelCountInfo.upgradeLabels.haoyouLabel = trans[i].GetComponent<UILabel>();
			}
			else if("friendArrow" == trans[i].name)
			{
				levelCountInfo.upgradeLabels.friendArrow = trans[i].GetComponent<UISprite>();
			}
			else if("3tili" == trans[i].name)
			{
				levelCountInfo.upgradeLabels.tiliLabel = trans[i].GetComponent<UILabel>();
			}
			else if("energyArrow" == trans[i].name)
			{
				levelCountInfo.upgradeLabels.energyArrow = trans[i].GetComponent<UISprite>();
			}
			else if("originEnergyLabel" == trans[i].name)
			{
				levelCountInfo.upgradeLabels.originEnergyLabel = trans[i].GetComponent<UILabel>();
			}
			else if("currEnergyLabel" == trans[i].name)
			{
				levelCountInfo.upgradeLabels.currEnergyLabel = trans[i].GetComponent<UILabel>();
			}
			else if("5package" == trans[i].name)
			{
				levelCountInfo.upgradeLabels.packageLabel = trans[i].GetComponent<UILabel>();
			}
			else if("cardPackageArrow" == trans[i].name)
			{
				levelCountInfo.upgradeLabels.packageArrow = trans[i].GetComponent<UISprite>();
			}
			else if("currNoOfCardsLabel" == trans[i].name)
			{
				levelCountInfo.upgradeLabels.currNoOfCardsLabel = trans[i].GetComponent<UILabel>();
			}
			else if("originNoOfCardsLabel" == trans[i].name)
			{
				levelCountInfo.upgradeLabels.originNoOfCardsLabel = trans[i].GetComponent<UILabel>();
			}

			else if("levelInfo" == trans[i].name)
			{
				levelCountInfo.upgradeLabels.levelInfo = trans[i].gameObject;
			}
			else if("friendCountInfo" == trans[i].name)
			{
				levelCountInfo.upgradeLabels.friendCountInfo = trans[i].gameObject;
			}
			else if("governingInfo" == trans[i].name)
			{
				levelCountInfo.upgradeLabels.goverInfo = trans[i].gameObject;
			}
			else if("win_blackMask" == trans[i].name)
			{
				win_blackMask = trans[i].gameObject;
			}
			else if("hpInfo" == trans[i].name)
			{
				levelCountInfo.upgradeLabels.hpInfo = trans[i].gameObject;
			}
			else if("closeBtnMiddle" == trans[i].name)
			{
				friendCountInfo.closeBtnMiddle = trans[i].gameObject;
			}
			else if("closeBtnRight" == trans[i].name)
			{
				friendCountInfo.closeBtnRight = trans[i].gameObject;
			}
			else if("friendAddBtn" == trans[i].name)
			{
				friendCountInfo.friendAddBtn = trans[i].gameObject;
			}
			else if("friendshipPtGotLabel" == trans[i].name)
			{
				friendCountInfo.friendshipPtGotLabel = trans[i].GetComponent<UILabel>();
			}
			else if("huodeyouqingdian" == trans[i].name)
			{
				friendCountInfo.labelObj1 = trans[i].gameObject;
			}
			else if("dangqianyouqingdian" == trans[i].name)
			{
				friendCountInfo.labelObj2 = trans[i].gameObject;
			}	
			else if("currFriendshipPtLabel" == trans[i].name)
			{
				friendCountInfo.currFriendshipPtLabel = trans[i].GetComponent<UILabel>();
			}
			else if("friendTitleSprite" == trans[i].name)
			{
				friendCountInfo.friendTitleSprite = trans[i].GetComponent<UISprite>();
				friendCountInfo.friendTitleSprite.depth = 25;
			}
			else if("friendNameLabel" == trans[i].name)
			{
				friendCountInfo.friendNameLabel = trans[i].GetComponent<UILabel>();
			}
			else if("hero_dockParent" == trans[i].name)
			{
				friendCountInfo.heroDockParent = trans[i].gameObject;
			}
			else if("preciousBoxPanel" == trans[i].name)
			{
				box = trans[i].gameObject;

				preciousBox.anim = trans[i].GetComponent<Animation>();
				HCenterize(trans[i]);
			}
			else if("boxGloriousBk" == trans[i].name)
			{
				preciousBox.bkGnd = trans[i].GetComponent<UISprite>();
			}
			else if("preciousBox" == trans[i].name)
			{
				preciousBox.foreGnd = trans[i].GetComponent<UISprite>();
			}
			else if("doublesp" == trans[i].name)
			{
				preciousBox.doubleSprite = trans[i].GetComponent<UISprite>();
			}
			else if("upgradeLabelsInfo" == trans[i].name)
			{
				levelCountInfo.upgradeInfoPanel = trans[i].gameObject;
			}
			else if("skill_flash_enermy" == trans[i].name)
			{
				skillFlashEnermyAnim = trans[i].GetComponent<Animation>();
			}
			else if("skill_name_enermy" == trans[i].name)
			{
				skillNameEnermyLabel = trans[i].GetComponent<UILabel>();
			}
			else if("TrophyLabel" == trans[i].name)
			{
				levelCountInfo.trophiesIcon = trans[i].gameObject;
			}
			else if("skill_blackMask" == trans[i].name)
			{
				skill_blackMask = trans[i].gameObject;
				NGUITools.SetActive(trans[i].gameObject, false);
			}
			else if("skillEffectParent" == trans[i].name)
			{
				skillEffectParent = trans[i].gameObject;

				Vector3 temp = trans[i].localPosition;
				// Only z is forced, to -152; the parent keeps its x and y.
				trans[i].localPosition = new Vector3(temp.x, 
				                                     temp.y, 
				                                     -152);
			} 
			else if("winningTitle" == trans[i].name)
			{
				winningTitle = trans[i].gameObject;
				HCenterize(trans[i]);
			}
			else if("winningBk" == trans[i].name)
			{
				winningBkAnim = trans[i].GetComponent<Animation>();
				HCenterize(trans[i]);
			}
			else if("angryEyes" == trans[i].name)
			{
				angryEyesObj = trans[i].gameObject;
				HCenterize(trans[i]);
			}
			else if("bossEyes" == trans[i].name)
			{
				bossEyesAnim = trans[i].GetComponent<Animation>();
				// Each eye animation looks up its own child named eyeTex; if there are several,
				// the last one wins.
				Transform[] tmpTrans = bossEyesAnim.GetComponentsInChildren<Transform>();
				for (int j = 0; j < tmpTrans.Length; j++)
				{
					if (tmpTrans[j].name == "eyeTex")
					{
						bossEyesTex = tmpTrans[j].GetComponent<UITexture>();
					}
				}
			}
			else if("myEyes" == trans[i].name)
			{
				myEyesAnim = trans[i].GetComponent<Animation>();
				Transform[] tmpTrans = myEyesAnim.GetComponentsInChildren<Transform>();
				for (int j = 0; j < tmpTrans.Length; j++)
				{
					if (tmpTrans[j].name == "eyeTex")
					{
						myEyesTex = tmpTrans[j].GetComponent<UITexture>();
					}
				}
			}
			else if ("autoFightBtn" == trans[i].name)
			{
				autoFightBtn = trans[i].gameObject;
			}
			else if ("autoFightLabel" == trans[i].name)
			{
				autoFightLabel = trans[i].GetComponent<UILabel>();
			}
			else if ("timeScaleBtn" == trans[i].name)
			{
				// The speed button is shown only from player level 30.
				NGUITools.SetActive(trans[i].gameObject, playerLevel >= 30);
			} 
			else if ("timeScaleLabel" == trans[i].name)
			{
				timeScaleLabel = trans[i].GetComponent<UILabel>();
				timeScaleLabel.text = "X2";
			}
		}
		// The label follows the static mode: MAL_FIGHT while auto mode is on and AUTO_FIGHT while
		// it is off, the same pairing that OnAutoFightBtn uses.
		if (inAutoFightMode)
		{
			autoFightLabel.text = StringResource.MAL_FIGHT;
		}
		else
		{
			autoFightLabel.text = StringResource.AUTO_FIGHT;
		}

		// Hides the box, count panels and background, and the shared ScrollPage.itemsBk that
		// HidePageInfo shows again.
		SetActive();

		InitMsgs();
	}

	private void InitMsgs()
	{
		// Kept in a field so that OnDestroy can drop the same listener instance.
		skillFlashListener = new Listener(SkillFlash);
		lsMessageManager.AddListener(typeof(lsSkillFlashMsg), skillFlashListener); 
	}

	private void OnDestroy()
	{
		lsMessageManager.DropListener( skillFlashListener);
	}
	
	/// <summary>
	/// Zeroes only the local x, keeping y and z.
	/// </summary>
	private void HCenterize(Transform arg)
	{
		Vector3 temp = arg.localPosition;
		temp.x = 0;
		arg.localPosition = temp;
	}
	
	private void SetActive()
	{
		SetBoxActive(false);
		SetLevelCountActive(false);
		SetFriendCountActive(false);
		SetBkActive(false);
		NGUITools.SetActive(ScrollPage.itemsBk, false);
	}

	/// <summary>
	/// Runs on each show. It clears the spell map, reloads battle resources, hides every result
	/// widget, disables panel clicks, and destroys the last battle scene and reward icons. It then
	/// adds a new scene and either starts the first fight or resumes the unfinished one. It returns
	/// 0.1 when the resumed battle has no waves left and 0.4 otherwise.
	/// </summary>
	public override float ShowPageInfo()
	{
		// GenerateEffect looks skill effects up in this map, so entries from an earlier battle do
		// not carry into this one.
		lsHero.name2Spell.Clear();
		CallaBex.Troop.LoadResources();
		Spells.LoadResources();

		// A finished battle restarts the revive count at 0; an unfinished one restores the count
		// kept by the checker, so costs keep rising.
		if(CallaBex.BattleOverChecker.lastBattleIsOver)
		{
			revivingTimes = 0;
		}
		else
		{
			revivingTimes = CallaBex.BattleOverChecker.reviveTime;
		}

		// BoxDropping makes OnPreciousBoxClicked and OnPanelClicked ignore clicks until
		// DropPreciousBox moves the phase on.
		countStep = CountStep.BoxDropping;
		DisablePanelClick();
		GlobalInfo.inBattle = true;
		SetWinningTitleActive(false);
		SetLoseTitleActive(false);
		
		SetFriendCountActive(false);
		SetBkActive(false);
		SetBlackMaskActive(false);
		SetAngryEyesActive(false);
		// Must stay after SetLoseTitleActive(false), which switches this mask on even when it
		// hides the title.
		SetWinBlackMaskActive(false);
		NGUITools.SetActive(levelUpBk, false);
		SetAutoFightBtnActive(GameManager.instance.playerManager.playerData.level >= 20);
		timeScaleLabel.SendMessage(LSString.StartEffect, SendMessageOptions.DontRequireReceiver);
		

		NGUITools.SetActive(levelCountPanel.gameObject, false);
		NGUITools.SetActive(continueBtn.gameObject, false);
		
		NGUITools.SetActive(boxSprite.gameObject, false);
		NGUITools.SetActive(boxOpenBk, false);

		instanceOfThisType = this;

		// DestroyImmediate removes the old scene and icons at once, before the new scene is added
		// under the same parent.
		if (clone)
		{
			UnityEngine.Object.DestroyImmediate(clone);
		}
		for (int i = 0; i < rewardObjs.Count; i++)
		{
			UnityEngine.Object.DestroyImmediate(rewardObjs[i].gameObject);
		}
		rewardObjs.Clear();
		
		GameObject prefab = Resources.Load(lsTemplate + "lsFightingUI") as GameObject;	
		clone = NGUITools.AddChild(gameObject, prefab);
		// Pushed to z 500, while the reward icons, effects and overlays in this class use negative
		// z.
		clone.transform.localPosition = new Vector3(0, 0, 500);
		CallaBex.BattleManager.instance = clone.GetComponent<CallaBex.BattleManager>();
		if(CallaBex.BattleOverChecker.lastBattleIsOver)
		{
			CallaBex.BattleManager.instance.StartFirstFight();
		}
		else
		{
			// Resume path: the checker's levelId and nextWaveIndex name the level and the wave to
			// continue at.
			CallaBex.BattleManager.instance.myTroop.SetFormation();
			Data.LevelData currLevelData = DAO.LevelTable.GetLevelData(CallaBex.BattleOverChecker.levelId);
			// For a new level, the first plot entry of eventType 1 before the target wave supplies
			// a card, which replaces the hero in the camp slot marked 4. nextWaveIndex 1 targets
			// wave2Id and 2 targets wave3Id; any other index leaves the target at 0, so only
			// entries with a wave id below 0 could match.
			if (LevelPage.isNewLevel)
			{
				Data.PlotData[] arrPlotData = DAO.PlotTable.GetPlotDatas(CallaBex.BattleOverChecker.levelId);
				int targetCardId = 0;
				int targetWaveId = 0;
				if (CallaBex.BattleOverChecker.nextWaveIndex == 1)
				{
					targetWaveId = currLevelData.wave2Id;
				}
				else if (CallaBex.BattleOverChecker.nextWaveIndex == 2)
				{
					targetWaveId = currLevelData.wave3Id;
				}
				for (int m = 0; m < arrPlotData.Length; m++)
				{
					if (arrPlotData[m].waveId < targetWaveId && arrPlotData[m].eventType == 1)
					{
						targetCardId = arrPlotData[m].cardId;
						// Only the first matching entry in table order is used.
						break;
					}
				}
				if (targetCardId != 0)
				{
					int[] seq = GameManager.instance.GetCampData();
					int targetId = 0;
					// If no slot holds 4, targetId stays 0 and the first hero is replaced.
					for (int j = 0; j < seq.Length; j++)
					{
						if (seq[j] == 4)
						{
							targetId = j;
							break;
						}
					}
					CallaBex.BattleManager.instance.myTroop.fiveHeroes[targetId].heroInfo = new HeroInfo(DAO.CardTable.GetCardData(targetCardId));
				}
			}
			// Index 3 means every wave is done, so the end request is sent at once and the result
			// screens follow from its reply.
			if (CallaBex.BattleOverChecker.nextWaveIndex == 3)
			{
				SendEndMsg();
				return 0.1f;
			}
			ShowContinueBtn();
			
		}
		
		// The counters stay hidden until IncMoneyLabel and IncExpLabel show them after their
		// delay.
		NGUITools.SetActive(levelCountInfo.moneyLabel.gameObject, false);
		NGUITools.SetActive(levelCountInfo.expLabel.gameObject, false);
		NGUITools.SetActive(levelCountInfo.moneyTitle, false);
		NGUITools.SetActive(levelCountInfo.expTitle, false);
		NGUITools.SetActive(preciousBox.doubleSprite.gameObject, false);
		return 0.4f;
	}
	
	/// <summary>
	/// Prices a revive for hero uid and asks for confirmation only if the player can pay. The cost
	/// is 1000 times 1.66 to the power revivingTimes, rounded before scaling: 0 revives cost 1000,
	/// 1 costs 2000 (1.66 rounds to 2), 2 cost 3000 (2.76 rounds to 3), and 3 cost 5000 (4.57
	/// rounds to 5).
	/// </summary>
	public void CheckClientReviving(int uid)
	{
		reviveCost = 1000 * Mathf.RoundToInt(Mathf.Pow(1.66f, revivingTimes));
		switch (GameManager.instance.playerManager.playerData.money >= reviveCost)
		{
		case true:
			ModelDialog(string.Format(StringResource.MONEYINFO_FOR_REVIVING, reviveCost));
			// reviveId and reviveCost are kept for SendReviveMsg, the method named in okFunc.
			reviveId = uid;
			inRevivingProcess = true;
			okFunc = "SendReviveMsg";
			break;
		case false:
			FeedBack(StringResource.MONEY_NOT_ENOUGH);
			break;
		}
	}
	
	/// <summary>
	/// Checks money against the stored cost again, then sends CMRevive for the stored hero; if Send
	/// returns false, the dialog stays open.
	/// </summary>
	public void SendReviveMsg()
	{
		Log_QL.Debug("id of hero 2 revive is:" + reviveId);
		if (reviveCost > GameManager.instance.playerManager.playerData.money)
		{
			FeedBack(StringResource.MSG_MONEY_NOT_ENOUGH_4_REVIVING);
		}
		else
		{
			GameNetwork.CMRevive _SendMsg = new GameNetwork.CMRevive();
			_SendMsg.cardUid = reviveId;
			if (!GameNetwork.Server.instance.Send(_SendMsg, new EventReceiver(this.gameObject, "WaitForReviving"), false))
			{
				return;
			}
			HideModelDialog();
		}
	}
	
	/// <summary>
	/// Reply to CMRevive: checks the reply type and network code, then reports only the
	/// not-enough-money error; ERR_OK and other codes show nothing here.
	/// </summary>
	void WaitForReviving(EventReceiver arg)
	{
		if (!CheckMessage<GameNetwork.SMRevive>(arg))
		{
			return;
		}
		if (arg.code != 0)
		{
			Log_QL.Warn("Send message fail. code=" + arg.code);
			this.ProcessNetworkCode(arg.code);
			return;
		}
		if (!(arg.message is GameNetwork.SMRevive))
		{
			return;
		}
		GameNetwork.SMRevive tmpMsg = arg.message as GameNetwork.SMRevive;
		switch (tmpMsg.errCode)
		{
		case GameNetwork.SMRevive.ERR_OK:
			break;
		case GameNetwork.SMRevive.ERR_MONEY_NOT_ENOUGH:
			FeedBack(StringResource.MONEY_NOT_ENOUGH);
			break;
		}
	}

	/// <summary>
	/// After a wave: from wave index 2 on, the battle is ended. Otherwise auto mode continues at
	/// once, and manual mode shows the continue button and the formation markers.
	/// </summary>
	void CheckContinue()
	{
		if (CallaBex.BattleManager.currWaveIndex >= 2)
		{
			SendEndMsg();
			return;
		}
		Log_QL.Debug("1");
		if (inAutoFightMode)
		{
			Log_QL.Debug("2");
			// Creating the message is the whole action here, as in OnContinueButton.
			new lsContinueBtnMsg();
			return;
		}
		else
		{
			Log_QL.Debug("3");
			ShowContinueBtn();
			// Expects five heroes and five markers; each marker is set 105 below its hero and 10
			// further along z.
			for (int i = 0; i < 5; i++)
			{
				MyTroop.instance.formatPosesTrans[i].localPosition = MyTroop.instance.fiveHeroes[i].transform.localPosition + new Vector3(0, -105f, 10);
				NGUITools.SetActive(MyTroop.instance.formatPosesTrans[i].gameObject, true);
			}
			return;
		}
	}

	void ShowContinueBtn()
	{
		NGUITools.SetActive(continueBtn.gameObject, true);
	}
	
	void OnContinueButton()
	{
		NGUITools.SetActive(continueBtn.gameObject, false);
		new lsContinueBtnMsg();
	}
	
	void ReturnToMainPage()
	{
		GameGUI.instance.SendMessage(str_ToMainPage);
	}

	/// <summary>
	/// Marks the battle as over before the reply arrives, so the next ShowPageInfo starts a fresh
	/// battle even if the reply fails.
	/// </summary>
	void SendEndMsg()
	{
		GameNetwork.Server.instance.Send(new GameNetwork.CMFightEnd(), new EventReceiver(this.gameObject, "GetRewardMsg"));
		CallaBex.BattleOverChecker.lastBattleIsOver = true;
	}

	/// <summary>
	/// Handles the fight-end reply, storing levelUp first. A not-in-battle error returns to the
	/// main page, and a not-ended error asks the battle to continue. On success the reply is kept
	/// in eventReceiver for every later result step, and the box drop starts.
	/// </summary>
	void GetRewardMsg(EventReceiver arg)
	{
		if (!CheckMessage<GameNetwork.SMFightEnd>(arg))
		{
			Log_QL.Warn("Fight end fail. ");
			return;
		}
		GameNetwork.SMFightEnd msg = arg.message as GameNetwork.SMFightEnd;
		levelUp = msg.levelup;
		if (msg.errCode != 0)
		{
			Log_QL.Warn("Fight end fail. errCode=" + msg.errCode);
			if (msg.errCode == GameNetwork.SMFightEnd.ERR_NOT_IN_BATTLE)
			{
				ReturnToMainPage();
			}
			else if (msg.errCode == GameNetwork.SMFightEnd.ERR_BATTLE_NOT_END)
			{
				CallaBex.BattleManager.SendContinueFightMessage();
			}
			return;
		}

		EnablePanelClick();
		battleResult = BattleResult.Win;
		eventReceiver = arg;
		DropPreciousBox();

	}
	
	/// <summary>
	/// Shared by the result coroutines, which cast its message to SMFightEnd without a null check;
	/// only ShowWinningGUI and OnPanelClicked test it.
	/// </summary>
	public static EventReceiver eventReceiver;
	
	enum BattleResult
	{
		Win,
		Lose
	}

	/// <summary>
	/// Set to Win on a successful fight-end reply and to Lose in ShowLoseGUI; OnPanelClicked, the
	/// friend panel and its buttons branch on it.
	/// </summary>
	BattleResult battleResult = BattleResult.Win;
	private const string loseSpriteComeIn = "loseSpriteComeIn";
	private const string winSpriteComeIn = "winSpriteComeIn";

	GameObject winningTitle;
	Animation winningBkAnim;
	private const string bkExpand = "bkExpand";
	private IncSliderBar sliderIncer;
	void SetWinBlackMaskActive(bool active)
	{
		NGUITools.SetActive(win_blackMask, active);
	}

	/// <summary>
	/// Called from HideBox once the box is gone. It shows the title and mask and plays the title
	/// animation; a level-up hides the trophy icon, and otherwise the upgrade panel is hidden.
	/// </summary>
	void ShowWinningGUI()
	{
		if (eventReceiver.message == null)
		{
			Log_QL.Warn("error receive null");
			return;
		}
		SetWinningTitleActive(true);
		SetWinBlackMaskActive(true);
		winningTitle.SendMessage("PlayWinningAnim");
		GameNetwork.SMFightEnd msg = eventReceiver.message as GameNetwork.SMFightEnd;
		if (msg.levelup)
		{
			NGUITools.SetActive(levelCountInfo.trophiesIcon, false);
		}
		else
		{
			NGUITools.SetActive(levelCountInfo.upgradeInfoPanel, false);
		}
	}

	/// <summary>
	/// Level-up fireworks: five bonus effects in random colors at random integer spots within x
	/// ±300 and y ±450, at z -400, each 0.4 to 0.5 s apart.
	/// </summary>
	IEnumerator GenerateFlash()
	{
		GameObject effect_getBonus = Resources.Load(Spells.newEffect + "Effect_getBonus") as GameObject;
		int times = 5;
		for (int i = 0; i < times; i++)
		{
			GameObject effectClone = NGUITools.AddChild(this.gameObject, effect_getBonus);
			effectClone.GetComponent<ParticleSystem>().startColor = new Color(Random.Range(0, 1f), Random.Range(0, 1f), Random.Range(0, 1f), 1);
			Transform tempTrans = effectClone.GetComponent<Transform>();
			tempTrans.localPosition = new Vector3(Random.Range(-300, 300), 
			                                      Random.Range(-450, 450), 
			                                      -400);
			yield return new WaitForSeconds(Random.Range(.4f, .5f));
		}
		yield break;
	}

	void Start2Count()
	{
		StartCoroutine("Start2Count2");
	}
	
	GameObject angryEyesObj;
	Animation bossEyesAnim;
	Animation myEyesAnim;
	UITexture bossEyesTex;
	UITexture myEyesTex;
	private static AudioClip angryEyesClip;
	private AudioSource angryEyesAS;
	private UITexture skillBkGnd;
	private GameObject effect_skill;
	private GameObject skillEffectParent;
	private Animation skillFlashEnermyAnim;
	private UILabel skillNameEnermyLabel;
	private const string skillEnermyFlash = "skillFlash_enermy";
	private AudioClip bossComesClip;
	private UITexture redFlashTex;
	private AudioClip heartJumpsClip;
	private GameObject autoFightBtn;
	private UILabel autoFightLabel;
	/// <summary>
	/// Counting phase: expands the background, waits 60% of that clip, then starts the money,
	/// experience and bar counters together. Rewards come from the level table and are doubled when
	/// doubleBonus is set, so a moneyReward of 300 counts up to 600. A level-up also fades in the
	/// upgrade rows and starts the fireworks.
	/// </summary>
	IEnumerator Start2Count2()
	{
		countStep = CountStep.Counting;
		SetBkActive(true);
		winningBkAnim.Play(bkExpand);
		yield return new WaitForSeconds(winningBkAnim[bkExpand].length * .6f);
		SetLevelCountActive(true);
		GameNetwork.SMFightEnd fightEndMsg = eventReceiver.message as GameNetwork.SMFightEnd;

		Data.LevelData levelData = DAO.LevelTable.GetLevelData(fightEndMsg.levelId);
		StartCoroutine("IncMoneyLabel", fightEndMsg.doubleBonus ? levelData.moneyReward * 2 : levelData.moneyReward);
		StartCoroutine("IncExpLabel", fightEndMsg.doubleBonus ? levelData.expReward * 2 : levelData.expReward);
		StartCoroutine("IncExpSlider");
		if (fightEndMsg.levelup)
		{
			ShowUpgradeLabels();
			StartCoroutine(func_GenerateFlash);
			NGUITools.SetActive(levelUpBk, true);
		}
	}

	/// <summary>
	/// Without a level-up, both ends of the bar are read at the current level; with one, the start
	/// uses the former level and experience. The label starts at formerLevel and the level
	/// difference goes to the slider, and each full-bar callback then raises the label by one, so
	/// going from level 5 to 7 the label can reach 7.
	/// </summary>
	IEnumerator IncExpSlider()
	{
		yield return incDelay;
		GameNetwork.SMFightEnd msg = eventReceiver.message as GameNetwork.SMFightEnd;
		float startPercent;
		float endPercent;
		//检测升级
		if (!msg.levelup)
		{
			startPercent = DAO.PlayerLevelTable.GetExpPercent(msg.level, msg.formerExp);
			endPercent = DAO.PlayerLevelTable.GetExpPercent(msg.level, msg.exp);
		}
		else
		{
			startPercent = DAO.PlayerLevelTable.GetExpPercent(msg.formerLevel, msg.formerExp);
			endPercent = DAO.PlayerLevelTable.GetExpPercent(msg.level, msg.exp);
		}
		NGUITools.SetActive(expBar.gameObject, true);
		levelCountInfo.userLevelLabel.text = msg.formerLevel.ToString();
		playerLevelForBar = msg.formerLevel;
		sliderIncer.click2FinishEffect = false;
		sliderIncer.StartEffect(startPercent, endPercent, msg.level - msg.formerLevel, 1.8f);
		yield return null;
	}

	int playerLevelForBar;
	private AudioClip cardDrop;
	private AudioSource cardDropAS;
	/// <summary>
	/// Slider callback on each full bar.
	/// </summary>
	void OnExpBarLevelUp()
	{
		playerLevelForBar++;
		levelCountInfo.userLevelLabel.text = playerLevelForBar.ToString();
	}
	
	void OnExpBarComplete()
	{
	}

	/// <summary>
	/// Trophy phase: hides the upgrade rows, then drops the dropped cards, then the fragments, then
	/// the items into one grid, each after cardDropTime with a shake and the drop sound. Indexes
	/// run on across the three lists, so with 2 cards and 1 fragment the first item takes grid slot
	/// 3. It ends in TrophyOver, the phase that OnPanelClicked waits for.
	/// </summary>
	IEnumerator ShowTrophies()
	{		
		NGUITools.SetActive(levelUpBk, false);
		countStep = CountStep.Trophying;
		HideUpgradeLabels();
		NGUITools.SetActive(levelCountInfo.trophiesIcon, true);

		GameNetwork.SMFightEnd fightEndMsg = eventReceiver.message as GameNetwork.SMFightEnd;

		string trophyShake = "trophyShake";
		// Restores the normal interval for this run after an earlier click shortened it.
		cardDropTime = 0.4f;
		for (int i = 0; i < fightEndMsg.dropCards.Length; i++)
		{
			GameNetwork.SMFightEnd.DropCardInfo tempInfo = fightEndMsg.dropCards[i];
			Data.CardData tempCardData = DAO.CardTable.GetCardData(tempInfo.cardId);
			GameObject tempIcon = NGUITools.AddChild(levelCountPanel.gameObject, matHeadIconPrefab);
			HeadIcon temp = tempIcon.GetComponent<HeadIcon>();
			GenerateDropItemAnimation(temp.gameObject, i);
			rewardObjs.Add(temp.gameObject);
			temp.cardData = tempCardData;
			temp.click2ShowInfo = false;
			yield return new WaitForSeconds(cardDropTime);	
			GetComponent<Animation>().Play(trophyShake);
			cardDropAS.Play();
		}

		for (int i = 0; i < fightEndMsg.dropFragments.Length; i++)
		{
			Data.CardData tempCardData = DAO.CardTable.GetCardData(fightEndMsg.dropFragments[i]);
			GameObject tempIcon = NGUITools.AddChild(levelCountPanel.gameObject, matHeadIconPrefab);
			HeadIcon temp = tempIcon.GetComponent<HeadIcon>();
			GenerateDropItemAnimation(temp.gameObject, fightEndMsg.dropCards.Length + i);
			rewardObjs.Add(temp.gameObject);
			
			temp.cardData = tempCardData;
			temp.click2ShowInfo = false;
			temp.isFrag = true;
			yield return new WaitForSeconds(cardDropTime);
			GetComponent<Animation>().Play(trophyShake);
			cardDropAS.Play();
		}
		
		for (int i = 0; i < fightEndMsg.dropItems.Length; i++)
		{
			BonusIcon tempBonusIcon = NGUITools.AddChild(levelCountPanel.gameObject, BonusIcon.BonusIconPrefab).GetComponent<BonusIcon>();
			rewardObjs.Add(tempBonusIcon.gameObject);
			// Only strengthen stones and gold get an icon and a count; other item types keep the
			// bare icon.
			if (fightEndMsg.dropItems[i].itemType == (int)GameNetwork.ItemType.StrStone)
			{
				int tempInt = fightEndMsg.dropItems[i].GetItem<GameNetwork.IntValueItem>().itemValue;
				tempBonusIcon.SetIconAndCount("Icon_StrengthenStone", StringResource.STRENGTHEN_STONE, tempInt);
			}
			else if (fightEndMsg.dropItems[i].itemType == (int)GameNetwork.ItemType.Gold)
			{
				int tempInt = fightEndMsg.dropItems[i].GetItem<GameNetwork.IntValueItem>().itemValue;
				tempBonusIcon.SetIconAndCount("Icon_gold", StringResource.GOLD, tempInt);
			}
			GenerateDropItemAnimation(tempBonusIcon.gameObject, fightEndMsg.dropCards.Length + fightEndMsg.dropFragments.Length + i);
			yield return new WaitForSeconds(cardDropTime);
			GetComponent<Animation>().Play(trophyShake);
			cardDropAS.Play();
		}	
		
		countStep = CountStep.TrophyOver;
	}
	
	/// <summary>
	/// Places the icon in a five-column grid and plays a generated legacy clip that drops it in
	/// from 40 units nearer on z while its scale shrinks from 4 to 1 over cardDropTime.
	/// </summary>
	void GenerateDropItemAnimation(GameObject temp, int index)
	{
		Animation tempAnim;
		float startTime;
		float endTime;
		
		Keyframe[] localPosXKfs = new Keyframe[2];
		Keyframe[] localPosYKfs = new Keyframe[2];
		Keyframe[] localPosZKfs = new Keyframe[2];
		
		Keyframe[] localScaleXKfs = new Keyframe[2];
		Keyframe[] localScaleYKfs = new Keyframe[2];
		
		AnimationClip tempClip = new AnimationClip();
		tempClip.legacy = true;
		AnimationCurve xCurve;
		AnimationCurve yCurve;
		AnimationCurve zCurve;
		AnimationCurve scaleXCurve;
		AnimationCurve scaleYCurve;
		
		string animationName = "scaleIn";
		// Example: index 7 gives column 2 and row 1, so x = 2*120 - 240 = 0 and y = -120 - 120 =
		// -240; index 0 lands at (-240, -120).
		Vector3 endPos = new Vector3(index % 5 * hInterval + icon0Pos.x, 
		                             - index / 5 * vInterval + icon0Pos.y, 
		                             icon0Pos.z);
		temp.GetComponent<Transform>().localPosition = endPos;
		
		tempAnim = temp.gameObject.AddComponent<Animation>();
		//MakeFadeIn
		startTime = 0;
		endTime = startTime + cardDropTime;

		localPosXKfs[0] = new Keyframe(startTime, endPos.x);
		localPosXKfs[1] = new Keyframe(endTime, endPos.x);
		localPosXKfs[1].inTangent = 0;
		localPosYKfs[0] = new Keyframe(startTime, endPos.y);

		localPosYKfs[1] = new Keyframe(endTime, endPos.y);

		localPosZKfs[0] = new Keyframe(startTime, endPos.z - 40);
		localPosZKfs[1] = new Keyframe(endTime, endPos.z);
		xCurve = new AnimationCurve(localPosXKfs);
		yCurve = new AnimationCurve(localPosYKfs);
		zCurve = new AnimationCurve(localPosZKfs);

		localScaleXKfs = new Keyframe[2];
		localScaleXKfs[0] = new Keyframe(startTime, 4);
		localScaleXKfs[1] = new Keyframe(endTime, 1);
		localScaleXKfs[0].outTangent = 0;
		localScaleXKfs[1].inTangent = -2;

		localScaleYKfs[0] = new Keyframe(startTime, 1);
		localScaleYKfs[1] = new Keyframe(endTime, 1);
		scaleXCurve = new AnimationCurve(localScaleXKfs);
		scaleYCurve = new AnimationCurve(localScaleYKfs);

		System.Type transformType = typeof(Transform);
		tempClip.SetCurve("", transformType, LSString.LocalPositionX, xCurve);
		tempClip.SetCurve("", transformType, LSString.LocalPositionY, yCurve);
		tempClip.SetCurve("", transformType, LSString.LocalPositionZ, zCurve);
		
		tempClip.SetCurve("", transformType, LSString.LocalScaleX, scaleXCurve);
		// The 4-to-1 curve drives both x and y scale; z scale uses the flat curve at 1.
		tempClip.SetCurve("", transformType, LSString.LocalScaleY, scaleXCurve);
		tempClip.SetCurve("", transformType, LSString.LocalScaleZ, scaleYCurve);
		
		tempAnim.AddClip(tempClip, animationName);
		tempAnim.Play(animationName);
		
	}
	
	void HideCountLabels()
	{
		NGUITools.SetActive(levelCountInfo.moneyTitle, false);
		NGUITools.SetActive(levelCountInfo.moneyLabel.gameObject, false);
		NGUITools.SetActive(levelCountInfo.expLabel.gameObject, false);
		NGUITools.SetActive(levelCountInfo.expTitle.gameObject, false);
	}
	
	/// <summary>
	/// True while the upgrade rows fade in; a panel click then speeds up the later drops.
	/// </summary>
	bool showingUpgradeLabel = false;
	/// <summary>
	/// Fills the old and new values of each row and then starts the fade. Level, governing and
	/// friend count come from the player level table, energy comes from the reply, and the card
	/// count comes from the reply and from current player data.
	/// </summary>
	void ShowUpgradeLabels()
	{
		showingUpgradeLabel = true;
		NGUITools.SetActive(levelCountInfo.upgradeInfoPanel, true);
		GameNetwork.SMFightEnd msg = eventReceiver.message as GameNetwork.SMFightEnd;

		NGUITools.SetActive(levelCountInfo.upgradeInfoPanel, true);

		LevelCountInfo.UpgradeInfoLabels upgradeInfoLabels = levelCountInfo.upgradeLabels;
		Data.PlayerLevelData prevData = DAO.PlayerLevelTable.GetCardData(msg.formerLevel);
		Data.PlayerLevelData data = DAO.PlayerLevelTable.GetCardData(msg.level);

		upgradeInfoLabels.originLevelLabel.text = prevData.level.ToString();
		upgradeInfoLabels.currLevelLabel.text = data.level.ToString();

		upgradeInfoLabels.originGoverningLabel.text = prevData.governing.ToString();
		upgradeInfoLabels.currGoverningLabel.text = data.governing.ToString();

		upgradeInfoLabels.originEnergyLabel.text = msg.formerEnergy.ToString();
		upgradeInfoLabels.currEnergyLabel.text = msg.currentEnergy.ToString();

		upgradeInfoLabels.originNoOfFriendsLabel.text = prevData.friendCount.ToString();
		upgradeInfoLabels.currNoOfFriendsLabel.text = data.friendCount.ToString();

		upgradeInfoLabels.originNoOfCardsLabel.text = msg.formerCardCount.ToString();
		// The new card count is read from current player data, not from the reply.
		upgradeInfoLabels.currNoOfCardsLabel.text = GameManager.instance.playerManager.playerData.cardCount.ToString();

		StartCoroutine(ShowUpgradeInfo());
	}

	/// <summary>
	/// Fades the five rows in order. Each row's alpha rises by 0.1 per 0.01 s wait until it passes
	/// 1, which takes about ten steps per row. At the end it clears showingUpgradeLabel and sets
	/// Time.timeScale back to 1.
	/// </summary>
	IEnumerator ShowUpgradeInfo()
	{
		LevelCountInfo.UpgradeInfoLabels upInfo = levelCountInfo.upgradeLabels;
		WaitForSeconds wfs = new WaitForSeconds(.01f);
		upInfo.levelAlpha = 0;
		upInfo.governingAlpha = 0;
		upInfo.energyAlpha = 0;
		upInfo.friendCountAlpha = 0;
		upInfo.packageAlpha = 0;

		float currAlpha = 0;
		for (; ; )
		{
			if (currAlpha > 1)
			{
				break;
			}
			currAlpha += .1f;
			upInfo.levelAlpha = currAlpha;
			yield return wfs;
		}
		currAlpha = 0;
		for (; ; )
		{
			if (currAlpha > 1)
			{
				break;
			}
			currAlpha += .1f;
			upInfo.governingAlpha = currAlpha;
			yield return wfs;
		}
		currAlpha = 0;
		for (; ; )
		{
			if (currAlpha > 1)
			{
				break;
			}
			currAlpha += .1f;
			upInfo.energyAlpha = currAlpha;
			yield return wfs;
		}
		
		currAlpha = 0;
		for (; ; )
		{
			if (currAlpha > 1)
			{
				break;
			}
			currAlpha += .1f;
			upInfo.friendCountAlpha = currAlpha;
			yield return wfs;
		}

		currAlpha = 0;
		for (; ; )
		{
			if (currAlpha > 1)
			{
				break;
			}
			currAlpha += .1f;
			upInfo.packageAlpha = currAlpha;
			yield return wfs;
		}
		showingUpgradeLabel = false;
		Time.timeScale = 1;
	}
	
	void HideUpgradeLabels()
	{
		NGUITools.SetActive(levelCountInfo.upgradeInfoPanel, false);
	}
	

	/// <summary>
	/// Counts from 0 to the target in steps of targetValue/18 (at least 1) every deltaTime, then
	/// writes the exact target. For 100 the step is 5, showing 0, 5 … 95 and then 100; for 10 the
	/// step is 1; for 0 the loop ends at once. At the end it moves to CountingOver and, without a
	/// level-up, starts the trophies; after a level-up, a panel click does that instead.
	/// </summary>
	IEnumerator IncMoneyLabel(int targetValue)
	{
		UILabel currLabel = levelCountInfo.moneyLabel;
		NGUITools.SetActive(levelCountInfo.moneyTitle, true);
		
		yield return incDelay;
		NGUITools.SetActive(currLabel.gameObject, true);

		int currValue = 0;
		WaitForSeconds _Delay = new WaitForSeconds(deltaTime);

		for (; ; )
		{
			if (currValue >= targetValue)
			{
				break;
			}
			currLabel.text = currValue.ToString();
			currValue += Mathf.Max(1, targetValue / 18);
			yield return _Delay;
		}

		currLabel.text = targetValue.ToString();
		GameNetwork.SMFightEnd eventMsg = eventReceiver.message as GameNetwork.SMFightEnd;

		countStep = CountStep.CountingOver;
		if (!eventMsg.levelup)
		{
			StartCoroutine("ShowTrophies");
		}
	}

	/// <summary>
	/// The same counter as IncMoneyLabel, for experience, but it changes no phase.
	/// </summary>
	IEnumerator IncExpLabel(int targetValue)
	{
		NGUITools.SetActive(levelCountInfo.expTitle, true);
		
		yield return incDelay;
		NGUITools.SetActive(levelCountInfo.expLabel.gameObject, true);


		int currValue = 0;
		WaitForSeconds _Delay = new WaitForSeconds(deltaTime);
		for (; ; )
		{
			if (currValue >= targetValue)
			{
				break;
			}
			levelCountInfo.expLabel.text = currValue.ToString();
			currValue += Mathf.Max(1, targetValue / 18);
			yield return _Delay;
		}

		levelCountInfo.expLabel.text = targetValue.ToString();
	}
	
	/// <summary>
	/// Clicks on the box are ignored while it is still dropping; otherwise the pending open is
	/// stopped and restarted with no delay.
	/// </summary>
	void OnPreciousBoxClicked()
	{
		Log_QL.Debug("boxClicked");
		if (countStep == CountStep.BoxDropping)
		{
			Log_QL.Debug("in step one");
			return;
		}
		// StopCoroutine by name cancels the 6-second automatic open that DropPreciousBox started
		// under the same name.
		StopCoroutine(str_OpenPreciousBox);
		StartCoroutine(str_OpenPreciousBox, 0f);
	}
	
	/// <summary>
	/// Parameterless form that opens with zero delay.
	/// </summary>
	IEnumerator OpenPreciousBox()
	{
		return OpenPreciousBox(0);
	}
	
	AudioClip boxOpenedClip;
	public GameObject boxOpenBk;
	
	/// <summary>
	/// Opens the box after delay. It moves NEWER.guideStep from LEVEL1_FUBEN to LEVEL2_UPGRADE if
	/// it is at that step, shows the glow, plays the open sound, swaps to the open sprite, stops
	/// the jump and adds three yellow star effects near the center. After 1.4 s, HideBox moves on
	/// to the winning screen.
	/// </summary>
	IEnumerator OpenPreciousBox(float delay)
	{
		if (NEWER.guideStep == NEWER.LEVEL1_FUBEN)
		{
			NEWER.guideStep = NEWER.LEVEL2_UPGRADE;
		}
		yield return new WaitForSeconds(delay);
		if (null != preciousBox.bkGnd)
		{
			NGUITools.SetActive(preciousBox.bkGnd.gameObject, true);
		}
		myAS.clip = boxOpenedClip;
		myAS.Play();
		preciousBox.foreGnd.spriteName = "boxOpen";
		preciousBox.anim.Rewind();
		preciousBox.anim.Stop();
		// MakePixelPerfect resizes the sprite, so DropPreciousBox sets the closed box scale back
		// explicitly.
		preciousBox.foreGnd.MakePixelPerfect();
		GameObject prefab = Resources.Load(LSString.itemEffectPath + "starOnGold") as GameObject;
		for (int i = 0; i < 3; i++)
		{
			GameObject clone = NGUITools.AddChild(this.gameObject, prefab);
			clone.GetComponent<ParticleSystem>().startColor = Color.yellow;
			clone.transform.localPosition = new Vector3(Random.Range(-100, 100),
			                                            Random.Range(-100, 100),
			                                            -500);
			listOfEffects.Add(clone);
		}
		countStep = CountStep.BoxOpened;
		Invoke("HideBox", 1.4f);
		yield break;
	}
	
	/// <summary>
	/// Also destroys the star effects kept in listOfEffects.
	/// </summary>
	void HideBox()
	{
		SetBoxActive(false);
		ShowWinningGUI();

		for (int i = 0; i < listOfEffects.Count; i++)
		{
			UnityEngine.Object.Destroy(listOfEffects[i]);
		}
		listOfEffects.Clear();
	}
	
	GameObject loseTitle;
	private GameObject skill_blackMask;
	public UISprite boxSprite;
	/// <summary>
	/// Lose path: shows the mask and lose title, plays the lose clip, hides all counters and
	/// upgrade rows, and enables panel clicks; OnPanelClicked then ignores clicks because
	/// battleResult is Lose.
	/// </summary>
	void ShowLoseGUI()
	{
		SetWinBlackMaskActive(true);
		SetBkActive(false);
		EnablePanelClick();
		SetLoseTitleActive(true);
		myAS.clip = fightLoseClip;
		myAS.Play();
		SetLevelCountActive(false);
		HideUpgradeLabels(); 
		battleResult = BattleResult.Lose;
		NGUITools.SetActive(levelCountPanel, false);
		NGUITools.SetActive(levelCountInfo.moneyLabel.gameObject, false);
		NGUITools.SetActive(levelCountInfo.expLabel.gameObject, false);
	}
	
	/// <summary>
	/// The win mask is switched on whatever the value of active.
	/// </summary>
	void SetLoseTitleActive(bool active)
	{
		SetWinBlackMaskActive(true);
		NGUITools.SetActive(loseTitle, active);
		if (active)
		{
			loseTitle.SendMessage("PlayLosing");
			UIPanel tempPanel = loseTitle.GetComponent<UIPanel>();
			
			tempPanel.alpha = 1;
		}
	}
	
	/// <summary>
	/// Starts the win sequence. It resets the time scale to normal, shows the closed box sprite at
	/// its fixed scale and plays the appear animation. A jump follows after the appear clip's
	/// length, and an automatic open follows after 6 s if no click opens the box first.
	/// </summary>
	void DropPreciousBox()
	{
		Time.timeScale = 1;

		SetWinBlackMaskActive(true);
		SetBoxActive(true);
		if (null != preciousBox.bkGnd)
		{
			NGUITools.SetActive(preciousBox.bkGnd.gameObject, false);
		}
		NGUITools.SetActive(preciousBox.doubleSprite.gameObject, false);
		preciousBox.foreGnd.spriteName = "box";
		countStep = CountStep.BoxDropping;
		preciousBox.foreGnd.GetComponent<Transform>().localScale = new Vector3(235.5f, 212.25f, 1);
		preciousBox.anim.Play(preciousBox.boxAppear);
		StartCoroutine("MakeBoxJump", preciousBox.anim[preciousBox.boxAppear].length);
		StartCoroutine(str_OpenPreciousBox, 6f);
		
		
	}
	
	/// <summary>
	/// Shows the double-bonus sprite at once if the reply has doubleBonus, then after delay enters
	/// BoxJumpping, where a panel click opens the box immediately.
	/// </summary>
	IEnumerator MakeBoxJump(float delay)
	{
		GameNetwork.SMFightEnd msg = eventReceiver.message as GameNetwork.SMFightEnd;
		if (msg.doubleBonus)
		{
			NGUITools.SetActive(preciousBox.doubleSprite.gameObject, true);
			preciousBox.doubleSprite.SendMessage("DoubleReveal");
		}
		else
		{
			NGUITools.SetActive(preciousBox.doubleSprite.gameObject, false);
		}
		yield return new WaitForSeconds(delay);
		countStep = CountStep.BoxJumpping;
		preciousBox.anim.Play(preciousBox.boxJump);
	}
	
	/// <summary>
	/// Phases in the order the win sequence passes through them.
	/// </summary>
	private enum CountStep
	{
		BoxDropping,
		BoxJumpping,
		BoxOpened,
		Counting,
		CountingOver,
		Trophying,
		TrophyOver
	}
	
	/// <summary>
	/// The setter logs every phase change.
	/// </summary>
	private CountStep _countStep;
	CountStep countStep
	{
		get{return _countStep;}
		set
		{
			_countStep = value;
			Log_QL.Debug(value.ToString());
		}
	}
	
	/// <summary>
	/// Panel click handler for the win path. It ignores clicks after a loss, without a successful
	/// reply, or while the box drops; it opens a jumping box at once and speeds up drops during the
	/// trophy and upgrade phases. After a level-up, CountingOver starts the trophies. At TrophyOver
	/// it either leaves through Return2SectionOrLevel when no friend hero was used or swaps to the
	/// friend panel.
	/// </summary>
	void OnPanelClicked()
	{
		if (battleResult == BattleResult.Lose)
		{
			return;
		}

		if (eventReceiver == null)
		{
			Log_QL.Debug("xx");
			return;
		}
		GameNetwork.SMFightEnd msg = eventReceiver.message as GameNetwork.SMFightEnd;
		if (msg == null)
		{
			Log_QL.Debug("xxx");
			return;
		}
		if (msg.errCode != 0)
		{
			Log_QL.Debug("xxxx");
			return;
		}
		
		if (countStep == CountStep.BoxDropping)
		{
			return;
		}
		if (countStep == CountStep.BoxJumpping)
		{
			Log_QL.Debug("box still jumping");
			StopCoroutine(str_OpenPreciousBox);
			StartCoroutine(str_OpenPreciousBox, 0f);
			return;
		}
		
		if (countStep == CountStep.Trophying || showingUpgradeLabel)
		{
			// Halves the drop interval for the icons that ShowTrophies has not dropped yet.
			cardDropTime = 0.2f;
		}
		else if (!msg.levelup)
		{
			// Without a level-up, IncMoneyLabel starts the trophies on its own, so only TrophyOver
			// acts in this branch.
			if (countStep == CountStep.TrophyOver)
			{
				if (FightFriendsPage.friendInfo == null)
				{
					Log_QL.Debug("2");
					Return2SectionOrLevel();
					return;
				}
				else
				{	
					// A further click while the friend panel is open does nothing.
					if (friendCountPanel.activeSelf == true)
						return;
					Log_QL.Debug("3");
					SetLevelCountActive(false);
					SetFriendCountActive(true);
				}
			}
		}
		else if (countStep == CountStep.CountingOver)
		{
			HideUpgradeLabels();
			StartCoroutine("ShowTrophies");
		}
		else if (countStep == CountStep.TrophyOver)
		{
			if (FightFriendsPage.friendInfo == null)
			{
				Log_QL.Debug("2");
				Return2SectionOrLevel();
				return;
			}
			else
			{					
				Log_QL.Debug("3");
				SetLevelCountActive(false);
				SetFriendCountActive(true);
			}
		}
	}

	/// <summary>
	/// Without a friend hero, or when that hero's owner is already a friend, returns to the level;
	/// otherwise shows the friend panel, where battleResult Lose makes the points gained read 0.
	/// </summary>
	void OnLosingSpriteFadeOut()
	{
		if (FightFriendsPage.friendInfo == null)
		{
			ReturnToLevel();
			return;
		}
		
		if (FightFriendsPage.isAlreadyFriend)
		{
			ReturnToLevel();
			return;
		}
		
		SetBkActive(true);
		SetWinningTitleActive(false);
		SetFriendCountActive(true);
	}
	
	/// <summary>
	/// Leaving the page: marks the battle as over, resets the revive count and wave index, stops
	/// the fireworks, empties pageParam and shows ScrollPage.itemsBk again.
	/// </summary>
	public override float HidePageInfo()
	{
		CallaBex.BattleOverChecker.lastBattleIsOver = true;
		revivingTimes = 0;
		StopCoroutine(func_GenerateFlash);
		GlobalInfo.inBattle = false;
		CallaBex.BattleOverChecker.nextWaveIndex = 0;
		pageParam.Empty();
		NGUITools.SetActive(ScrollPage.itemsBk, true);
		return 0.1f;
	}
	
	/// <summary>
	/// Goes back to the level list or to the page in pageParam. With an empty pageParam, a null
	/// selected level or a difficult value of 99 sends the player to the main page instead. Any
	/// exception also falls back to the main page, and finally empties pageParam on every path.
	/// </summary>
	void ReturnToLevel()
	{
		string currMethod = "Return2Level";
		
		try
		{
			if (pageParam.isEmpty)
			{
				Data.LevelData level = LevelPage.selectedLevel;
				
				if (level == null)
				{
					ReturnToMainPage();
					return;
				}
				if (level.difficult == 99)
				{
					ReturnToMainPage();
					return;
				}
				gameGUI.SendMessage(currMethod);
			}
			else
			{
				GameGUI.instance.gameObject.SendMessage(pageParam.backPageCommand, pageParam.backPageParam);
			}

			return;
		}
		catch
		{
			ReturnToMainPage();
			return;
		}
		finally
		{
			pageParam.Empty();
		}
	}
	
	void SetAngryEyesActive(bool active)
	{
		NGUITools.SetActive(angryEyesObj, active);
	}

	/// <summary>
	/// Plays both eye animations and their sound, hides them after the clip length, and returns
	/// that length to the caller; the audio source is added once and then reused.
	/// </summary>
	public float AngryEyesFlash()
	{
		string animName = "angryEyes";
		SetAngryEyesActive(true);
		bossEyesAnim.Play(animName);
		myEyesAnim.Play(animName);
		float length = myEyesAnim[animName].length;
		Invoke("HideAngryEyes", length);
		if (angryEyesAS == null)
		{
			angryEyesAS = gameObject.AddComponent<AudioSource>();
			angryEyesAS.playOnAwake = false;
			angryEyesAS.loop = false;
			angryEyesAS.clip = angryEyesClip;
		}				
		angryEyesAS.Play();
		return length;
	}

	void HideAngryEyes()
	{
		SetAngryEyesActive(false);
	}

	//技能闪烁
	void SkillFlash(lsGameMessage amsg)
	{
		// Handles each lsSkillFlashMsg from the listener added in InitMsgs. The texture is always
		// set and the flash always plays; animShutDown only decides the image alpha, the mask and
		// the effect.
		lsSkillFlashMsg tempSkillMsg = amsg as lsSkillFlashMsg;
		skillFlash.skill_name.text = tempSkillMsg.skillName;
		if (animShutDown)
		{
			skillFlash.skill_fullImg.alpha = 0;
			NGUITools.SetActive(skill_blackMask, false);
		}
		else
		{
			skillFlash.skill_fullImg.alpha = 1;
			NGUITools.SetActive(skill_blackMask, true);
			StartCoroutine(GenerateEffect(tempSkillMsg.fullResource));
		}
		
		skillFlash.skill_fullImg.mainTexture = tempSkillMsg.tex;
		
		skillFlash.skill_FlashAnim.Play("skillFlash");
	}
	
	/// <summary>
	/// Waits startDelay, then adds the named effect under skillEffectParent; an empty name or one
	/// missing from name2Spell adds nothing.
	/// </summary>
	public IEnumerator GenerateEffect(string fullResource)
	{
		yield return new WaitForSeconds(startDelay);
 		if (!string.IsNullOrEmpty(fullResource) && lsHero.name2Spell.ContainsKey(fullResource))
		{
			NGUITools.AddChild(skillEffectParent.gameObject, lsHero.name2Spell[fullResource]);
		}
	}
	
	//敌技能展示
	public void SkillFlashEnermy(string skillName)
	{
		skillNameEnermyLabel.text = skillName;
		skillFlashEnermyAnim.Play(skillEnermyFlash);
	}
	
	void SetBkActive(bool active)
	{
		NGUITools.SetActive(winningBkAnim.gameObject, active);
	}
	
	/// <summary>
	/// Hides both titles, then fills the friend panel when it is shown. Points gained read 0 after
	/// a loss and FightFriendsPage.friendshipPt after a win. For an existing friend, the points
	/// labels are hidden along with the add button.
	/// </summary>
	void SetFriendCountActive(bool active)
	{
		SetWinningTitleActive(false);
		SetLoseTitleActive(false);
		NGUITools.SetActive(friendCountPanel, active);
		if (active)
		{
			if (battleResult == BattleResult.Lose)
			{
				friendCountInfo.friendshipPtGotLabel.text = "0";
			}
			else
			{
				friendCountInfo.friendshipPtGotLabel.text = FightFriendsPage.friendshipPt.ToString();
				
			}
			
			friendCountInfo.ShowInfo();
			friendCountInfo.currFriendshipPtLabel.text = GameManager.instance.playerManager.playerData.friendPoint.ToString();
			if (FightFriendsPage.isAlreadyFriend)
			{
				NGUITools.SetActive(friendCountInfo.friendAddBtn, false);
				NGUITools.SetActive(friendCountInfo.closeBtnRight, false);
				NGUITools.SetActive(friendCountInfo.closeBtnMiddle, true);
				
				friendCountInfo.friendTitleSprite.spriteName = "title_haoyoujiesuan";
				NGUITools.SetActive(friendCountInfo.friendshipPtGotLabel.gameObject, false);
				NGUITools.SetActive(friendCountInfo.labelObj1, false); 
				NGUITools.SetActive(friendCountInfo.labelObj2, false); 
				NGUITools.SetActive(friendCountInfo.currFriendshipPtLabel.gameObject, false);
			} 
			else
			{
				friendCountInfo.friendTitleSprite.spriteName = "title_tianjiahaoyou";
				NGUITools.SetActive(friendCountInfo.closeBtnMiddle, false);
				NGUITools.SetActive(friendCountInfo.closeBtnRight, true);
				NGUITools.SetActive(friendCountInfo.friendAddBtn, true);
				NGUITools.SetActive(friendCountInfo.friendshipPtGotLabel.gameObject, true);
				NGUITools.SetActive(friendCountInfo.labelObj1, true);
				NGUITools.SetActive(friendCountInfo.labelObj2, true);
				NGUITools.SetActive(friendCountInfo.currFriendshipPtLabel.gameObject, true);
				
			}
		}
	}
	
	/// <summary>
	/// Clears both counters and hides the bar whether the panel is being shown or hidden;
	/// IncExpSlider shows the bar again.
	/// </summary>
	void SetLevelCountActive(bool active)
	{
		NGUITools.SetActive(levelCountPanel, active);
		levelCountInfo.moneyLabel.text = string.Empty;
		levelCountInfo.expLabel.text = string.Empty;
		NGUITools.SetActive(expBar.gameObject, false);
	}

	void SetBoxActive(bool active)
	{
		NGUITools.SetActive(box, active);
		NGUITools.SetActive(preciousBox.foreGnd.gameObject, active);
	}
	
	/// <summary>
	/// ShowPageInfo turns this collider off; GetRewardMsg and ShowLoseGUI turn it back on.
	/// </summary>
	void DisablePanelClick()
	{
		GetComponent<BoxCollider>().enabled = false;
	}
	
	void EnablePanelClick()
	{
		GetComponent<BoxCollider>().enabled = true;
	}
	
	/// <summary>
	/// Refuses when the friend list is at the player's limit. After a loss it only returns to the
	/// level; after a win it sends the friend request, and Back runs on the reply.
	/// </summary>
	void OnFriendAddBtn()
	{
		Data.PlayerLevelData temp = DAO.PlayerLevelTable.GetCardData(GameManager.instance.playerManager.playerData.level);
		if (GameManager.instance.friendManager.GetFriendCount() >= GameManager.instance.playerManager.playerData.friendCount)
		{
			FeedBack(StringResource.FRIENDCOUNTMAX_CANNOT_ADDMORE);
			return;
		}
		
		if (battleResult == BattleResult.Lose)
		{
			ReturnToLevel();
			return;
		}
		else
		{
			GameNetwork.Server.instance.Send(new GameNetwork.CMFriendAdd(FightFriendsPage.friendId), new EventReceiver(gameObject, "Back"));
		}
	}

	/// <summary>
	/// Reply to the friend request; its content is not read. At guide step LEVEL2_UPGRADE on player
	/// level 2 it goes to the main page; otherwise it moves on to the next section or level.
	/// </summary>
	void Back(EventReceiver arg)
	{
		if (NEWER.guideStep == NEWER.LEVEL2_UPGRADE && playerLevel == 2)
		{
			NEWER.guideStep = NEWER.LEVEL2_UPGRADE;
			gameGUI.SendMessage(str_ToMainPage);
		}
		else
		{
			Return2SectionOrLevel();
		}
	}
	
	/// <summary>
	/// Same exits as Back, except that after a loss it returns to the level.
	/// </summary>
	void OnFriendCloseBtn()
	{
		if (battleResult == BattleResult.Lose)
		{
			ReturnToLevel();
			return;
		}
		if (NEWER.guideStep == NEWER.LEVEL2_UPGRADE && playerLevel == 2)
		{
			NEWER.guideStep = NEWER.LEVEL2_UPGRADE;
			gameGUI.SendMessage(str_ToMainPage);
		}
		else
		{
			Return2SectionOrLevel();
		}
	}
	
	/// <summary>
	/// Picks the next page from the reply. If nextSectionId differs from the selected section
	/// (advanced or normal), it is stored as headUpSectionId and the section page, or the pageParam
	/// back page, opens. Otherwise nextLevelId is stored as headUpLevelId and ReturnToLevel runs.
	/// </summary>
	void Return2SectionOrLevel()
	{
		GameNetwork.SMFightEnd tempMessage = eventReceiver.message as GameNetwork.SMFightEnd;
		int currSectionId = LevelItem.isAdvancedLevel ? AdvSectionPage.selectedSectionId : SectionPage.selectedSectionId;
		
		if (tempMessage.nextSectionId != currSectionId)
		{
			if (LevelItem.isAdvancedLevel)
			{
				AdvSectionPage.headUpSectionId = tempMessage.nextSectionId;
			}
			else
			{
				SectionPage.headUpSectionId = tempMessage.nextSectionId;
			}
			if (pageParam.isEmpty)
			{
				if (LevelItem.isAdvancedLevel)
				{
					gameGUI.SendMessage("ToAdvSectionPage");
				}
				else
				{
					gameGUI.SendMessage("Return2Section");
				}
			}
			else
			{
				GameGUI.instance.gameObject.SendMessage(pageParam.backPageCommand, pageParam.backPageParam);
			}
		}
		
		else
		{
			LevelPage.headUpLevelId = tempMessage.nextLevelId;
			ReturnToLevel();
		} 
	}
	
	/// <summary>
	/// Showing the title also plays the win clip on myAS.
	/// </summary>
	void SetWinningTitleActive(bool active)
	{
		NGUITools.SetActive(winningTitle, active);
		if (active)
		{
			myAS.clip = fightWinClip;
			myAS.Play();
		}
	}
	
	void SetBlackMaskActive(bool active)
	{
		NGUITools.SetActive(skill_blackMask, active);
	}
	
	void BossComesInShake()
	{
		anim.Play("bossComesInShake");
		myAS.clip = bossComesClip;
		myAS.Play();
	}
	
	void FlashRed()
	{
		StartCoroutine("FlashRed2");
	}
	
	IEnumerator FlashRed2()
	{
		WaitForSeconds wfs = new WaitForSeconds(0.02f);
		yield return wfs;
	}
	
	void BossComeInFlash()
	{
		StartCoroutine(BossComeInFlash2());
	}
	
	/// <summary>
	/// Two heartbeat pulses. Alpha rises by 0.07 every 0.04 s until it reaches at least 0.5 (0 to
	/// 0.56 in eight steps), falls back, pauses 0.7 s, and then the pulse repeats. After each fall
	/// alpha is set to 0, and the overlay is hidden at the end. The second fall also runs while
	/// alpha is exactly 0.
	/// </summary>
	IEnumerator BossComeInFlash2()
	{
		WaitForSeconds wfs = new WaitForSeconds(0.04f);
		myAS.clip = heartJumpsClip;
		float delta = 0.07f;
		redFlashTex.alpha = 0;
		NGUITools.SetActive(redFlashTex.gameObject, true);
		myAS.Play();
		while (redFlashTex.alpha < 0.5f)
		{
			redFlashTex.alpha += delta;
			yield return wfs;
		}
		while (redFlashTex.alpha > 0)
		{
			redFlashTex.alpha -= delta;
			yield return wfs;
		}
		redFlashTex.alpha = 0f;
		yield return new WaitForSeconds(0.7f);
		myAS.Play();
		while (redFlashTex.alpha < 0.5f)
		{
			redFlashTex.alpha += delta;
			yield return wfs;
		}
		while (redFlashTex.alpha >= 0)
		{
			redFlashTex.alpha -= delta;
			yield return wfs;
		}
		redFlashTex.alpha = 0f;
		NGUITools.SetActive(redFlashTex.gameObject, false);
	}

	/// <summary>
	/// Toggles the static auto mode, which CheckContinue reads after each wave.
	/// </summary>
	void OnAutoFightBtn()
	{
		if (inAutoFightMode)
		{
			autoFightLabel.text = StringResource.AUTO_FIGHT;
			inAutoFightMode = false;
		}
		else
		{
			autoFightLabel.text = StringResource.MAL_FIGHT;
			inAutoFightMode = true;
		}
	}

	/// <summary>
	/// Switches between normal and double speed, both through lsTimeScaleMsg and Time.timeScale;
	/// the label shows the other speed.
	/// </summary>
	void OnTimeScaleBtn()
	{
		if (lsTimeScaleMsg.globalTimeScale == 1)
		{
			new lsTimeScaleMsg(2);
			Time.timeScale = 2;
			timeScaleLabel.text = "X1";
		}
		else
		{
			new lsTimeScaleMsg(1);
			Time.timeScale = 1;
			timeScaleLabel.text = "X2";
		}
	}

	/// <summary>
	/// ShowPageInfo shows this only from player level 20; showing it restarts the label's effect.
	/// </summary>
	void SetAutoFightBtnActive(bool active)
	{
		Log_QL.Debug(active);
		NGUITools.SetActive(autoFightBtn, active);
		if (active)
		{
			autoFightLabel.SendMessage(LSString.StartEffect);
		}
	}
}
