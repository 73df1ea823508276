// Stand-in for the maker's SDK (TechMgr): remote config, app-time stats, geo-IP, analytics, tuner and rate-us.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace TechMgr.Remote {
    // The remote settings' defaults, used while no server has sent others.
    public static class Config {
        public static int AdBannerShowFromStageNum = 3;
        public static int AdInterstitialShowFromStageNum = 5;
        public static int AdInterstitialShowIntervalInSeconds = 60;
        public static int AdVideoWatchLimitPerDay = 10;
        public static int OGRateUsIncentCoins = 100;
        public static string OGRateUsShowInAppTimeMinuteList = "5,15,30";
        public static string ShareLink_Android = "https://example.com/android";
        public static string ShareLink_iOS = "https://example.com/ios";
        public static int ShareShowFromStageNum = 5;
        public static int StoreBasePrice = 100;
    }
}

namespace TechMgr {
    public static class Stats {
        static float sessionStart;
        static int earlierSessionsSeconds;

        // This session's app time, from the engine's real-time clock.
        public static float AppTimeInSeconds {
            get { return Time.realtimeSinceStartup - sessionStart; }
        }

        // Over all sessions: the earlier ones' total is kept in a small file beside the save.
        public static int AccumAppTimeInSeconds {
            get { return earlierSessionsSeconds + (int)AppTimeInSeconds; }
        }

        static string FilePath {
            get { return Path.Combine(Application.persistentDataPath, "AppTime.txt"); }
        }

        // A session starts when the SDK loads its data (Datastore.Load).
        public static void StartSession() {
            sessionStart = Time.realtimeSinceStartup;
            earlierSessionsSeconds = File.Exists(FilePath) && int.TryParse(File.ReadAllText(FilePath), out int s) ? s : 0;
            RateUs.askedMinutes.Clear();
        }

        public static void SaveAccumulated() {
            File.WriteAllText(FilePath, AccumAppTimeInSeconds.ToString());
        }
    }

    public static class Geoip {
        public delegate void OnDetectCountryDelegate(bool isDetectSuccess, string iso_code, string geoname_id, GeoipData.Names names);

        // No geo-IP server here: the answer is always "not detected".
        public static void DetectCountry(OnDetectCountryDelegate callback) {
            callback?.Invoke(false, string.Empty, string.Empty, new GeoipData.Names());
        }
    }

    public static class Analytics {
        public class AutoDb {
            public int highestStageOrderPassed;
        }

        public static AutoDb m_autoDb = new AutoDb();
        public static int postCount;

        // No server to reach: the post that was due is counted, not sent.
        public static void PostDataToServer() {
            postCount++;
        }
    }

    public static class Tuner {
        public static event Action OnTunerLoadedDelegate;

        // The tuning is the game's local one (OGTuner): loading it only has to be reported.
        public static void Load() {
            OnTunerLoadedDelegate?.Invoke();
        }
    }

    public static class RateUs {
        // (isYes, isIncent): the player chose to rate, and coins are promised for it.
        public static event Action<bool, bool> onRateUsAlertClosedDelegate;

        // Minutes of this session already asked for.
        internal static readonly HashSet<int> askedMinutes = new HashSet<int>();

        // Asks once when app time has passed a listed minute not asked for yet.
        public static bool ShowRateUsIfConditionOk(List<int> minutes) {
            bool due = false;
            foreach (int m in minutes) {
                if (Stats.AppTimeInSeconds >= m * 60 && askedMinutes.Add(m)) {
                    due = true;
                }
            }
            if (!due) {
                return false;
            }
            int coins = Remote.Config.OGRateUsIncentCoins;
            NativeHelper.ShowAlert("Rate Us", coins > 0 ? "Enjoying the game? Rate it and get " + coins + " free coins!" : "Enjoying the game? Please rate it!",
                "Rate", "Later", button => onRateUsAlertClosedDelegate?.Invoke(button == 0, button == 0 && coins > 0));
            return true;
        }
    }
}
