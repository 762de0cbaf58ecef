/*
 * Plays a frame-by-frame texture animation on bk, then destroys itself. Awake loads texNo textures
 * named after the object and starts playback. Start asks BattleBkGnd to mask itself, and the
 * playback coroutine lifts the mask after the last frame.
 */
using UnityEngine;
using System.Collections;

public class SceneSpell : MonoBehaviour
{
    public int texNo = 0;
	public float timeInter=0.04f;
    public float attackLag = 0.5f;
    Texture2D[] textures;

    private string str_MaskBkGnd = "MaskBkGnd";//用于在加载的时候屏蔽角色说话
    public UITexture bk;


    [HideInInspector]
    public string spellName;

    void Awake()
    {
        textures = new Texture2D[texNo];
        StartCoroutine(SubImages());
    }

    void Start()
    {
        //由于播放法术期间其他界面的角色也会说话，因此在播放法术期间将说话的按钮屏蔽(其实这里应该属于逻辑部分的处理方法)
        CallaBex.BattleBkGnd.instance.SendMessage(str_MaskBkGnd, true);
    }

    IEnumerator SubImages()
    {
        // Splitting at '(' drops a suffix such as "(Clone)", so an object named X loads
        // Spells/scene/X_1 through X_texNo.
        string[] _nameString = this.gameObject.name.Split('(');
        string _modelName = _nameString[0];
        for (int i = 0; i < texNo; i++)
        {
            string _path = "Spells/scene/" + _modelName + "_" + (i + 1).ToString();
            textures[i] = Resources.Load(_path) as Texture2D;
        }
        WaitForSeconds wfs = new WaitForSeconds(timeInter);
        for (int i = 0; i < textures.Length; i++)
        {
            bk.mainTexture = textures[i];
            yield return wfs;
        }

        Destroy(bk.gameObject);

        CallaBex.BattleBkGnd.instance.SendMessage(str_MaskBkGnd, false);

        Destroy(gameObject);
        yield break;
    }
}
