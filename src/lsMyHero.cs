/*
 * Controls one of the player's hero cards: dragging by finger, placement by slot, death shown as a
 * gravestone, a pulsing grey ghost with revival prompts during cease time, and restoring the card
 * on revival. The card subscribes to lsCeaseTimeMsg through PostAwake and drops that listener in
 * OnDestroy. GhostImage is started and stopped by its name string, which lets Revive and MoveOn
 * stop it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CallaBex;
/// <summary>
/// 之所以从lsHero剥离出来，是因为我的英雄（也就是存在于"第1至第5个格子"的小小兵们）
/// 本身含有的属性太多，且多为独立属性。就与lsHero（英雄小小兵基类）脱离愈来愈远。
/// </summary>
public class lsMyHero : lsHero {
    public GameObject walkShadow;
    public UITexture clickTex;
    public UITexture revivingTex;
    bool _mvWithFinger;
    private const int initImageSizeX = 512;
    private const int initImageSizeY = 512;
    public static Vector3 firstTouchDownPos;
    public override HeroInfo heroInfo {
        get {
            return base.heroInfo;
        }
        // Setting info always hides the click and reviving textures. walkShadow shows only when a
        // hero is assigned, and HP is hidden during the first wave of a battle.
        set {
            base.heroInfo = value;
            NGUITools.SetActive(clickTex.gameObject, false);
            NGUITools.SetActive(revivingTex.gameObject, false);
            if (GlobalInfo.inBattle && BattleManager.currWaveIndex == 0) {
                HideHp();
            }
            NGUITools.SetActive(walkShadow, value == null ? false : true);
        }
    }
    public void MoveWithFinger() {
        if (isDead) { return; }
        _mvWithFinger = true;
    }
    public void StopMovingWithFinger() {
        _mvWithFinger = false;
    }

    /// <summary>
    /// Drag deltas arrive in screen units and are converted to UI units first. The card moves only
    /// after MoveWithFinger, and z -60 keeps it apart from the slot depths -40 to -54 while it is
    /// dragged.
    /// </summary>
    void OnDrag(Vector2 delta) {
        if (heroInfo == null) { return; }
        Vector3 posAfterScalefix = GameGUI.ScreenToUI(new Vector3(delta.x, delta.y));
        delta.x = posAfterScalefix.x;
        delta.y = posAfterScalefix.y;
        if (_mvWithFinger) {
            trans.localPosition = new Vector3(trans.localPosition.x + delta.x, trans.localPosition.y + delta.y, -60f);
        }
    }
    /// <summary>
    /// Undoes Die and OnCeaseTime: the image returns to 512x512, centered, with a white tint, and
    /// HP is full again. GlobalInfo.cardIndices records the hero's team array index for its column.
    /// </summary>
    public void Revive() {
        isDead = false;
        SetRevivingTexActive(false);

        StopCoroutine(GhostImageFunc);

        if (isSPlusCard) {
            NGUITools.SetActive(mySPlusDockFk, true);
            NGUITools.SetActive(mySPlusBk, true);
        }

        myUIPanel.alpha = 1f;
        Transform myTrans = image.GetComponent<Transform>();

        image.SetDimensions(initImageSizeX, initImageSizeY);
        myTrans.localPosition = new Vector3(0f, 0f, myTrans.localPosition.z);
        image.drawCall.dynamicMaterial.SetVector(prop_tintColor, Color.white);
        dock.color = Color.white;
        type.color = Color.white;
        GlobalInfo.cardIndices[distriIndex] = Id2Index();
        hpSlider.value = 1f;
        NGUITools.SetActive(walkShadow, true);
    }
   /// <summary>
   /// Searches GlobalInfo.myTeamArr by heroId, skipping null entries, and returns -1 when the hero
   /// is absent. heroInfo must be set.
   /// </summary>
   public int Id2Index() {
        HeroInfo[] myArmys = GlobalInfo.myTeamArr;
        for (int i = 0; i < myArmys.Length; i++) {
            if (myArmys[i] == null) {
                continue;
            }
            if (myArmys[i].heroId == heroInfo.heroId) {
                return i;
            }
        }
        return -1;
    }

   public override int teamIndex {
       get {
           return base.teamIndex;
       }
       // The final position comes from MyTroop's battle or formation table for the new slot.
       set {
           base.teamIndex = value;
           trans.localPosition = EnermyTroop.battlePoses[value];
           if (GlobalInfo.inBattle) {
               trans.localPosition = MyTroop.battlePoses[value];
           }
           else {
               trans.localPosition = MyTroop.distriPoses[value];
           }
       }
   }

    /// <summary>
    /// NPC helpers are revived before anything else. Dead heroes stop their ghost effect and are
    /// hidden instead of walking; live ones lose their buffs and start the walk animation.
    /// </summary>
    public void MoveOn() {
        if (isNPCHelper) {
            Revive();
        }
        if (heroInfo == null) { return; }
        if (isDead) {
            StopCoroutine(GhostImageFunc);
            SetRevivingTexActive(false);
            Hide();
            return;
        }
        ClearBuff();
        if (heroInfo != null) {
            StartCoroutine(_PlayWalkAnim());
        }
    }
    /// <summary>
    /// Replaces the card with a gravestone texture shifted down 38 units, plays the death clip, and
    /// hides the dock, HP and shadow.
    /// </summary>
    public override void Die() {
        base.Die();
        myAS.clip = dieClip;
        myAS.Play();
        ClearBuff();
        isDead = true;
        image.mainTexture = Resources.Load(GlobalInfo.cardsPath + "graveStone") as Texture2D;
        this.image.transform.localPosition = new Vector3(0f, -38f, this.image.transform.localPosition.z);

        this.image.MakePixelPerfect();
        HideDock();
        HideHp();
        if (hpSlider == null) {
            Log_QL.Debug("null reference");
        }
        hpSlider.value = 0;
        NGUITools.SetActive(walkShadow, false);
    }


    protected override void PostAwake() {
        InitMsgs();
    }

    void InitMsgs() {
        CeaseTime_OnCeaseTime = new Listener(OnCeaseTime);
        lsMessageManager.AddListener(typeof(lsCeaseTimeMsg), CeaseTime_OnCeaseTime);
    }

    Listener CeaseTime_OnCeaseTime;
    /// <summary>
    /// Only dead cards react: the big image comes back at full size tinted grey, the ghost pulse
    /// starts, and non-helpers also get the reviving prompt.
    /// </summary>
    public void OnCeaseTime(lsGameMessage msg) {
        if (isDead) {
            image.mainTexture = Resources.Load(GlobalInfo.cardsPath + heroInfo.bigImg) as Texture2D;

            image.SetDimensions(initImageSizeX, initImageSizeY);
            ShowDock();
            if (image.drawCall != null) {
                image.drawCall.dynamicMaterial.SetVector(prop_tintColor, Color.gray);
            }
            dock.color = Color.gray;
            type.color = Color.gray;
            StartCoroutine(GhostImageFunc);
            if (!isNPCHelper) {
                SetRevivingTexActive(true);
            }
        }
    }
    void SetRevivingTexActive(bool active) {
        if (active) {
            NGUITools.SetActive(clickTex.gameObject, true);
            NGUITools.SetActive(revivingTex.gameObject, true);
            clickTex.SendMessage(LSString.StartEffect);
            revivingTex.SendMessage(LSString.StartEffect);
        }
        else {
            clickTex.SendMessage(LSString.StopEffect, SendMessageOptions.DontRequireReceiver);
            revivingTex.SendMessage(LSString.StopEffect, SendMessageOptions.DontRequireReceiver);
            NGUITools.SetActive(clickTex.gameObject, false);
            NGUITools.SetActive(revivingTex.gameObject, false);
        }
    }

    static string GhostImageFunc = "GhostImage";
    /// <summary>
    /// Loops until stopped. Alpha steps down by recoverTime every 0.14 s until it is 0.5 or less,
    /// climbs back until it reaches at least 1, is clamped to 1, then rests 0.5 s.
    /// </summary>
    IEnumerator GhostImage() {
        WaitForSeconds wfs = new WaitForSeconds(.14f);
        while (true) {
            while (myUIPanel.alpha > .5f) {
                myUIPanel.alpha -= recoverTime;
                yield return wfs;
            }
            while (myUIPanel.alpha < 1f) {
                myUIPanel.alpha += recoverTime;
                yield return wfs;
            }

            myUIPanel.alpha = 1f;
            yield return new WaitForSeconds(.5f);
        }
    }

    /// <summary>
    /// The extra dock background appears only for quality 4 and above.
    /// </summary>
    void ShowDock() {
        NGUITools.SetActive(dock.gameObject, true);
        if (heroInfo.quality >= 4) {
            NGUITools.SetActive(dock_Bk.gameObject, true);
        }
        NGUITools.SetActive(type.gameObject, true);
    }
    void OnDestroy() {
        lsMessageManager.DropListener(CeaseTime_OnCeaseTime);
    }


}
