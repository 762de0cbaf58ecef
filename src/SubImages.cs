/*
 * Plays a flipbook effect: Awake caches the wait and starts a coroutine that puts each texture in
 * images on the renderer's material in turn, then destroys the whole GameObject.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
//播放纹理序列的特效
public class SubImages : MonoBehaviour
{
    //需要播放的纹理数组
    public Texture2D[] images;

    //纹理切换间隔
    public float intervalTime = 0.02f;

    //效果消失时间
    public float destructTime;

    //使用的render
    public Renderer render;

    private WaitForSeconds wfs;

    // Use this for initialization
    void Awake ()
    {
        // intervalTime is read only here, so changing it after Awake does not change the frame
        // rate.
        wfs = new WaitForSeconds(intervalTime);

        //启动特效协同
        StartCoroutine(CycleImages());
    }
	
    IEnumerator CycleImages()
    {
        //遍历纹理数组
        for(int index=0;index<images.Length;++index)
        {
            //切换render的图片
            render.material.mainTexture = images[index];

            yield return wfs;
        }

        //删除自己
        DestroyImmediate(gameObject);
    }
}
