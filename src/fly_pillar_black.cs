/*
 * Draws a trail of effect instances from one point toward another. Awake falls back to loading the
 * fly_pillar_black_son prefab from Resources. GenerateChainedExp then starts a coroutine that
 * spawns a copy every 0.02 seconds, each interval farther along the line, and each copy is
 * destroyed 0.9 seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class fly_pillar_black : MonoBehaviour
{
    //使用预设或Resources加载特效（粒子）prefab
    public GameObject expPrefab;

    //每次募投两个特效的间隔
    public float interval = 0.1f;

	// Use this for initialization
	void Awake ()
    {
        if(expPrefab==null)
        {
            expPrefab = Resources.Load("fly_pillar_black_son") as GameObject;
        }
	}

    //当结束时呼叫的方法
    public void GenerateChainedExp(Vector3 myPos, Vector3 targetPos)
    {
        //开始募投连续特效的协程
        StartCoroutine(GenerateChainedExp2(myPos, targetPos));
    }

    IEnumerator GenerateChainedExp2(Vector3 myPos, Vector3 targetPos)
    {
        //获得目标方向的归一化方向
        Vector3 me2Target = targetPos - myPos;
        me2Target.Normalize();

        //从自己的位置向目标移动0.2（根据自己的模型大小调整）
        Vector3 lerpPos = myPos + me2Target * 0.2f;

        //获得等待size
        WaitForSeconds wfs = new WaitForSeconds(0.02f);
        //根据方向移动lerpPos，直达目标
        while (Vector3.Dot(targetPos - myPos, targetPos - lerpPos) >= 0)
        {
            // The dot product stays non-negative until lerpPos has passed targetPos along the
            // line. The check runs before the step, so the last spawn can sit up to one interval
            // beyond the target. For example, Space gives spawns at x = 0.3, 0.4 and onward until
            // about x = 1.
            lerpPos += me2Target * interval;
            GameObject go = Instantiate(expPrefab, lerpPos, Quaternion.identity);
            // Copies live 0.9 seconds but come 0.02 seconds apart, so earlier ones are still
            // showing while the trail grows.
            Destroy(go, 0.9f);
            yield return wfs;//循环播放
        }
    }

    // Update is called once per frame
    void Update ()
    {
	    if(Input.GetKeyDown(KeyCode.Space))
        {
            GenerateChainedExp(Vector3.zero, Vector3.right);
        }
	}
}
