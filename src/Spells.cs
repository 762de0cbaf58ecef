/*
 * Spawns battle effects beside a target transform: miss text and damage or heal numbers from
 * prefabs cached by LoadResources, and any named effect from Spells/new through SteadyGenerate.
 * Each effect is placed under the target's parent at the target's local position plus offsetVec,
 * which is 100 units toward negative z. LoadResources must run before ShowMiss or DropBlood, since
 * both use the cached prefabs.
 */
using UnityEngine;
using System;

public class Spells : MonoBehaviour 
{
    public static string spellsPath = "Spells/new/";
    public static string sceneSpellPath = "Spells/scene/";
    public static float spellTime = 0.2f;
    public static Vector3 offsetVec = new Vector3(0, 0, -100);
    public static string newEffect = "NewEffect/";
    private static GameObject _missPrefab;
    private static GameObject _criticalPrefab;
    private static GameObject _healPrefab;

    public static void LoadResources()
    {
        _missPrefab = Resources.Load(spellsPath + "miss") as GameObject;
        _criticalPrefab = Resources.Load(spellsPath + "critical") as GameObject;
        _healPrefab = Resources.Load(spellsPath + "heal") as GameObject;
    }



    //**********************************************************************
    //闪避
    //**********************************************************************
    public static void ShowMiss(Transform target)
    {
        GameObject SpellObj = NGUITools.AddChild(GameGUI.instance.gameObject, _missPrefab);
        Transform SpellTrans = SpellObj.GetComponent<Transform>();
        // The effect is reparented after AddChild, so its local position is written afterwards,
        // relative to the target's parent.
        SpellTrans.parent = target.parent;
        SpellTrans.localPosition = target.localPosition + offsetVec;
    }


    //**********************************************************************
    //伤害数字
    //**********************************************************************
    public static void DropBlood(Transform target, int damageAmount,bool isCritical)
    {
        GameObject SpellObj;
        Transform SpellTrans;


        // Positive amounts use the critical prefab; negative amounts use the heal prefab with the
        // signed text, so -25 shows "-25". Zero spawns nothing.
        if (damageAmount > 0)
        {//伤害
            SpellObj = NGUITools.AddChild(GameGUI.instance.gameObject, _criticalPrefab);
            SpellTrans = SpellObj.GetComponent<Transform>();

            SpellObj.GetComponent<DamageTextSetter>().SetText(damageAmount.ToString(),isCritical);

            SpellTrans.parent = target.parent;

            SpellTrans = SpellObj.GetComponent<Transform>();
            SpellTrans.localPosition = target.localPosition + offsetVec;
            // The int overload of Random.Range excludes its maximum, so the horizontal jitter runs
            // from -60 to 59.
            SpellTrans.localPosition += new Vector3(UnityEngine.Random.Range(-60, 60), 0, 0);
        }

        else if (damageAmount < 0)
        {//治疗
            SpellObj = NGUITools.AddChild(GameGUI.instance.gameObject, _healPrefab);
            SpellTrans = SpellObj.GetComponent<Transform>();

            SpellObj.GetComponent<HealTextSetter>().SetText(damageAmount.ToString());

            SpellTrans.parent = target.parent;
            SpellTrans = SpellObj.GetComponent<Transform>();
            SpellTrans.localPosition = target.localPosition + offsetVec;
            SpellTrans.localPosition += new Vector3(UnityEngine.Random.Range(-60, 60), 0, 0);
        }
    }




    //**********************************************************************
    //通用使用方式
    //**********************************************************************
    public static void SteadyGenerate(Transform target, string type)
    {
        SteadyGenerate(target,type,2f);
    }

    public static void SteadyGenerate(Transform target, string type,float time2Live)//2s for default
    {
        // Null or empty names return before any load, and the prefab is loaded from Resources on
        // every call rather than cached.
        if (String.IsNullOrEmpty(type)) return;
        string _path = spellsPath + type;
        GameObject SpellObj = Resources.Load(_path) as GameObject;
        if(target == null)
        {
            Log_QL.Error("callabex null reference:" + type);
            return;
        }
        // The effect is instantiated at the world origin, then moved under the target's parent and
        // placed by local position.
        GameObject Spell = GameObject.Instantiate(SpellObj, Vector3.zero,Quaternion.identity);
        Transform transSpell = Spell.GetComponent<Transform>();
        transSpell.parent = target.parent;
        transSpell.localPosition = target.localPosition + offsetVec;


        // The effect lives time2Live seconds, which is 2 when the two-argument overload is used.
        Destroy(Spell, time2Live);
    }
}
