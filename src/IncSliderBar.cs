/*
 * Animates a UISlider from a start to an end value in steps of delta, optionally filling it
 * completely several times on the way. barFullCallBack is sent at each fill and
 * incFinishedCallBack at the end. While the animation runs, a click or touch jumps straight to the
 * end.
 */
using UnityEngine;
using System.Collections;



/// <summary>
/// 增量滑动条控件
/// </summary>
public class IncSliderBar : MonoBehaviour
{

    // 滑动条控件
    UISlider expSlider;

    // 经验条满后的事件广播
    public EventReceiver barFullCallBack;

    // 经验条动画执行完毕的事件广播
    public EventReceiver incFinishedCallBack;

    


    // 设置信息
    private float barStart;

    // 设置信息
    private float barEnd;

    // 设置信息
    private int times;

    // 设置信息
    private float slidingTime;

    // 是否正在做动画效果中
    private bool inEffect;
    
    // 动画执行间隔
    public float inter = 0.0007f;

    // 是否点击屏幕跳过动画
    public bool click2FinishEffect = true;

    /// <summary>
    /// Step added to the slider per wait; StartEffect sets it to 0.01 before each run.
    /// </summary>
    private float delta = 0.0001f;
    private const string func_StartEffect2 = "StartEffect2";

    void Awake()
    {
        //经验条
        expSlider = this.gameObject.GetComponent<UISlider>();
    }

    /// <param name="barStart">进度条起始点</param>
    /// <param name="barEnd">进度条终点</param>
    /// <param name="times">滑动条拉满的次数 0:进度条单次滑动至指定位置，不拉满；1:进度条单次滑动至指定位置，拉满，1>:进度条拉满的次数</param>
    public void StartEffect(float _barStart,float _barEnd, int _times)
    {
        StartEffect(_barStart, _barEnd, _times, 0.0f);
    }

    /// <param name="barStart">进度条起始点</param>
    /// <param name="barEnd">进度条终点</param>
    /// <param name="times">进度条滑动次数：0:单次滑动至指定位置，不拉满；1:单次滑动至指定位置，拉满，1>:进度条滑动至指定位置，拉满的次数</param>
    /// <param name="_slidingTime">进度条滑动指定距离的时间：<=0-进度条滑动匀速滑动不受控制；>0进度条滑动受滑动时间控制</param>
    public void StartEffect(float _barStart, float _barEnd, int _times, float _slidingTime)
    {
        this.barStart = _barStart;
        this.barEnd = _barEnd;
        // The end is capped at 1 because the slider cannot go past full; the start is not clamped.
        if (_barEnd > 1f) this.barEnd = 1f;
        this.times = _times;
        this.slidingTime = _slidingTime;
        this.delta = 0.01f;
        // Stopping by name first means a new call replaces a running animation instead of running
        // two at once.
        this.StopCoroutine(func_StartEffect2);
        this.StartCoroutine(func_StartEffect2);
    }
    
    /// <summary>
    /// 开始做动画效果
    /// </summary>
    IEnumerator StartEffect2()
    {
        // Lowers the end by one step so the loops stop short. The final assignment then adds delta
        // back to land on the requested end.
        barEnd = this.barEnd - delta;
        var wait = new WaitForSeconds(0.01f);
        yield return wait;
        inEffect = true;

        WaitForSeconds wfs;

        //根据传参 滑动进度条使达到指定进度
        if (slidingTime == 0.0f)
        wfs = new WaitForSeconds(inter);//可以滑动速度不受控制
        else
        {
            //进度条滑动应该完成的时间
            //这是进度条单次滑动的情况
            float extent = 0.0f;
            //判断进度条滑动次数 times=0-进度条单次滑动至指定位置，不拉满；times=1-进度条单次滑动至指定位置，并拉满；times>1-拉满并滑动指定次数
            if (this.times == 0)
            {
                extent = this.barEnd - this.barStart;
            }
            else
            {
                // Total distance over all fills. With start 0.3, end 0.5 (0.49 after the delta
                // adjustment) and times 2, this is 0.49 + 0.7 + 1 = 2.19 bar lengths.
                extent = (this.barEnd + (1 - this.barStart) + this.times - 1);
            }
            //首先根据滑动进度 和 滑动完成时间，算出滑动距离插值时间
            //让进度条匀速滑动
            wfs = new WaitForSeconds(0.01f / (extent / this.slidingTime));
        }

        //判断 单次滑动还是 多次滑动 times=0-进度条单次滑动至指定位置，不拉满；times=1-进度条单次滑动至指定位置，并拉满；times>1-拉满并滑动指定次数
        if (this.times == 0)
        {
            expSlider.sliderValue = barStart;
            while (expSlider.sliderValue < barEnd)
            {
                expSlider.sliderValue += delta;
                yield return wfs;
            }
            expSlider.sliderValue = barEnd + delta;
            incFinishedCallBack.Send();
        }
        else
        {
            // The first pass fills from barStart to 1, and each of the times - 1 further passes
            // fills from 0 to 0.99, each one sending barFullCallBack. A final pass then rises from
            // 0 to the end.
            expSlider.sliderValue = barStart;
            while (expSlider.sliderValue < 1)
            {
                expSlider.sliderValue += delta;
                yield return wfs;
            }

            //发送进度条第一次拉满的广播
            barFullCallBack.Send();
            expSlider.sliderValue = 0f;
            for (int i = 0; i < times - 1; i++)
            {
                expSlider.sliderValue = 0f;
                while (expSlider.sliderValue < 0.99f)
                {
                    expSlider.sliderValue += delta;
                    yield return wfs;
                }
                //发送进度条满后的广播
                barFullCallBack.Send();
            }
            expSlider.sliderValue = 0f;
            while (expSlider.sliderValue < barEnd)
            {
                expSlider.sliderValue += delta;
                yield return wfs;
            }
            expSlider.sliderValue = barEnd + delta;
            incFinishedCallBack.Send();
        }
        inEffect = false;
    }

    /// <summary>
    /// 结束动画表现
    /// </summary>
    public void FinishPlaying()
    {
        
        this.StopCoroutine(func_StartEffect2);
        // Jumps to the end plus 0.01, the same final value as a normal run, and reports
        // completion. Skipped fills send no barFullCallBack.
        expSlider.sliderValue = barEnd + 0.01f;
        incFinishedCallBack.Send();
        inEffect = false;
    }

    void Update()
    {
        if (!click2FinishEffect) return;
        if (!inEffect) return;
        if (Input.GetMouseButtonDown(0))
        {
            FinishPlaying();
        }
        else if (Input.touches.Length > 0)
        {
            // Only the first touch is checked, and either its start or its end skips the
            // animation.
            if (Input.touches[0].phase == TouchPhase.Began || Input.touches[0].phase == TouchPhase.Ended)
            {
                FinishPlaying();
            }
        }
    }
    
}
