/*
 * Runs the screen where one hero card is upgraded to the next quality by using up one or two
 * identical spare cards. Awake finds every child widget by name, and ShowPageInfo fills them from
 * the static hero2BreakThrough, looks for usable material cards and works out the money cost.
 * OnBreakThroughBtn checks money, governing and level, then sends the request to the server.
 * GetBreakThroughMsg stores the returned hero and tupoCount and starts Play2, which plays the
 * merge sequence and then animates the stat labels to the new values.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameNetwork;

public class BreakThroughPage : Page
{
	/// <summary>
	/// Set in Awake so that other pages can reach the current page object.
	/// </summary>
	public static BreakThroughPage instance = null;
	public GameObject leftAnim;
	public GameObject hero_dockParent;
	public UILabel levelRequiredLabel;

	private GameObject moneyPanel;
	private UILabel moneyLabel;
	private HeadIcon mat1;
	private HeadIcon mat2;
	/// <summary>
	/// X position of the second material slot, the mirror of mat1Pos.x on the other side.
	/// </summary>
	private const int mat2PosX = 227;
	private UITexture whiteFlash;
	private UISprite dockWhiteShield;
	private Hero_Dock hero_Dock;
	/// <summary>
	/// Number of cards that qualify as material, counted in ShowPageInfo; it is compared with
	/// required to decide whether the confirm button is shown.
	/// </summary>
	private int sameCount;
	private Vector3 mat1Pos = new Vector3(-227, 20, -200);
	/// <summary>
	/// Material candidates in the order GlobalInfo.heroesInfo lists them; the first one or two are
	/// shown in the slots and sent to the server.
	/// </summary>
	List<HeroInfo> mats = new List<HeroInfo>();
	[HideInInspector]
	private static HeroInfo _hero2BreakThrough;
	/// <summary>
	/// Must be assigned before ShowPageInfo runs, because that method reads it without a null
	/// check.
	/// </summary>
	public static HeroInfo hero2BreakThrough
	{
		get
		{
			return _hero2BreakThrough;
		}
		set
		{
			_hero2BreakThrough = value;
		}
	}

	const string appearAnim = "heroBreakThroughPageAppear";
	const string retreatInfoAnim = "breakThrough_retreatInfo";
	private GameObject infoPanel;
	private UILabel nameLabel;
	private UILabel maxLevelLabel;
	private UILabel governingLabel;
	private UILabel maxStrLabel;
	private UILabel atkLabel;
	private UILabel defLabel;
	private UILabel hpLabel;
	private UISprite currQualitySprite;
	private UISprite targetQualitySprite;
	private Transform animLeftTrans;
	private GameObject infoHolder;
	private GameObject normalCard;
	private GameObject sPlusCard;
	private UILabel currStrLevelLabel;
	private UILabel targetStrLevelLabel;
	private AudioClip cardDisp_clip;
	private AudioSource cardsTogetherAS;
	private AudioClip cardsTogetherClip;
	/// <summary>
	/// Number of materials the upgrade needs: 2 for the D to S quality sprites, 1 for anything
	/// else.
	/// </summary>
	private int required;
	private AudioSource matDispAS;
	/// <summary>
	/// Static so the effect prefab is loaded once and shared by every instance of the page.
	/// </summary>
	private static GameObject effect_matDis;
	/// <summary>
	/// Hero returned by the server after a successful upgrade; Play2 reads it, so it must be set
	/// before that coroutine starts.
	/// </summary>
	private HeroInfo newHero;

	private void Awake()
	{
		instance = this;
		title = "wujiangtupo";
		leftFunc = "ToHeroBreakThroughSelectPage";
		if (effect_matDis == null)
		{
			// Loaded only when the static is still null, so a reopened page reuses the prefab it
			// already has.
			effect_matDis = Resources.Load(Spells.newEffect + "Effect_MaterialDis") as GameObject;
		}
		cardDisp_clip = Resources.Load("Audio/rotation_General") as AudioClip;
		matDispAS = gameObject.AddComponent<AudioSource>();
		matDispAS.loop = false;
		matDispAS.playOnAwake = false;
		matDispAS.clip = cardDisp_clip;

		cardsTogetherClip = Resources.Load("Audio/cardsTogether") as AudioClip;
		cardsTogetherAS = gameObject.AddComponent<AudioSource>();
		cardsTogetherAS.loop = false;
		cardsTogetherAS.playOnAwake = false;
		cardsTogetherAS.clip = cardsTogetherClip;

		// Fields are bound by exact child name, so renaming an object in the prefab leaves its
		// field null with no error.
		Transform[] children = GetComponentsInChildren<Transform>();
		for (int i = 0; i < children.Length; i++)
		{
			if ("whiteFlash" == children[i].name)
			{
				whiteFlash = children[i].GetComponent<UITexture>();
				Vector3 pos = children[i].localPosition;
				pos.x = 0;
				children[i].localPosition = pos;
				// The flash texture is centred on x and hidden until FlashWhite2 turns it on.
				NGUITools.SetActive(whiteFlash.gameObject, false);
			}
			else if ("targetQuality" == children[i].name)
			{
				targetQualitySprite = children[i].GetComponent<UISprite>();
			}
			else if ("nameLabel" == children[i].name)
			{
				nameLabel = children[i].GetComponent<UILabel>();
			}
			else if ("currQuality" == children[i].name)
			{
				currQualitySprite = children[i].GetComponent<UISprite>();
			}
			else if ("animLeft" == children[i].name)
			{
				animLeftTrans = children[i].GetComponent<Transform>();
			}
			else if ("maxStrengthLevel" == children[i].name)
			{
				maxStrLabel = children[i].GetComponent<UILabel>();
				// A ScaleDataSwitcher is attached to each stat label because Play2 later calls
				// StartEffect on it to animate the new value.
				children[i].gameObject.AddComponent<ScaleDataSwitcher>();
			}
			else if ("moneyPanel" == children[i].name)
			{
				moneyPanel = children[i].gameObject;
			}
			else if ("infoPanel" == children[i].name)
			{
				infoPanel = children[i].gameObject;
			}
			else if ("atkLabel" == children[i].name)
			{
				atkLabel = children[i].GetComponent<UILabel>();
				children[i].gameObject.AddComponent<ScaleDataSwitcher>();
			}
			else if ("infoHolder" == children[i].name)
			{
				infoHolder = children[i].gameObject;
			}
			else if ("defLabel" == children[i].name)
			{
				defLabel = children[i].GetComponent<UILabel>();
				children[i].gameObject.AddComponent<ScaleDataSwitcher>();
			}
			else if ("hpLabel" == children[i].name)
			{
				hpLabel = children[i].GetComponent<UILabel>();
				children[i].gameObject.AddComponent<ScaleDataSwitcher>();
			}
			else if ("maxLevelLabel" == children[i].name)
			{
				maxLevelLabel = children[i].GetComponent<UILabel>();
				children[i].gameObject.AddComponent<ScaleDataSwitcher>();
			}
			else if ("moneyLabel" == children[i].name)
			{
				moneyLabel = children[i].GetComponent<UILabel>();
			}
			else if ("governingLabel" == children[i].name)
			{
				governingLabel = children[i].GetComponent<UILabel>();
				children[i].gameObject.AddComponent<ScaleDataSwitcher>();
			}
			else if ("hero_dock" == children[i].name)
			{
				hero_Dock = children[i].GetComponent<Hero_Dock>();
			}
			else if ("dock_whiteShield" == children[i].name)
			{
				dockWhiteShield = children[i].GetComponent<UISprite>();
			}
			else if ("normalCard" == children[i].name)
			{
				normalCard = children[i].gameObject;
			}
			else if ("sPlusCard" == children[i].name)
			{
				sPlusCard = children[i].gameObject;
			}
			else if ("currStrLevel" == children[i].name)
			{
				currStrLevelLabel = children[i].GetComponent<UILabel>();
			}
			else if ("targetStrLevel" == children[i].name)
			{
				targetStrLevelLabel = children[i].GetComponent<UILabel>();
			}
		}
	}

	int _moneyRequired;
	/// <summary>
	/// The setter also writes the label, so moneyLabel has to be bound in Awake before any cost is
	/// assigned.
	/// </summary>
	int moneyRequired
	{
		get
		{
			return _moneyRequired;
		}
		set
		{
			_moneyRequired = value;
			moneyLabel.text = value.ToString();
		}
	}

	public override float ShowPageInfo()
	{
		NGUITools.SetActive(leftAnim, true);
		NGUITools.SetActive(infoPanel, false);
		// Shows the values the hero has now; Play2 replaces them with the values of the upgraded
		// hero.
		maxLevelLabel.text = GetQualityMaxLevel(hero2BreakThrough.quality).ToString();
		governingLabel.text = hero2BreakThrough.governing.ToString();
		maxStrLabel.text = hero2BreakThrough.maxStrLevel.ToString();
		atkLabel.text = hero2BreakThrough.attackPoint.ToString();
		defLabel.text = hero2BreakThrough.defencePoint.ToString();
		hpLabel.text = hero2BreakThrough.HP.ToString();
		NGUITools.SetActive(dockWhiteShield.gameObject, false);
		currQualitySprite.spriteName = GetQualitySprite(hero2BreakThrough.quality);
		// The target quality is the current one plus one, clamped to 0..6, so a quality 6 hero
		// shows 6 as both current and target.
		targetQualitySprite.spriteName = GetQualitySprite(Mathf.Clamp(hero2BreakThrough.quality + 1, 0, 6));
		nameLabel.text = hero2BreakThrough.name;
		mats.Clear();

		hero_Dock.magnifier = 0.78125f;
		hero_Dock.Float();
		hero_Dock.heroInfo = hero2BreakThrough;

		// The first slot starts as a copy of the hero itself (isMono), a placeholder that stays
		// unless a real material is found below.
		mat1 = NGUITools.AddChild(leftAnim, matHeadIconPrefab).GetComponent<HeadIcon>();
		mat1.GetComponent<Transform>().localPosition = mat1Pos;
		mat1.heroInfo = hero2BreakThrough;
		mat1.isMono = true;
		mat1.click2ShowInfo = false;
		UIButtonMessage ubm = mat1.gameObject.AddComponent<UIButtonMessage>();
		ubm.target = gameObject;
		ubm.functionName = "OnHeadIconClicked";
		mat1.name = "mat0";
		string qualitySprite = GetQualitySprite(hero2BreakThrough.quality);

		// The quality sprite decides the mode: D to S use two material slots, any other sprite
		// uses one slot and shows strength levels instead.
		switch(qualitySprite)
		{
			case "D":
			case "C":
			case "B":
			case "A":
			case "S":
				NGUITools.SetActive(sPlusCard, false);
				mat2 = NGUITools.AddChild(leftAnim, matHeadIconPrefab).GetComponent<HeadIcon>();
				mat2.GetComponent<Transform>().localPosition = new Vector3(mat2PosX, mat1Pos.y, 0);
				mat2.heroInfo = hero2BreakThrough;
				mat2.isMono = true;
				mat2.click2ShowInfo = false;
				mat2.name = "mat1";
				ubm = mat2.gameObject.AddComponent<UIButtonMessage>();
				ubm.target = gameObject;
				ubm.functionName = "OnHeadIconClicked";
				required = 2;
				break;
			default:
				NGUITools.SetActive(normalCard, false);
				// Strength level above the base of 30, for example maxStrLevel 32 shows 2 now and
				// 3 as the target.
				int currStrLevel = hero2BreakThrough.maxStrLevel -30;
				if(currStrLevel == 0)
				{
					NGUITools.SetActive(currStrLevelLabel.gameObject, false);
				}else
				{
					NGUITools.SetActive(currStrLevelLabel.gameObject, true);
				}
				currStrLevelLabel.text = currStrLevel.ToString();
				targetStrLevelLabel.text = (hero2BreakThrough.maxStrLevel + 1 - 30).ToString();
				mat2 = null;
				required = 1;
			break;
		}
		// Fixed cost for qualities 1 to 5; any other quality leaves the value from before.
		switch (hero2BreakThrough.quality)
		{
			case 1:
				moneyRequired = 50000;
				break;
			case 2:
				moneyRequired = 150000;
				break;
			case 3:
				moneyRequired = 300000;
				break;
			case 4:
				moneyRequired = 500000;
				break;
			case 5:
				moneyRequired = 800000;
				break;
		}
		if(hero2BreakThrough.quality == 6)
		{
			// Quality 6 cost grows with the levels gained so far, for example maxStrLevel 32 gives
			// 2*100000+900000 = 1,100,000.
			moneyRequired = (hero2BreakThrough.maxStrLevel - 30) * 100000 + 900000;
		}
		NGUITools.SetActive(moneyPanel, true);

		HeroInfo[] heroesInfo = GlobalInfo.heroesInfo;
		sameCount = 0;

		// A card qualifies as material only if it has the same quality and typeNumber and is not
		// the hero itself, not locked, not holding a rune and not in the team.
		for (int i = 0; i < heroesInfo.Length; i++)
		{
			HeroInfo heroIterator = heroesInfo[i];
			if (heroIterator == hero2BreakThrough || PersistentData.GameDataManager.IsLocked(heroIterator)
				|| PersistentData.GameDataManager.IsEquipedRune(heroIterator) 
				|| PersistentData.GameDataManager.IsTeamHero(heroIterator) 
				|| heroIterator == hero2BreakThrough)
			{
				continue;
			}
			if( heroIterator.quality == hero2BreakThrough.quality &&
				heroIterator.typeNumber == hero2BreakThrough.typeNumber)
			{
				sameCount++;
				mats.Add(heroIterator);
			}
		}
		// When a material exists, the placeholder is replaced by the real card and its label is
		// hidden; otherwise ShowLabel keeps the slot marked as empty.
		if(sameCount >= 1)
		{
			mat1.isMono = false;
			mat1.heroInfo = mats[0];
			mat1.SendMessage("HideLabel", SendMessageOptions.DontRequireReceiver);
		}else
		{
			mat1.SendMessage("ShowLabel", SendMessageOptions.DontRequireReceiver);
		}

		if(mat2 != null)
		{
			if(sameCount >= 2)
			{
				mat2.isMono = false;
				mat2.heroInfo = mats[1];
				mat2.SendMessage("HideLabel", SendMessageOptions.DontRequireReceiver);
			}else
			{
				mat2.SendMessage("ShowLabel", SendMessageOptions.DontRequireReceiver);
			}
		}
		// The confirm button is shown only when there are enough materials, and it sends the click
		// to OnBreakThroughBtn.
		if(sameCount >= required)
		{
			NGUITools.SetActive(GameGUI.rightBtn.gameObject, true);
			GameGUI.rightBtn.target = gameObject;
			GameGUI.rightBtn.functionName = "OnBreakThroughBtn";
			rightBtnText = "queding";
			rightBtnSprite.MakePixelPerfect();
		}else
		{
			NGUITools.SetActive(GameGUI.rightBtn.gameObject, false);
		}

		anim = GetComponent<Animation>();
		// Rewinds the appear clip and plays it forward; the clip length goes back to the caller as
		// the time the transition takes.
		anim[appearAnim].normalizedTime = 0;
		anim[appearAnim].speed = 1;
		anim.Play(appearAnim);
		return anim[appearAnim].length;
	}

	public override float HidePageInfo()
	{
		NGUITools.SetActive(leftAnim, false);
		// Plays the same clip backwards from its end to hide the page.
		anim[appearAnim].normalizedTime = 1;
		anim[appearAnim].speed = -1;
		anim.Play(appearAnim);
		// The slot icons are destroyed here so the next ShowPageInfo builds new ones.
		if(mat1 != null)Destroy(mat1.gameObject);
		if(mat2 != null)Destroy(mat2.gameObject);
		return anim[appearAnim].length;
	}

	void Update()
	{
		// Editor-only shortcuts: Space replays the merge sequence and A tests the label effect.
		if(Application.isEditor && Input.GetKeyDown(KeyCode.Space))
		{
			Play();
		}
		if(Application.isEditor && Input.GetKeyDown(KeyCode.A))
		{
			maxLevelLabel.GetComponent<ScaleDataSwitcher>().StartEffect("50000zx");
		}
	}

	void Play()
	{
		StartCoroutine("Play2");
	}

	IEnumerator Play2()
	{
		NGUITools.SetActive(moneyPanel, false);
		System.Type transformType = typeof(Transform);
		matDispAS.Play();
		// Destroy takes effect only at the end of the frame, so the positions of the slots can
		// still be read on the next lines to place the effects.
		Destroy(mat1.gameObject);
		if (mat2 != null)Destroy(mat2.gameObject);
		Transform effect = NGUITools.AddChild(gameObject, effect_matDis).GetComponent<Transform>();
		effect.position = mat1.transform.position;
		// A second effect is added only in the two-material mode, where mat2 exists.
		if(required == 2)
		{
			effect = NGUITools.AddChild(gameObject, effect_matDis).GetComponent<Transform>();
			effect.position = mat2.transform.position;
		}
		yield return new WaitForSeconds(0.8f);

		// output
		animLeftTrans.localPosition += new Vector3(-700, 0, 0);
		float startT = 0.3f;
		var magAmount = 1.5f;
		var anim1 = hero_dockParent.GetComponent<Animation>();
		string anim1n = "centerIn";
		float orgX = hero_Dock.GetComponent<Transform>().localPosition.x;
		// The scale clip is built only when the parent has no Animation yet; it grows x and y from
		// 1 to 1.5 over 0.3 seconds and keeps z at 1.
		if (anim1 == null)
		{
			anim1 = hero_dockParent.AddComponent<Animation>();
			Transform trans = hero_dockParent.GetComponent<Transform>();
			Keyframe[] buffer = new Keyframe[2];
			buffer[0] = new Keyframe(0, 1);
			buffer[1] = new Keyframe(startT, magAmount);
			Keyframe[] buf1 = new Keyframe[2];
			buf1[0] = new Keyframe(0, 1);
			buf1[1] = new Keyframe(startT, 1);

			AnimationCurve lsCurve = new AnimationCurve(buffer);
			AnimationCurve lsCurveZ = new AnimationCurve(buf1);
			AnimationClip lsClip = new AnimationClip();
			lsClip.legacy = true;
			lsClip.SetCurve(string.Empty, transformType, LSString.LocalScaleX, lsCurve);
			lsClip.SetCurve(string.Empty, transformType, LSString.LocalScaleY, lsCurve);
			lsClip.SetCurve(string.Empty, transformType, LSString.LocalScaleZ, lsCurveZ);
			anim1.AddClip(lsClip, anim1n);
		}
		anim1.Play(anim1n);
		yield return new WaitForSeconds(startT);

		float time = 1;
		int animCount = 0;
		// Makes two faded copies of the dock, one starting 500 to the left and one 500 to the
		// right, which slide to x 0 over one second and are destroyed when they arrive.
		while(animCount < 2)
		{
			GameObject go = NGUITools.AddChild(hero_dockParent, hero_Dock.gameObject);
			UIPanel panel;
			Hero_Dock subDock = go.GetComponent<Hero_Dock>();
			Destroy(subDock.fullImg_shadow.gameObject);
			panel = subDock.magnifierTrans.GetComponent<UIPanel>();
			panel.alpha = 0.4f;
			Refresh(go);
			Transform trans = go.GetComponent<Transform>();
			Keyframe[] buffer = new Keyframe[2];
			buffer[0] = new Keyframe(0, animCount == 0 ? trans.localPosition.x - 500 : trans.localPosition.x + 500);
			buffer[1] = new Keyframe(time, 0);
			buffer[1].outTangent = animCount == 0 ? -90 : 90;
			Keyframe[] buffer1 = new Keyframe[2];
			buffer1[0] = new Keyframe(0, trans.localPosition.y);
			buffer1[1] = new Keyframe(time, trans.localPosition.y);
			Keyframe[] buffer2 = new Keyframe[2];
			buffer2[0] = new Keyframe(0, trans.localPosition.z);
			buffer2[1] = new Keyframe(time, trans.localPosition.z);

			AnimationCurve lsCurve = new AnimationCurve(buffer);
			AnimationCurve lsCurve1 = new AnimationCurve(buffer1);
			AnimationCurve lsCurve2 = new AnimationCurve(buffer2);
			AnimationClip lsClip = new AnimationClip();
			lsClip.legacy = true;
			lsClip.SetCurve(string.Empty, transformType, LSString.LocalPositionX, lsCurve);
			lsClip.SetCurve(string.Empty, transformType, LSString.LocalPositionY, lsCurve1);
			lsClip.SetCurve(string.Empty, transformType, LSString.LocalPositionZ, lsCurve2);

			var anim0 = go.GetComponent<Animation>();
			if(anim0 == null)
			{
				anim0 = go.AddComponent<Animation>();
			}
			anim0.Stop();
			anim0.AddClip(lsClip, anim1n);
			anim0.Play(anim1n);

			Destroy(go, time);
			++animCount;
		}

		// Waits 0.7 of the 1 second slide, so the flash begins before the copies reach the middle.
		yield return new WaitForSeconds(time - 0.3f);

		//show decline shader in, decline the hero dock, and change the data show!!!!
		cardsTogetherAS.Play();
		StartCoroutine("FlashWhite");
		yield return new WaitForSeconds(0.8f);

		NGUITools.SetActive(dockWhiteShield.gameObject, true);
		dockWhiteShield.alpha = 0;
		WaitForSeconds interval = new WaitForSeconds(0.02f);
		// Fades the shield in by 0.1 every 0.02 seconds, about ten steps, so the hero can be
		// swapped while the dock is covered.
		while(dockWhiteShield.alpha < 1)
		{
			dockWhiteShield.alpha += 0.1f;
			yield return interval;
		}
		dockWhiteShield.alpha = 1;

		// The dock shows the upgraded hero from here on.
		hero_Dock.heroInfo = newHero;

		while(dockWhiteShield.alpha > 0)
		{
			dockWhiteShield.alpha -= 0.2f;
			yield return interval;
		}
		dockWhiteShield.alpha = 0;
		NGUITools.SetActive(dockWhiteShield.gameObject, false);
		yield return new WaitForSeconds(0.5f);

		// recover
		string anim1n2 = "back2InitPos";
		startT = 0.1f;
		// Built once and then reused; its start keys are the scale the parent has when the clip is
		// first built, and it ends at a scale of 1 after 0.1 seconds.
		if (anim1.GetClip(anim1n2) == null)
		{
			Transform trans = hero_dockParent.GetComponent<Transform>();
			Keyframe[] buffer = new Keyframe[2];
			buffer[0] = new Keyframe(0, trans.localScale.x);
			buffer[1] = new Keyframe(startT, 1);
			Keyframe[] buffer1 = new Keyframe[2];
			buffer1[0] = new Keyframe(0, trans.localScale.y);
			buffer1[1] = new Keyframe(startT, 1);
			Keyframe[] buffer2 = new Keyframe[2];
			buffer2[0] = new Keyframe(0, 1);
			buffer2[1] = new Keyframe(startT, 1);

			AnimationCurve lsCurve = new AnimationCurve(buffer);
			AnimationCurve lsCurve1 = new AnimationCurve(buffer1);
			AnimationCurve lsCurve2 = new AnimationCurve(buffer2);
			AnimationClip lsClip = new AnimationClip();
			lsClip.legacy = true;
			lsClip.SetCurve(string.Empty, transformType, LSString.LocalScaleX, lsCurve);
			lsClip.SetCurve(string.Empty, transformType, LSString.LocalScaleY, lsCurve1);
			lsClip.SetCurve(string.Empty, transformType, LSString.LocalScaleZ, lsCurve2);
			anim1.AddClip(lsClip, anim1n2);
		}
		anim1.Stop();
		anim1.Play(anim1n2);
		
		yield return new WaitForSeconds(startT);

		//info beg retreat
		NGUITools.SetActive(infoPanel, true);
		string anim3n = "expand";
		// startT is 0.2 when the clip is built here and 0.5 when it already exists, and the wait
		// below uses whichever of the two applies.
		startT = 0.5f;
		var anim3 = infoHolder.GetComponent<Animation>();
		if(anim3 == null)
		{
			anim3 = infoHolder.AddComponent<Animation>();
		}
		if(anim3.GetClip(anim3n) == null)
		{
			startT = 0.2f;
			Keyframe[] lsKfs = new Keyframe[2];
			lsKfs[0] = new Keyframe(0, 0.1f);
			lsKfs[1] = new Keyframe(startT, 1.2f);
			Keyframe[] buffer1 = new Keyframe[2];
			buffer1[0] = new Keyframe(0, 1);
			buffer1[1] = new Keyframe(startT, 1);
			AnimationCurve lsCurve = new AnimationCurve(lsKfs);
			AnimationCurve lsCurve2 = new AnimationCurve(buffer1);
			AnimationClip lsClip1 = new AnimationClip();
			lsClip1.legacy = true;
			lsClip1.SetCurve(string.Empty, transformType, LSString.LocalScaleX, lsCurve);
			lsClip1.SetCurve(string.Empty, transformType, LSString.LocalScaleY, lsCurve);
			lsClip1.SetCurve(string.Empty, transformType, LSString.LocalScaleZ, lsCurve2);
			anim3.AddClip(lsClip1, anim3n);
		}
		anim3.Play(anim3n);
		yield return new WaitForSeconds(startT * 1);

		// New values appear in three pairs, half a second apart.
		maxLevelLabel.GetComponent<ScaleDataSwitcher>().StartEffect(GetQualityMaxLevel(newHero.quality).ToString());
		atkLabel.GetComponent<ScaleDataSwitcher>().StartEffect(newHero.cardData.atk.ToString());
		yield return new WaitForSeconds(0.5f);

		governingLabel.GetComponent<ScaleDataSwitcher>().StartEffect(newHero.governing.ToString());
		defLabel.GetComponent<ScaleDataSwitcher>().StartEffect(newHero.cardData.def.ToString());
		yield return new WaitForSeconds(0.5f);

		// Maximum strength is the base for the new quality plus tupoCount, which the server reply
		// set.
		maxStrLabel.GetComponent<ScaleDataSwitcher>().StartEffect((GetQualityMaxStrLevel(newHero.quality) + tupoCount).ToString());
		hpLabel.GetComponent<ScaleDataSwitcher>().StartEffect(newHero.cardData.hp.ToString());
		yield return new WaitForSeconds(1f);

		// ret2
		string anim3r = "recoverSize";
		// Scales the info box back to 1 over 0.2 seconds, starting from its scale when the clip is
		// first built.
		if(anim3.GetClip(anim3r) == null)
		{
			Transform trans1 = infoHolder.GetComponent<Transform>();
			Keyframe[] lsKfs = new Keyframe[2];
			lsKfs[0] = new Keyframe(0, trans1.localScale.x);
			lsKfs[1] = new Keyframe(0.2f, 1);
			AnimationCurve lsCurve = new AnimationCurve(lsKfs);
			AnimationClip lsClip1 = new AnimationClip();
			lsClip1.legacy = true;
			lsClip1.SetCurve(string.Empty, transformType, LSString.LocalScaleX, lsCurve);
			lsClip1.SetCurve(string.Empty, transformType, LSString.LocalScaleY, lsCurve);
			lsClip1.SetCurve(string.Empty, transformType, LSString.LocalScaleZ, lsCurve);
			anim3.AddClip(lsClip1, anim3r);
		}
		anim3.Play(anim3r);
	}

	/// <summary>
	/// Logs when the new hero has no cardData and schedules FlashWhite to run one second later.
	/// </summary>
	void UpdateUI()
	{
		if(newHero.cardData == null)
		{
			Log_QL.Error("null cardData");
		}
		Invoke("FlashWhite", 1F);
	}

	void OnBreakThroughBtn()
	{
		// Money is checked first, so a player without funds gets the recharge dialog before any
		// other check.
		if(moneyRequired > GameManager.instance.playerManager.playerData.money)
		{
			LSShowRechargeDialog(StringResource.MSG_MALL_MONEY_NOT_ENOUGH, "ToMallPage");
			return;
		}
		// A team hero's governing counts toward the team limit, so the new total is computed
		// before the request is sent.
		if(PersistentData.GameDataManager.IsTeamHero(hero2BreakThrough))
		{
			int cardId = DAO.CardTable.GetNewId(hero2BreakThrough.cardData.id, Mathf.Clamp(hero2BreakThrough.quality + 1, 0, 6), hero2BreakThrough.level);
			Data.CardData cardData = DAO.CardTable.GetCardData(cardId);
			int fakeGoverning;
			if(hero2BreakThrough.quality == 6)
			{
				fakeGoverning = 0;
			}else
			{
				// Adds the change in governing that the upgraded card brings; quality 6 keeps the
				// same card, so it adds nothing.
				fakeGoverning = cardData.governing - hero2BreakThrough.governing;	
			}
			HeroInfo[] heroInfos = GlobalInfo.myTeamArrNoNull;
			// The team sum already includes this hero's current governing, for example a team of
			// 80 with this hero at 10 and the new card at 14 gives 84, which is compared with the
			// player's limit.
			foreach(HeroInfo heroInfo in heroInfos)
			{
				fakeGoverning += heroInfo.governing;
			}
			if(fakeGoverning > GameManager.instance.playerManager.playerData.governing)
			{
				FeedBack(StringResource.GOVERNING_NOT_4_BR);
				return;
			}
		}
		if(!hero2BreakThrough.isMaxLevel)
		{
			FeedBack(StringResource.MSG_TUPO_CARD_LEVEL_IS_NOT_MAX);
			return;
		}
		if (moneyRequired > GameManager.instance.playerManager.playerData.money)
		{
			LSShowRechargeDialog(StringResource.MSG_MALL_MONEY_NOT_ENOUGH, "ToMallPage");
			return;
		}

		// Uses the first one or two entries of mats; ShowPageInfo shows the button only when that
		// many exist.
		int[] matIds = new int[]{};
		if(required == 1)
		{
			matIds = new int[]{mats[0].heroId};
		}else
		{
			matIds = new int[]{mats[0].heroId, mats[1].heroId};
		}

		// The reply goes to GetBreakThroughMsg on this object.
		Server.instance.Send(new CMCardTupo(hero2BreakThrough.heroId, matIds), new EventReceiver(gameObject, "GetBreakThroughMsg"));
	}

	void GetBreakThroughMsg(EventReceiver eventReceiver)
	{
		if (!CheckMessage<SMCardTupo>(eventReceiver))return;
		SMCardTupo msg = eventReceiver.message as SMCardTupo;
		// Any non-zero error code is shown to the player as its number.
		if (msg.errCode != 0)
		{
			FeedBack(msg.errCode.ToString());
			return;
		}

		newHero = GameManager.instance.heroManager.GetHeroInfo(msg.cardUid);
		// The button is hidden so the same materials cannot be sent a second time while the
		// sequence plays.
		NGUITools.SetActive(GameGUI.rightBtn.gameObject, false);

		// Stored before Play2 starts, because Play2 reads it when it shows the new maximum
		// strength.
		tupoCount = msg.tupoCount;
		UpdateUI();
		StartCoroutine(Play2());
	}

	int tupoCount;

	void FloatHeroAndDock()
	{
		// Starts the float loop only while the appear clip runs forward, not while the page is
		// hiding.
		if(anim[appearAnim].speed > 0)
		{
			anim.Play("breakThrough_float");
		}
	}

	void OnHeadIconClicked(GameObject go)
	{
		var headIcon = go.GetComponent<HeadIcon>();
		// The placeholder slot opens the hero being upgraded and resets its level label; a real
		// material opens that material card.
		if(headIcon.isMono)
		{
			HeroInfoPage.instance.hero2Show = hero2BreakThrough;
			HeroInfoPage.instance.SetLevelLabelOne();
		}else
		{
			HeroInfoPage.instance.hero2Show = headIcon.heroInfo;
		}
		gameGUI.SendMessage("ToSingleHeroPage");
	}

	void FlashWhite()
	{
		StartCoroutine(FlashWhite2());
	}

	IEnumerator FlashWhite2()
	{
		NGUITools.SetActive(whiteFlash.gameObject, true);
		whiteFlash.alpha =0.15f;
		WaitForSeconds wfs = new WaitForSeconds(0.01f);
		whiteFlash.alpha = 0;
		float delta = 0;
		// Speeds up the fade-in by adding 0.01 more each step: 0.01, 0.03, 0.06 and so on, passing
		// 0.9 on the thirteenth step at 0.91.
		while(whiteFlash.alpha < 0.9f)
		{
			delta += 0.01f;
			whiteFlash.alpha += delta;
			yield return wfs;
		}
		whiteFlash.alpha = 0.9f;
		yield return new WaitForSeconds(0.01f);
		// Fades out by 0.04 every 0.01 seconds, then resets alpha to 0 and hides the texture.
		while(whiteFlash.alpha >= 0)
		{
			whiteFlash.alpha -= 0.04f;
			yield return wfs;
		}
		whiteFlash.alpha = 0;
		NGUITools.SetActive(whiteFlash.gameObject, false);
	}
}
