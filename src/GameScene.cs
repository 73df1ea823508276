/*
 * Acts as the scene's root component and hub. Awake caches sibling and store-canvas components in
 * static fields so other code can reach the game and store view, model and controller, plus the
 * purchase and gift managers. It also points the canvases at the main camera and records the
 * reference resolution. Start extends the stage parameter list, pads the saved per-stage records,
 * and then initializes the managers in a fixed order. Update turns an Escape press into the close
 * or back action of whichever screen GameStatus.stayInScene names.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System;
using System.Linq;

public class GameScene : BaseScene {
    #region Public Fields

    /// <summary>
    /// 游戏物理场景单例
    /// </summary>
    public static GameScene instance = null;

    /// <summary>
    /// These statics are filled in Awake and stay null until it runs; a second GameScene would
    /// overwrite them with its own components.
    /// </summary>
    public static GameView view;
    public static GameModel model;
    public static GameController ctrl;
    public static MainGame main;

    public static StoreView storeView;
    public static StoreModel storeModel;
    public static StoreController storeCtrl;

    public static IapManager iapManager;
    public static GiftMgr giftMgr;

    /// <summary>
    /// These are assigned in the inspector; BaseSecondCanvas and TopCanvas are not touched by this
    /// class.
    /// </summary>
    public Canvas BaseSecondCanvas;
    public Canvas TopCanvas;
    public Canvas wallCanvas;
    public Canvas RotateCanvas;
    public Canvas MainCanvas;
    public Canvas StoreCanvas;
    public Canvas HomeCanvas;

    #endregion Public Fields

    #region Methods

    // Awake is called when the script instance is being loaded.
    /// <summary>
    /// 初始化单例、游戏视图、数据集和控制器实例，设置画布摄像机和参数。
    /// </summary>
    private void Awake() {
        instance = this;
        view = GetComponent<GameView>();
        ctrl = GetComponent<GameController>();
        model = GetComponent<GameModel>();
        main = GetComponent<MainGame>();

        // Camera.main returns the first enabled camera tagged MainCamera, so each canvas renders
        // through that camera.
        wallCanvas.worldCamera = Camera.main;
        RotateCanvas.worldCamera = Camera.main;
        MainCanvas.worldCamera = Camera.main;
        HomeCanvas.worldCamera = Camera.main;
        StoreCanvas.worldCamera = Camera.main;

        // The MainCanvas CanvasScaler reference resolution is kept as the default canvas size,
        // with y as the height and x as the width.
        GameStatus.canvasDefaultHeight = MainCanvas.GetComponent<CanvasScaler>().referenceResolution.y;
        GameStatus.canvasDefaultWidth = MainCanvas.GetComponent<CanvasScaler>().referenceResolution.x;

        storeView = StoreCanvas.GetComponent<StoreView>();
        storeModel = StoreCanvas.GetComponent<StoreModel>();
        storeCtrl = StoreCanvas.GetComponent<StoreController>();
        // The store components are fetched before this line, so the static references stay valid
        // even when the store canvas starts inactive, which happens until highestStageOrderStay
        // reaches 1.
        StoreCanvas.gameObject.SetActive(TechMgr.Datastore.GameDb.highestStageOrderStay >= 1);
        iapManager = GetComponent<IapManager>();
        giftMgr = GetComponent<GiftMgr>();
    }

    /// <summary>
    /// 初始化游戏场景：参数随机、数据列表、内购、视图、数据和存档版本。
    /// </summary>
    private void Start() {
        // This starting instance is replaced on the first loop pass.
        StageParameters oriStagePara = new StageParameters();
        // This appends 8 × 100 = 800 entries, and stageRandomList needs at least 8 rows of 100
        // indices. Each new entry copies the fields of the entry at stageRandomList[z][i]; for
        // example, index 5 copies stageParam[5]. The copy lands at the original count plus
        // z*100+i.
        for (int z = 0; z < 8; z++) {
            for (int i = 0; i < 100; i++) {
                oriStagePara = OGTuner.stageParam[OGTuner.globalParam.stageRandomList[z][i]];
                OGTuner.stageParam.Add(new StageParameters() {
                    shotSpeedChange = oriStagePara.shotSpeedChange,
                    angleList = oriStagePara.angleList,
                    showingTime = oriStagePara.showingTime,
                    hidingTime = oriStagePara.hidingTime,
                    shotLight = oriStagePara.shotLight,
                    extraKnifeTime = oriStagePara.extraKnifeTime,
                    shotTop = oriStagePara.shotTop,
                    extraKnife = oriStagePara.extraKnife,
                    timer = oriStagePara.timer,
                    targetSize = oriStagePara.targetSize,
                    shotReverse = oriStagePara.shotReverse,
                    reverseTime = oriStagePara.reverseTime,
                    speedSwitchTime = oriStagePara.speedSwitchTime,
                    rotateSpeedMin = oriStagePara.rotateSpeedMin,
                    rotateSpeedMax = oriStagePara.rotateSpeedMax,
                    space = oriStagePara.space,
                    staticKnifeCount = oriStagePara.staticKnifeCount,
                    knifeLeft = oriStagePara.knifeLeft
                });
            }
        }

        // Both branches pad the saved list to exactly 1000 records, each new record having
        // coinLeft -1, and keep any existing records. For example, a save with 600 records gets
        // 400 appended. A list that already has 1000 or more records is left as it is.
        if (TechMgr.Datastore.GameDb.stageDataList == null) {
            TechMgr.Datastore.GameDb.stageDataList = new List<StageData>();
            while (TechMgr.Datastore.GameDb.stageDataList.Count < 1000) {
                TechMgr.Datastore.GameDb.stageDataList.Add(new StageData() { stageTimer = 0, failCount = 0, coinLeft = -1, coinEarned = 0, storeEnterCount = 0 });
            }
        }
        else if (TechMgr.Datastore.GameDb.stageDataList.Count < 1000) {
            while (TechMgr.Datastore.GameDb.stageDataList.Count < 1000) {
                TechMgr.Datastore.GameDb.stageDataList.Add(new StageData() { stageTimer = 0, failCount = 0, coinLeft = -1, coinEarned = 0, storeEnterCount = 0 });
            }
        }

        // Start runs after Awake on this object, so the cached static references are set before
        // these Init calls run in this order.
        iapManager.Init();
        giftMgr.Init();
        view.Init();
        model.Init();
        // A version of 0 is only raised to 1; no data is converted here.
        if (TechMgr.Datastore.GameDb.gameDbSchemaVersion == 0) {
            TechMgr.Datastore.GameDb.gameDbSchemaVersion = 1;
        }
    }

    /// <summary>
    /// 监听Esc键按下，根据当前所在场景执行对应的关闭或返回操作。
    /// </summary>
    private void Update() {
        // Unity also reports the Android back button as KeyCode.Escape.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            // Any state that has no case below also does nothing.
            if (GameStatus.stayInScene == StayInScene.None) {
                return;
            }
            switch (GameStatus.stayInScene) {
                case StayInScene.Game:
                    Menu.instance.OnMenuBtnDown();
                    break;
                case StayInScene.Home:
                    // Application.Quit has no effect in the editor.
                    Application.Quit();
                    break;
                case StayInScene.Iap:
                    iapManager.OnCloseBtnDown();
                    break;
                case StayInScene.Menu:
                    Menu.instance.OnCancel(true);
                    break;
                case StayInScene.Store:
                    storeCtrl.OnExitBtnDown();
                    break;
                case StayInScene.Intro:
                    ctrl.OnIntroOkBtnDown();
                    break;
                case StayInScene.Worm:
                    ctrl.OnWormNoBtnDown();
                    break;
                case StayInScene.BossReward:
                    ctrl.OnBossExitBtnDown();
                    break;
                case StayInScene.Fail:
                    ctrl.TapScreen();
                    break;
                case StayInScene.Revive:
                    ctrl.OnReviveAnimationPointerDown();
                    break;
                case StayInScene.Credits:
                    Menu.instance.OnCreditsBtnClick();
                    break;
            }
        }
    }
    #endregion Methods
}
