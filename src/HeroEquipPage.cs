/*
 * Shows one hero's stats and its six rune slots, and opens the rune selection page when a slot is
 * clicked. Awake finds the named child labels, the dock position and the addSprite objects by
 * walking the child transforms, so ShowPageInfo relies on those names existing. ShowPageInfo fills
 * in the stat totals and creates the hero dock once. It then walks the slots: those below
 * cardData.runeCount are open, the rest are locked, and each equipped rune moves its bonus from
 * the base label to its add label through updateCardRuneData.
 */
using UnityEngine;
using Data;

public class HeroEquipPage : Page {
	
	/// <summary>
	/// This is static, so every instance shares it, and it must be set before ShowPageInfo runs.
	/// </summary>
	public static HeroInfo hero2Show
	{
		get
		{
			return _hero2Show;
		}
		set
		{
			_hero2Show = value;
		}
	}
	
	/// <summary>
	/// runes, runeKuangs, runeLocks and runeLabels are indexed by slot and need at least six
	/// entries, because ShowPageInfo walks slots 0 to 5.
	/// </summary>
	public UISprite[] runes;
	
	public UISprite[] runeKuangs;
	
	public UISprite[] runeLocks;
	public UILabel[] runeLabels;
	public UITexture icon;
	
	private Transform heroDockPos;
	private UILabel baojiLabel;
	private UILabel baojiAddLabel;
	private UILabel fangyuliLabel;
	private UILabel fangyuliAddLabel;
	private UILabel gongjiliLabel;
	private UILabel gongjiliAddLabel;
	private UILabel mingzhongLabel;
	private UILabel mingzhongAddLabel;
	private UILabel renxingLabel;
	private UILabel renxingAddLabel;
	private UILabel shanbiLabel;
	private UILabel shanbiAddLabel;
	private UILabel shengmingliLabel;
	private UILabel shengmingliAddLabel;	
	private UILabel skillLabel;
	private UILabel skillAddLabel;
	
	/// <summary>
	/// Indexed by slot and filled in Awake from the children named addSprite0 to addSprite5; a
	/// sprite is shown for an open slot that holds no rune.
	/// </summary>
	private GameObject[] addSpriteObjs = new GameObject[6];
	public static HeroEquipPage instance;
	private Hero_Dock heroDock;
	
	static HeroInfo _hero2Show;
	
	void Awake()
	{
		instance = this;
		leftFunc = "ToRuneEquipPage";
        title = "zhuangbeifuwen";
		
		// Children are matched by exact name, and any child that is absent leaves its field null.
		Transform[] trans = GetComponentsInChildren<Transform>();
		for (int i = 0; i < trans.Length; i++) 
		{
			Transform obj = trans[i];
			if ("baojiLabel" == obj.name) {
				this.baojiLabel = obj.GetComponent<UILabel>();
			}
			else if ("baojiAddLabel" == obj.name) {
				this.baojiAddLabel = obj.GetComponent<UILabel>();
			}
			else if ("fangyuliLabel" == obj.name) {
				this.fangyuliLabel = obj.GetComponent<UILabel>();
			}
			else if ("fangyuliAddLabel" == obj.name) {
				this.fangyuliAddLabel = obj.GetComponent<UILabel>();
			}
			else if ("gongjiliLabel" == obj.name) {
				this.gongjiliLabel = obj.GetComponent<UILabel>();
			}
			else if ("gongjiliAddLabel" == obj.name) {
				this.gongjiliAddLabel = obj.GetComponent<UILabel>();
			}
			else if ("mingzhongLabel" == obj.name) {
				this.mingzhongLabel = obj.GetComponent<UILabel>();
			}
			else if ("mingzhongAddLabel" == obj.name) {
				this.mingzhongAddLabel = obj.GetComponent<UILabel>();
			}
			else if ("renxingLabel" == obj.name) {
				this.renxingLabel = obj.GetComponent<UILabel>();
			}
			else if ("renxingAddLabel" == obj.name) {
				this.renxingAddLabel = obj.GetComponent<UILabel>();
			}
			else if ("shanbiLabel" == obj.name) {
				this.shanbiLabel = obj.GetComponent<UILabel>();
			}
			else if ("shanbiAddLabel" == obj.name) {
				this.shanbiAddLabel = obj.GetComponent<UILabel>();
			}
			else if ("shengmingliLabel" == obj.name) {
				this.shengmingliLabel = obj.GetComponent<UILabel>();
			}
			else if ("shengmingliAddLabel" == obj.name) {
				this.shengmingliAddLabel = obj.GetComponent<UILabel>();
			}
			else if ("skillLabel" == obj.name) {
				this.skillLabel = obj.GetComponent<UILabel>();
			}
			else if ("skillAddLabel" == obj.name) {
				this.skillAddLabel = obj.GetComponent<UILabel>();
			}
			else if ("heroDockPos" == obj.name) {
				this.heroDockPos = obj;
			}
			else if ("addSprite0" == obj.name) {
				this.addSpriteObjs[0] = obj.gameObject;
			}
			else if ("addSprite1" == obj.name) {
				this.addSpriteObjs[1] = obj.gameObject;
			}
			else if ("addSprite2" == obj.name) {
				this.addSpriteObjs[2] = obj.gameObject;
			}
			else if ("addSprite3" == obj.name) {
				this.addSpriteObjs[3] = obj.gameObject;
			}
			else if ("addSprite4" == obj.name) {
				this.addSpriteObjs[4] = obj.gameObject;
			}
			else if ("addSprite5" == obj.name) {
				this.addSpriteObjs[5] = obj.gameObject;
			}
		}
	}
	
	//===== show page info =====
	public override float ShowPageInfo() {
		
		// The labels first show the totals held by hero2Show; updateCardRuneData later splits out
		// the bonus of each equipped rune.
		this.baojiLabel.text = hero2Show.critical.ToString();
		this.fangyuliLabel.text = hero2Show.defencePoint.ToString();
		this.gongjiliLabel.text = hero2Show.attackPoint.ToString();
		this.mingzhongLabel.text = hero2Show.Hit.ToString();
		this.renxingLabel.text = hero2Show.tenacity.ToString();
		this.shanbiLabel.text = hero2Show.dodge.ToString();
		this.shengmingliLabel.text = hero2Show.HP.ToString();
		this.skillLabel.text = hero2Show.cardData.initialStar.ToString ();

		// The dock is created only the first time the page is shown and reused afterwards; only
		// its heroInfo changes.
		if (this.heroDock == null) {
			GameObject heroDockPrefab = Resources.Load(lsTemplate + "hero_dock") as GameObject;
			this.heroDock = NGUITools.AddChild(this.heroDockPos.gameObject, heroDockPrefab).GetComponent<Hero_Dock>();
			this.heroDock.magnifier = 0.78125f;
		}
		
		this.heroDock.heroInfo = hero2Show;
		this.heroDock.Float();
		// The add labels are cleared on every show, so bonuses from the previously shown hero do
		// not remain; only the rune types this hero carries fill them again.
		this.baojiAddLabel.text =string.Empty;
		this.fangyuliAddLabel.text = string.Empty;
		this.mingzhongAddLabel.text = string.Empty;
		this.gongjiliAddLabel.text = string.Empty;
		this.shengmingliAddLabel.text =string.Empty;
		this.skillAddLabel.text = string.Empty;
		this.shanbiAddLabel.text =string.Empty;
		this.renxingAddLabel.text = string.Empty;
		
		Log_QL.Warn("hero " + hero2Show.cardData.id + ", " + hero2Show.cardData.runeCount);
		
		int runeCount = hero2Show.cardData.runeCount;
		// There are always six slots, so heroData.runes needs at least six entries. With runeCount
		// 4, for example, slots 0 to 3 are open and slots 4 and 5 show their lock.
		for (int i = 0; i < 6; i++) {
			int rune_index = hero2Show.heroData.runes[i];
			if (i < runeCount) {
				NGUITools.SetActive(runes[i].gameObject, true);
				NGUITools.SetActive(runeKuangs[i].gameObject, true);
				// In an open slot, the add sprite marks that the slot is empty (rune id 0).
				if (rune_index != 0) {
					NGUITools.SetActive(addSpriteObjs[i], false);
				}
				else {
					NGUITools.SetActive(addSpriteObjs[i], true);
				}
				NGUITools.SetActive(runeLabels[i].gameObject, true);
				NGUITools.SetActive(runeLocks[i].gameObject, false);
			}
			else {
				runes[i].spriteName = string.Empty;
				NGUITools.SetActive(runeLocks[i].gameObject, true);
				NGUITools.SetActive(runeLabels[i].gameObject, false);
				NGUITools.SetActive(addSpriteObjs[i], false);
				NGUITools.SetActive(runes[i].gameObject, false);
				NGUITools.SetActive(runeKuangs[i].gameObject, false);
			}
			
			// This step also runs for slots at or beyond runeCount, so a nonzero rune id there
			// still turns its icon, frame and level on.
			if (rune_index != 0) {
				RuneData rune = GameManager.instance.runeManager.GetRuneData(rune_index);
				if (rune != null) {
					runes[i].spriteName = rune.runeTmp.img;
					runeLabels[i].text = rune.runeTmp.level.ToString();
					
					// Quality 4 uses the frame HeadFrame_5, and any other quality q uses
					// HeadFrame_q; for example, quality 2 gives HeadFrame_2.
					if (rune.runeTmp.quality == 4) {
						runeKuangs[i].spriteName = "HeadFrame_5";
					}
					else {
						runeKuangs[i].spriteName = "HeadFrame_" + rune.runeTmp.quality; 
					}
	
					NGUITools.SetActive(runes[i].gameObject, true);
					NGUITools.SetActive(runeKuangs[i].gameObject, true);
					NGUITools.SetActive(runeLabels[i].gameObject, true);
					
					updateCardRuneData(rune.runeTmp);
				}
				else {
					// When a rune id has no rune data, the slot keeps the state set in the first
					// step and the id is only logged.
					Log_QL.Warn("find not rune id=" + rune_index);
				}
			}
			else {
				// A rune id of 0 hides the icon, frame and level in both open and locked slots.
				NGUITools.SetActive(runes[i].gameObject, false);
				NGUITools.SetActive(runeKuangs[i].gameObject, false);
				NGUITools.SetActive(runeLabels[i].gameObject, false);
			}
		}
		return 0;
	}
	
	/// <summary>
	/// Writes "+value" on the add label and lowers the base label by the same amount; for example,
	/// attackPoint 500 with a 60 attack rune shows 440 and +60. A star rune only fills its add
	/// label and leaves the base at initialStar, and rune types not listed change nothing.
	/// </summary>
	void updateCardRuneData(RuneTmp runeTmp)
	{
		switch (runeTmp.type)
		{
		case RuneType.RUNE_TYPE_ATK:
			gongjiliAddLabel.text =  "+" + runeTmp.runeValue;
			gongjiliLabel.text = (_hero2Show.attackPoint - runeTmp.runeValue).ToString();
			break;
		case RuneType.RUNE_TYPE_DEF:
			fangyuliAddLabel.text =  "+" + runeTmp.runeValue;
			fangyuliLabel.text = (_hero2Show.defencePoint - runeTmp.runeValue).ToString();
			break;
		case RuneType.RUNE_TYPE_HP:
			shengmingliAddLabel.text = "+" + runeTmp.runeValue;
			shengmingliLabel.text = (_hero2Show.HP - runeTmp.runeValue).ToString();
			break;
		case RuneType.RUNE_TYPE_HITRATE:
			mingzhongAddLabel.text =  "+" + runeTmp.runeValue;
			mingzhongLabel.text = (_hero2Show.Hit - runeTmp.runeValue).ToString();
			break;
		case RuneType.RUNE_TYPE_DODGERATE:
			shanbiAddLabel.text = "+" + runeTmp.runeValue;
			shanbiLabel.text = (_hero2Show.dodge - runeTmp.runeValue).ToString();
			break;
		case RuneType.RUNE_TYPE_CRIT:
			baojiAddLabel.text = "+" + runeTmp.runeValue;
			baojiLabel.text = (_hero2Show.critical - runeTmp.runeValue).ToString();
			break;
		case RuneType.RUNE_TYPE_TOUGHRATE:
			renxingAddLabel.text = "+" + runeTmp.runeValue;
			renxingLabel.text = (_hero2Show.tenacity - runeTmp.runeValue).ToString();
			break;
		case RuneType.RUNE_TYPE_STAR:
			skillAddLabel.text = "+" + runeTmp.runeValue;
			skillLabel.text = _hero2Show.cardData.initialStar.ToString();
			break;
		
		}
	}
	
	void buttonDownLogic(int index)
	{
		// Clicks on slots at or beyond runeCount do nothing. An open slot passes the hero and its
		// rune id, which is 0 when the slot is empty, to RuneEquipSelectPage before switching
		// pages.
		if(index < hero2Show.cardData.runeCount)
		{
			int runeUid = hero2Show.heroData.runes[index];
			RuneEquipSelectPage.hero2Show = hero2Show;
			RuneEquipSelectPage.runeUid = runeUid;
			GameGUI.instance.SendMessage("ToRuneEquipSelectPage");
		}
	}
	void OnButtonDown_0()
	{
		buttonDownLogic(0);
	}
	void OnButtonDown_1()
	{
		buttonDownLogic(1);
	}
	void OnButtonDown_2()
	{
		buttonDownLogic(2);
	}
	void OnButtonDown_3()
	{
		buttonDownLogic(3);
	}
	void OnButtonDown_4()
	{
		buttonDownLogic(4);
	}
	void OnButtonDown_5()
	{
		buttonDownLogic(5);
	}
}
