/*
 * Adapts reward video load results to two delegates supplied by the caller. Express ad loads and
 * cache notifications are received but ignored.
 */
using ByteDance.Union;
using System;

public class LoadAdCallBack : IRewardVideoAdListener
{
    private Action<int, string> onError;
    private Action<RewardVideoAd> onAdLoad;

    public LoadAdCallBack(Action<RewardVideoAd> _onAdLoad, Action<int, string> _onError)
    {
        this.onError = _onError;
        this.onAdLoad = _onAdLoad;
    }

    public void OnError(int code, string message)
    {
       // A null delegate is skipped, so either callback can be omitted.
       onError?.Invoke(code, message);
    }

    public void OnExpressRewardVideoAdLoad(ExpressRewardVideoAd ad)
    {
        
    }

    public void OnRewardVideoAdLoad(RewardVideoAd ad)
    {
        onAdLoad?.Invoke(ad);

    }

    public void OnRewardVideoCached()
    {
    }
}
