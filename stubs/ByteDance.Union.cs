// Stand-in for the ad network's Unity SDK for Android (ByteDance.Union) and for Unity Ads
// (UnityEngine.Advertisements): no ad service is reached; every load fills at once and a shown ad
// is a printed line followed by the listener calls that a real one would make.
using System.Collections.Generic;
using UnityEngine;

namespace ByteDance.Union
{
    public static class SDK
    {
        public static AdNative CreateAdNative() => new AdNative();
    }

    public enum AdOrientation
    {
        Vertical,
        Horizontal
    }

    public sealed class AdSlot
    {
        internal string codeId;
        internal string rewardName;
        internal int rewardAmount;
        internal int adCount = 1;

        public sealed class Builder
        {
            readonly AdSlot slot = new AdSlot();

            public Builder SetCodeId(string codeId)
            {
                slot.codeId = codeId;
                return this;
            }

            public Builder SetRewardName(string rewardName)
            {
                slot.rewardName = rewardName;
                return this;
            }

            public Builder SetRewardAmount(int rewardAmount)
            {
                slot.rewardAmount = rewardAmount;
                return this;
            }

            public Builder SetAdCount(int adCount)
            {
                slot.adCount = adCount;
                return this;
            }

            public Builder SetSupportDeepLink(bool support) => this;

            public Builder SetImageAcceptedSize(int width, int height) => this;

            public Builder SetExpressViewAcceptedSize(float width, float height) => this;

            public Builder SetUserID(string userId) => this;

            public Builder SetMediaExtra(string mediaExtra) => this;

            public Builder SetOrientation(AdOrientation orientation) => this;

            public AdSlot Build() => slot;
        }
    }

    public sealed class AdNative
    {
        public void LoadRewardVideoAd(AdSlot adSlot, IRewardVideoAdListener listener)
        {
            // Only OnRewardVideoAdLoad is called, before this returns. OnRewardVideoCached and
            // OnError never come, whereas the SDK reports the load and later the cached video.
            listener.OnRewardVideoAdLoad(new RewardVideoAd(adSlot));
        }

        public void LoadExpressBannerAd(AdSlot adSlot, IExpressAdListener listener)
        {
            var ads = new List<ExpressAd>();
            for (int i = 0; i < adSlot.adCount; i++)
            {
                ads.Add(new ExpressAd());
            }
            listener.OnExpressAdLoad(ads);
        }
    }

    public sealed class RewardVideoAd
    {
        readonly AdSlot slot;
        IRewardAdInteractionListener listener;
        bool disposed;

        internal RewardVideoAd(AdSlot slot)
        {
            this.slot = slot;
        }

        public void SetRewardAdInteractionListener(IRewardAdInteractionListener listener) => this.listener = listener;

        /// <summary>
        /// All four callbacks run inside this call, in a fixed order, with the reward always
        /// verified. In the SDK they follow the viewer's actions.
        /// </summary>
        public void ShowRewardVideoAd()
        {
            if (disposed)
            {
                return;
            }
            Host.Print("[ad] rewarded video " + slot.codeId + " plays");
            listener?.OnAdShow();
            listener?.OnVideoComplete();
            listener?.OnRewardVerify(true, slot.rewardAmount, slot.rewardName);
            listener?.OnAdClose();
        }

        public void Dispose() => disposed = true;
    }

    public sealed class ExpressRewardVideoAd
    {
    }

    public sealed class ExpressAd
    {
        internal static readonly Dictionary<int, ExpressAd> loaded = new Dictionary<int, ExpressAd>();

        public readonly int handle;

        internal ExpressAd()
        {
            lock (loaded)
            {
                handle = loaded.Count + 1;
                loaded[handle] = this;
            }
        }

        public void SetSlideIntervalTime(int intervalTime)
        {
        }

        public void SetDownloadListener(IAppDownloadListener listener)
        {
        }
    }

    public sealed class NativeAdManager
    {
        static readonly NativeAdManager instance = new NativeAdManager();

        public static NativeAdManager Instance() => instance;

        /// <summary>
        /// The activity and the dislike listener are ignored and no banner is put on screen, only
        /// OnAdShow is called. The SDK adds the banner view to the activity.
        /// </summary>
        public void ShowExpressBannerAd(AndroidJavaObject activity, int handle, IExpressAdInteractionListener listener, IDislikeInteractionListener dislikeInteractionListener)
        {
            Host.Print("[ad] banner " + handle + " shows");
            listener.OnAdShow(ExpressAd.loaded[handle]);
        }
    }

    public sealed class DislikeInteractionCallback
    {
        readonly IDislikeInteractionListener listener;

        public DislikeInteractionCallback(IDislikeInteractionListener listener)
        {
            this.listener = listener;
        }
    }

    public interface IRewardVideoAdListener
    {
        void OnError(int code, string message);

        void OnRewardVideoAdLoad(RewardVideoAd ad);

        void OnExpressRewardVideoAdLoad(ExpressRewardVideoAd ad);

        void OnRewardVideoCached();
    }

    public interface IRewardAdInteractionListener
    {
        void OnAdShow();

        void OnAdVideoBarClick();

        void OnAdClose();

        void OnVideoComplete();

        void OnVideoError();

        void OnRewardVerify(bool rewardVerify, int rewardAmount, string rewardName);
    }

    public interface IExpressAdListener
    {
        void OnError(int code, string message);

        void OnExpressAdLoad(List<ExpressAd> ads);
    }

    public interface IExpressAdInteractionListener
    {
        void OnAdClicked(ExpressAd ad);

        void OnAdShow(ExpressAd ad);

        void OnAdClose(ExpressAd ad);

        void OnAdViewRenderError(ExpressAd ad, int code, string message);

        void OnAdViewRenderSucc(ExpressAd ad, float width, float height);
    }

    public interface IDislikeInteractionListener
    {
        void OnCancel();

        void OnSelected(int index, string text);
    }

    public interface IAppDownloadListener
    {
        void OnIdle();

        void OnDownloadActive(long totalBytes, long currBytes, string fileName, string appName);

        void OnDownloadPaused(long totalBytes, long currBytes, string fileName, string appName);

        void OnDownloadFailed(long totalBytes, long currBytes, string fileName, string appName);

        void OnDownloadFinished(long totalBytes, string fileName, string appName);

        void OnInstalled(string fileName, string appName);
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public static class Advertisement
    {
        public static void Load(string placementId) => Host.Print("[ad] placement " + placementId + " loads");
    }
}
