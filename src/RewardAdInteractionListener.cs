/*
 * Forwards reward video events to OpenAdNative's static events: showing raises the start-play
 * event, a video error raises the failed-to-display event, and a verified reward raises the reward
 * event. Closing the ad loads the next reward ad; other callbacks only log.
 */
using ByteDance.Union;
using UnityEngine;

public sealed class RewardAdInteractionListener : IRewardAdInteractionListener
{
    public void OnAdShow()
    {
        OpenAdNative.OnAdStartPlayEvent?.Invoke();
        Debug.Log("rewardVideoAd show");
    }

    public void OnAdVideoBarClick()
    {
        Debug.Log("rewardVideoAd bar click");
    }

    public void OnAdClose()
    {
        Debug.Log("rewardVideoAd close");
        // Another reward ad is loaded right after this one closes.
        OpenAdNative.It.LoadRewardAd();
    }

    public void OnVideoComplete()
    {
        Debug.Log("rewardVideoAd complete");
    }

    public void OnVideoError()
    {
        Debug.LogError("rewardVideoAd error");
        // Failing to display is reported through this event, not by loading again.
        OpenAdNative.OnRewardedAdFailedToDisplayEvent?.Invoke();
    }

    public void OnRewardVerify(bool rewardVerify, int rewardAmount, string rewardName)
    {
        Debug.Log("verify:" + rewardVerify + " amount:" + rewardAmount +
                   " name:" + rewardName);
        // The reward event fires only when the reward is verified, and is the only place the
        // reward is granted.
        if (rewardVerify)
            OpenAdNative.OnRewardedAdReceivedRewardEvent?.Invoke();


    }
}
