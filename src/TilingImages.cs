/*
 * Plays a sprite-sheet effect by scaling the main texture down to one cell of an hTile by vTile
 * grid and stepping its offset from cell to cell on a coroutine. Awake picks the renderer, swaps
 * in texture if one is set, caches the wait and starts playback; Update starts it again on Space.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
//平铺图片的特效
public class TilingImages : MonoBehaviour
{
    //用到的纹理
    public Texture2D texture; 

    //行切片数
    public int hTile = 1;

    //列切片数
    public int vTile = 1;

    //切换帧的间隔时间
    public float timeBetween = 0.03f;

    //使用的render
    public Renderer render;

    //自己用到的等待
    private WaitForSeconds wfs;

	void Awake ()
    {
        //如果没有指定render，使用默认render
        if(render == null)
        {
            render = GetComponent<Renderer>();
        }

        if(texture!=null)
        {
            //替换指定材质的_MainTex
            render.material.SetTexture("_MainTex", texture);
        }

        wfs = new WaitForSeconds(timeBetween);
        //启动协程，播放特效
        StartCoroutine(StartEffects());
	}
	
    IEnumerator StartEffects()
    {
        //获取X和Y偏移值
        float deltaV = 1f / vTile;
        float deltaH = 1f / hTile;
        
        //设置材质贴图的X、Y纹理，偏移量
        render.material.SetTextureScale("_MainTex", new Vector2(deltaH, deltaV));

        //设置偏移量偏移
        Vector2 offset; //平移矢量
        offset.x = 0;
        offset.y = 0;
        for (int vIndex = 0; vIndex < vTile; ++vIndex) //从下往上切换
        {
            for (int hIndex = 0; hIndex < hTile; ++hIndex)
            {
                // Example: hTile 4 and vTile 2 give a scale of (0.25, 0.5); x moves 0.25 each
                // step, and y moves 0.5 after each row, so there are 8 steps 0.03 seconds apart.
                // offset.x is not reset between rows.
                yield return wfs;

                offset.x += deltaH;

                // With hTile 1, deltaH is 1, so after the first shift it is set to 0 and offset.x
                // stays at 1.
                if (deltaH>=0.99f)
                {
                    deltaH = 0f;
                }
                //平移当前列（情绪过来的行）的材质
                render.material.mainTextureOffset = offset;
            }
            //垂直方向的平移
            offset.y += deltaV;
        }
    }

    //调试用途，空格测试一次特效
    void Update ()
    {
        if(Input.GetKeyDown(KeyCode.Space))
        {
            // Each press starts another coroutine, so runs can overlap and all write to the same
            // offset.
            StartCoroutine(StartEffects());
        }
	}
}
