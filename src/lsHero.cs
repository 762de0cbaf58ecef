/*
 * Drives one hero card in the battle and lineup views. Assigning heroInfo sets up the card art,
 * job icon, quality dock, S+ effects and HP bars, and in battle it preloads the card's effect
 * prefabs into a static name-to-prefab table that every hero shares. AttackTargets plays an
 * attack: it dashes, fires projectiles or spawns scene effects, then calls each target's
 * ReceiveAttack with a delay, and ReceiveAttack shows buffs, a dodge or a hit and may end in
 * DieLater. Setting cdTime writes the cooldown held by the BattleManager singleton and schedules
 * RecoverVector, which tweens the card back to its battle pose. Awake must run before heroInfo is
 * assigned, because the setter uses the transform, the animation and the panel that Awake caches.
 */
using UnityEngine;
using System;
using Data;
using static FightData;
using CallaBex;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Code branches on whether the instance is an lsMyHero or an lsEnermy to pick troop pose tables,
/// the opposing hero array and timings, so each side gets its own behaviour from this one class.
/// </summary>
public class lsHero : MonoBehaviour
{
    
    /// <summary>
    /// Returns the legacy Animation that Awake finds or adds on this object; it is null before
    /// Awake runs.
    /// </summary>
    public Animation Animation
    {
        get
        {
            return this._anim;
        }
    }
    
    /// <summary>
    /// Loads the prefab on first access and caches it in a static field shared by every hero. If
    /// the load returns null, the cache stays null and each later access tries to load it again.
    /// The getters below follow the same pattern.
    /// </summary>
    public static GameObject shadowObj
    {
        get
        {
            if (_shadowObj == null)
            {
                _shadowObj = Resources.Load(LSString.lsTemplate + heroShadow) as GameObject;
            }
            return _shadowObj;
        }
    }
    
    public static GameObject deathTalkPrefab
    {
        get
        {
            if (_deathTalkPrefab == null)
            {
                _deathTalkPrefab = Resources.Load(LSString.lsTemplate + "deathTalk") as GameObject;
            }
            return _deathTalkPrefab;
        }
    }
    
    private static GameObject buffIcon
    {
        get
        {
            if (_buffIcon == null)
            {
                _buffIcon = Resources.Load(LSString.lsTemplate + buffIconStr) as GameObject;
            }
            return _buffIcon;
        }
    }
    
    private static GameObject buffInfo
    {
        get
        {
            if (_buffInfo == null)
            {
                _buffInfo = Resources.Load(LSString.lsTemplate + "buffInfo") as GameObject;
            }
            return _buffInfo;
        }
    }
    
    protected static AudioClip dieClip
    {
        get
        {
            if (_dieClip == null)
            {
                _dieClip = Resources.Load(LSString.audioPath + "die") as AudioClip;
            }
            return _dieClip;
        }
    }
    
    private static AudioClip dodgeClip
    {
        get
        {
            if (_dodgeClip == null)
            {
                _dodgeClip = Resources.Load(LSString.audioPath + dodge) as AudioClip;
            }
            return _dodgeClip;
        }
    }
    
    /// <summary>
    /// Static table from effect name to prefab, shared by all heroes; CheckAddSpell fills it
    /// lazily. The setter replaces the table for every instance at once.
    /// </summary>
    public static Dictionary<string, GameObject> name2Spell
    {
        get
        {
            return _name2Spell;
        }
        set
        {
            _name2Spell = value;
        }
    }
    
    /// <summary>
    /// The setter rebuilds every card visual from the new info. Passing null hides the card holder
    /// and the HP bars. In battle with a non-null value it also preloads spell prefabs. It ensures
    /// an AudioSource exists in both cases.
    /// </summary>
    public virtual HeroInfo heroInfo
    {
        get
        {
            return _heroInfo;
        }
        set
        {
            _heroInfo = value;
            // A reassigned card starts alive, so a reused view is not left in the dead state by
            // earlier use.
            this.isDead = false;
            // The holder is the image's parent, so the whole card visual is hidden when the value
            // is null and shown otherwise.
            NGUITools.SetActive(this.image.GetComponent<Transform>().parent.gameObject, value != null);
            if (value != null)
            {
                Texture texture = Resources.Load(GlobalInfo.cardsPath + this.heroInfo.cardData.bigImg) as Texture;
                // If the card's own big image is missing, a fixed fallback texture from the same
                // cards folder is used, so the card is not left blank.
                if (texture == null)
                {
                    texture = (Resources.Load(GlobalInfo.cardsPath + "big_zangba") as Texture);
                }
                // The panel is fetched lazily here as well as in Awake; its alpha is set back to
                // fully opaque when it is fetched.
                if (this.myUIPanel == null)
                {
                    this.myUIPanel = base.GetComponent<UIPanel>();
                    this.myUIPanel.alpha = 1f;
                }
                this.image.mainTexture = texture;
                string jobPrefix = "job_";
                // Job 0, 1 and 2 select the job_str, job_dod and job_int sprites. Any other job
                // value leaves whatever sprite name was already set.
                if (value.cardData.job == 0)
                {
                    this.type.spriteName = jobPrefix + "str";
                }
                else if (value.cardData.job == 1)
                {
                    this.type.spriteName = jobPrefix + "dod";
                }
                else if (value.cardData.job == 2)
                {
                    this.type.spriteName = jobPrefix + "int";
                }
                this.type.MakePixelPerfect();
                // The dock sprite name comes from the quality number; for example, quality 3 gives
                // "dock_3". If the atlas has no such sprite, the dock is disabled further down.
                string dockName = "dock_" + this.heroInfo.quality.ToString();
                string bkPrefix = "gloriousBk_";
                // The S+ state and its effect objects are reset first, so reassigning a
                // lower-quality card hides effects left over from an earlier S+ card.
                this.isSPlusCard = false;
                if (this.mySPlusBk != null)
                {
                    NGUITools.SetActive(this.mySPlusBk.gameObject, false);
                    NGUITools.SetActive(this.mySPlusDockFk.gameObject, false);
                }
                // Quality 4, 5 and 6 pick the A, S and S+ glow backgrounds. A quality above 6
                // matches none of them, so the background shows with its previous sprite name.
                // Below 4 the background is hidden.
                if (value.quality >= 4)
                {
                    if (value.quality == 4)
                    {
                        this.dock_Bk.spriteName = bkPrefix + "A";
                    }
                    else if (value.quality == 5)
                    {
                        this.dock_Bk.spriteName = bkPrefix + "S";
                    }
                    else if (value.quality == 6)
                    {
                        this.dock_Bk.spriteName = bkPrefix + "S+";
                        // The S+ effect objects are created once as siblings of the dock, at the
                        // fixed static offsets, and on later assignments they are only
                        // reactivated.
                        if (this.mySPlusBk == null)
                        {
                            this.mySPlusBk = NGUITools.AddChild(this.dock.transform.parent.gameObject, lsHero.effect_sPlusBkPrefab);
                            this.mySPlusBk.transform.localPosition = lsHero.effectBkPos;
                        }
                        else
                        {
                            NGUITools.SetActive(this.mySPlusBk, true);
                        }
                        if (this.mySPlusDockFk == null)
                        {
                            this.mySPlusDockFk = NGUITools.AddChild(this.dock.transform.parent.gameObject, lsHero.effect_sPlusFkPrefab);
                            this.mySPlusDockFk.transform.localPosition = lsHero.dockEffectFkPos;
                        }
                        else
                        {
                            NGUITools.SetActive(this.mySPlusDockFk, true);
                        }
                        this.isSPlusCard = true;
                    }
                    this.dock_Bk.MakePixelPerfect();
                    NGUITools.SetActive(this.dock_Bk.gameObject, true);
                    // The alpha tween is added only once per background object. StartEffect is
                    // sent with DontRequireReceiver, so no error is logged if nothing handles it.
                    if (this.dock_Bk.gameObject.GetComponent<LSAlphaTween>() == null)
                    {
                        this.dock_Bk.gameObject.AddComponent<LSAlphaTween>();
                    }
                    this.dock_Bk.SendMessage(LSString.StartEffect, SendMessageOptions.DontRequireReceiver);
                }
                else
                {
                    NGUITools.SetActive(this.dock_Bk.gameObject, false);
                }
                if (this.dock.atlas.GetSprite(dockName) == null)
                {
                    this.dock.enabled = false;
                }
                else
                {
                    this.dock.enabled = true;
                    this.dock.spriteName = dockName;
                    this.dock.MakePixelPerfect();
                }
                // Both HP bars are moved to y = -135 and keep the slider's x and z; the red bar is
                // placed at exactly the slider's position. Outside battle Awake destroyed the
                // bars, so Unity's null comparison skips this block.
                if (this.hpSlider != null)
                {
                    Vector3 localPosition = this.hpSlider.GetComponent<Transform>().localPosition;
                    localPosition.y = -135f;
                    this.hpRedBk.GetComponent<Transform>().localPosition = localPosition;
                    this.hpSlider.GetComponent<Transform>().localPosition = localPosition;
                }
                this.ShowHP();
            }
            else if (this.hpSlider != null)
            {
                this.HideHp();
            }
            // Preloading only happens in battle, because that is where ReceiveAttack and
            // AttackTargets look up the table.
            if (GlobalInfo.inBattle && value != null)
            {
                this.PreLoadSpell();
            }
            // myAS is assigned only when the AudioSource is added here. The added source is set
            // not to loop, so the dodge sound plays once.
            if (base.GetComponent<AudioSource>() == null)
            {
                this.myAS = base.gameObject.AddComponent<AudioSource>();
                this.myAS.loop = false;
            }
        }
    }
    
    public bool walkSoundEnabled
    {
        set
        {
            this._walkSoundEnabled = value;
        }
    }
    
    /// <summary>
    /// Fades the card in over about 0.2 s through _Reveal.
    /// </summary>
    public void Reveal()
    {
        base.StartCoroutine(this._Reveal());
    }
    
    /// <summary>
    /// Shows the image, job icon and dock at once at full opacity, with no fade.
    /// </summary>
    public void ShowDirectly()
    {
        NGUITools.SetActive(this.image.gameObject, true);
        NGUITools.SetActive(this.type.gameObject, true);
        NGUITools.SetActive(this.dock.gameObject, true);
        this.image.color = Color.white;
        this.type.color = Color.white;
        this.dock.color = Color.white;
    }
    
    /// <summary>
    /// Alpha rises in steps of 0.2 every 0.04 s while it is below 1. The final assignment of
    /// Color.white sets the alpha to exactly 1, since the loop stops below it.
    /// </summary>
    private IEnumerator _Reveal()
    {
        NGUITools.SetActive(this.image.gameObject, true);
        NGUITools.SetActive(this.type.gameObject, true);
        NGUITools.SetActive(this.dock.gameObject, true);
        WaitForSeconds waitForSeconds = new WaitForSeconds(0.04f);
        float i = 0f;
        while (i < 1f)
        {
            this.image.alpha = i;
            this.type.alpha = i;
            this.dock.alpha = i;
            yield return waitForSeconds;
            i += 0.2f;
        }
        this.image.color = Color.white;
        this.type.color = Color.white;
        this.dock.color = Color.white;
        yield break;
    }
    
    public void FadeOut()
    {
        base.StartCoroutine(this._FadeOut());
    }
    
    /// <summary>
    /// Fades only the image, from 1 down in steps of 0.2 every 0.04 s. It then deactivates the
    /// image and restores alpha 1, so the next activation shows it fully opaque.
    /// </summary>
    private IEnumerator _FadeOut()
    {
        WaitForSeconds waitForSeconds = new WaitForSeconds(0.04f);
        for (float i = 1f; i > 0f; i -= 0.2f)
        {
            this.image.alpha = i;
            yield return waitForSeconds;
        }
        NGUITools.SetActive(this.image.gameObject, false);
        this.image.alpha = 1f;
        yield break;
    }
    
    /// <summary>
    /// Index into MyTroop or EnermyTroop.battlePoses; RecoverSelf and Get2Target2 use it to find
    /// this hero's home pose.
    /// </summary>
    public virtual int teamIndex
    {
        get
        {
            return this._teamIndex;
        }
        set
        {
            this._teamIndex = value;
        }
    }
    
    /// <summary>
    /// Sets up the shared skill manager, the transform and animation caches, the HP bars and the
    /// static effect prefabs. It ends by calling the PostAwake hook for subclasses.
    /// </summary>
    private void Awake()
    {
        if (lsHero.skillDataManager == null)
        {
            lsHero.skillDataManager = new SkillDataManager();
        }
        this.trans = base.GetComponent<Transform>();
        this.pos2D += new Vector2(0f, 0f);
        this.posY = this.posY;
        if (base.GetComponent<Animation>())
        {
            this._anim = base.gameObject.GetComponent<Animation>();
        }
        else
        {
            this._anim = base.gameObject.AddComponent<Animation>();
        }
        // The image holder's animation needs a clip named "dodge"; its weight is raised so it
        // dominates when blended with other clips.
        this.imageHolderAnim["dodge"].weight = 10f;
        // Outside battle the HP bars are destroyed at once. Unity's null comparison then treats
        // the slider fields as null, so the null checks elsewhere skip them.
        if (!GlobalInfo.inBattle)
        {
            UnityEngine.Object.DestroyImmediate(this.hpSlider.gameObject);
            UnityEngine.Object.DestroyImmediate(this.hpRedBk.gameObject);
        }
        // The four effect prefabs are loaded together, and only the first is used as the guard.
        // They load once per process unless the first one fails to load.
        if (lsHero.bossEffect_bkPrefab == null)
        {
            string effectPrefix = "effect_";
            lsHero.bossEffect_bkPrefab = Resources.Load(LSString.lsTemplate + effectPrefix + "bossBk") as GameObject;
            lsHero.dockEffect_fkPrefab = Resources.Load(LSString.lsTemplate + effectPrefix + "dockFk") as GameObject;
            lsHero.effect_sPlusBkPrefab = Resources.Load(LSString.lsTemplate + effectPrefix + "sPlusBk") as GameObject;
            lsHero.effect_sPlusFkPrefab = Resources.Load(LSString.lsTemplate + effectPrefix + "sPlusFk") as GameObject;
        }
        // The card starts with the HP bars and the glow background hidden; the heroInfo setter
        // shows them again as the quality requires.
        this.HideHp();
        NGUITools.SetActive(this.dock_Bk.gameObject, false);
        this.myUIPanel = base.GetComponent<UIPanel>();
        this.PostAwake();
    }
    
    protected virtual void PostAwake()
    {
    }
    
    /// <summary>
    /// Restores full panel alpha and tweens both the hero and its image holder back to rest over
    /// recoverTime. A dead hero is left as it is. The cdTime setter calls this by name through
    /// Invoke.
    /// </summary>
    public void RecoverVector()
    {
        if (this.isDead)
        {
            return;
        }
        this.myUIPanel.alpha = 1f;
        this.RecoverSelf();
        this.RecoverImageHolder();
    }
    
    /// <summary>
    /// Builds a legacy clip that moves the hero from its current local pose to its side's battle
    /// pose in recoverTime (0.1 s). For example, a hero at x = 40 with scale 1.5 reaches
    /// battlePos.x with scale 1 after 0.1 s. The z scale is held at 1.
    /// </summary>
    private void RecoverSelf()
    {
        this.image.color = Color.white;
        this.image.GetComponent<UITexture>().color = Color.white;
        AnimationClip animationClip = new AnimationClip();
        animationClip.legacy = true;
        Vector3 battlePos;
        if (this is lsMyHero)
        {
            battlePos = MyTroop.battlePoses[this.teamIndex];
        }
        else
        {
            battlePos = EnermyTroop.battlePoses[this.teamIndex];
        }
        Keyframe[] keysX = new Keyframe[]
        {
            new Keyframe(0f, this.trans.localPosition.x),
            new Keyframe(recoverTime, battlePos.x)
        };
        Keyframe[] keysY = new Keyframe[]
        {
            new Keyframe(0f, this.trans.localPosition.y),
            new Keyframe(recoverTime, battlePos.y)
        };
        Keyframe[] keysZ = new Keyframe[]
        {
            new Keyframe(0f, this.trans.localPosition.z),
            new Keyframe(recoverTime, battlePos.z)
        };
        Keyframe[] keysScale = new Keyframe[]
        {
            new Keyframe(0f, this.trans.localScale.x),
            new Keyframe(recoverTime, 1f)
        };
        Keyframe[] keysScaleZ = new Keyframe[]
        {
            new Keyframe(0f, 1f),
            new Keyframe(recoverTime, 1f)
        };
        AnimationCurve curveX = new AnimationCurve(keysX);
        AnimationCurve curveY = new AnimationCurve(keysY);
        AnimationCurve curveZ = new AnimationCurve(keysZ);
        AnimationCurve curveScale = new AnimationCurve(keysScale);
        AnimationCurve curveScaleZ = new AnimationCurve(keysScaleZ);
        Type transformType = typeof(Transform);
        animationClip.SetCurve(string.Empty, transformType, LSString.LocalPositionX, curveX);
        animationClip.SetCurve(string.Empty, transformType, LSString.LocalPositionY, curveY);
        animationClip.SetCurve(string.Empty, transformType, LSString.LocalPositionZ, curveZ);
        animationClip.SetCurve(string.Empty, transformType, LSString.LocalScaleX, curveScale);
        animationClip.SetCurve(string.Empty, transformType, LSString.LocalScaleY, curveScale);
        animationClip.SetCurve(string.Empty, transformType, LSString.LocalScaleZ, curveScaleZ);
        this._anim.AddClip(animationClip, lsHero.str_recover);
        this._anim.Play(lsHero.str_recover);
    }
    
    /// <summary>
    /// Same kind of tween for the image holder: its local position goes to the origin and its x and
    /// y scale go to 1 over recoverTime. This undoes GetLarger2 and the holder's hit animations.
    /// </summary>
    private void RecoverImageHolder()
    {
        Keyframe[] keysX = new Keyframe[]
        {
            new Keyframe(0f, this.imageHolderTrans.localPosition.x),
            new Keyframe(lsHero.recoverTime, 0f)
        };
        Keyframe[] keysY = new Keyframe[]
        {
            new Keyframe(0f, this.imageHolderTrans.localPosition.y),
            new Keyframe(lsHero.recoverTime, 0f)
        };
        Keyframe[] keysZ = new Keyframe[]
        {
            new Keyframe(0f, this.imageHolderTrans.localPosition.z),
            new Keyframe(lsHero.recoverTime, 0f)
        };
        Keyframe[] keysScale = new Keyframe[]
        {
            new Keyframe(0f, this.imageHolderTrans.localScale.x),
            new Keyframe(lsHero.recoverTime, 1f)
        };
        Keyframe[] keysScaleZ = new Keyframe[]
        {
            new Keyframe(0f, 1f),
            new Keyframe(lsHero.recoverTime, 1f)
        };
        AnimationCurve curveX = new AnimationCurve(keysX);
        AnimationCurve curveY = new AnimationCurve(keysY);
        AnimationCurve curveZ = new AnimationCurve(keysZ);
        AnimationCurve curveScaleX = new AnimationCurve(keysScale);
        AnimationCurve curveScaleY = new AnimationCurve(keysScale);
        AnimationCurve curveScaleZ = new AnimationCurve(keysScaleZ);
        AnimationClip animationClip = new AnimationClip();
        animationClip.legacy = true;
        Type transformType = typeof(Transform);
        animationClip.SetCurve(string.Empty, transformType, LSString.LocalPositionX, curveX);
        animationClip.SetCurve(string.Empty, transformType, LSString.LocalPositionY, curveY);
        animationClip.SetCurve(string.Empty, transformType, LSString.LocalPositionZ, curveZ);
        animationClip.SetCurve(string.Empty, transformType, LSString.LocalScaleX, curveScaleX);
        animationClip.SetCurve(string.Empty, transformType, LSString.LocalScaleY, curveScaleY);
        animationClip.SetCurve(string.Empty, transformType, LSString.LocalScaleZ, curveScaleZ);
        this.imageHolderAnim.AddClip(animationClip, lsHero.str_recover);
        this.imageHolderAnim.Play(lsHero.str_recover);
    }
    
    /// <summary>
    /// Both bars are checked separately, so this is harmless after Awake has destroyed them outside
    /// battle.
    /// </summary>
    public void HideHp()
    {
        if (this.hpSlider != null)
        {
            NGUITools.SetActive(this.hpSlider.gameObject, false);
        }
        if (this.hpRedBk != null)
        {
            NGUITools.SetActive(this.hpRedBk.gameObject, false);
        }
    }
    
    public void ShowHP()
    {
        if (this.hpSlider != null)
        {
            NGUITools.SetActive(this.hpSlider.gameObject, true);
        }
        if (this.hpRedBk != null)
        {
            NGUITools.SetActive(this.hpRedBk.gameObject, true);
        }
    }
    
    /// <summary>
    /// Hides the glow background along with the dock. ShowDock and Show do not reactivate it; only
    /// the heroInfo setter does.
    /// </summary>
    protected void HideDock()
    {
        NGUITools.SetActive(this.dock.gameObject, false);
        NGUITools.SetActive(this.dock_Bk.gameObject, false);
        NGUITools.SetActive(this.type.gameObject, false);
    }
    
    private void ShowDock()
    {
        NGUITools.SetActive(this.dock.gameObject, true);
        NGUITools.SetActive(this.type.gameObject, true);
    }
    
    public void Hide()
    {
        NGUITools.SetActive(this.image.gameObject, false);
        this.HideDock();
        this.HideHp();
    }
    
    /// <summary>
    /// Shows only the image, dock and job icon; the HP bars and the glow background stay as they
    /// were.
    /// </summary>
    public void Show()
    {
        NGUITools.SetActive(this.image.gameObject, true);
        NGUITools.SetActive(this.dock.gameObject, true);
        NGUITools.SetActive(this.type.gameObject, true);
    }
    
    /// <summary>
    /// Marks the hero dead, hides the S+ effects and removes every buff icon and status effect.
    /// Subclasses may extend this through the override.
    /// </summary>
    public virtual void Die()
    {
        this.isDead = true;
        if (this.isSPlusCard)
        {
            NGUITools.SetActive(this.mySPlusDockFk, false);
            NGUITools.SetActive(this.mySPlusBk, false);
        }
        this.ClearBuff();
    }
    
    /// <summary>
    /// The default reaction delay is 0.2 s after the call.
    /// </summary>
    public void ReceiveAttack(TargetData targetData, Data.SkillData skillData)
    {
        this.ReceiveAttack(targetData, skillData, 0.2f);
    }
    
    public void ReceiveAttack(TargetData targetData, Data.SkillData skillData, float startTime)
    {
        base.StartCoroutine(this.ReceiveAttack2(targetData, skillData, startTime));
    }
    
    /// <summary>
    /// Waits startTime, then applies the buffs and the hit or dodge visuals, and finally starts
    /// DieLater if the target data says the hero died. Each cdTime assignment here also overwrites
    /// the shared battle cooldown set by the attacker.
    /// </summary>
    private IEnumerator ReceiveAttack2(TargetData targetData, Data.SkillData skillData, float startTime)
    {
        yield return new WaitForSeconds(startTime);
        if (!targetData.dead)
        {
            int buffCount = 0;
            // Each attached buff id is looked up in the skill table. Up to two icons are shown,
            // and only the non-empty icon names are counted. The buff effect is spawned on this
            // hero.
            for (int i = 0; i < targetData.attachBuff.Length; i++)
            {
                Data.SkillData buffSkillData = DAO.SkillTable.GetSkillData(targetData.attachBuff[i]);
                this.Buff(buffSkillData.buffIcon1);
                this.Buff(buffSkillData.buffIcon2);
                if (!string.IsNullOrEmpty(buffSkillData.buffIcon1))
                {
                    buffCount++;
                }
                if (!string.IsNullOrEmpty(buffSkillData.buffIcon2))
                {
                    buffCount++;
                }
                this.SteadyGenerate(this.trans, buffSkillData.buffEffect);
            }
            if (skillData.isSkillStar != 0)
            {
                // An isSkillStar of 1 shows the MP-up info and any other non-zero value shows
                // MP-down; either one counts as one more buff.
                this.BuffInfo((skillData.isSkillStar != 1) ? "xx_down_mp" : "xx_up_mp");
                buffCount++;
            }
            // Each buff adds 0.5 s of cooldown. For example, two icons plus a skill-star notice
            // give a count of 3 and a cooldown of 1.5 s.
            if (buffCount >= 1)
            {
                this.cdTime = 0.5f * buffCount;
            }
        }
        // A miss plays the dodge sound and animation and sets the cooldown to the dodge clip
        // length; HP is left unchanged.
        if (targetData.miss)
        {
            this.myAS.clip = lsHero.dodgeClip;
            this.myAS.Play();
            this.imageHolderAnim.Play(lsHero.dodge);
            this.cdTime = this.imageHolderAnim[lsHero.dodge].length;
            Spells.ShowMiss(this.trans);
        }
        else
        {
            // HP arrives as a percentage, so hp 45 sets the slider to 0.45. The red bar then
            // drains toward the same value in FollowHp2.
            this.hpSlider.sliderValue = targetData.hp / 100f;
            if (targetData.dead)
            {
                this.isDead = true;
            }
            this.FollowHp(targetData.hp / 100f);
            // The damage is negated before it is shown, and the hit effect spawns on this hero
            // with no further delay.
            Spells.DropBlood(this.trans, -targetData.damage, targetData.critical);
            this.SteadyGenerate(this.trans, skillData.hitResource, 0f);
            // Only negative damage plays the hurt animation and the red tint; zero or positive
            // damage skips them.
            if (targetData.damage < 0)
            {
                // A skill attack landing on an enemy also asks the battle manager to flash its
                // speed lines.
                if (lsHero.isSkillAttack && this is lsEnermy)
                {
                    BattleManager.instance.SendMessage("FlashSpdLineTex");
                }
                if (targetData.critical)
                {
                    this.imageHolderAnim.Play(lsHero.attackedCritical);
                }
                else
                {
                    this.imageHolderAnim.Play(lsHero.attacked);
                }
                // The cooldown uses the normal "attacked" clip length even when the critical clip
                // was played.
                this.cdTime = this.imageHolderAnim[lsHero.attacked].length;
                // The red tint is set on the image's draw-call material and returned to white
                // after 0.3 s; this needs the image to have a draw call at that moment.
                this.image.drawCall.dynamicMaterial.SetVector(lsHero.prop_tintColor, Color.red);
                yield return new WaitForSeconds(0.3f);
                this.image.drawCall.dynamicMaterial.SetVector(lsHero.prop_tintColor, Color.white);
            }
        }
        if (targetData.dead)
        {
            base.StartCoroutine(this.DieLater());
        }
        yield break;
    }
    
    /// <summary>
    /// If the card's info has a death line, it spawns a speech bubble just in front of the hero and
    /// waits 1 s. It then waits one more frame before calling the virtual Die.
    /// </summary>
    private IEnumerator DieLater()
    {
        Data.CardInformationData cardInfomationData = DAO.CardInformationTable.GetCardInfomationData(this.heroInfo.typeNumber);
        if (cardInfomationData != null && !string.IsNullOrEmpty(cardInfomationData.deathTalk))
        {
            GameObject deathTalk = NGUITools.AddChild(this.trans.parent.gameObject, lsHero.deathTalkPrefab);
            deathTalk.transform.localPosition = this.trans.localPosition + new Vector3(0f, 0f, -10f);
            deathTalk.GetComponent<DeathTalk>().Star2Talk(cardInfomationData.deathTalk);
            yield return new WaitForSeconds(1f);
        }
        yield return null;
        this.Die();
        yield break;
    }
    
    /// <summary>
    /// The cooldown lives on the BattleManager singleton, so every hero reads and writes the same
    /// value. Each assignment also schedules a RecoverVector after that many seconds unless the
    /// hero is dead; earlier Invokes are not cancelled, so several assignments in one attack
    /// schedule several recoveries.
    /// </summary>
    public float cdTime
    {
        get
        {
            return BattleManager.instance.cdTime;
        }
        set
        {
            BattleManager.instance.cdTime = value;
            if (!this.isDead)
            {
                base.Invoke("RecoverVector", value);
            }
        }
    }
    
    /// <summary>
    /// Sets the static suspendAttack flag before the attack coroutine starts; the coroutine itself
    /// does not clear it.
    /// </summary>
    public void AttackTargets(AttackActionData actionData)
    {
        BattleManager.suspendAttack = true;
        base.StartCoroutine(this.AttackTargets2(actionData));
    }
    
    /// <summary>
    /// Normal attacks branch on the card's normal skill id: 100 is melee, 200 is arrow, and 300 to
    /// 600 are magic. Skill attacks branch on the skill's action string. The target side comes from
    /// the first target entry, so actionData must hold at least one target. Each target's slot is
    /// its pos index into that side's hero array.
    /// </summary>
    protected IEnumerator AttackTargets2(AttackActionData actionData)
    {
        int noOfTargets = actionData.targetData.Length;
        Data.SkillData skillData = lsHero.skillDataManager.GetSkillData(actionData.skillId);
        // This static flag is set on every attack and read by the targets in ReceiveAttack2 to
        // decide on the speed-line flash.
        lsHero.isSkillAttack = !actionData.isNormalAttack;
        string attkRes = skillData.attackResource;
        string flyRes = skillData.flyResource;
        string sceneRes = skillData.sceneResource;
        lsHero[] targetHeroes;
        if (actionData.targetData[0].isEnemy)
        {
            targetHeroes = BattleManager.enermyHeroes;
        }
        else
        {
            targetHeroes = BattleManager.myHeroes;
        }
        bool isNormalAttack = actionData.isNormalAttack;
        int normalSkillId = this.heroInfo.cardData.normalSkillId;
        if (actionData.targetData[0].isEnemy)
        {
            targetHeroes = BattleManager.enermyHeroes;
        }
        else
        {
            targetHeroes = BattleManager.myHeroes;
        }
        // Slot 0 is only a default; every branch that uses currTarget first replaces it with the
        // target at targetData[i].pos.
        lsHero currTarget = targetHeroes[0];
        string action_melee = "action_melee";
        string action_melee_shadow = "action_melee_shadow";
        if (isNormalAttack)
        {
            // The melee normal attack sets a 0.6 s cooldown and dashes for 0.4 s after a 0.2 s
            // start. The attack effect appears on the target at 0.5 s and the target reacts at
            // 0.35 s.
            if (normalSkillId == 100)
            {
                this.cdTime = 0.6f;
                currTarget = targetHeroes[actionData.targetData[0].pos];
                if (skillData.skillAction == action_melee)
                {
                    this.Get2Target(currTarget, false, 0.4f);
                }
                if (skillData.skillAction == action_melee_shadow)
                {
                    this.Get2Target(currTarget, true, 0.4f);
                }
                this.SteadyGenerate(currTarget.trans, attkRes, 0.5f);
                currTarget.ReceiveAttack(actionData.targetData[0], skillData, 0.35f);
            }
            else if (normalSkillId == 200)
            {
                // The arrow normal attack enlarges the attacker and waits recoverTime (0.1 s). It
                // launches the arrow 0.2 s later and makes the target react 0.35 s after launch;
                // the cooldown covers 0.4 s plus the arrow's flight time.
                Log_QL.Debug("arrow normal");
                this.GetLarger();
                this.cdTime = 0.4f + Arrow.arrowTime;
                yield return new WaitForSeconds(lsHero.recoverTime);
                currTarget = targetHeroes[actionData.targetData[0].pos];
                this.SteadyGenerate(this.trans, attkRes);
                Arrow.flyMode = FlyMode.Arrow;
                this.ArrowGenerate(currTarget.trans.localPosition, flyRes, 0.2f);
                currTarget.ReceiveAttack(actionData.targetData[0], skillData, 0.35f);
            }
            else if (normalSkillId == 300 || normalSkillId == 400 || normalSkillId == 500 || normalSkillId == 600)
            {
                // The magic normal attacks share one path: enlarge, wait 0.2 s, then launch the
                // projectile at once. The target reacts 0.2 s later.
                Log_QL.Debug("magic normal" + normalSkillId);
                this.GetLarger();
                this.cdTime = 0.4f + Arrow.magicTime;
                currTarget = targetHeroes[actionData.targetData[0].pos];
                yield return new WaitForSeconds(0.2f);
                this.SteadyGenerate(this.trans, attkRes);
                Arrow.flyMode = FlyMode.Magic;
                this.ArrowGenerate(currTarget.trans.localPosition, flyRes);
                currTarget.ReceiveAttack(actionData.targetData[0], skillData, 0.2f);
            }
            else
            {
                // An unknown normal skill id only sets a short cooldown, so the battle can move on
                // without any visuals.
                Log_QL.Warn("normal skill id not found :" + normalSkillId);
                this.cdTime = 0.4f;
            }
        }
        else if (skillData.skillAction == action_melee || skillData.skillAction == action_melee_shadow)
        {
            // Melee skill, own hero: enlarge, show the skill flash, then wait for it. The cooldown
            // is flash + 0.2 + 0.4 per target + 0.3; for example, a 1.0 s flash and 3 targets give
            // 2.7 s. After the flash the pose is restored before the dashes begin.
            float actionTime = 0.4f;
            if (this is lsMyHero)
            {
                this.GetLarger();
                yield return new WaitForSeconds(0.2f);
                this.SteadyGenerate(this.trans, attkRes, 0.2f);
                this.SkillFlash();
                Log_QL.Debug(this.heroInfo.name + "--------------------------------melee skill one by one hit");
                this.cdTime = this.skillFlashTime + 0.2f + actionTime * noOfTargets + 0.3f;
                yield return new WaitForSeconds(this.skillFlashTime);
                this.RecoverVector();
                this.RecoverImageHolder();
                yield return new WaitForSeconds(0.3f);
            }
            else if (this is lsEnermy)
            {
                this.GetLarger();
                yield return new WaitForSeconds(lsHero.recoverTime);
                this.SkillFlash();
                this.SteadyGenerate(this.trans, attkRes, 0f);
                yield return new WaitForSeconds(0.5f);
                this.cdTime = actionTime * noOfTargets;
            }
            // Dashes to each target in turn, 0.4 s apart; each target reacts 0.2 s after its dash
            // starts.
            for (int j = 0; j < noOfTargets; j++)
            {
                currTarget = targetHeroes[actionData.targetData[j].pos];
                if (skillData.skillAction == action_melee)
                {
                    this.Get2Target(currTarget, false, actionTime);
                }
                if (skillData.skillAction == action_melee_shadow)
                {
                    this.Get2Target(currTarget, true, actionTime);
                }
                currTarget.ReceiveAttack(actionData.targetData[j], skillData, 0.2f);
                yield return new WaitForSeconds(actionTime);
            }
        }
        else
        {
            // Ranged and magic skills: the own hero flashes and then waits the skill-flash time,
            // while the enemy enlarges first and waits a fixed 0.6 s in total.
            if (this is lsMyHero)
            {
                yield return new WaitForSeconds(0.2f);
                this.SkillFlash();
                this.SteadyGenerate(this.trans, attkRes);
                this.GetLarger();
                yield return new WaitForSeconds(this.skillFlashTime);
            }
            else if (this is lsEnermy)
            {
                this.GetLarger();
                yield return new WaitForSeconds(lsHero.recoverTime);
                this.SkillFlash();
                this.SteadyGenerate(this.trans, attkRes);
                yield return new WaitForSeconds(0.5f);
            }
            // One arrow every 0.2 s. The cooldown is one arrow flight per target plus 0.15 s.
            if (skillData.skillAction == "action_arrow_interval")
            {
                this.cdTime = noOfTargets * Arrow.arrowTime + 0.15f;
                Arrow.flyMode = FlyMode.Arrow;
                for (int j = 0; j < noOfTargets; j++)
                {
                    currTarget = targetHeroes[actionData.targetData[j].pos];
                    this.ArrowGenerate(currTarget.trans.localPosition, flyRes, 0.2f);
                    currTarget.ReceiveAttack(actionData.targetData[j], skillData, 0.2f);
                    yield return new WaitForSeconds(0.2f);
                }
            }
            else if (skillData.skillAction == "action_arrow")
            {
                this.cdTime = 0.24f;
                Arrow.flyMode = FlyMode.Arrow;
                for (int j = 0; j < noOfTargets; j++)
                {
                    currTarget = targetHeroes[actionData.targetData[j].pos];
                    this.ArrowGenerate(currTarget.trans.localPosition, flyRes);
                    currTarget.ReceiveAttack(actionData.targetData[j], skillData, 0.2f);
                }
            }
            else if (skillData.skillAction == "action_magic_scene")
            {
                float lag = 0f;
                if (lsHero.name2Spell.ContainsKey(sceneRes))
                {
                    SceneSpell sceneSpell = lsHero.name2Spell[sceneRes].GetComponent<SceneSpell>();
                    if (sceneSpell != null)
                    {
                        lag = sceneSpell.attackLag;
                    }
                    else
                    {
                        lag = 0f;
                    }
                }
                this.cdTime = 0.45f + Arrow.magicTime + lag;
                if (!string.IsNullOrEmpty(sceneRes))
                {
                    this.GenerateSceneSpell(sceneRes, skillData.target, 0.2f);
                }
                Arrow.flyMode = FlyMode.Magic;
                bool targetAtSameColFound = false;
                yield return new WaitForSeconds(lag);
                for (int j = 0; j < noOfTargets; j++)
                {
                    currTarget = targetHeroes[actionData.targetData[j].pos];
                    // A target within 2 units of the attacker's x counts as the same column; the
                    // scene spell's x for target type 1 is then the attacker's own x.
                    if (Mathf.Abs(currTarget.trans.localPosition.x - this.trans.localPosition.x) < 2f)
                    {
                        // This static x is read by GenerateSceneSpell2 when it places a
                        // target-type-1 scene spell.
                        lsHero.targetPosXAtSceneSpellTargetOne = this.trans.localPosition.x;
                        targetAtSameColFound = true;
                    }
                    this.ArrowGenerate(currTarget.trans.localPosition, flyRes, 0.2f);
                    currTarget.ReceiveAttack(actionData.targetData[j], skillData, 0.5f);
                }
                // If no target shares the column, a second projectile is sent to each target with
                // no delay and no extra reaction. For target type 1 the scene x becomes the last
                // target's x.
                if (!targetAtSameColFound)
                {
                    for (int j = 0; j < noOfTargets; j++)
                    {
                        currTarget = targetHeroes[actionData.targetData[j].pos];
                        if (skillData.target == 1)
                        {
                            lsHero.targetPosXAtSceneSpellTargetOne = currTarget.trans.localPosition.x;
                        }
                        this.ArrowGenerate(currTarget.trans.localPosition, flyRes);
                    }
                }
            }
            else if (skillData.skillAction == "action_magic")
            {
                // All magic projectiles are launched together; the cooldown is the magic flight
                // time plus 0.35 s.
                this.cdTime = 0.35f + Arrow.magicTime;
                Arrow.flyMode = FlyMode.Magic;
                for (int j = 0; j < noOfTargets; j++)
                {
                    currTarget = targetHeroes[actionData.targetData[j].pos];
                    this.ArrowGenerate(currTarget.trans.localPosition, flyRes);
                    currTarget.ReceiveAttack(actionData.targetData[j], skillData, 0.2f);
                }
            }
            else if (skillData.skillAction == "action_magic_interval")
            {
                // One magic projectile per target, spaced by the flight time plus 0.05 s. The
                // cooldown is one flight per target plus 0.7 s.
                this.cdTime = noOfTargets * Arrow.magicTime + 0.7f;
                Arrow.flyMode = FlyMode.Magic;
                for (int j = 0; j < noOfTargets; j++)
                {
                    currTarget = targetHeroes[actionData.targetData[j].pos];
                    this.ArrowGenerate(currTarget.trans.localPosition, flyRes, 0.2f);
                    currTarget.ReceiveAttack(actionData.targetData[j], skillData, 0.2f);
                    yield return new WaitForSeconds(Arrow.magicTime + 0.05f);
                }
            }
            else
            {
                // An unrecognised skill action gets a 0.2 s cooldown and a warning, and has no
                // visuals.
                this.cdTime = 0.2f;
                Log_QL.Warn("error  " + skillData.skillAction);
            }
        }
        yield break;
    }
    
    /// <summary>
    /// Starts the looping white pulse once; further calls are ignored until StopBufferedSkillFlash
    /// clears the flag. The coroutine is started by name so that it can be stopped by name.
    /// </summary>
    public void SkillBufferrdFlash()
    {
        if (this.inSkillFlash)
        {
            return;
        }
        this.inSkillFlash = true;
        base.StopCoroutine("SkillRedFlash");
        base.StartCoroutine("SkillRedFlash");
    }
    
    /// <summary>
    /// Stops the pulse and restores the base scale. The white tint is cleared only if the image
    /// currently has a draw call.
    /// </summary>
    public void StopBufferedSkillFlash()
    {
        this.inSkillFlash = false;
        base.StopCoroutine("SkillRedFlash");
        this.imageAndDockTrans.localScale = lsHero.imageAndDockInitScale;
        if (this.image.drawCall == null)
        {
            return;
        }
        this.image.drawCall.dynamicMaterial.SetFloat(lsHero.prop_whiteTint, 0f);
    }
    
    /// <summary>
    /// Waits until the image has a draw call, then pulses the white tint from its current value up
    /// to 0.4 and back down, by 0.018 every 0.025 s. That is about 23 steps, roughly 0.58 s, each
    /// way. The scale grows by tint × 0.025, so at the 0.4 peak it is 0.51 instead of 0.5. The loop
    /// runs until the coroutine is stopped.
    /// </summary>
    private IEnumerator SkillRedFlash()
    {
        while (this.image.drawCall == null)
        {
            yield return 0f;
        }
        WaitForSeconds wait = new WaitForSeconds(0.025f);
        float lerp = this.image.drawCall.dynamicMaterial.GetFloat(lsHero.prop_whiteTint);
        float initScaleX = this.imageHolderTrans.localScale.x;
        float scaleStep = 0.025f;
        for (; ; )
        {
            while (lerp < 0.4f)
            {
                lerp += 0.018f;
                this.image.drawCall.dynamicMaterial.SetFloat(lsHero.prop_whiteTint, lerp);
                this.imageAndDockTrans.localScale = new Vector3(lsHero.imageAndDockInitScale.x + lerp * scaleStep, lsHero.imageAndDockInitScale.y + lerp * scaleStep, 1f);
                yield return wait;
            }
            while (lerp > 0f)
            {
                lerp -= 0.018f;
                this.image.drawCall.dynamicMaterial.SetFloat(lsHero.prop_whiteTint, lerp);
                this.imageAndDockTrans.localScale = new Vector3(lsHero.imageAndDockInitScale.x + lerp * scaleStep, lsHero.imageAndDockInitScale.y + lerp * scaleStep, 1f);
                yield return wait;
            }
            // The down loop can overshoot slightly below zero, so the tint is reset to exactly 0
            // before the next rise.
            lerp = 0f;
        }
    }
    
    private void GenerateShadow(AnimationClip moveclip)
    {
        base.StartCoroutine(this.GenerateShadow2(moveclip));
    }
    
    /// <summary>
    /// Spawns four after-images 0.03 s apart, which replay the dash clip with alphas 0.6, 0.4, 0.2
    /// and 0 (an interval of 0.8 / 4). Each is destroyed 0.5 s after it spawns.
    /// </summary>
    private IEnumerator GenerateShadow2(AnimationClip moveClip)
    {
        int count = 3;
        float alphaInterval = 0.8f / (count + 1);
        string shadowMove = "shadowMove";
        for (int i = count; i >= 0; i--)
        {
            lsHeroShadow shadow = UnityEngine.Object.Instantiate<GameObject>(lsHero.shadowObj, this.trans.position, Quaternion.identity).GetComponent<lsHeroShadow>();
            UnityEngine.Object.Destroy(shadow.gameObject, 0.5f);
            shadow.trans.parent = this.trans.parent;
            shadow.icon.mainTexture = this.image.mainTexture;
            shadow.trans.localPosition = this.trans.localPosition;
            shadow.anim.AddClip(moveClip, shadowMove);
            shadow.imageAlpha = alphaInterval * i;
            shadow.anim.Play(shadowMove);
            yield return new WaitForSeconds(0.03f);
        }
        yield break;
    }
    
    private void SteadyGenerate(Transform transf, string type)
    {
        this.SteadyGenerate(transf, type, 0f);
    }
    
    /// <summary>
    /// Empty names are skipped silently and names missing from the table are skipped with a
    /// warning, so a missing effect never stops an attack.
    /// </summary>
    private void SteadyGenerate(Transform transf, string type, float startTime)
    {
        if (string.IsNullOrEmpty(type))
        {
            return;
        }
        if (!lsHero.name2Spell.ContainsKey(type))
        {
            Log_QL.Warn(type + " spell null");
            return;
        }
        base.StartCoroutine(this.SteadyGenerate2(transf, type, startTime));
    }
    
    private IEnumerator SteadyGenerate2(Transform target, string type)
    {
        return this.SteadyGenerate2(target, type, 0f);
    }
    
    /// <summary>
    /// A table entry can be null when the resource failed to load in CheckAddSpell, so that case is
    /// checked after the delay. Stun and silence effects are kept as one persistent instance per
    /// hero; every other effect is one-shot.
    /// </summary>
    private IEnumerator SteadyGenerate2(Transform target, string type, float startTime)
    {
        yield return new WaitForSeconds(startTime);
        if (lsHero.name2Spell[type] == null)
        {
            Log_QL.Warn(type + "null ref");
            yield break;
        }
        GameObject clone = null;
        Transform cloneTrans;
        if (type == "debuff_stun")
        {
            if (this.faintEffect == null)
            {
                // The effect is raised 70 units, scaled by the enemy's magnifier x scale; own
                // heroes use a scale of 1.
                float x = (!(this is lsMyHero)) ? (this as lsEnermy).magnifier.localScale.x : 1f;
                clone = NGUITools.AddChild(this.trans.parent.gameObject, lsHero.name2Spell[type]);
                this.faintEffect = clone;
                cloneTrans = clone.GetComponent<Transform>();
                cloneTrans.localPosition = target.localPosition + Spells.offsetVec + new Vector3(0f, 70f * x, this.spellOffset);
            }
            yield break;
        }
        else if (type == "debuff_silence")
        {
            if (this.silenceEffect == null)
            {
                float x = (!(this is lsMyHero)) ? (this as lsEnermy).magnifier.localScale.x : 1f;
                clone = NGUITools.AddChild(this.trans.parent.gameObject, lsHero.name2Spell[type]);
                this.silenceEffect = clone;
                cloneTrans = clone.GetComponent<Transform>();
                cloneTrans.localPosition = target.localPosition + Spells.offsetVec + new Vector3(0f, 70f * x, this.spellOffset);
                // The silence effect is re-parented to the hero so that it follows it; the stun
                // effect stays under the hero's parent.
                cloneTrans.parent = this.trans;
            }
            yield break;
        }
        else
        {
            clone = NGUITools.AddChild(this.trans.parent.gameObject, lsHero.name2Spell[type]);
            if (type == "hit_melee")
            {
                lsHero.hit_meleeAS.Play();
            }
            // One-shot effects are created under the hero's parent at the target's local position
            // plus the shared offset, and are destroyed after 0.9 s.
            UnityEngine.Object.Destroy(clone, 0.9f);
        }
        cloneTrans = clone.GetComponent<Transform>();
        cloneTrans.localPosition = target.localPosition + Spells.offsetVec;
        yield break;
    }
    
    private void ArrowGenerate(Vector3 targetLocal, string spellName)
    {
        this.ArrowGenerate(targetLocal, spellName, 0f);
    }
    
    /// <summary>
    /// Applies the same guards as SteadyGenerate before starting the coroutine.
    /// </summary>
    private void ArrowGenerate(Vector3 targetLocal, string spellName, float startTime)
    {
        if (string.IsNullOrEmpty(spellName))
        {
            return;
        }
        if (!lsHero.name2Spell.ContainsKey(spellName))
        {
            Log_QL.Warn(spellName + " null ref");
            return;
        }
        base.StartCoroutine(this.ArrowGenerate2(targetLocal, spellName, startTime));
    }
    
    private IEnumerator ArrowGenerate2(Vector3 targetLocal, string spellName)
    {
        return this.ArrowGenerate2(targetLocal, spellName, 0f);
    }
    
    /// <summary>
    /// Names shorter than 5 characters are rejected with an error. A name starting with "down"
    /// drops a stone effect on the target instead of flying. Anything else flies from the
    /// attacker's local position to the target's, both shifted by Spells.offsetVec.
    /// </summary>
    private IEnumerator ArrowGenerate2(Vector3 targetLocal, string spellName, float startTime)
    {
        if (spellName.Length < 5)
        {
            Log_QL.Error("wrong here " + spellName);
            yield break;
        }
        yield return new WaitForSeconds(startTime);
        string downOrUp = spellName.Substring(0, 4);
        if (downOrUp == "down")
        {
            this.DropStone(targetLocal, spellName);
        }
        else
        {
            // If the name is not in the table, every known key is logged before the lookup.
            if (!lsHero.name2Spell.ContainsKey(spellName))
            {
                foreach (string str in lsHero.name2Spell.Keys)
                {
                    Log_QL.Debug(str);
                }
            }
            GameObject spell = NGUITools.AddChild(this.trans.parent.gameObject, lsHero.name2Spell[spellName]);
            Transform spTrans = spell.GetComponent<Transform>();
            spTrans.localPosition = this.trans.localPosition + Spells.offsetVec;
            spell.GetComponent<Arrow>().Fly2Target(targetLocal + Spells.offsetVec);
        }
        yield break;
    }
    
    private void Get2Target(lsHero currTarget)
    {
        this.Get2Target(currTarget, false, 0.4f, 0.2f);
    }
    
    private void Get2Target(lsHero currTarget, bool generateShadow)
    {
        this.Get2Target(currTarget, generateShadow, 0.4f, 0.2f);
    }
    
    private void Get2Target(lsHero currTarget, bool generateShadow, float actionTime)
    {
        this.Get2Target(currTarget, generateShadow, actionTime, 0.2f);
    }
    
    /// <summary>
    /// The shorter overloads default to a 0.4 s dash that starts after 0.2 s.
    /// </summary>
    private void Get2Target(lsHero currTarget, bool generateShadow, float actionTime, float startTime)
    {
        base.StartCoroutine(this.Get2Target2(currTarget, generateShadow, actionTime, startTime));
    }
    
    private IEnumerator Get2Target2(lsHero currTarget, bool generateShadow, float actionTime)
    {
        return this.Get2Target2(currTarget, generateShadow, actionTime, 0.2f);
    }
    
    /// <summary>
    /// Builds a dash clip that starts from the hero's battle pose rather than its current position.
    /// Its keys are fractions of actionTime; with 0.4 s, the hero is halfway out at 0.117 s, at the
    /// target from 0.142 s to 0.264 s, halfway back at 0.292 s and home at 0.4 s.
    /// </summary>
    private IEnumerator Get2Target2(lsHero currTarget, bool generateShadow, float actionTime, float startTime)
    {
        yield return new WaitForSeconds(startTime);
        float initLocalX = this.trans.localPosition.x;
        float initLocalY = this.trans.localPosition.y;
        if (this is lsMyHero)
        {
            initLocalX = MyTroop.battlePoses[this.teamIndex].x;
            initLocalY = MyTroop.battlePoses[this.teamIndex].y;
        }
        else
        {
            initLocalX = EnermyTroop.battlePoses[this.teamIndex].x;
            initLocalY = EnermyTroop.battlePoses[this.teamIndex].y;
        }
        float targetX = currTarget.trans.localPosition.x;
        float targetY = currTarget.trans.localPosition.y;
        AnimationCurve moveCurveX = new AnimationCurve();
        AnimationCurve moveCurveY = new AnimationCurve();
        AnimationCurve scaleCurveZ = new AnimationCurve();
        AnimationCurve scaleCurveXY = new AnimationCurve();
        AnimationCurve moveCurveZ = new AnimationCurve();
        // The scale peaks at 62.5% of the action time: 1.5 normally, or 1.2 for a super-boss
        // enemy.
        float peakScale = 1.5f;
        if (this is lsEnermy && (this as lsEnermy).isSuperBoss)
        {
            peakScale = 1.2f;
        }
        Keyframe scaleZStart = new Keyframe(0f, 1f);
        Keyframe scaleZEnd = new Keyframe(actionTime, 1f);
        Keyframe scaleStart = new Keyframe(0f, 1f);
        Keyframe scalePeak = new Keyframe(0.625f * actionTime, peakScale);
        Keyframe scaleEnd = new Keyframe(actionTime, 1f);
        Keyframe startX = new Keyframe(0f, initLocalX);
        Keyframe startY = new Keyframe(0f, initLocalY);
        Keyframe halfwayOutX = new Keyframe(0.2917f * actionTime, (initLocalX + targetX) / 2f);
        Keyframe halfwayOutY = new Keyframe(0.2917f * actionTime, (initLocalY + targetY) / 2f);
        Keyframe arriveX = new Keyframe(0.3541f * actionTime, targetX);
        Keyframe arriveY = new Keyframe(0.3541f * actionTime, targetY);
        Keyframe leaveX = new Keyframe(0.66f * actionTime, targetX);
        Keyframe leaveY = new Keyframe(0.66f * actionTime, targetY);
        Keyframe halfwayBackX = new Keyframe(0.7291f * actionTime, (initLocalX + targetX) / 2f);
        Keyframe halfwayBackY = new Keyframe(0.7291f * actionTime, (initLocalY + targetY) / 2f);
        Keyframe endX = new Keyframe(actionTime, initLocalX);
        Keyframe endY = new Keyframe(actionTime, initLocalY);
        // Z goes from -50 to -60 at the peak and ends at the home pose's z.
        Keyframe startZ = new Keyframe(0f, -50f);
        Keyframe peakZ = new Keyframe(0.625f * actionTime, -60f);
        Keyframe endZ;
        if (this is lsMyHero)
        {
            endZ = new Keyframe(actionTime, MyTroop.battlePoses[this.teamIndex].z);
        }
        else
        {
            endZ = new Keyframe(actionTime, EnermyTroop.battlePoses[this.teamIndex].z);
        }
        moveCurveX.AddKey(startX);
        moveCurveY.AddKey(startY);
        moveCurveX.AddKey(halfwayOutX);
        moveCurveY.AddKey(halfwayOutY);
        moveCurveX.AddKey(arriveX);
        moveCurveY.AddKey(arriveY);
        moveCurveX.AddKey(leaveX);
        moveCurveY.AddKey(leaveY);
        moveCurveX.AddKey(halfwayBackX);
        moveCurveY.AddKey(halfwayBackY);
        moveCurveX.AddKey(endX);
        moveCurveY.AddKey(endY);
        // Smooths the tangents at the two halfway keys (indexes 1 and 4), so the hero does not
        // jerk as it passes them.
        moveCurveX.SmoothTangents(1, 0f);
        moveCurveY.SmoothTangents(1, 0f);
        moveCurveX.SmoothTangents(4, 0f);
        moveCurveY.SmoothTangents(4, 0f);
        scaleCurveXY.AddKey(scaleStart);
        scaleCurveXY.AddKey(scalePeak);
        scaleCurveXY.AddKey(scaleEnd);
        scaleCurveZ.AddKey(scaleZStart);
        scaleCurveZ.AddKey(scaleZEnd);
        AnimationClip moveClip = new AnimationClip();
        moveClip.legacy = true;
        moveCurveZ.AddKey(startZ);
        moveCurveZ.AddKey(peakZ);
        moveCurveZ.AddKey(endZ);
        moveClip.SetCurve(string.Empty, typeof(Transform), LSString.LocalPositionX, moveCurveX);
        moveClip.SetCurve(string.Empty, typeof(Transform), LSString.LocalPositionY, moveCurveY);
        moveClip.SetCurve(string.Empty, typeof(Transform), LSString.LocalPositionZ, moveCurveZ);
        moveClip.SetCurve(string.Empty, typeof(Transform), LSString.LocalScaleX, scaleCurveXY);
        moveClip.SetCurve(string.Empty, typeof(Transform), LSString.LocalScaleY, scaleCurveXY);
        moveClip.SetCurve(string.Empty, typeof(Transform), LSString.LocalScaleZ, scaleCurveZ);
        // Two dust calls are scheduled at the end of the dash: InvokeDustNoSound by name on this
        // component, and InvokeDust, which forwards that name to the image holder.
        base.Invoke(this.InvokeDustFunc, actionTime);
        string action_melee = "action_melee";
        this._anim.AddClip(moveClip, action_melee);
        if (generateShadow)
        {
            this.GenerateShadow(moveClip);
        }
        // The high weight and the StopAll crossfade over recoverTime make the dash override any
        // recover clip still playing on this object.
        this._anim[action_melee].weight = 10f;
        this._anim.CrossFade(action_melee, lsHero.recoverTime, PlayMode.StopAll);
        base.Invoke("InvokeDust", actionTime);
        yield break;
    }
    
    private void InvokeDust()
    {
        // Sends the dust method name to the image holder's object and passes false as the message
        // argument.
        this.imageHolderAnim.SendMessage(this.InvokeDustFunc, false);
    }
    
    private void GetLarger()
    {
        this.GetLarger(0f);
    }
    
    private void GetLarger(float startTime)
    {
        base.StartCoroutine(this.GetLarger2(startTime));
    }
    
    private IEnumerator GetLarger2()
    {
        return this.GetLarger2(0f);
    }
    
    /// <summary>
    /// Stops a running recover clip first, so that it does not fight the enlargement. After the
    /// delay, the image holder scales to 1.5 (1.3 for a super-boss enemy) over 0.1 s, and the hero
    /// jumps to z = -100 at once.
    /// </summary>
    private IEnumerator GetLarger2(float startTime)
    {
        if (this._anim.IsPlaying(lsHero.str_recover))
        {
            this._anim.Stop();
        }
        yield return new WaitForSeconds(startTime);
        AnimationClip animationClip = new AnimationClip();
        animationClip.legacy = true;
        Keyframe[] scaleKeys = new Keyframe[2];
        scaleKeys[0] = new Keyframe(0f, 1f);
        float largeScale = 1.5f;
        if (this is lsEnermy && (this as lsEnermy).isSuperBoss)
        {
            largeScale = 1.3f;
        }
        scaleKeys[1] = new Keyframe(lsHero.recoverTime, largeScale);
        Keyframe[] scaleZKeys = new Keyframe[2];
        scaleZKeys[0] = new Keyframe(0f, 1f);
        scaleZKeys[1] = new Keyframe(lsHero.recoverTime, 1f);
        Type transformType = typeof(Transform);
        AnimationCurve curveScale = new AnimationCurve(scaleKeys);
        animationClip.SetCurve(string.Empty, transformType, LSString.LocalScaleX, curveScale);
        animationClip.SetCurve(string.Empty, transformType, LSString.LocalScaleY, curveScale);
        AnimationCurve curveZ = new AnimationCurve(scaleZKeys);
        animationClip.SetCurve(string.Empty, transformType, LSString.LocalScaleZ, curveZ);
        string clipName = "getLarger";
        this.imageHolderAnim.AddClip(animationClip, clipName);
        this.imageHolderAnim.Play(clipName);
        this.trans.localPosition = new Vector3(this.trans.localPosition.x, this.trans.localPosition.y, -100f);
        yield break;
    }
    
    /// <summary>
    /// World-space y of the hero; the setter keeps the world x and z.
    /// </summary>
    public float posY
    {
        get
        {
            return this.trans.position.y;
        }
        set
        {
            Vector3 position = this.trans.position;
            position.y = value;
            this.trans.position = position;
        }
    }
    
    /// <summary>
    /// World-space x and y. The getter fetches the transform if it is not cached yet, so it works
    /// before Awake; the setter keeps the world z.
    /// </summary>
    public Vector2 pos2D
    {
        get
        {
            if (this.trans == null)
            {
                this.trans = base.GetComponent<Transform>();
            }
            return new Vector2(this.trans.position.x, this.trans.position.y);
        }
        set
        {
            this.trans.position = new Vector3(value.x, value.y, this.trans.position.z);
        }
    }
    
    /// <summary>
    /// Reads and writes the local x and y; the local z is kept.
    /// </summary>
    public Vector2 localPos3D
    {
        get
        {
            return new Vector2(this.trans.localPosition.x, this.trans.localPosition.y);
        }
        set
        {
            this.trans.localPosition = new Vector3(value.x, value.y, this.trans.localPosition.z);
        }
    }
    
    /// <summary>
    /// For enemies it logs a warning and returns 0. Otherwise it returns the skill-flash clip
    /// length on the fighting page plus recoverTime.
    /// </summary>
    protected float skillFlashTime
    {
        get
        {
            if (this is lsEnermy)
            {
                Log_QL.Warn("--------------------------------------------------------------program should not goin to here");
                return 0f;
            }
            return FightingPage.instanceOfThisType.skillFlash.skill_FlashAnim["skillFlash"].length + lsHero.recoverTime;
        }
    }
    
    /// <summary>
    /// Uses the card's main skill, not the skill of the current action. An own hero posts a flash
    /// message with its card texture, the skill name and the full effect name; an enemy shows the
    /// page's enemy flash with the skill name.
    /// </summary>
    protected void SkillFlash()
    {
        Data.SkillData skillData = DAO.SkillTable.GetSkillData(this.heroInfo.cardData.skill);
        if (this is lsMyHero)
        {
            new lsSkillFlashMsg(this.image.mainTexture, skillData.name, skillData.fullResource);
        }
        else
        {
            FightingPage.instanceOfThisType.SkillFlashEnermy(skillData.name);
        }
    }
    
    /// <summary>
    /// Invoked by name 0.3 s after a scene spell starts.
    /// </summary>
    protected void ShakeScreen()
    {
        FightingPage.instanceOfThisType.GetComponent<Animation>().Play("criticShake");
    }
    
    /// <summary>
    /// Started by name with the target fraction; each call starts its own drain coroutine.
    /// </summary>
    protected void FollowHp(float target)
    {
        base.StartCoroutine("FollowHp2", target);
        Log_QL.Debug("follow target hp:" + target);
    }
    
    /// <summary>
    /// Drains the red bar by 0.03 every 0.025 s until it is below the target, then sets it to
    /// target - 0.01. For example, going from 1.0 to 0.45 takes 19 steps (about 0.48 s) and ends at
    /// 0.44.
    /// </summary>
    protected IEnumerator FollowHp2(float target)
    {
        WaitForSeconds wait = new WaitForSeconds(0.025f);
        while (this.hpRedBk.sliderValue >= target)
        {
            this.hpRedBk.sliderValue -= 0.03f;
            yield return wait;
        }
        this.hpRedBk.sliderValue = target - 0.01f;
        yield break;
    }
    
    public void Buff(string buffIconName)
    {
        this.Buff(buffIconName, 0f);
    }
    
    /// <summary>
    /// Dead heroes and empty names are ignored. If an icon with this sprite already exists, its
    /// count goes up and no new icon is made; otherwise Buff2 creates one.
    /// </summary>
    public void Buff(string buffIconName, float delay)
    {
        if (this.isDead)
        {
            return;
        }
        if (string.IsNullOrEmpty(buffIconName))
        {
            return;
        }
        Log_QL.Warn("temp count is:" + this.buffIconList.Count);
        for (int i = 0; i < this.buffIconList.Count; i++)
        {
            if (this.buffIconList[i].GetComponent<BuffIcon>().iconSprite.spriteName == buffIconName)
            {
                this.buffIconList[i].GetComponent<BuffIcon>().count++;
            }
        }
        for (int i = 0; i < this.buffIconList.Count; i++)
        {
            if (this.buffIconList[i].GetComponent<BuffIcon>().iconSprite.spriteName == buffIconName)
            {
                return;
            }
        }
        base.StartCoroutine(this.Buff2(buffIconName, 0f));
    }
    
    /// <summary>
    /// Buff names containing "down_" or "up_" also show floating info text. The icon is added 0.2 s
    /// later with a count of 1, and every icon is then laid out again.
    /// </summary>
    private IEnumerator Buff2(string buffIconName, float delay)
    {
        yield return new WaitForSeconds(delay);
        if (buffIconName.Contains("down_") || buffIconName.Contains("up_"))
        {
            this.BuffInfo(buffIconName);
        }
        yield return new WaitForSeconds(0.2f);
        GameObject tempObj = NGUITools.AddChild(this.imageHolderTrans.gameObject, lsHero.buffIcon);
        BuffIcon bufficon = tempObj.GetComponent<BuffIcon>();
        bufficon.iconSprite.spriteName = buffIconName;
        bufficon.count = 1;
        this.buffIconList.Add(tempObj);
        for (int i = 0; i < this.buffIconList.Count; i++)
        {
            Log_QL.Warn("buff icon:" + this.buffIconList[i].GetComponent<BuffIcon>().iconSprite.spriteName + " at " + i);
            float x = (!(this is lsMyHero)) ? (this as lsEnermy).magnifier.localScale.x : 1f;
            // Icons are laid out in rows of five, 23 units apart starting at x = -30 (so slots 0
            // to 4 sit at -30 to 62). The row is at y = -160 × the magnifier x, and the sixth icon
            // onward goes 40 units lower.
            if (i < 5)
            {
                this.buffIconList[i].GetComponent<Transform>().localPosition = new Vector3(-30 + 23 * i, -160f * x, 0f);
            }
            else
            {
                this.buffIconList[i].GetComponent<Transform>().localPosition = new Vector3(-30 + 23 * (i - 5), -160f * x - 40f, 0f);
            }
        }
        yield break;
    }
    
    /// <summary>
    /// Spaces out the floating info texts. If more than 0.4 s has passed since the last one, the
    /// new one shows at once; otherwise it is delayed by 0.5 s minus the elapsed time. For example,
    /// 0.1 s after the last one it waits 0.4 s.
    /// </summary>
    public void BuffInfo(string buffInfoName)
    {
        if (Time.time - this.lastBuffInfoTime > 0.4f)
        {
            base.StartCoroutine(this.BuffInfo2(buffInfoName, 0f));
            this.lastBuffInfoTime = Time.time;
        }
        else
        {
            base.StartCoroutine(this.BuffInfo2(buffInfoName, 0.5f - (Time.time - this.lastBuffInfoTime)));
        }
    }
    
    private IEnumerator BuffInfo2(string buffInfoName, float delay)
    {
        yield return new WaitForSeconds(delay);
        // The time is stamped again when the delayed text actually appears, so texts queued later
        // are spaced from this one.
        this.lastBuffInfoTime = Time.time;
        GameObject tempObj = NGUITools.AddChild(this.gameObject, lsHero.buffInfo);
        Log_QL.Debug("buff info name is:" + buffInfoName);
        tempObj.GetComponent<BuffInfo>().StartBuffInfo(buffInfoName);
        tempObj.GetComponent<Transform>().localPosition += new Vector3(0f, 0f, -20f);
        yield break;
    }
    
    /// <summary>
    /// Buff code 13 in either slot removes the stun effect and code 17 removes the silence effect.
    /// Both icon names of each removed buff are then counted down.
    /// </summary>
    public void RemoveBuff(int[] detachBuff)
    {
        for (int i = 0; i < detachBuff.Length; i++)
        {
            Data.SkillData skillData = DAO.SkillTable.GetSkillData(detachBuff[i]);
            if (skillData.buff1 == 13 || skillData.buff2 == 13)
            {
                if (this.faintEffect != null)
                {
                    UnityEngine.Object.Destroy(this.faintEffect);
                }
            }
            if (skillData.buff1 == 17 || skillData.buff2 == 17)
            {
                if (this.silenceEffect != null)
                {
                    UnityEngine.Object.Destroy(this.silenceEffect);
                }
            }
            this.RemoveBuff(skillData.buffIcon1);
            this.RemoveBuff(skillData.buffIcon2);
        }
    }
    
    /// <summary>
    /// Decrements the count of each icon with this sprite. The first icon found with a count of 0
    /// is destroyed and the scan stops. The remaining icons are laid out again, with the second row
    /// at -200 × the magnifier x.
    /// </summary>
    private void RemoveBuff(string buff)
    {
        if (string.IsNullOrEmpty(buff))
        {
            return;
        }
        Log_QL.Warn("Removing buff:" + buff);
        for (int i = 0; i < this.buffIconList.Count; i++)
        {
            BuffIcon icon = this.buffIconList[i].GetComponent<BuffIcon>();
            if (icon.iconSprite.spriteName == buff)
            {
                icon.count--;
            }
            if (icon.count == 0)
            {
                UnityEngine.Object.DestroyImmediate(this.buffIconList[i]);
                this.buffIconList.RemoveAt(i);
                break;
            }
        }
        float x = (!(this is lsMyHero)) ? (this as lsEnermy).magnifier.localScale.x : 1f;
        for (int i = 0; i < this.buffIconList.Count; i++)
        {
            if (i < 5)
            {
                this.buffIconList[i].GetComponent<Transform>().localPosition = new Vector3(-30 + 23 * i, -160f * x, 0f);
            }
            else
            {
                this.buffIconList[i].GetComponent<Transform>().localPosition = new Vector3(-30 + 23 * (i - 5), -200f * x, 0f);
            }
        }
    }
    
    /// <summary>
    /// Destroys every buff icon at once and empties the list; it also removes the stun and silence
    /// effects.
    /// </summary>
    public void ClearBuff()
    {
        for (int i = 0; i < this.buffIconList.Count; i++)
        {
            UnityEngine.Object.DestroyImmediate(this.buffIconList[i]);
        }
        this.buffIconList.Clear();
        if (this.faintEffect != null)
        {
            UnityEngine.Object.DestroyImmediate(this.faintEffect);
        }
        if (this.silenceEffect != null)
        {
            UnityEngine.Object.Destroy(this.silenceEffect);
        }
    }
    
    private void GenerateSceneSpell(string spellName, int target)
    {
        this.GenerateSceneSpell(spellName, target, 0f);
    }
    
    /// <summary>
    /// Unknown names are skipped with a warning. Otherwise the screen shakes 0.3 s later and the
    /// effect is placed by GenerateSceneSpell2.
    /// </summary>
    private void GenerateSceneSpell(string spellName, int target, float delay)
    {
        if (!lsHero.name2Spell.ContainsKey(spellName))
        {
            Log_QL.Warn(spellName + "null ref");
            return;
        }
        base.Invoke("ShakeScreen", 0.3f);
        base.StartCoroutine(this.GenerateSceneSpell2(spellName, target, delay));
    }
    
    /// <summary>
    /// Masks the battle background, waits for the delay, spawns the effect under this hero's
    /// parent, and positions it on the opposing side according to the target type. Target types not
    /// handled here keep the position the effect had when it was added.
    /// </summary>
    private IEnumerator GenerateSceneSpell2(string spellName, int target, float delay)
    {
        BattleBkGnd.instance.SendMessage("MaskBkGnd", true);
        yield return new WaitForSeconds(delay);
        GameObject spell = NGUITools.AddChild(this.transform.parent.gameObject, lsHero.name2Spell[spellName]);
        Transform spellTrans = spell.GetComponent<Transform>();
        lsHero[] heros;
        if (this is lsMyHero)
        {
            heros = BattleManager.enermyHeroes;
        }
        else
        {
            heros = BattleManager.myHeroes;
        }
        if (target == 1)
        {
            string func_StartEffect = "StartEffect";
            // Target type 1 is placed at the stored column x, midway between the opposing side's
            // front and back rows. StartEffect receives true when the caster is the player's hero.
            spellTrans.localPosition = new Vector3(lsHero.targetPosXAtSceneSpellTargetOne, (!(this is lsMyHero)) ? (MyTroop.foreY + MyTroop.behindY) / 2 : (EnermyTroop.foreY + EnermyTroop.behindY) / 2, -100f);
            if (this is lsMyHero)
            {
                spell.SendMessage(func_StartEffect, true);
            }
            else
            {
                spell.SendMessage(func_StartEffect, false);
            }
        }
        else if (target == 3)
        {
            // Target type 3 aims at the front row (slots 0 to 4) while any hero there is alive,
            // and falls back to the back row otherwise.
            bool foreExist = false;
            for (int i = 0; i < 5; i++)
            {
                if (heros[i] != null && !heros[i].isDead)
                {
                    foreExist = true;
                    break;
                }
            }
            if (foreExist)
            {
                spellTrans.localPosition = new Vector3(0f, (!(this is lsMyHero)) ? MyTroop.foreY : EnermyTroop.foreY, -100f);
            }
            else
            {
                spellTrans.localPosition = new Vector3(0f, (!(this is lsMyHero)) ? MyTroop.behindY : EnermyTroop.behindY, -100f);
            }
        }
        else if (target == 4)
        {
            // Target type 4 checks slots 9 down to 5 and aims at the back row while any hero there
            // is alive, otherwise at the front row. The opposing array therefore needs at least 10
            // entries.
            bool behindExist = false;
            for (int i = 9; i >= 5; i--)
            {
                if (heros[i] != null)
                {
                    Log_QL.Debug(i.ToString() + heros[i].isDead);
                    if (!heros[i].isDead)
                    {
                        behindExist = true;
                        break;
                    }
                }
            }
            if (behindExist)
            {
                spellTrans.localPosition = new Vector3(0f, (!(this is lsMyHero)) ? MyTroop.behindY : EnermyTroop.behindY, -100f);
            }
            else
            {
                spellTrans.localPosition = new Vector3(0f, (!(this is lsMyHero)) ? MyTroop.foreY : EnermyTroop.foreY, -100f);
            }
        }
        else if (target >= 7 && target <= 10)
        {
            // Target types 7 to 10 are centred at x = 0, midway between the opposing rows.
            spellTrans.localPosition = new Vector3(0f, (!(this is lsMyHero)) ? (MyTroop.foreY + MyTroop.behindY) / 2 : (EnermyTroop.foreY + EnermyTroop.behindY) / 2, -100f);
        }
        yield break;
    }
    
    private void DropStone(Vector3 targetPos, string spellName)
    {
        if (string.IsNullOrEmpty(spellName))
        {
            return;
        }
        if (!lsHero.name2Spell.ContainsKey(spellName))
        {
            Log_QL.Warn(spellName + "null ref");
            return;
        }
        GameObject spell = NGUITools.AddChild(this.trans.parent.gameObject, lsHero.name2Spell[spellName]);
        Transform spTrans = spell.GetComponent<Transform>();
        // The stone effect sits on the target's local position, pulled 3 units forward in z.
        spTrans.localPosition = targetPos + new Vector3(0f, 0f, -3f);
    }
    
    /// <summary>
    /// Loads every effect name of both the main skill and the normal-attack skill into the shared
    /// table. Buff icon names of the normal attack are looked up as spell resources too.
    /// </summary>
    private void PreLoadSpell()
    {
        this.CheckAddSpell(this.heroInfo.skill.buffEffect);
        this.CheckAddSpell(this.heroInfo.skill.flyResource);
        this.CheckAddSpell(this.heroInfo.skill.hitResource);
        this.CheckAddSpell(this.heroInfo.skill.fullResource);
        this.CheckAddSpell(this.heroInfo.skill.sceneResource);
        this.CheckAddSpell(this.heroInfo.skill.attackResource);
        this.CheckAddSpell(this.heroInfo.normalAttackSkill.buffIcon1);
        this.CheckAddSpell(this.heroInfo.normalAttackSkill.buffIcon2);
        this.CheckAddSpell(this.heroInfo.normalAttackSkill.buffEffect);
        this.CheckAddSpell(this.heroInfo.normalAttackSkill.flyResource);
        this.CheckAddSpell(this.heroInfo.normalAttackSkill.hitResource);
        this.CheckAddSpell(this.heroInfo.normalAttackSkill.fullResource);
        this.CheckAddSpell(this.heroInfo.normalAttackSkill.sceneResource);
        this.CheckAddSpell(this.heroInfo.normalAttackSkill.attackResource);
    }
    
    /// <summary>
    /// A name is added only once. A failed load is stored as null, so it is not retried and later
    /// shows up as a "null ref" warning in SteadyGenerate2.
    /// </summary>
    private void CheckAddSpell(string spellName)
    {
        if (string.IsNullOrEmpty(spellName))
        {
            return;
        }
        if (!lsHero.name2Spell.ContainsKey(spellName))
        {
            lsHero.name2Spell.Add(spellName, Resources.Load(Spells.spellsPath + spellName) as GameObject);
        }
    }
    
    /// <summary>
    /// Marks the hero as an NPC helper and assigns a new HeroInfo, which runs the full setup in the
    /// heroInfo setter, before playing the entrance.
    /// </summary>
    public void HelperComesIn(int cardId)
    {
        this.isNPCHelper = true;
        this.walkSoundEnabled = true;
        Data.CardData cardData = DAO.CardTable.GetCardData(cardId);
        this.heroInfo = new HeroInfo(cardData);
        this.HelperComesIn();
    }
    
    /// <summary>
    /// Over 1.85 s the hero moves to its current position from 480 units below (own side) or above
    /// (enemy side) and 200 units closer in z, while the walk animation plays.
    /// </summary>
    public void HelperComesIn()
    {
        float time = 1.85f;
        Keyframe[] keysX = new Keyframe[2];
        Keyframe[] keysY = new Keyframe[2];
        Keyframe[] keysZ = new Keyframe[2];
        keysX[0] = new Keyframe(0f, this.trans.localPosition.x);
        keysX[1] = new Keyframe(time, this.trans.localPosition.x);
        if (this is lsMyHero)
        {
            keysY[0] = new Keyframe(0f, this.trans.localPosition.y - 480f);
        }
        else
        {
            keysY[0] = new Keyframe(0f, this.trans.localPosition.y + 480f);
        }
        keysY[1] = new Keyframe(time, this.trans.localPosition.y);
        keysZ[0] = new Keyframe(0f, this.trans.localPosition.z - 200f);
        keysZ[1] = new Keyframe(time, this.trans.localPosition.z);
        AnimationCurve curveX = new AnimationCurve(keysX);
        AnimationCurve curveY = new AnimationCurve(keysY);
        AnimationCurve curveZ = new AnimationCurve(keysZ);
        AnimationClip animationClip = new AnimationClip();
        animationClip.legacy = true;
        animationClip.SetCurve(string.Empty, typeof(Transform), LSString.LocalPositionX, curveX);
        animationClip.SetCurve(string.Empty, typeof(Transform), LSString.LocalPositionY, curveY);
        animationClip.SetCurve(string.Empty, typeof(Transform), LSString.LocalPositionZ, curveZ);
        string clipName = "helperComesIn";
        this._anim.AddClip(animationClip, clipName);
        this._anim.Play(clipName);
        base.StartCoroutine(this._PlayWalkAnim());
    }
    
    /// <summary>
    /// The walk plays 5 or 6 cycles in 1.9 s. The static counter alternates 5, 6, 5, 6 across
    /// helpers. With a 0.5 s clip and 5 cycles, each cycle lasts 0.38 s and the speed is about
    /// 1.32. The HP bars are set to full and hidden during the walk, so this needs the bars to
    /// exist, which is only the case in battle.
    /// </summary>
    protected IEnumerator _PlayWalkAnim()
    {
        int walkCycle = lsHero.walkRanMin;
        lsHero.walkRanMin++;
        if (lsHero.walkRanMin == 7)
        {
            lsHero.walkRanMin = 5;
        }
        float originLength = this.imageHolderAnim["Walk"].length;
        float setLength = 1.9f / walkCycle;
        this.imageHolderAnim["Walk"].speed = originLength / setLength;
        this.hpSlider.value = 1f;
        this.hpRedBk.value = 1f;
        NGUITools.SetActive(this.hpRedBk.gameObject, false);
        NGUITools.SetActive(this.hpSlider.gameObject, false);
        this.imageHolderAnim.Play("Walk");
        yield return new WaitForSeconds(1.9f);
        this.imageHolderAnim.Stop();
        this.imageHolderAnim.Rewind();
        // Once the walk ends, the hero snaps back to its pose. The HP bars and the dock are shown
        // only if the card image is active.
        this.RecoverVector();
        if (this.image.gameObject.activeSelf)
        {
            NGUITools.SetActive(this.hpSlider.gameObject, true);
            NGUITools.SetActive(this.hpRedBk.gameObject, true);
            NGUITools.SetActive(this.dock.gameObject, true);
        }
        else
        {
            NGUITools.SetActive(this.hpSlider.gameObject, false);
            NGUITools.SetActive(this.hpRedBk.gameObject, false);
            NGUITools.SetActive(this.dock.gameObject, false);
        }
        yield break;
    }
    
    private static GameObject _shadowObj = null;
    
    private static GameObject _deathTalkPrefab = null;
    
    private static GameObject _buffIcon = null;
    
    private static GameObject _buffInfo = null;
    
    private static AudioClip _dieClip = null;
    
    private static AudioClip _dodgeClip = null;
    
    /// <summary>
    /// Shared by every hero for the life of the process; entries are never removed in this class.
    /// </summary>
    private static Dictionary<string, GameObject> _name2Spell = new Dictionary<string, GameObject>();
    
    /// <summary>
    /// Local offset given to the S+ front effect when it is created.
    /// </summary>
    public static Vector3 dockEffectFkPos = new Vector3(0f, -130f, -15f);
    
    /// <summary>
    /// Local offset given to the S+ back effect when it is created.
    /// </summary>
    public static Vector3 effectBkPos = new Vector3(0f, 20f, 5f);
    
    [HideInInspector]
    public static float typeTime = 0.2f;
    
    [HideInInspector]
    public static float flyTime = 0f;
    
    [HideInInspector]
    public static float targetTypeTime = 0.3f;
    
    private static float whiteDegree = 0.4f;
    
    /// <summary>
    /// Rest scale of the image-and-dock transform; the white pulse scales up from it and
    /// StopBufferedSkillFlash restores it.
    /// </summary>
    private static readonly Vector3 imageAndDockInitScale = new Vector3(0.5f, 0.5f, 1f);
    
    /// <summary>
    /// Duration in seconds of every recover, enlarge and crossfade tween, and of several waits in
    /// AttackTargets2.
    /// </summary>
    protected const float recoverTime = 0.1f;
    
    /// <summary>
    /// Shared audio source played when a "hit_melee" effect spawns.
    /// </summary>
    public static AudioSource hit_meleeAS = null;
    
    protected Animation _anim;
    
    public UISlider hpRedBk;
    
    public Vector2 distriPos2D;
    
    public static Transform battleBkGndTrans;
    
    protected int spellOffset;
    
    [HideInInspector]
    public int distriIndex;
    
    public UITexture image;
    
    public UISprite dock;
    
    public UISprite dock_Bk;
    
    public UISprite type;
    
    public Animation imageHolderAnim;
    
    public Transform imageHolderTrans;
    
    public Transform imageAndDockTrans;
    
    protected AudioSource myAS;
    
    protected UIPanel myUIPanel;
    
    protected bool isSPlusCard;
    
    private static string buffIconStr = "buffIcon";
    
    private static string heroShadow = "heroShadow";
    
    protected static string prop_tintColor = "_tintColor";
    
    private static string prop_redTint = "_redTint";
    
    protected static bool isSkillAttack = false;
    
    /// <summary>
    /// Set by ReceiveAttack2, Die and the heroInfo setter. While it is set, RecoverVector and Buff
    /// do nothing and the cdTime setter schedules no recovery.
    /// </summary>
    public bool isDead;
    
    private static string func_HideDeathTalkLabel = "HideDeathTalkLabel";
    
    [HideInInspector]
    public Transform trans;
    
    public UISlider hpSlider;
    
    private HeroInfo _heroInfo;
    
    private bool _walkSoundEnabled;
    
    protected int _teamIndex;
    
    protected static GameObject bossEffect_bkPrefab;
    
    protected static GameObject dockEffect_fkPrefab;
    
    public static GameObject effect_sPlusBkPrefab;
    
    public static GameObject effect_sPlusFkPrefab;
    
    protected GameObject myBossEffectBk;
    
    protected GameObject myDockEffectFk;
    
    protected GameObject mySPlusDockFk;
    
    protected GameObject mySPlusBk;
    
    /// <summary>
    /// Created by the first Awake and shared by all heroes; AttackTargets2 looks up the action's
    /// skill through it.
    /// </summary>
    private static SkillDataManager skillDataManager = null;
    
    /// <summary>
    /// Clip name under which the recover tweens are added; GetLarger2 checks it to stop a running
    /// recovery.
    /// </summary>
    private const string str_recover = "recover";
    
    protected bool bloodRedBkFinished;
    
    private const string dodge = "dodge";
    
    private const string attacked = "attacked";
    
    private const string attackedCritical = "attackedCritical";
    
    private const string func_skillRedFlash = "SkillRedFlash";
    
    /// <summary>
    /// Guards SkillBufferrdFlash so the pulse is started only once until it is stopped.
    /// </summary>
    private bool inSkillFlash;
    
    /// <summary>
    /// Single stun effect instance for this hero, removed by RemoveBuff or ClearBuff.
    /// </summary>
    private GameObject faintEffect;
    
    private GameObject silenceEffect;
    
    /// <summary>
    /// Time.time of the last floating buff text, used by BuffInfo to space texts out.
    /// </summary>
    private float lastBuffInfoTime;
    
    private const float buffInfoLength = 0.5f;
    
    private static string prop_whiteTint = "_whiteTint";
    
    /// <summary>
    /// Method name scheduled at the end of a dash and forwarded to the image holder.
    /// </summary>
    private string InvokeDustFunc = "InvokeDustNoSound";
    
    private const string sceneSpellPath = "Spells/scene/";
    
    /// <summary>
    /// Column x shared between AttackTargets2 and GenerateSceneSpell2 for target-type-1 scene
    /// spells.
    /// </summary>
    private static float targetPosXAtSceneSpellTargetOne;
    
    [HideInInspector]
    public bool isNPCHelper;
    
    private const string walkAnimName = "Walk";
    
    protected float holderSizeX = 1f;
    
    protected float holderSizeY = 1f;
    
    /// <summary>
    /// Live buff icon objects in display order; their index decides their row and column.
    /// </summary>
    protected List<GameObject> buffIconList = new List<GameObject>();
    
    /// <summary>
    /// Walk cycle count for the next helper entrance; it alternates between 5 and 6 across all
    /// heroes.
    /// </summary>
    private static int walkRanMin = 5;
}
