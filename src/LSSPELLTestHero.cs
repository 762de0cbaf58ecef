/*
 * Drives test attacks for a hero. Each Attack call may first drop a scene effect at the current
 * target. It then moves round-robin to the next target and either hands that target to
 * Spells.SteadyGenerate or loads a projectile prefab and sends it flying. Every spawn runs through
 * a coroutine with a start delay. Spawned objects go under the hero's own parent, so they share
 * its local coordinate space.
 */
using UnityEngine;
using System.Collections;

public class LSSPELLTestHero : MonoBehaviour {
    public enum AttackType {
        ArrowOrMagic,
        Steady
    }
    public AttackType attkType;
    public GameObject spell;
    public GameObject sceneSpell;
    public int sceneOffset;
    public Transform[] targets;
    Transform trans;
    int targetIndex;
    const string sceneSpellPath = "Spells/scene/";
    const string lsTemplate = "lsTemplate/";
    void Awake() {
        trans = GetComponent<Transform>();
    }
    /// <summary>
    /// Needs at least one target when spell is set. The scene spell coroutine reads targetIndex
    /// only after its WaitForSeconds, after this method has advanced the index. So when spell is
    /// set, both effects land on the newly chosen target.
    /// </summary>
    void Attack() {
        if (sceneSpell != null) {
            GenerateSceneSpell();
        }
        if (spell == null) { return; }
        // The index advances before use and wraps to 0. With three targets the sequence is 1, 2,
        // 0, 1, because the index starts at 0 and is incremented first.
        targetIndex++;
        if (targetIndex >= targets.Length) {
            targetIndex = 0;
        }
        if (attkType == AttackType.Steady) {
            SteadyGenerate(targets[targetIndex], spell.name);
        }
        else if (attkType == AttackType.ArrowOrMagic) {
            ArrowGenerate(trans.localPosition, targets[targetIndex].localPosition, spell.name);
        }
        if (targetIndex > targets.Length) {
            targetIndex = 0;
        }
    }

    void GenerateSceneSpell() {
        GenerateSceneSpell(0f);
    }
    void GenerateSceneSpell(float delay) {
        StartCoroutine(GenerateSceneSpell2(delay));
    }
    /// <summary>
    /// Spawns the effect as a child of the hero's parent, at the target's local position pushed 100
    /// units along negative z.
    /// </summary>
    IEnumerator GenerateSceneSpell2(float delay) {
        yield return new WaitForSeconds(delay);
        GameObject clone = NGUITools.AddChild(transform.parent.gameObject, sceneSpell);
        Transform cloneTrans = clone.GetComponent<Transform>();
        cloneTrans.localPosition = targets[targetIndex].localPosition + new Vector3(0f, 0f, -100f);
    }
    void SteadyGenerate(Transform transf, string type) {
        SteadyGenerate(transf, type, 0f);
    }
    void SteadyGenerate(Transform transf, string type, float startTime) {
        StartCoroutine(SteadyGenerate2(transf, type, startTime));
    }
    IEnumerator SteadyGenerate2(Transform transf, string type) {
        return SteadyGenerate2(transf, type, 0f);
    }
    /// <summary>
    /// Waits startTime seconds, then lets Spells.SteadyGenerate build the effect on the target
    /// transform with a fixed 1f argument.
    /// </summary>
    IEnumerator SteadyGenerate2(Transform transf, string type, float startTime) {
        yield return new WaitForSeconds(startTime);
        Spells.SteadyGenerate(transf, type, 1f);
    }

    void ArrowGenerate(Vector3 originLocal, Vector3 targetLocal, string type) {
        ArrowGenerate(originLocal, targetLocal, type, 0f);
    }
    void ArrowGenerate(Vector3 originLocal, Vector3 targetLocal, string type, float startTime) {
        StartCoroutine(ArrowGenerate2(originLocal, targetLocal, type, startTime));
    }
    IEnumerator ArrowGenerate2(Vector3 originLocal, Vector3 targetLocal, string type) {
        return ArrowGenerate2(originLocal, targetLocal, type, 0f);
    }
    /// <summary>
    /// Null or empty names stop silently, and names shorter than five characters are logged as
    /// errors. After the delay, a name starting with "down" spawns nothing here. Any other name,
    /// such as "fire1", is loaded from Spells.spellsPath + "fire1".
    /// </summary>
    IEnumerator ArrowGenerate2(Vector3 originLocal, Vector3 targetLocal, string type, float startTime) {
        if (string.IsNullOrEmpty(type)) {
            yield break;
        }
        if (type.Length < 5) {
            Log_QL.Error("wrong here " + type);
            yield break;
        }
        yield return new WaitForSeconds(startTime);
        string down = type.Substring(0, 4);
        if (down != "down") {
            GameObject go = Resources.Load(Spells.spellsPath + type) as GameObject;
            // A missing prefab and a failed Instantiate both end in the same error log.
            GameObject clone = go == null ? null : Instantiate(go, originLocal, Quaternion.identity);
            if (clone == null) {
                Log_QL.Error("instantiating failed");
                yield break;
            }
            Transform cloneTrans = clone.GetComponent<Transform>();
            // Reparenting first and then setting localPosition puts the projectile exactly at the
            // hero's local position, whatever world position Instantiate used.
            cloneTrans.parent = trans.parent;
            cloneTrans.localPosition = trans.localPosition;
            Arrow arrow = clone.GetComponent<Arrow>();
            if (arrow == null) {
                Log_QL.Warn(clone + "script is missing");
                yield break;
            }
            // The Arrow component moves the projectile; without it the clone stays where it
            // spawned and only a warning is logged.
            arrow.Fly2Target(targetLocal);

        }

    }

    /// <summary>
    /// Loads the prefab by name from the scene spell folder and returns quietly if it is absent.
    /// The instance goes under the hero's parent at targetPos shifted -3 on z.
    /// </summary>
    void DropStone(Vector3 targetPos, string spellName) {
        GameObject go = Resources.Load(sceneSpellPath + spellName) as GameObject;
        if (go == null) { return; }
        Transform cloneTrans = ((GameObject)Instantiate(go)).GetComponent<Transform>();
        cloneTrans.parent = trans.parent;
        cloneTrans.localPosition = targetPos + new Vector3(0f, 0f, -3f);
    }
}
