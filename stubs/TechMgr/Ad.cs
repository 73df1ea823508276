// Stand-in for the maker's SDK (TechMgr): the ad network (rewarded video, interstitial, banner).
using System;
using UnityEngine;

namespace TechMgr {
    public static class Ad {
        public static event Action OnVideoClosed;
        public static event Action<string, double> OnVideoRewarded;
        public static event Action OnBannerLoaded;

        // Read by the host and tests.
        public static bool isBannerShown;

        static bool videoLoaded, interstitialLoaded, bannerLoaded;

        // Ads come from the network: nothing loads while the device is offline.
        static bool Online {
            get { return Application.internetReachability != NetworkReachability.NotReachable; }
        }

        public static void LoadVideo() {
            videoLoaded |= Online;
        }

        public static bool HasVideo() {
            return videoLoaded;
        }

        // A shown video is watched to the end: rewarded, then closed, and used up.
        public static void ShowVideo() {
            if (!videoLoaded) {
                return;
            }
            videoLoaded = false;
            OnVideoRewarded?.Invoke("coins", 1);
            OnVideoClosed?.Invoke();
        }

        public static void LoadInterstitial() {
            interstitialLoaded |= Online;
        }

        public static bool HasInterstitial() {
            return interstitialLoaded;
        }

        public static void ShowInterstitial() {
            if (!interstitialLoaded) {
                return;
            }
            interstitialLoaded = false;
            NativeHelper.print("AD interstitial");
        }

        public static void LoadBanner() {
            if (!Online) {
                return;
            }
            bannerLoaded = true;
            OnBannerLoaded?.Invoke();
        }

        // Only a loaded banner can be shown.
        public static void ShowBanner() {
            isBannerShown = bannerLoaded;
        }

        public static void HideBanner() {
            isBannerShown = false;
        }
    }
}
