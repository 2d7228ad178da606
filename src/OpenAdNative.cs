/*
 * Lazily created singleton that loads reward and banner ads through a lazily created AdNative. The
 * latest loaded reward ad is kept in a static field until it is shown or replaced. A banner is
 * shown as soon as it loads, and a failed banner load retries after a 60-second delay.
 */
using ByteDance.Union;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

public class OpenAdNative
{
    private static OpenAdNative it  ;

    public static OpenAdNative It
    {
        get
        {
            // First access also starts a reward load, so a caller's own LoadRewardAd right
            // afterwards starts a second load, whose result replaces the first in SetRewardAd.
            if (it==null)
            {
                it = new OpenAdNative();
                it.LoadRewardAd();
            }

            return OpenAdNative.it;
        }
    }

    /// <summary> 适配SDK初始化对象 </summary>
    private AdNative adNative;
    /// <summary> 适配SDK初始化对象 </summary>
    public AdNative AdNative
    {
        get
        {
            if (adNative == null)
            {
                // Created on first use and reused for every later load.
                adNative = SDK.CreateAdNative();
            }
            return adNative;
        }
    }

    public static System.Action OnRewardedAdReceivedRewardEvent;
    public static System.Action OnRewardedAdFailedToDisplayEvent;
    public static System.Action OnAdStartPlayEvent;
    static RewardVideoAd rewardAD;

    public void LoadRewardAd()
    {
        // Clearing the stored ad first makes IsRewardAdLoaded report false until this request's
        // success callback reaches SetRewardAd.
        if (rewardAD!=null)
        {
            rewardAD.Dispose();
        }
        rewardAD = null;

        AdSlot adSlot = new AdSlot.Builder()
        .SetCodeId("YOUR_REWARD_CODE_ID")
        .SetSupportDeepLink(true)
        .SetImageAcceptedSize(1080, 1920)
        .SetRewardName("奖励的名称")
        .SetRewardAmount(1)
        .SetUserID("user123")
        .SetMediaExtra("media_extra")
        .SetOrientation(AdOrientation.Vertical)
        .Build();
        // A failure is only logged and not retried, so rewardAD stays null after it.
        AdNative.LoadRewardVideoAd(adSlot, new LoadAdCallBack(
            ad => {      
                SetRewardAd(ad);
            },
        (int code, string message) => {
            Debug.LogError("广告加载错误  " + code +"         " + message);
         }));
    }

    void SetRewardAd(RewardVideoAd ad)
    {
        // An ad from an earlier load that also succeeded is disposed before it is replaced.
        rewardAD?.Dispose();
        rewardAD = ad;
        // Every stored ad gets a new interaction listener.
        rewardAD.SetRewardAdInteractionListener(new RewardAdInteractionListener());
    }

    /// <summary> 判断广告是否加载 </summary>
    public bool IsRewardAdLoaded()
    {
        // Nothing here clears the ad after it is shown, so this stays true until the next
        // LoadRewardAd.
        if (rewardAD==null)
        {
            return false;
        }
     
        return true;
    }

    public void ShowRewardAd()
    {
        // Does nothing when no ad has been stored.
        if (rewardAD==null)
        {
            return;
        }
        Debug.Log("ShowRewardAd  Start");
        rewardAD.ShowRewardVideoAd();
    }

    ExpressAd mExpressBannerAd;
    public void LoadExpressBannerAd()
    {
        AdSlot adSlot = new AdSlot.Builder()
        .SetCodeId("YOUR_BANNER_CODE_ID")
        .SetExpressViewAcceptedSize(400, 80)
        .SetSupportDeepLink(true)
        .SetImageAcceptedSize(1080, 1920)
        .SetAdCount(1)
        .SetOrientation(AdOrientation.Vertical)
        .Build();

        this.AdNative.LoadExpressBannerAd(adSlot, new ExpressAdListener(
             (List<ExpressAd> list) => {
                 // Only the first ad in the list is used, which matches SetAdCount(1).
                 mExpressBannerAd = list[0];
                 Debug.LogError("banner加载成功" );
                 ShowExpressBannerAd();
             }, (int code, string msg) => {
                 // A banner failure schedules a delayed retry instead of being logged, which
                 // repeats until a load succeeds.
                 DelayLoadBannerAd();
             }));
    }

    public async void DelayLoadBannerAd()
    {
        Debug.LogError("开始加载新的banner");
        // The 60000 ms sleep runs on a thread-pool thread, so the caller is not blocked while
        // waiting.
        await Task.Run(() =>   { System.Threading.Thread.Sleep(60000); });
        LoadExpressBannerAd();
    }

    public void ShowExpressBannerAd()
    {
        if (mExpressBannerAd == null)
        {
            Debug.LogError("请先加载广告");
            return;
        }

        // 30 * 1000 gives an interval value of 30000.
        mExpressBannerAd.SetSlideIntervalTime(30 * 1000);
        mExpressBannerAd.SetDownloadListener(new AppDownloadListener());
        // The ad's handle is passed together with the current activity to the native manager.
        NativeAdManager.Instance().ShowExpressBannerAd(GetActivity(), mExpressBannerAd.handle, new ExpressAdInteractionListener(), new DislikeInteractionListener());
    }

    public AndroidJavaObject GetActivity()
    {
        using AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        // This reads the static currentActivity field of Unity's Android player class. The using
        // statement disposes only the class reference.
        return UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
    }
}
