/*
 * A detail popup for one hero. Awake finds the child widgets by name once. ShowPageInfo fills them
 * from hero2Show and plays the appear animation. Callers set hero2Show first, because that resets
 * isFragment, and then set isFragment and SetLevelLabelOne if needed before showing. The lock
 * button updates both the lock store in PersistentData.GameDataManager and HeroesPage. The store
 * is read on show and saved on close. The ShowLockBtn and ShowExchangeBtn setters choose which of
 * the lock, exchange and close buttons are visible.
 */
using UnityEngine;
using Data;
using GameNetwork;
public class HeroInfoPage : Page
{
	private UILabel nameLabel;
	private UILabel skillInfoLabel;
	private UISprite qualityIcon;
	private Transform hero_dockPos;
	private UILabel levelLabel;
	private UILabel atkLabel;
	private UILabel defLabel;
	private UILabel hpLabel;
	private UILabel mpLabel;
	private UILabel typeLabel;
	private UILabel governingLabel;
	private UILabel criticalLabel;
	private UILabel tenacityLabel;
	private UILabel hitLabel;//命中
	private UILabel dodgeLabel;//闪避
	private UISprite lockIcon;
	private GameObject lockBtn;
	private GameObject shortCloseBtn;
	private GameObject longCloseBtn;	
	private UILabel skillMpLabel;
	private UILabel skillNameLabel;
	private UILabel biographyLabel;
	
	[HideInInspector]
	public static HeroInfoPage instance = null;
	
	[HideInInspector]
	private HeroInfo _hero2Show;
	/// <summary>
	/// Assigning a hero always clears isFragment, so a fragment view must set isFragment after
	/// this.
	/// </summary>
	public HeroInfo hero2Show{
		get { return _hero2Show; }
		set { _hero2Show = value; isFragment = false;}
	}
	
	private bool _isFragment = false;
	public bool isFragment{
		get { return _isFragment; }
		set { 
			Log_QL.Debug("HeroInfoPage is Fragment "+value);
			_isFragment = value;
		}
	}
	
	private Hero_Dock hero_dock;
	
	public string returnMessage{set{_returnMessage = value;}}
	
	/// <summary>
	/// Registers the static instance and clears the title, then binds fields by matching descendant
	/// names. GetComponentsInChildren without includeInactive skips inactive children, so every
	/// named child must be active at Awake or its field stays null. If two children share a name,
	/// the one visited later wins.
	/// </summary>
	void Awake(){
		instance = this;
		title = null;
		Transform[] transforms = GetComponentsInChildren<Transform>();
		for (int i = 0; i < transforms.Length; i++) {
			if(transforms[i].name == "atkLabel"){atkLabel = transforms[i].GetComponent<UILabel>();}
			else if(transforms[i].name == "defLabel"){defLabel = transforms[i].GetComponent<UILabel>();}
			else if("hpLabel" == transforms[i].name){hpLabel = transforms[i].GetComponent<UILabel>();}
			else if("mpLabel" == transforms[i].name){mpLabel = transforms[i].GetComponent<UILabel>();}
			else if("governingLabel" == transforms[i].name){governingLabel = transforms[i].GetComponent<UILabel>();}
			else if("levelLabel" == transforms[i].name){levelLabel = transforms[i].GetComponent<UILabel>();}
			else if("nameLabel" == transforms[i].name){nameLabel = transforms[i].GetComponent<UILabel>();}
			else if("skillInfoLabel" == transforms[i].name){skillInfoLabel = transforms[i].GetComponent<UILabel>();}
			else if("qualitySprite" == transforms[i].name){qualityIcon = transforms[i].GetComponent<UISprite>();}
			else if("hero_dockPos" == transforms[i].name){hero_dockPos = transforms[i].GetComponent<Transform>();}
			else if("shortCloseBtn" == transforms[i].name){ shortCloseBtn = transforms[i].gameObject;}
			else if("longCloseBtn" == transforms[i].name){ longCloseBtn = transforms[i].gameObject;}
			else if("lockBtn" == transforms[i].name){ lockBtn = transforms[i].gameObject;}
			else if("lockIcon" == transforms[i].name){lockIcon = transforms[i].GetComponent<UISprite>();}
			else if("criticalLabel" == transforms[i].name){criticalLabel = transforms[i].GetComponent<UILabel>();}
			else if("tenacityLabel" == transforms[i].name){ tenacityLabel = transforms[i].GetComponent<UILabel>();}
			else if("hitLabel" == transforms[i].name){ hitLabel = transforms[i].GetComponent<UILabel>();}
			else if("dodgeLabel" == transforms[i].name){ dodgeLabel = transforms[i].GetComponent<UILabel>();}
			else if("skillMP" == transforms[i].name){ skillMpLabel = transforms[i].GetComponent<UILabel>();}
			else if("skillNameLabel" == transforms[i].name){ skillNameLabel = transforms[i].GetComponent<UILabel>();}
			else if("biographyLabel" == transforms[i].name){ biographyLabel = transforms[i].GetComponent<UILabel>();}
			else if("typeLabel" == transforms[i].name){ typeLabel = transforms[i].GetComponent<UILabel>();}
			else if("exchangeBtn" == transforms[i].name){ exchangeBtn = transforms[i].gameObject;}
		}
	}

	/// <summary>
	/// Saves the lock state changed through OnLockHeroBtn before hiding. This pairs with the
	/// ReadLock at the start of ShowPageInfo.
	/// </summary>
	private void OnCloseButtonClick(){
		PersistentData.GameDataManager.SaveLock();
		NGUITools.SetActive(gameObject, false);
	}
	
	/// <summary>
	/// Needs hero2Show to be set. Returns the appear animation's length so the caller can wait for
	/// it to finish.
	/// </summary>
	public override float ShowPageInfo(){
		PersistentData.GameDataManager.ReadLock();
		// The dock is created from the template only on the first show. Later shows reuse it and
		// just feed it the new hero.
		if(hero_dock == null){
			GameObject hero_dockObj = Resources.Load(lsTemplate + "hero_dock") as GameObject;
			hero_dock = NGUITools.AddChild(hero_dockPos.gameObject, hero_dockObj)
					  .GetComponent<Hero_Dock>();
			hero_dock.GetComponent<Transform>().localPosition = Vector3.zero;

			hero_dock.magnifier = 0.78125f;
		}
		hero_dock.Float();
		hero_dock.heroInfo = hero2Show;
		hero_dock.isFragment = isFragment;
		// Shows current level over the quality's maximum, for example a level 12 hero as "12/"
		// plus GetQualityMaxLevel(quality). The one-shot levelLabelOne flag forces "1/" instead.
		if(levelLabelOne){
			levelLabel.text = "1/"+Page.GetQualityMaxLevel(hero2Show.quality);
		}else{
			levelLabel.text = hero2Show.level+"/"+Page.GetQualityMaxLevel(hero2Show.quality);
		}
		
		atkLabel.text = hero2Show.attackPoint.ToString();
		defLabel.text = hero2Show.defencePoint.ToString();
		hpLabel.text = hero2Show.HP.ToString();
		// The mp label shows the card's initialStar value.
		mpLabel.text = hero2Show.cardData.initialStar.ToString();
		dodgeLabel.text = hero2Show.dodge.ToString();
		hitLabel.text = hero2Show.Hit.ToString();
		tenacityLabel.text = hero2Show.tenacity.ToString();
		criticalLabel.text = hero2Show.critical.ToString();
		governingLabel.text = hero2Show.governing.ToString();
		typeLabel.text = hero2Show.typeStr;
		CardInformationData temp = DAO.CardInformationTable.GetCardInfomationData(hero2Show.typeNumber);
		// Only the text before the first '/' of explain becomes the biography. With no '/', the
		// whole string is used.
		string[] str= temp.explain.Split('/');
		biographyLabel.text = str[0];
		
		if(hero2Show.skill != null){
			skillInfoLabel.text = hero2Show.skill.explaine;
			skillMpLabel.text = hero2Show.skill.skillStar.ToString();
			skillNameLabel.text = hero2Show.skill.name;
		}
		else{
			skillInfoLabel.text = string.Empty;
			skillMpLabel.text = string.Empty;
			skillNameLabel.text = string.Empty;
		}
		nameLabel.text = hero2Show.name;
		// Qualities 0 to 6 map to grade sprites. Any other value leaves the previous sprite in
		// place.
		switch(hero2Show.quality){
		case 0:qualityIcon.spriteName = "E";break;
		case 1:qualityIcon.spriteName = "D";break;
		case 2:qualityIcon.spriteName = "C";break;
		case 3:qualityIcon.spriteName = "B";break;
		case 4:qualityIcon.spriteName = "A";break;
		case 5:qualityIcon.spriteName = "S";break;
		case 6:qualityIcon.spriteName = "S+";break;
		}
		if(PersistentData.GameDataManager.IsLocked(hero2Show.heroId)){
			lockIcon.spriteName = "btn_jiesuo";
		}else{
			lockIcon.spriteName = "btn_jiasuo";
		}
		
		lq = GetComponent<Animation>();
		lq.Play(animName);
		return lq[animName].length;
	}
	
	/// <summary>
	/// Toggles the lock on the shown hero in both the persistent store and HeroesPage and swaps the
	/// icon to match. The store is only saved when the page closes.
	/// </summary>
	void OnLockHeroBtn(){
		if(PersistentData.GameDataManager.IsLocked(hero2Show.heroId)){
			lockIcon.spriteName = "btn_jiasuo";
			PersistentData.GameDataManager.UnLockHero(hero2Show.heroId);
			HeroesPage.instanceOfMyType.UnLockHero(hero2Show);
		}else{
			PersistentData.GameDataManager.LockHero(hero2Show.heroId);
			lockIcon.spriteName = "btn_jiesuo";
			HeroesPage.instanceOfMyType.LockHero(hero2Show);
		}
	}

	/// <summary>
	/// true shows the lock button with the short close button. false shows only the long close
	/// button. Both branches hide the exchange button, so ShowExchangeBtn must be set after this.
	/// </summary>
	public bool ShowLockBtn{
		set{
			if(value) {
				NGUITools.SetActive(lockBtn, true);
				NGUITools.SetActive(shortCloseBtn, true);
				NGUITools.SetActive(longCloseBtn, false);
			}
			else{
				NGUITools.SetActive(lockBtn, false);
				NGUITools.SetActive(shortCloseBtn, false);
				NGUITools.SetActive(longCloseBtn, true);
			}
			NGUITools.SetActive(exchangeBtn, false);
		}
	}
	
	//显示兑换按钮
	public bool ShowExchangeBtn{
		// Only true does anything. false leaves the current button layout untouched.
		set{
			if(value){
				NGUITools.SetActive(exchangeBtn, true);
				NGUITools.SetActive(shortCloseBtn, true);
				NGUITools.SetActive(longCloseBtn, false);
				NGUITools.SetActive(lockBtn, false);
			}
		}
	}
	public bool ExchangeBtnEnable{
		set{
			if(value){
				// DontRequireReceiver keeps this from logging an error when no script on the
				// button handles the message.
				exchangeBtn.SendMessage("EnableBtn", SendMessageOptions.DontRequireReceiver);	
			}
			else{
				exchangeBtn.SendMessage("DisableBtn", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	/// <summary>
	/// Cleared in OnDisable, so SetLevelLabelOne must be called again before each show that needs
	/// it.
	/// </summary>
	private bool levelLabelOne = false;
	public void SetLevelLabelOne(){
		levelLabelOne = true;
	}
	
	void OnDisable(){
		levelLabelOne = false;
	}
	
	private string _returnMessage;
	
	const string animName = "singleHeroPageAppear";

	private GameObject exchangeBtn;

	/// <summary>
	/// Forwards the click to whichever page ScrollPage.instance currently refers to.
	/// </summary>
	private void OnExchangeBtn(){
		ScrollPage.instance.SendMessage("OnExchangeBtn");
	}
}
