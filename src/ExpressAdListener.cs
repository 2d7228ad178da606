/*
 * Adapts the SDK's express ad load callbacks to two delegates supplied by the caller: a failure is
 * logged and its code and message forwarded, and a successful load forwards the ad list.
 */
using ByteDance.Union;
using System;
using System.Collections.Generic;
using UnityEngine;

public class ExpressAdListener : IExpressAdListener
{
    private Action<List<ExpressAd>> OnSuccessAct;
    private Action<int, string> OnFailAct;

    /// <summary>
    /// Either delegate may be null; the null-conditional calls below then skip it.
    /// </summary>
    public ExpressAdListener(Action<List<ExpressAd>> successAct, Action<int, string> failAct)
    {
        OnSuccessAct = successAct;
        OnFailAct = failAct;
    }

    public void OnError(int code, string message)
    {
        Debug.LogError("加载banner广告失败 " + code + "   " + message);
        OnFailAct?.Invoke(code, message);
    }

    public void OnExpressAdLoad(List<ExpressAd> ads)
    {
        Debug.LogError("加载banner广告成功 ");
        OnSuccessAct?.Invoke(ads);
    }
}
