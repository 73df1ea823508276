/*
 * Sets up the app and keeps its shared state. WaitFor holds yield instructions that are created
 * once and reused by every coroutine that yields them. GameMgr's Awake counts the app open and
 * runs Init, which builds the Audios pool, resets some GameStatus statics, subscribes handlers to
 * tuner, billing and backdoor events, seeds first-run values and applies the saved sound settings.
 * A successful purchase grants coins or removes ads, marks the item in the latest iap session and
 * saves GameDb. GameStatus holds static run state shared across scripts, and several of its
 * setters also update GameScene view elements.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// WaitForSeconds counts scaled time, so these waits stretch when Time.timeScale is lowered and
/// don't finish while it is 0.
/// </summary>
public static class WaitFor
{
    public static WaitForEndOfFrame EndOfFrame = new WaitForEndOfFrame();
    public static WaitForSeconds s1 = new WaitForSeconds(1);
    public static WaitForSeconds s0_3 = new WaitForSeconds(0.3f);
    public static WaitForSeconds s0_2 = new WaitForSeconds(0.2f);
    public static WaitForSeconds s0_15 = new WaitForSeconds(0.15f);
    public static WaitForSeconds s0_1 = new WaitForSeconds(0.1f);
    public static WaitForSeconds s0_05 = new WaitForSeconds(0.05f);
    public static WaitForSeconds s0_01 = new WaitForSeconds(0.01f);
    public static WaitForSeconds s0_02 = new WaitForSeconds(0.02f);
}

public class GameMgr : Singleton<GameMgr>
{
    public Audios Audios;
    public Scenes Scenes;

    private GameMgr () { }

    // The scene puts GameMgr first, so the app open is counted and Init runs before any Start.
    private void Awake ()
    {
        TechMgr.Datastore.GameDb.appOpenCount++;
        Init();
    }

    public void Init ()
    {
        // This must come first, because the volume calls at the end of Init index the pool it
        // builds.
        Audios.Init();

        // A data reset reloads the scene, which starts in the main run with the menu closed: the
        // old scene's menu and mission leave nothing in these statics.
        GameStatus.isMenuShowing = false;
        GameStatus.nowMission = 0;
        GameStatus.enableStore = true;

        // Detect country
        DetectCountry();

        // Tuner Events
        TechMgr.Tuner.OnTunerLoadedDelegate -= OnTunerLoadedDelegate;
        // Paired with the removal above, so each handler stays subscribed once even when Init runs
        // again; removing a handler that was never added does nothing.
        TechMgr.Tuner.OnTunerLoadedDelegate += OnTunerLoadedDelegate;

        // Billing Events
        TechMgr.Billing.OnPurchaseProductFailedDelegate -= OnPurchaseProductFailedDelegate;
        TechMgr.Billing.OnPurchaseProductFailedDelegate += OnPurchaseProductFailedDelegate;

        TechMgr.Billing.OnPurchaseProductSucceedDelegate -= OnPurchaseProductSucceedDelegate;
        TechMgr.Billing.OnPurchaseProductSucceedDelegate += OnPurchaseProductSucceedDelegate;

        TechMgr.Billing.OnRestoreCompletedDelegate -= OnRestoreCompletedDelegate;
        TechMgr.Billing.OnRestoreCompletedDelegate += OnRestoreCompletedDelegate;

        // Backdoor Events
        TechMgr.Backdoor.OnBackdoorAuthorizedDelegate -= OnBackdoorAuthorizedDelegate;
        TechMgr.Backdoor.OnBackdoorAuthorizedDelegate += OnBackdoorAuthorizedDelegate;

        // Init copies the three fields from OGTuner's global params only while ShareShowFailCount
        // holds -1. Once it holds anything else, Init leaves all three untouched.
        if (TechMgr.Datastore.GameDb.ShareShowFailCount == -1)
        {
            TechMgr.Datastore.GameDb.ShareShowFailCount = OGTuner.globalParam.ShareShowFromFailCount;
            TechMgr.Datastore.GameDb.SkipPriceCoins = OGTuner.globalParam.SkipBasePriceCoins;
            TechMgr.Datastore.GameDb.GiftRewardCoins = OGTuner.globalParam.GiftBaseRewardCoins;
        }

        // The saved switches map to volumes: music 0.6 or 0, effects 1 or 0. The Audios enable
        // flags stay on, so muted sounds still play silently.
        Singleton<GameMgr>.Instance.Audios.SetBGMVolume(TechMgr.Datastore.GameDb.enableBgm ? 0.6f : 0f);
        Singleton<GameMgr>.Instance.Audios.SetSFXVolume(TechMgr.Datastore.GameDb.enableSfx ? 1 : 0);
    }

    private void DetectCountry ()
    {
        TechMgr.Geoip.DetectCountry(delegate (bool isDetectSuccess, string iso_code, string geoname_id, GeoipData.Names names)
        {

        });
    }

    /// <summary>
    /// Adds a titled group of buttons to TechMgr.Backdoor when it reports authorization; each
    /// button edits GameDb, the model or the view directly.
    /// </summary>
    public void OnBackdoorAuthorizedDelegate ()
    {
        TechMgr.Backdoor.AddTitle("[ GameMgr ]");

        TechMgr.Backdoor.AddButton("Reset all Data & Reload", delegate()
        {
            Singleton<GameMgr>.Instance.Audios.StopBgm();
            TechMgr.Datastore._DeleteAllDataAndInitGameMgr();
        });

        TechMgr.Backdoor.AddButton("Add 500 Coins", delegate()
        {
            GameScene.model.coinHoldCount += 500;
        });

        TechMgr.Backdoor.AddButton("Unlock All Stage", delegate()
        {
            TechMgr.Datastore.GameDb.highestStageOrderStay = 999;
        });

        TechMgr.Backdoor.AddButton("Unlock All Item", delegate ()
        {
            // Only existing entries flip to true; each list keeps its length.
            for (int i = 0; i < TechMgr.Datastore.GameDb.isSoldFruitFrame.Count; ++i)
            {
                TechMgr.Datastore.GameDb.isSoldFruitFrame[i] = true;
            }

            for (int i = 0; i < TechMgr.Datastore.GameDb.isSoldKnifeFrame.Count; ++i)
            {
                TechMgr.Datastore.GameDb.isSoldKnifeFrame[i] = true;
            }

            for (int i = 0; i < TechMgr.Datastore.GameDb.isSoldWallFrame.Count; ++i)
            {
                TechMgr.Datastore.GameDb.isSoldWallFrame[i] = true;
            }

            for (int i = 0; i < TechMgr.Datastore.GameDb.bossRewardUnlockList.Count; ++i)
            {
                TechMgr.Datastore.GameDb.bossRewardUnlockList[i] = true;
            }
        });

        // Repeats the UI changes of the remove_ads purchase case. Unlike that case, this button
        // marks no iap session item, leaves attemptGroup in place and doesn't save GameDb.
        TechMgr.Backdoor.AddButton("remove_ads", delegate ()
        {
            TechMgr.Ad.HideBanner();

            // Anchor min (0,0) and max (1,0) stretch baseLineObj along the full bottom edge of its
            // parent.
            GameScene.view.baseLineObj.GetComponent<RectTransform>().anchorMin = Vector2.zero;
            GameScene.view.baseLineObj.GetComponent<RectTransform>().anchorMax = Vector2.right;

            GameScene.view.stickerGroup.GetComponent<RectTransform>().anchorMin = Vector2.zero;

            GameScene.giftMgr.self.GetComponent<RectTransform>().anchorMin = Vector2.zero;
            // Read after the anchor change, so the stored gift position matches the new layout.
            GameScene.giftMgr.giftLPos = GameScene.giftMgr.gift.transform.localPosition;

            // The fifth item button is dimmed to mid grey and its label to light grey, and the
            // third child of its parent is hidden.
            GameScene.iapManager.itemBtnList[4].GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
            GameScene.iapManager.itemBtnList[4].transform.GetChild(0).GetComponent<Text>().color = new Color(0.75f, 0.75f, 0.75f, 1f);

            GameScene.iapManager.itemBtnList[4].transform.parent.GetChild(2).gameObject.SetActive(false);

            TechMgr.Datastore.GameDb.enableAds = false;
        });
    }

    // Tuner
    public void OnTunerLoadedDelegate ()
    {
        TechMgr.NativeHelper.ShowAlert("tuner load completed", "tuner load completed", "ok");
    }

    // Billing
    void OnPurchaseProductSucceedDelegate (string productId)
    {
        // On platforms other than Android, store ids carry an OGKey.Sku + "_" prefix. Stripping it
        // lets every platform hit the same case labels, e.g. Sku_coin_pack_1 becomes coin_pack_1.
        // The latest iapSessionList entry must exist and its itemPurchaseList must hold at least
        // four slots, since slots 0 to 3 are written.
        if (!OGPlatform.IsAndroid)
        {
            productId = productId.Replace(OGKey.Sku + "_", string.Empty);
        }
        switch (productId)
        {
            case "coin_pack_1":
                // Coin packs 1 to 3 take their amounts from IapCoinPackCoinsList slots 0 to 2. The
                // coins are granted through the model's VideoRewarded_Coin coroutine, and the
                // matching purchase slot is marked.
                GameScene.model.StartCoroutine("VideoRewarded_Coin", OGTuner.globalParam.IapCoinPackCoinsList[0]);
                TechMgr.Datastore.GameDb.iapSessionList[TechMgr.Datastore.GameDb.iapSessionList.Count - 1].itemPurchaseList[0] = true;
                break;
            case "coin_pack_2":
                GameScene.model.StartCoroutine("VideoRewarded_Coin", OGTuner.globalParam.IapCoinPackCoinsList[1]);
                TechMgr.Datastore.GameDb.iapSessionList[TechMgr.Datastore.GameDb.iapSessionList.Count - 1].itemPurchaseList[1] = true;
                break;
            case "coin_pack_3":
                GameScene.model.StartCoroutine("VideoRewarded_Coin", OGTuner.globalParam.IapCoinPackCoinsList[2]);
                TechMgr.Datastore.GameDb.iapSessionList[TechMgr.Datastore.GameDb.iapSessionList.Count - 1].itemPurchaseList[2] = true;
                break;
            case "remove_ads":
                TechMgr.Ad.HideBanner();
                GameScene.view.baseLineObj.GetComponent<RectTransform>().anchorMin = Vector2.zero;
                GameScene.view.baseLineObj.GetComponent<RectTransform>().anchorMax = Vector2.right;

                GameScene.view.stickerGroup.GetComponent<RectTransform>().anchorMin = Vector2.zero;

                GameScene.giftMgr.self.GetComponent<RectTransform>().anchorMin = Vector2.zero;
                GameScene.giftMgr.giftLPos = GameScene.giftMgr.gift.transform.localPosition;

                GameScene.iapManager.itemBtnList[4].GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
                GameScene.iapManager.itemBtnList[4].transform.GetChild(0).GetComponent<Text>().color = new Color(0.75f, 0.75f, 0.75f, 1f);

                GameScene.iapManager.itemBtnList[4].transform.parent.GetChild(2).gameObject.SetActive(false);

                TechMgr.Datastore.GameDb.enableAds = false;
                TechMgr.Datastore.GameDb.iapSessionList[TechMgr.Datastore.GameDb.iapSessionList.Count - 1].itemPurchaseList[3] = true;

                // ViewportToWorldPoint at depth 0 returns a point at the camera's own depth, so
                // the next line resets the local z to 0. The x and y place attemptGroup centred,
                // 5% up from the bottom.
                GameScene.view.attemptGroup.transform.position = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0.05f, 0f));
                GameScene.view.attemptGroup.transform.localPosition = new Vector3(GameScene.view.attemptGroup.transform.localPosition.x, GameScene.view.attemptGroup.transform.localPosition.y,0);
                break;
        }
        // Saves after every id, including ids that match no case.
        TechMgr.Datastore.SaveGameDbToDisk();
    }

    void OnPurchaseProductFailedDelegate (string error)
    {
        TechMgr.NativeHelper.ShowAlert("Fail to Purchase", "Your purchase is not successful.\nPlease check if your network connection is available and try again later.", "Okay");
    }

    void OnRestoreCompletedDelegate (bool isSucceed)
    {
        if (isSucceed)
        {
            TechMgr.NativeHelper.ShowAlert("Restore Succeed", "Restore Succeed.", "Okay");
        }
        else
        {
            TechMgr.NativeHelper.ShowAlert("Fail to Restore", "Restore Failed.\nPlease check your network connection.", "Okay");
        }
    }
}

/// <summary>
/// Static fields outlive scene loads, so a reload keeps every value here except those GameMgr.Init
/// resets.
/// </summary>
public class GameStatus : MonoBehaviour
{
    public static float canvasDefaultHeight = 2436f;
    public static float canvasDefaultWidth = 1125f;

    public static bool isMenuSwitchStage = true;

    public static bool isPause;

    public static bool canSkipBossRibbon = true;
    public static bool canSkipStoreTutorial = true;

    public static bool isSuccess;
    public static bool isFail;
    public static bool isTopFail;
    public static bool isTimeUp;
    public static bool isMenuShowing;
    public static bool isHomeShowing;
    public static bool isMenuCallHome;
    public static int nowBossRewardKnifeFrameOrder;
    public static bool isBossRewardShowing;
    public static bool isSkipping;
    public static bool isRateUsShowing;
    public static bool isSomeIntroShowing;

    public static NoticeTag noticeTag;
    public static CoinRewardType coinRewardType;

    public static Entry entry;
    public static StayInScene stayInScene;
    public static StayInScene stayInSceneLast;

    public static bool isGiftBarShowing;

    public static int nowBgColorOrder;

    public static bool isStoreShowing;
    public static bool isBossStage;
    public static int nowMission;

    public static int missionStageOrder;

    public static float nowShotTime;
    public static float nowRotateSpeed;
    public static float nowRotateMaxSpeed;
    public static float nowRotateMinSpeed;

    /// <summary>
    /// nowKnifeOrder packs type and colour in threes, e.g. order 7 gives type 2 and colour 1.
    /// </summary>
    public static int nowKnifeType { get { return TechMgr.Datastore.GameDb.nowKnifeOrder / 3; } }
    public static int nowKnifeColor { get { return TechMgr.Datastore.GameDb.nowKnifeOrder % 3; } }

    private static int _totalLeftKnife;
    private static int _nowKnifeLeft;

    /// <summary>
    /// Backed by GameDb. Setting it also writes the skip price label as "x" + value, e.g. 50 shows
    /// x50, so GameScene.view must exist.
    /// </summary>
    public static int skipCost
    {
        get
        {
            return TechMgr.Datastore.GameDb.SkipPriceCoins;
        }
        set
        {
            TechMgr.Datastore.GameDb.SkipPriceCoins = value;
            GameScene.view.skipGroup.coinText.text = "x" + value.ToString();
        }
    }

    public static int nowKnifeShoted;
    public static int nowKnifePoked;
    public static int missionTotalKnifePoked;

    /// <summary>
    /// True for even stage orders. The main run (nowMission 0) reads the model's stage order and
    /// missions read missionStageOrder, e.g. order 3 gives false.
    /// </summary>
    public static bool startInCW
    {
        get
        {
            if (nowMission == 0)
            {
                return GameScene.model.nowStageOrder % 2 == 0;
            }
            else
            {
                return missionStageOrder % 2 == 0;
            }
        }
    }

    public static int totalLeftKnife
    {
        // Above 10 the count is written as text, at 10 the text is hidden, and below 10 the image
        // at that index is hidden. So counting 11, 10, 9 hides the text and then image 9. Values
        // below 10 must index totalLeftKnifeImageList, and 0 also stops the Timer coroutine.
        set
        {
            _totalLeftKnife = value;
            if (value > 10)
            {
                GameScene.view.totalLeftKnifeText.text = value.ToString();
            }
            else if (value == 10)
            {
                GameScene.view.totalLeftKnifeText.gameObject.SetActive(false);
            }
            else
            {
                GameScene.view.totalLeftKnifeImageList[value].SetActive(false);
                if (value == 0)
                {
                    GameScene.main.StopCoroutine("Timer");
                }
            }
        }
        get
        {
            return _totalLeftKnife;
        }
    }

    public static int nowKnifeLeft
    {
        // The count label updates only in the main run, but reaching 0 stops Timer in every mode.
        // StopCoroutine by name only halts a Timer that was started by name.
        set
        {
            _nowKnifeLeft = value;
            if (nowMission == 0)
            {
                GameScene.view.leftCountText.text = value.ToString();
            }
            if (value == 0)
            {
                GameScene.main.StopCoroutine("Timer");
            }
        }
        get
        {
            return _nowKnifeLeft;
        }
    }

    public static bool canRotate;
    public static bool canJudge;
    public static bool canSkipTip;
    public static bool canSkipIntro;
    public static bool canShotLight = true;
    public static bool canTiming = true;
    public static bool canShot = true;

    public static int nowTipOrder;
    public static bool activeTipTimer;
    public static bool enableStore = true;
    public static bool _canOpenStore = true;

    public static bool canOpenStore
    {
        set
        {
            _canOpenStore = value;
        }
        // An open menu always blocks the store, whatever _canOpenStore holds.
        get
        {
            if (isMenuShowing)
            {
                return false;
            }
            return _canOpenStore;
        }
    }

    public static bool isSharePhotoShowing;
    public static bool canShare = true;

    public static bool isIntroShowing;

    public static bool canShowCoinEnterAnimation
    {
        get
        {
            // True while coinShowCount is below 3.
            return TechMgr.Datastore.GameDb.coinShowCount < 3;
        }
    }

    public static string videoRewardType = string.Empty;

    public static bool isRevive;

    public static bool canEndWormAnimation;
    public static bool canShowWorm;

    public static bool canRevive = true;

    public static bool canLoadBanner;
    public static bool isBannerShowing;

    /// <summary>
    /// Holds -1 before any interstitial, so the first one needs app time above the interval minus
    /// 1.
    /// </summary>
    public static int lastInterstitialShowTime = -1;

    public static bool canShowInterstitial
    {
        // A true result stamps the current app time, so each read that returns true starts a new
        // interval. With an interval of 60 and a last stamp of 100, app time 160 gives false (60
        // is not above 60), while 161 gives true and stamps 161. A ShowFromStageNum of 3 needs
        // highestStageOrderStay of at least 2.
        get
        {
            if (TechMgr.Datastore.GameDb.enableAds
                && TechMgr.Datastore.GameDb.highestStageOrderStay >= TechMgr.Remote.Config.AdInterstitialShowFromStageNum - 1
                && TechMgr.Stats.AppTimeInSeconds - lastInterstitialShowTime > TechMgr.Remote.Config.AdInterstitialShowIntervalInSeconds)
            {
                lastInterstitialShowTime = (int)TechMgr.Stats.AppTimeInSeconds;
                return true;
            }
            return false;
        }
    }
}
