/*
 * Drives the small animated props and heroes in battle whose animations call these methods by
 * name. Awake hides the shadow, hides the skill mask on the object named "skill_flash", and loads
 * the dust prefab and two walking clips once into static fields that every instance shares. Each
 * instance then adds its own AudioSource for footsteps. The other methods play or hide the shadow,
 * show the skill mask unless FightingPage.animShutDown is set, and spawn dust under the battle
 * background. BossComesInOver spawns three silent dusts and then reports to the grandparent
 * object.
 */
using UnityEngine;

/// <summary>
/// 绑定到 （非阻塞型）动画物体ex_货架上的小动画物体
/// 通过参数设置动画的实时效果。
/// 使用SendMessage响应动画事件，避免了传统动画系统的AnimEvent的NGUI兼容问题。
/// </summary>
public class AnimUtil : MonoBehaviour
{
    private const string getlarger = "scale1.5Larger";
    public Animation shadowAnim;                // 阴影动画播放引用

    private Transform trans;                    // 行走动画物体
    private AudioSource myAS;                   // 行走音效播放

    [System.Serializable]
    public class FightingPageUtil
    {
        public GameObject skill_blackMask;
    }
    public FightingPageUtil blackMask;

    public static Animation skillAnim;
    public static bool isSkillAttack = false;

    // 角色移动尘烟效果
    private static GameObject walkingDust = null;
    static AudioClip walkingClip1;
    static AudioClip walkingClip2;

    void Awake()
    {
        // blackMask.skill_blackMask must be assigned on this object, because HideMask does not
        // check for null.
        if (this.name == "skill_flash")
            HideMask();

        #region 阴影动画初始化
        if (shadowAnim != null)
            NGUITools.SetActive(shadowAnim.gameObject, false);
        #endregion

        #region 英雄行走尘土初始化
        // The static prefab and clips are loaded by the first Awake only; later instances reuse
        // them.
        if (AnimUtil.walkingDust == null)
        {
            AnimUtil.walkingDust = Resources.Load(Spells.spellsPath + "walkingDust") as GameObject;
        }
        // Each instance gets its own source, so footsteps from several walkers do not cut each
        // other off.
        myAS = gameObject.AddComponent<AudioSource>();
        myAS.loop = false;
        myAS.playOnAwake = false;
        // Only the first clip is checked because both clips are always loaded together.
        if (walkingClip1 == null)
        {
            walkingClip1 = Resources.Load("Audio/walking1") as AudioClip;
            walkingClip2 = Resources.Load("Audio/walking2") as AudioClip;
        }
        this.trans = GetComponent<Transform>();
        #endregion
    }

    #region Function Block of Shadow
    /// <summary>
    /// Unlike Awake, this assumes shadowAnim is assigned.
    /// </summary>
    void PlayShdow()
    {
        NGUITools.SetActive(shadowAnim.gameObject, true);
        shadowAnim.Play("shadowAnim");
    }

    void HideShadow()
    {
        shadowAnim.Stop();
        NGUITools.SetActive(shadowAnim.gameObject, false);
    }
    #endregion

    #region Function Block of Mask
    void ShowMask()
    {
        // The mask turns on only while FightingPage.animShutDown is false.
        NGUITools.SetActive(blackMask.skill_blackMask, !FightingPage.animShutDown);
    }

    void HideMask()
    {
        NGUITools.SetActive(blackMask.skill_blackMask, false);
    }
    #endregion

    #region Function Block of Walking Dust
    void InvokeDust()
    {
        // The dust is created under this object's parent and placed at an offset in that parent's
        // space. It is then moved under the battle background, and assigning Transform.parent
        // keeps its world position. The dust appears below the walker and afterwards moves with
        // the scrolling background instead of with the walker.
        GameObject temp = NGUITools.AddChild(this.trans.parent.gameObject, walkingDust);
        Transform t = temp.GetComponent<Transform>();
        t.localPosition = new Vector3(0f, -110f, -10f);
        t.parent = CallaBex.BattleBkGnd.instance.gameObject.GetComponent<Transform>();

        // Random.Range with int bounds excludes the max, so this gives 0 to 99 and each clip has
        // 50 of 100 chances.
        int rand = Random.Range(0, 100);
        if (rand < 50)
        {
            myAS.clip = walkingClip1;
        }
        else
        {
            myAS.clip = walkingClip2;
        }
        myAS.Play();
    }

    /// <summary>
    /// 最后到位的boss播放击打地面无声音
    /// </summary>
    void InvokeDustNoSound()
    {
        GameObject temp = NGUITools.AddChild(this.trans.parent.gameObject, walkingDust);
        Transform t = temp.GetComponent<Transform>();
        t.localPosition = new Vector3(0f, -110f, -10f);
        t.parent = CallaBex.BattleBkGnd.instance.gameObject.GetComponent<Transform>();
    }

    void BossComesInOver()
    {
        InvokeDustNoSound();
        InvokeDustNoSound();
        InvokeDustNoSound();

        // DontRequireReceiver avoids an error when nothing on the grandparent handles the message.
        trans.parent.parent.SendMessage("BossComesInAnimFinished", SendMessageOptions.DontRequireReceiver);
    }
    #endregion
}
