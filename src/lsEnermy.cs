/*
 * Drives one enemy card in battle on top of lsHero. Setting heroInfo reads the card's isBoss code
 * and sets up a normal, boss or super boss card. Setting teamIndex moves the card to a slot
 * position. BossComesIn plays the entrance clip and returns how long to wait. Die removes boss
 * effects, then Die2 swaps in a ghost texture, fades the dock panel and destroys the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class lsEnermy : lsHero {

	public bool isEnermyFriend = false;//是否是玩家转换的

	public Transform superBossOffsetTrans;
	public UIPanel dockPanel;//控制dock和卡牌一起消失(包含血条,头像)
	private Animation superBossOffsetAnim;

	private Animation ghostFloatAnim;

	public static lsEnermy boss = null;

	public override int teamIndex {
		get {
			return _teamIndex;
		}
		set {
			_teamIndex = value;
			// The index picks the card's slot in EnermyTroop.battlePoses, so it must be a valid
			// index there.
			trans.localPosition = EnermyTroop.battlePoses[value];
		}
	}

	/// <summary>
	/// Only x and y come from the card data; the current z is kept.
	/// </summary>
	private Vector2 superBossOffset{ set{ 
			superBossOffsetTrans.localPosition=new Vector3(value.x,value.y,superBossOffsetTrans.localPosition.z);
		}
	}

	[HideInInspector]
	public bool isSuperBoss = false;

	public override HeroInfo heroInfo {
	
		get {
			return base.heroInfo;
		}
		set {
			// The base value must be stored first, because the isBoss setter reads
			// heroInfo.cardData.
			base.heroInfo = value;


			// Codes: 0 is normal, 1 is boss, 2 is super boss. Code 3 matches no branch, so isBoss
			// keeps its old value and only the LineFilter sweep starts.
			if (heroInfo.cardData.isBoss==0) {
				isBoss=false;
				isSuperBoss=false;
			}else if (heroInfo.cardData.isBoss==1) {
				isBoss=true;
				// The static boss field holds whichever enemy was last given code 1 or 2.
				boss=this;
				isSuperBoss=false;
			}else if (heroInfo.cardData.isBoss==2) {
				isBoss=true;
				boss=this;

				isSuperBoss=true;
				superBossOffset=new Vector2(heroInfo.cardData.horizontal,heroInfo.cardData.vertical);
				//血条ffd
				Transform[] trans= hpSlider.GetComponentsInChildren<Transform>();
				Vector3 pos;
				// The parent is skipped, so only child bars are widened to 303 on x.
				for (int i=0; i<trans.Length;i++) {
					if (trans[i]==hpSlider.transform) {
						continue;
					}
					pos = trans[i].localScale;
					trans[i].localScale = new Vector3 (303, pos.y, pos.z);
				}
				trans= hpRedBk.GetComponentsInChildren<Transform>();
				for (int i=0; i<trans.Length;i++) {
					if (trans[i]==hpRedBk.transform) {
						continue;
					}
					pos = trans[i].localScale;
					if ("Background" == trans[i].name) {
						trans[i].localScale = new Vector3 (315, pos.y, pos.z);
					} else {
						trans[i].localScale = new Vector3 (297, pos.y, pos.z);
					}
				}
				// 头像
				HideDock ();
			}

			// Die2 plays the ghost float clip from this Animation, found two parents above image.
			ghostFloatAnim = image.GetComponent<Transform> ().parent.parent.GetComponent<Animation> ();

			if (heroInfo.cardData.isBoss == 3) {//移动版才有
				StartCoroutine ("LineFilter");
			}
		}
	}

	private bool _isBoss = false;
	public bool isBoss{
		get{ return _isBoss; }
		set{
			_isBoss = value;
			if (value) {
				Transform dockTrans = dock.transform;
				if (!string.IsNullOrEmpty (heroInfo.cardData.baseBehind)) {
					// Effects are added as siblings of the dock, so Die removes them separately.
					bossEffect_bkPrefab = Resources.Load (LSString.lsTemplate + heroInfo.cardData.baseBehind) as GameObject;//已经没有做动画,直接挂载在背后
					myBossEffectBk = NGUITools.AddChild (dockTrans.parent.gameObject, bossEffect_bkPrefab);
					myBossEffectBk.GetComponent<Transform>().localPosition = lsHero.effectBkPos;
				}
				if (!string.IsNullOrEmpty (heroInfo.cardData.baseFront)) {
					dockEffect_fkPrefab = Resources.Load (LSString.lsTemplate + heroInfo.cardData.baseFront) as GameObject;
					myDockEffectFk = NGUITools.AddChild (dockTrans.parent.gameObject, dockEffect_fkPrefab);
					myDockEffectFk.GetComponent<Transform>().localPosition = lsHero.dockEffectFkPos;
				}
			}
		}
	}



	public float BossComesIn(){
		if (FightingPage.animShutDown) {
			imageHolderAnim [anim_bossComesIn].normalizedTime = 0.5f;
			imageHolderAnim.Play (anim_bossComesIn);
			// With animations shut down, the clip starts halfway and the caller waits 30% of its
			// length. For example, a 2 s clip gives 0.6 s.
			return imageHolderAnim [anim_bossComesIn].length*0.3f;
		}
		imageHolderAnim [anim_bossComesIn].normalizedTime = 0;
		imageHolderAnim.Play (anim_bossComesIn);

		return imageHolderAnim[anim_bossComesIn].length;
	}
	/// <summary>
	/// Bosses the comes in anim finished.
	/// </summary>
	void BossComesInAnimFinished(){
		FightingPage.instanceOfThisType.SendMessage ("BossComesInShake"); 
	}



	private string anim_bossComesIn = "bossComesIn";



	public override void Die () {
		// Buffs and boss effects are cleared after the base death, then the ghost sequence runs.
		base.Die ();//先做一帧active false ,就消失了
		ClearBuff ();
		if (isBoss) {
			if (myBossEffectBk != null) {
				DestroyImmediate (myBossEffectBk);
			}
			if (myDockEffectFk != null) {
				DestroyImmediate (myDockEffectFk);
			}
		}
		StartCoroutine (Die2 ());
	}

	private string ghostFloatAnimName = "ghostFloat";
	private static Texture ghostImg;
	IEnumerator Die2(){
		WaitForSeconds wfs = new WaitForSeconds(0.04f);	//图片改为鬼魂
		if (ghostImg == null) {
			ghostImg = Resources.Load (GlobalInfo.cardsPath + "ghost") as Texture;
		}
		image.mainTexture = ghostImg;
		// Destruction is scheduled for the length of the float clip, so the fade below must finish
		// inside it.
		Destroy (gameObject, ghostFloatAnim [ghostFloatAnimName].length);
		ghostFloatAnim.Play (ghostFloatAnimName);
		yield return new WaitForSeconds(0.5f);
		NGUITools.SetActive (hpSlider.gameObject, false);
		NGUITools.SetActive (hpRedBk.gameObject, false);
		float transparent = 1;
		while (transparent > 0) {
			yield return wfs;
			dockPanel.alpha = transparent;
			// Alpha steps down by 0.2 every 0.04 s. Float rounding may not land exactly on zero,
			// so the last line forces 0.
			transparent -= 0.2f;
		}
		dockPanel.alpha = 0;
	}



	public Transform magnifier;
	public int imageSize{
		set{
			// A value of 512 gives a scale of 2 for the magnifier and both holder sizes.
			float scale = ((float)value)/256;
			magnifier.localScale = Vector3.one * ((float)value) / 256;
			holderSizeX = scale;
			holderSizeY = scale;
		}
	}
	IEnumerator LineFilter(){
		WaitForSeconds wfs = new WaitForSeconds(0.03f);
		// Every 3 s, _LinePos sweeps from 0 to about 1.3 in 0.05 steps, one step per 0.03 s. That
		// is roughly 27 steps, about 0.8 s. The loop never ends on its own.
		while(true){
			yield return new WaitForSeconds (3.0f);
			float linearPos = 0;
			while (linearPos<=1.3f) {
				image.material.SetFloat("_LinePos",linearPos);
				linearPos+=0.05f;
				yield return wfs;
			}
		}
	}
}
