using UnityEngine;

/// <summary>
/// The recharge page (ToRechargePage). Recharging needs the store's payment receipt and the video reward
/// needs an ad network; this build has neither, so the page only tells so.
/// </summary>
public class RechargePage : Page
{
    void Awake()
    {
        leftFunc = "ToMallPage";
        title = "chongzhi";
    }

    public override float ShowPageInfo()
    {
        Log_QL.Warn("No payment service: recharging is not available.");
        return 0.1f;
    }

    public static void VideoShow()
    {
        Log_QL.Debug("VideoShow: no ad network, no video reward.");
    }
}
