// Stand-in for the Appodeal ad SDK: every cached ad loads at once, and a shown ad calls the
// registered listener as the SDK does.
using UnityEngine;
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Common
{
    public interface IInterstitialAdListener
    {
        void onInterstitialLoaded(bool isPrecache);
        void onInterstitialFailedToLoad();
        void onInterstitialShown();
        void onInterstitialClosed();
        void onInterstitialClicked();
    }

    public interface IBannerAdListener
    {
        void onBannerLoaded(bool precache);
        void onBannerFailedToLoad();
        void onBannerShown();
        void onBannerClicked();
    }

    public interface IRewardedVideoAdListener
    {
        void onRewardedVideoLoaded(bool isLoaded);
        void onRewardedVideoFailedToLoad();
        void onRewardedVideoShown();
        void onRewardedVideoFinished(double amount, string name);
        void onRewardedVideoClosed(bool finished);
    }
}

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        public const int INTERSTITIAL = 1;
        public const int BANNER = 2;
        public const int BANNER_TOP = 4;
        public const int BANNER_VIEW = 8;
        public const int REWARDED_VIDEO = 16;
        const int Banners = BANNER | BANNER_TOP | BANNER_VIEW;

        static int loaded;
        static IInterstitialAdListener interstitialListener;
        static IBannerAdListener bannerListener;
        static IRewardedVideoAdListener rewardedListener;

        public static void initialize(string appKey, int adTypes, bool consent) { loaded = 0; Debug.Log("[Appodeal] initialize " + adTypes + " consent " + consent); }
        public static void disableNetwork(string network) { }
        public static void disableLocationPermissionCheck() { }
        public static void setInterstitialCallbacks(IInterstitialAdListener listener) { interstitialListener = listener; }
        public static void setBannerCallbacks(IBannerAdListener listener) { bannerListener = listener; }
        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener) { rewardedListener = listener; }

        /// <summary>
        /// This stub marks the types loaded and fires their load callbacks at once; the Appodeal
        /// SDK loads over the network and reports later, or calls the failed-to-load callback.
        /// </summary>
        public static void cache(int adTypes)
        {
            loaded |= adTypes;
            if ((adTypes & INTERSTITIAL) != 0) interstitialListener?.onInterstitialLoaded(false);
            if ((adTypes & REWARDED_VIDEO) != 0) rewardedListener?.onRewardedVideoLoaded(true);
            if ((adTypes & Banners) != 0) bannerListener?.onBannerLoaded(false);
        }

        public static bool isLoaded(int adTypes) { return (loaded & adTypes) != 0; }

        /// <summary>
        /// Here every callback fires inside show and a rewarded video always pays 1; in the SDK
        /// they arrive after the user watches and closes the ad.
        /// </summary>
        public static bool show(int adTypes)
        {
            if (adTypes == INTERSTITIAL && !isLoaded(INTERSTITIAL)) return false;
            Debug.Log("[Appodeal] show " + typeName(adTypes));
            loaded &= ~adTypes;
            if (adTypes == INTERSTITIAL)
            {
                interstitialListener?.onInterstitialShown();
                interstitialListener?.onInterstitialClosed();
            }
            else if (adTypes == REWARDED_VIDEO)
            {
                rewardedListener?.onRewardedVideoShown();
                rewardedListener?.onRewardedVideoFinished(1, "reward");
                rewardedListener?.onRewardedVideoClosed(true);
            }
            else if ((adTypes & Banners) != 0) bannerListener?.onBannerShown();
            return true;
        }

        public static void hide(int adTypes) { Debug.Log("[Appodeal] hide " + typeName(adTypes)); }

        static string typeName(int adType)
        {
            return adType switch { INTERSTITIAL => "INTERSTITIAL", BANNER => "BANNER", BANNER_TOP => "BANNER_TOP",
                BANNER_VIEW => "BANNER_VIEW", REWARDED_VIDEO => "REWARDED_VIDEO", _ => adType.ToString() };
        }
    }
}
