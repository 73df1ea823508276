using System.Collections.Generic;

namespace TechMgr
{
    /// <summary>
    /// The save that TechMgr.Datastore keeps as JSON (LitJson): public fields only, first-run values
    /// in the initializers. It sits in the SDK's namespace so that GameView's bare `GameDb.x` (with
    /// `using static TechMgr.Datastore`) still names Datastore's GameDb, not this type.
    /// </summary>
    [System.Serializable]
    public class GameDb
    {
        // 0 in a save older than the stage padding; GameScene.Start stamps 1.
        public int gameDbSchemaVersion;
        public int appOpenCount;

        public bool enableAds = true;
        public bool enableBgm = true;
        public bool enableSfx = true;

        // Stage orders are 0-based; 0 in nowStageOrder means "go on from highestStageOrderStay".
        public int nowStageOrder;
        public int highestStageOrderStay;
        public int highestFail;
        // 1000 records, made by GameScene.Start.
        public List<StageData> stageDataList;
        // 41 tip rewards, made by GameModel.Init when null.
        public List<int> tipCoinLeftList;

        public int coinHoldCount;
        public int coinEarnedCount;
        // Coin entry animations shown; the animation plays for the first three.
        public int coinShowCount;

        // -1 until GameMgr.Init seeds it and the two prices below from GlobalParameters.
        public int ShareShowFailCount = -1;
        public int SkipPriceCoins;
        public int GiftRewardCoins;

        // Gift bar progress in shots, and the stage numbers on which gifts were claimed.
        public float giftKnifePoke;
        public List<int> getGiftRewardOnStageNumList = new List<int>();
        public bool haveNotShowGiftBar = true;

        public bool isAlreadyRateUs;
        public int menuBtnDialogShowCount;
        // Seconds played, by how many store items were affordable (0, 1, 2, 3, 4 or more).
        public List<int> noticeTimer = new List<int> { 0, 0, 0, 0, 0 };
        public int todayVideoShowCount;
        // The day (year * 372 + month * 31 + day) whose video count todayVideoShowCount holds.
        public int videoLimitDateTimeDay;

        // What the player uses: fruit, knife (type * 3 + colour), wall and background colour.
        public int nowFruitOrder;
        public int nowKnifeOrder;
        public int nowWallOrder;
        public int nowBgColorOrder;

        // Store slots are one above the model's order (slot 0 is "Random"); slot 1 is owned.
        public int selectedFruitFrame = 1;
        public int selectedKnifeFrame = 1;
        public int selectedWallFrame = 1;
        public int holdFruitCount = 1;
        public int holdKnifeCount = 1;
        public int holdWallCount = 1;
        public int fruitUnlockCount;
        public int knifeUnlockCount;
        public int wallUnlockCount;
        // Empty until StoreModel fills them on the first store init (one flag or record a slot).
        public List<bool> isSoldFruitFrame = new List<bool>();
        public List<bool> isSoldKnifeFrame = new List<bool>();
        public List<bool> isSoldWallFrame = new List<bool>();
        public List<FrameData> fruitFrameDataList = new List<FrameData>();
        public List<FrameData> knifeFrameDataList = new List<FrameData>();
        public List<FrameData> wallFrameDataList = new List<FrameData>();
        // Knife tab [0] and wall tab [1] opened once; the store's "new" mark goes when both are.
        public bool[] isStoreTagActived = new bool[2];
        public bool canShowStoreTutorial = true;
        public int reminderShowCount;
        public List<bool> reminderSelectedList = new List<bool>();

        // One a boss of GlobalParameters.BossShowInStageNumList: its reward knife is unlocked.
        public List<bool> bossRewardUnlockList = new List<bool> { false, false, false, false, false, false, false, false, false, false };

        // One a mission (1 to 18), read at nowMission - 1.
        public List<MissionData> missionDataList = NewMissionDataList();

        public List<IapSession> iapSessionList = new List<IapSession>();
        public List<StoreSession> storeSessionList = new List<StoreSession>();
        public List<WormSession> wormSession = new List<WormSession>();
        public List<ReviveSession> reviveSessionList = new List<ReviveSession>();
        public List<ShareSession> shareSessionList = new List<ShareSession>();
        public List<NotEnoughCoinSession> notEnoughCoinSessionList = new List<NotEnoughCoinSession>();
        public List<ItemAnalytics> itemAnalyticsList = new List<ItemAnalytics>();

        static List<MissionData> NewMissionDataList()
        {
            var list = new List<MissionData>();
            // missionParamList[0] is a placeholder, not a mission.
            for (int i = 1; i < OGTuner.globalParam.missionParamList.Count; i++)
            {
                list.Add(new MissionData());
            }
            return list;
        }
    }
}

public class StageData
{
    // Seconds played on the stage.
    public int stageTimer;
    public int failCount;
    // Coins still on the stage's static knives; -1 until GameModel.Init counts them.
    public int coinLeft = -1;
    public int coinEarned;
    public int storeEnterCount;
    // Knives thrown before each fail.
    public List<int> shotCountWhenFailList;
}

public class MissionData
{
    public int attempts;
    // Seconds played.
    public int playTime;
}

// Use of one store slot.
public class FrameData
{
    public string sku;
    // Index in itemAnalyticsList of the slot's purchase; -1 when not bought.
    public int itemAnalyticsOrder = -1;
    // Seconds in use and stages cleared with it.
    public int itemUsageDuration;
    public int itemUsageNumOfStages;
}

public class ItemAnalytics
{
    // "Fruit", "Knife" or "Wall".
    public string itemType;
    public string sku;
    public int price;
    public int unlockOnAppTime;
    public int unlockOnStageOrder;
    public int unlockOnCoinBalanceBefore;
    public int unlockOnStoreSessionNum;
}

// One opening of the shop panel.
public class IapSession
{
    public int openOnStageNum;
    public int openOnHoldCoin;
    // Bought: coin packs 1 to 3, remove ads.
    public List<bool> itemPurchaseList;
    public bool isVideoBtnTapped;
    public bool isGetVideoReward;
}

// One opening of the store.
public class StoreSession
{
    public int openOnStageNum;
    // How the store was opened: an Entry.
    public int entryButton;
    public bool isChangedTag;
    public List<int> fruitFrame_BuyOrderList;
    public List<string> fruitFrame_BuySkuList;
    public List<int> knifeFrame_BuyOrderList;
    public List<string> knifeFrame_BuySkuList;
    public List<int> wallFrame_BuyOrderList;
    public List<string> wallFrame_BuySkuList;
    // Slot chosen in this session; -1 when unchanged.
    public int fruitFrame_ChangeOrder = -1;
    public string fruitFrame_ChangeSku;
    public int knifeFrame_ChangeOrder = -1;
    public string knifeFrame_ChangeSku;
    public int wallFrame_ChangeOrder = -1;
    public string wallFrame_ChangeSku;
    // Seconds open.
    public int sessionDuration;
}

// One showing of the free-coin worm in the store.
public class WormSession
{
    public int showOnAppTime;
    public int showOnStoreSession;
    public bool isTapped;
    public bool gotRewarded;
}

public class ReviveSession
{
    public int onAppTime;
    public int onStageTime;
    public int onStageOrder;
    public int failCount;
}

public class ShareSession
{
    public int stageOrder;
    public int failCount;
    // The player shared.
    public bool response;
}

public class NotEnoughCoinSession
{
    public int onAppTime;
    public int onStageTime;
    public int onStageOrder;
    // The player chose to watch a video for coins, and got them.
    public bool isSelectYes;
    public bool isGotReward;
}

// The screen that the Escape (Android back) key acts on; None does nothing.
public enum StayInScene { None, Null, Game, Home, Iap, Menu, Store, Intro, Worm, BossReward, Fail, Revive, Credits }

public enum NoticeTag { Select, Skip }

// What a rewarded video pays for.
public enum CoinRewardType { Normal, Worm }

// How the store was opened: its button (OpenStore(0)) or the new-knife reminder (OpenStore(1)).
public enum Entry { StoreBtn, Reminder }

// The store tab; cast from the tab index.
public enum NowStoreTag { Fruit = 0, Knife = 1, Wall = 2 }

public enum StoreState { Closed, Opened }
