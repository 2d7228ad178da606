/*
 * Handles the banner dislike dialog: cancelling or picking an option logs it and calls
 * OpenAdNative.It.DelayLoadBannerAd.
 */
using ByteDance.Union;
using UnityEngine;

public class DislikeInteractionListener : IDislikeInteractionListener
{
    public void OnCancel()
    {
        Debug.LogError("用户banner  OnCancel");
        OpenAdNative.It.DelayLoadBannerAd();
    }

    public void OnSelected(int index, string text)
    {
        Debug.LogError("用户banner  " + index + "   " + text);
        OpenAdNative.It.DelayLoadBannerAd();
    }
}
