/*
 * Reacts to express banner ad events: closing the ad or a render error calls DelayLoadBannerAd,
 * showing it is logged, and clicks and render success are ignored.
 */
using ByteDance.Union;
using UnityEngine;

public class ExpressAdInteractionListener : IExpressAdInteractionListener
{
    public void OnAdClicked(ExpressAd ad)
    {
    }

    public void OnAdClose(ExpressAd ad)
    {
        OpenAdNative.It.DelayLoadBannerAd();
    }

    public void OnAdShow(ExpressAd ad)
    {
        Debug.LogError("onadShow");

    }

    public void OnAdViewRenderError(ExpressAd ad, int code, string message)
    {
        OpenAdNative.It.DelayLoadBannerAd();
    }

    public void OnAdViewRenderSucc(ExpressAd ad, float width, float height)
    {
    }
}
