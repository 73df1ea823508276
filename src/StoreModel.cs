/*
 * Runs the in-game store screen. It tracks which fruit, knife or wall tab is open and which frame
 * is clicked or selected. It animates opening and closing, the selection highlight, the buy and
 * select buttons, a new-knife reminder banner, a new-item reveal and a worm coin button, mostly
 * with LeanTween and coroutines started by name. Saved data lives in TechMgr.Datastore.GameDb, and
 * views are reached through static GameScene fields. Init runs before the store opens. OpenStore
 * appends a store session and starts its per-second timer; CloseStore waits for canCloseStore,
 * stops that timer and starts the usage timer for the selected frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StoreModel : MonoBehaviour
{

    #region 參照

    /// <summary>
    /// Reads and writes the static GameScene field directly, so a set here replaces the view that
    /// every other user of GameScene.storeView sees.
    /// </summary>
    private StoreView View { get => GameScene.storeView; set => GameScene.storeView = value; }

    /// <summary>
    /// Same pass-through as View, backed by GameScene.storeCtrl; Init uses it to hook the scroll
    /// listener.
    /// </summary>
    private StoreController Ctrl { get => GameScene.storeCtrl; set => GameScene.storeCtrl = value; }

    #endregion

    public int totalItemCount;
    public int totalItemPrice;
    public bool canHideNewItem;
    public bool isReminderShowing;
    public float bannerObjX;

    /// <summary>
    /// The item object currently highlighted, taken as child 1 of the clicked frame in
    /// SelectFrameSwitch. SelectAnimation loops tweens on it until the next switch cancels them.
    /// </summary>
    public GameObject selectedItem;
    /// <summary>
    /// Rotation and scale of selectedItem captured before it starts looping, so SelectFrameSwitch
    /// can put it back at rest when another frame is chosen.
    /// </summary>
    private Quaternion selectedItemQ;
    private Vector3 selectedItemScale;
    /// <summary>
    /// Tracks which of the two button groups is up, so the buy and select groups are never both
    /// shown and HideBtn only moves the one that is visible.
    /// </summary>
    private bool isSelectBtnShowing;
    private bool isBuyBtnShowing;

    /// <summary>
    /// Per-tab clicked frame; OpenStore resets all three to the saved selection, and
    /// clickedNowFrameOrder picks one by nowTag.
    /// </summary>
    public int _clickedFruitFrameOrder;
    public int _clickedKnifeFrameOrder;
    public int _clickedWallFrameOrder;

    /// <summary>
    /// Resting local positions captured once in Init. The entry and reminder slides move to offsets
    /// from these and settle back on them.
    /// </summary>
    private Vector3 itemNameLineLPos;
    private Vector3 itemBoxObjLPos;

    public bool canOpenStore = true;

    public List<int> lockedItemPriceList = new List<int>();
    /// <summary>
    /// Flips after each item-name change so the name text alternates the side it slides out to and
    /// in from.
    /// </summary>
    private bool textMoveRight = true;
    public bool isDialogBoxHiding;

    /// <summary>
    /// World positions of the new tag and its shadow, taken in Init. OpenStore and CloseStore
    /// restore the Y from these after the bobbing tutorial has moved them.
    /// </summary>
    public Vector3 newTagPos;
    public Vector3 newTagShadowPos;

    /// <summary>
    /// Scratch value for the banner's nudge target in HideReminder.
    /// </summary>
    private float xTmp;

    private StoreState _currentState;

    #region Boss

    /// <summary>
    /// Maps an index of 0 to 9 to a fixed knife order through the table below; any other input
    /// returns -1. For example, 4 returns 27 and 10 returns -1.
    /// </summary>
    public int BossKnifeOrder(int originOrder)
    {
        switch (originOrder)
        {
            case 0: return 3;
            case 1: return 9;
            case 2: return 12;
            case 3: return 21;
            case 4: return 27;
            case 5: return 6;
            case 6: return 24;
            case 7: return 18;
            case 8: return 15;
            case 9: return 30;
            default: return -1;
        }
    }

    /// <summary>
    /// Saved selection for the open tab, read from and written to GameDb. An unknown tag reads 0,
    /// and a write with an unknown tag is dropped.
    /// </summary>
    public int selectedNowFrame
    {
        get
        {

            switch (nowTag)
            {
                case NowStoreTag.Fruit: return TechMgr.Datastore.GameDb.selectedFruitFrame;
                case NowStoreTag.Knife: return TechMgr.Datastore.GameDb.selectedKnifeFrame;
                case NowStoreTag.Wall: return TechMgr.Datastore.GameDb.selectedWallFrame;
                default: return 0;
            }
        }
        set
        {
            switch (nowTag)
            {
                case NowStoreTag.Fruit: TechMgr.Datastore.GameDb.selectedFruitFrame = value; break;
                case NowStoreTag.Knife: TechMgr.Datastore.GameDb.selectedKnifeFrame = value; break;
                case NowStoreTag.Wall: TechMgr.Datastore.GameDb.selectedWallFrame = value; break;
            }
        }
    }

    /// <summary>
    /// Unsaved clicked order for the open tab, routed to one of the three backing fields. An
    /// unknown tag reads 0 and ignores writes.
    /// </summary>
    public int clickedNowFrameOrder
    {
        get
        {
            switch (nowTag)
            {
                case NowStoreTag.Fruit: return _clickedFruitFrameOrder;
                case NowStoreTag.Knife: return _clickedKnifeFrameOrder;
                case NowStoreTag.Wall: return _clickedWallFrameOrder;
                default: return 0;
            }
        }
        set
        {
            switch (nowTag)
            {
                case NowStoreTag.Fruit: _clickedFruitFrameOrder = value; break;
                case NowStoreTag.Knife: _clickedKnifeFrameOrder = value; break;
                case NowStoreTag.Wall: _clickedWallFrameOrder = value; break;
            }
        }
    }

    /// <summary>
    /// Frame list of the open tab held on the view. Unlike the other tab properties, every tag
    /// other than Fruit or Knife falls back to the wall list when read.
    /// </summary>
    public List<StoreView.FrameList> nowFrameList
    {
        get
        {
            switch (nowTag)
            {
                case NowStoreTag.Fruit: return View.fruitFrameList;
                case NowStoreTag.Knife: return View.knifeFrameList;
                default: return View.wallFrameList;
            }
        }
        set
        {
            switch (nowTag)
            {
                case NowStoreTag.Fruit: View.fruitFrameList = value; break;
                case NowStoreTag.Knife: View.knifeFrameList = value; break;
                case NowStoreTag.Wall: View.wallFrameList = value; break;
            }
        }
    }

    private NowStoreTag _nowTag;

    /// <summary>
    /// Setting a tag also restarts the idle wobble of the tab buttons. Each tab's tweens are
    /// cancelled and its scale reset, then a delayed bounce is queued on it. The delays are 11, 10
    /// and 9 s, so the tabs do not pulse together. Finally the chosen tab's tweens are cancelled,
    /// so only the other two wobble. Assigning the same tag again, as OpenStore does, simply
    /// restarts the cycle.
    /// </summary>
    public NowStoreTag nowTag
    {
        set
        {
            _nowTag = value;

            // LeanTween.cancel on a GameObject clears every tween tied to it, including the
            // delayed call queued below, so repeated sets do not stack bounces.
            LeanTween.cancel(View.storeTab[0].tabObj);
            View.storeTab[0].tabTransform.localScale = Vector3.one;
            LeanTween.cancel(View.storeTab[1].tabObj);
            View.storeTab[1].tabTransform.localScale = Vector3.one;
            LeanTween.cancel(View.storeTab[2].tabObj);
            View.storeTab[2].tabTransform.localScale = Vector3.one;

            // The bounce stretches Y to 1.2 and back, then does a smaller 1.1 pulse. The delayed
            // call itself is set to loop, so the pair recurs until cancelled.
            LeanTween.delayedCall(View.storeTab[0].tabObj, 11f, () => 
            {
                LeanTween.scaleY(View.storeTab[0].tabObj, 1.2f, 0.24f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(1)
                    .setOnComplete(() => 
                    {
                        LeanTween.scaleY(View.storeTab[0].tabObj, 1.1f, 0.2f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(1);
                    });    
            }).setLoopPingPong(-1);

            LeanTween.delayedCall(View.storeTab[1].tabObj, 10f, () =>
            {
                LeanTween.scaleY(View.storeTab[1].tabObj, 1.2f, 0.24f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(1)
                    .setOnComplete(() =>
                    {
                        LeanTween.scaleY(View.storeTab[1].tabObj, 1.1f, 0.2f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(1);
                    });
            }).setLoopPingPong(-1);

            LeanTween.delayedCall(View.storeTab[2].tabObj, 9f, () =>
            {
                LeanTween.scaleY(View.storeTab[2].tabObj, 1.2f, 0.24f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(1)
                .setOnComplete(() =>
                {
                    LeanTween.scaleY(View.storeTab[2].tabObj, 1.1f, 0.2f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(1);
                });
            }).setLoopPingPong(-1);

            // The storeTab index is the enum's integer value, so storeTab must stay in
            // Fruit/Knife/Wall enum order.
            LeanTween.cancel(View.storeTab[(int)value].tabObj);
            View.storeTab[(int)value].tabTransform.localScale = Vector3.one;
        }

        get => _nowTag;
    }

    /// <summary>
    /// Saved per-tab flags. OpenStore reads index 0 and 1 to decide whether to show or destroy the
    /// new-tab marker.
    /// </summary>
    public bool[] isStoreTagActived
    {
        get => TechMgr.Datastore.GameDb.isStoreTagActived;
        set => TechMgr.Datastore.GameDb.isStoreTagActived = value;
    }

    #endregion

    #region Initialize

    /// <summary>
    /// Must run before OpenStore or ShowStoreReminderIfConditionOk. The positions captured here are
    /// the anchors later slides return to, so they must be read before any tween moves these
    /// objects.
    /// </summary>
    public void Init()
    {
        //初始化
        itemBoxObjLPos = View.reminder.itemBoxObj.transform.localPosition;
        itemNameLineLPos = View.itemNameLineObj.transform.localPosition;
        newTagPos = View.newTag.transform.position;
        newTagShadowPos = View.newTagShadow.transform.position;

        // Saved lists are seeded or rebuilt before anything below reads the selected frames from
        // GameDb.
        InitNoData();
        
        // The scroll listener is only attached while the player holds three or fewer items in
        // total across fruit, knife and wall. CloseStore uses the same test to fade the dialog.
        if(TechMgr.Datastore.GameDb.holdFruitCount + TechMgr.Datastore.GameDb.holdKnifeCount + TechMgr.Datastore.GameDb.holdWallCount <= 3)
        {
            View.scrollView.onValueChanged.AddListener(Ctrl.OnScrollValueChange);
        }

        // The saved frame number is passed minus one, the same offset CloseStore uses for all
        // three tabs; a saved wall frame of 2 sets wall 1.
        GameScene.model.DirectSetWall(TechMgr.Datastore.GameDb.selectedWallFrame - 1);
    }
    

    /// <summary>
    /// Builds default saved store data. The sold flags are seeded on first install, detected by an
    /// empty or null fruit list. The three frame data lists are rebuilt when the fruit one is
    /// missing or short.
    /// </summary>
    private void InitNoData()
    {
        //初次安裝
        if (TechMgr.Datastore.GameDb.isSoldFruitFrame == null 
            || TechMgr.Datastore.GameDb.isSoldFruitFrame.Count == 0)
        {
            // Each sold list starts with two fixed entries, then gets one false per set. With 5
            // target sets the fruit list ends with 7 entries. Knives get three per knife set, so 4
            // knife sets add 12.
            TechMgr.Datastore.GameDb.isSoldFruitFrame = new List<bool>() { false, true };
            TechMgr.Datastore.GameDb.isSoldKnifeFrame = new List<bool>() { false, true };
            TechMgr.Datastore.GameDb.isSoldWallFrame = new List<bool>() { false, true };

            for (int i = 1; i <= GameScene.view.targetSetList.Count; i++)
            {
                TechMgr.Datastore.GameDb.isSoldFruitFrame.Add(false);
            }

            for (int i = 1; i <= GameScene.view.knifeSetList.Count * 3; i++)
            {
                TechMgr.Datastore.GameDb.isSoldKnifeFrame.Add(false);
            }

            for (int i = 1; i <= GameScene.view.wallSetList.Count; i++)
            {
                TechMgr.Datastore.GameDb.isSoldWallFrame.Add(false);
            }
        }

        //垃圾守門員
        if (TechMgr.Datastore.GameDb.fruitFrameDataList == null
            || TechMgr.Datastore.GameDb.fruitFrameDataList.Count < GameScene.view.targetSetList.Count)
        {
            TechMgr.Datastore.GameDb.fruitFrameDataList = new List<FrameData>();
            // The loop bound is inclusive, so it adds Count + 1 entries: 5 target sets give
            // indices 0 to 5. The global fruit item list must therefore hold at least Count + 1
            // items. The same holds for knives at Count * 3 + 1 and for walls.
            for (int i = 0; i <= GameScene.view.targetSetList.Count; i++)
            {
                TechMgr.Datastore.GameDb.fruitFrameDataList.Add(new FrameData() { sku = OGTuner.globalParam.fruitItemList[i].sku, itemAnalyticsOrder = -1 });
            }

            TechMgr.Datastore.GameDb.knifeFrameDataList = new List<FrameData>();
            for (int i = 0; i <= GameScene.view.knifeSetList.Count * 3; i++)
            {
                TechMgr.Datastore.GameDb.knifeFrameDataList.Add(new FrameData() { sku = OGTuner.globalParam.knifeItemList[i].sku, itemAnalyticsOrder = -1 });
            }

            TechMgr.Datastore.GameDb.wallFrameDataList = new List<FrameData>();
            for (int i = 0; i <= GameScene.view.wallSetList.Count; i++)
            {
                TechMgr.Datastore.GameDb.wallFrameDataList.Add(new FrameData() { sku = OGTuner.globalParam.wallItemList[i].sku, itemAnalyticsOrder = -1 });
            }
        }
    }

    #endregion

    #region Main Method

    /// <summary>
    /// Moves the shared highlight to a frame. The base goes first, behind everything, and the
    /// select frame goes near the end, all stretched to fill the parent by zeroing offsets. The
    /// previous item is returned to rest and the new item recorded. The name text is then swapped
    /// with a slide while canCloseStore is held false.
    /// </summary>
    public void SelectFrameSwitch(Transform parent)
    {
        View.selectBase.transform.SetParent(parent);
        View.selectBase.transform.SetAsFirstSibling();

        View.selectFrameTransform.SetParent(parent);
        // Counted after the reparent: with 6 children the frame goes to index 3, and with 4
        // children to index 2. This keeps one or two trailing children above it.
        if (View.selectFrameTransform.parent.childCount > 5)
            View.selectFrameTransform.SetSiblingIndex(View.selectFrameTransform.parent.childCount - 3);
        else
            View.selectFrameTransform.SetSiblingIndex(View.selectFrameTransform.parent.childCount - 2);

        View.selectBase.GetComponent<RectTransform>().offsetMin = Vector2.zero;
        View.selectBase.GetComponent<RectTransform>().offsetMax = Vector2.zero;

        View.selectFrameRectTransform.offsetMin = Vector2.zero;
        View.selectFrameRectTransform.offsetMax = Vector2.zero;

        if(selectedItem != null)
        {
            // Stops the looping select tween before restoring the captured pose; otherwise the
            // tween would overwrite the restored values on its next update.
            LeanTween.cancel(selectedItem);
            selectedItem.transform.rotation = selectedItemQ;
            selectedItem.transform.localScale = selectedItemScale;
        }

        // With the base moved to index 0, the frame's original first child sits at index 1.
        // ShowNewItem restores its item to this slot.
        selectedItem = parent.GetChild(1).gameObject;
        selectedItemScale = selectedItem.transform.localScale;
        selectedItemQ = selectedItem.transform.rotation;

        // CloseStore waits on this flag, so the store cannot close mid-swap; it is set back only
        // when the text finishes sliding in.
        canCloseStore = false;

        // Slides the name to world x -10 (or 10) and changes the text. It then jumps to the
        // opposite side and slides back to 0, so consecutive switches alternate direction.
        LeanTween.moveX(View.itemNameText.gameObject, textMoveRight ? -10 : 10, 0.2f).setEase(LeanTweenType.easeInSine).setOnComplete(() => 
        {
            View.itemNameText.text = selectedItem.name;
            View.itemNameText.transform.position = new Vector3(textMoveRight ? 10 : -10, View.itemNameText.transform.position.y, 0);
            LeanTween.moveX(View.itemNameText.gameObject, 0, 0.2f).setEase(LeanTweenType.easeOutSine).setOnComplete(() => 
            {
                canCloseStore = true;
            });
            textMoveRight = !textMoveRight;
        });
    }

    /// <summary>
    /// Brings up the buy group and retracts the select group if it is up. The flag is set at once,
    /// but the pop-in starts 0.1 s later. A second call while the group is showing does nothing.
    /// </summary>
    public void ShowBuyBtn()
    {
        if (isBuyBtnShowing == false)
        {
            isBuyBtnShowing = true;
            LeanTween.delayedCall(0.1f, () => 
            {
                // Y is reset to -95 because HideBtn leaves the group at -545. The scale starts at
                // zero width and grows to 1.3.
                View.BuyBtnGroupObj.transform.localPosition = new Vector3(View.BuyBtnGroupObj.transform.localPosition.x, -95f, 0f);
                View.BuyBtnGroupObj.transform.localScale = new Vector3(0f, 0.65f, 1f);
                LeanTween.scale(View.BuyBtnGroupObj, new Vector3(1.3f, 1.3f, 1f), 0.2f)
                    .setEase(LeanTweenType.easeInSine);
            });

            if(isSelectBtnShowing == true)
            {
                LeanTween.scale(View.SelectBtnGroupObj, new Vector3(0f, 0.65f, 1f), 0.2f)
                    .setEase(LeanTweenType.easeInSine);
                isSelectBtnShowing = false;
            }
        }
    }

    /// <summary>
    /// Mirror of ShowBuyBtn with the two groups swapped; between them at most one group counts as
    /// showing.
    /// </summary>
    public void ShowSelectBtn()
    {
        if (isSelectBtnShowing == false)
        {
            isSelectBtnShowing = true;
            LeanTween.delayedCall(0.1f, () =>
            {
                View.SelectBtnGroupObj.transform.localPosition = new Vector3(View.SelectBtnGroupObj.transform.localPosition.x, -95f, 0f);
                View.SelectBtnGroupObj.transform.localScale = new Vector3(0f, 0.65f, 1f);
                LeanTween.scale(View.SelectBtnGroupObj, new Vector3(1.3f, 1.3f, 1f), 0.2f)
                    .setEase(LeanTweenType.easeInSine);
            });

            if (isBuyBtnShowing == true)
            {
                LeanTween.scale(View.BuyBtnGroupObj, new Vector3(0f, 0.65f, 1f), 0.2f)
                    .setEase(LeanTweenType.easeInSine);
                isBuyBtnShowing = false;
            }
        }
    }

    /// <summary>
    /// Hides by sliding down to local Y -545 rather than scaling, and clears both flags, so the
    /// next Show call restarts the pop-in.
    /// </summary>
    public void HideBtn()
    {
        if (isBuyBtnShowing == true)
        {
            LeanTween.moveLocalY(View.BuyBtnGroupObj, -545f, 0.3f)
                .setEase(LeanTweenType.easeInSine);
            isBuyBtnShowing = false;
        }

        if(isSelectBtnShowing == true)
        {
            LeanTween.moveLocalY(View.SelectBtnGroupObj, -545f, 0.3f)
                .setEase(LeanTweenType.easeInSine);
            isSelectBtnShowing = false;
        }
    }

    /// <summary>
    /// Parents the tick to the select frame and places it one corner-offset away. The offset is
    /// fixedCellSizeX / 320 world units, so a cell width of 320 gives 1 unit. Knife goes left and
    /// down; fruit and wall go right and down.
    /// </summary>
    public void SwitchTick()
    {
        View.tick.transform.SetParent(View.selectFrameTransform);

        switch (nowTag)
        {
            case NowStoreTag.Knife:
                View.tick.transform.position = new Vector3(View.selectFrameTransform.position.x - View.fixedCellSizeX / 320f, View.selectFrameTransform.position.y - View.fixedCellSizeX / 320f, 0f);
                break;

            case NowStoreTag.Fruit:
                View.tick.transform.position = new Vector3(View.selectFrameTransform.position.x + View.fixedCellSizeX / 320f, View.selectFrameTransform.position.y - View.fixedCellSizeX / 320f, 0f);
                break;

            case NowStoreTag.Wall:
                View.tick.transform.position = new Vector3(View.selectFrameTransform.position.x + View.fixedCellSizeX / 320f, View.selectFrameTransform.position.y - View.fixedCellSizeX / 320f, 0f);
                break;
        }
    }

    /// <summary>
    /// Opens the store. It prepares state and the session record synchronously, then slides the
    /// panel in. Once the slide ends it drops the top bar, bounces the name line and unlocks the
    /// screen. It also hides the game canvases, sets up the new-tab marker and may start the worm.
    /// _entry is stored as the session's entry button.
    /// </summary>
    public void OpenStore(int _entry)
    {
        //商城開啟時
        View.topGroup.SetActive(true);
        // Integer Random.Range excludes the upper bound, so with VideoRewardCoins of 20 the worm
        // reward is 25 to 29.
        OGTuner.globalParam.WormRewardCoins = Random.Range(OGTuner.globalParam.VideoRewardCoins + 5, OGTuner.globalParam.VideoRewardCoins + 10);
        // Reassigning the current tag reruns the setter, restarting the tab wobble with the open
        // tab left still.
        nowTag = _nowTag;
        GameStatus.stayInScene = StayInScene.Null;
        GameScene.model.PauseAll();

        // Clicked orders start each visit from the saved selection, so an unsaved click from a
        // previous visit is forgotten.
        _clickedFruitFrameOrder = TechMgr.Datastore.GameDb.selectedFruitFrame;
        _clickedKnifeFrameOrder = TechMgr.Datastore.GameDb.selectedKnifeFrame;
        _clickedWallFrameOrder = TechMgr.Datastore.GameDb.selectedWallFrame;

        // Children of the store canvas's second child are all switched on except the named ones.
        // CloseStore switches the same set off.
        foreach (Transform key in GameScene.instance.StoreCanvas.transform.GetChild(1))
        {
            if (key.name != "Enter Button" && key.name != "New Item Anime")
            {
                key.gameObject.SetActive(true);
            }
        }

        foreach (Transform key in GameScene.instance.StoreCanvas.transform)
        {
            if (key.name != "View.panel" && key.name != "Coin Count Img" && key.name != "Reminder Group" && key.name != "Notice Box")
            {
                key.gameObject.SetActive(true);
            }
        }

        // Counts visits per stage, indexed by the current stage order in GameDb.
        TechMgr.Datastore.GameDb.stageDataList[TechMgr.Datastore.GameDb.nowStageOrder].storeEnterCount++;

        View.panel.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
        View.itemNameLineObj.transform.localPosition = new Vector3(0f, itemNameLineLPos.y - 1500f, 1f);

        LeanTween.moveLocalX(View.panel, 0, 0.4f).setEase(LeanTweenType.easeOutCubic).setOnComplete(() =>
        {
            GameScene.view.coinText.color = Color.white;
            // Animates the top group's top offset from 360 to 0, lowering the bar into place;
            // CloseStore runs the reverse.
            LeanTween.value(View.topGroup,
                    (float value) =>
                    {
                        View.topGroup.GetComponent<RectTransform>().offsetMax = new Vector2(0f, value);
                    },
                    360f, 0f, 0.2f)
                    .setEase(LeanTweenType.easeOutCubic);
            LeanTween.moveLocalY(View.itemNameLineObj, itemNameLineLPos.y + 40f, 0.3f)
                .setEase(LeanTweenType.easeOutSine)
                .setOnComplete(() => 
                {
                    Scenes.ScreenLock(false);
                    GameStatus.stayInScene = StayInScene.Store;

                    GameScene.instance.MainCanvas.gameObject.SetActive(false);
                    GameScene.instance.RotateCanvas.gameObject.SetActive(false);
                    GameScene.instance.wallCanvas.gameObject.SetActive(false);

                    LeanTween.moveLocalY(View.itemNameLineObj, itemNameLineLPos.y , 0.1f).setEase(LeanTweenType.easeInOutSine);

                    // Tab 0 and 1 both active: the marker is destroyed for good and its tutorial
                    // stopped. Only tab 0 active: the marker is moved to a screen-scaled X.
                    // Neither active: it is centred at X 0.
                    if (isStoreTagActived[0])
                    {
                        if (isStoreTagActived[1])
                        {
                            StopCoroutine("TabTutorial");

                            Destroy(View.newTag);
                            Destroy(View.newTagShadow);
                        }
                        else
                        {
                            // The X scales 3.5 by the screen width-to-height ratio relative to the
                            // default canvas ratio, so the marker tracks the same tab across
                            // aspect ratios.
                            View.newTag.transform.position = new Vector3(3.5f * (Screen.width / (Screen.height / GameStatus.canvasDefaultHeight)) / GameStatus.canvasDefaultWidth, newTagPos.y, 0f);
                            View.newTagShadow.transform.position = new Vector3(3.5f * (Screen.width / (Screen.height / GameStatus.canvasDefaultHeight)) / GameStatus.canvasDefaultWidth, newTagShadowPos.y, 0f);

                            View.newTag.SetActive(true);
                            View.newTagShadow.SetActive(true);
                        }
                    }
                    else
                    {
                        View.newTag.transform.position = new Vector3(0f, newTagPos.y, 0f);
                        View.newTagShadow.transform.position = new Vector3(0f, newTagShadowPos.y, 0f);

                        View.newTag.SetActive(true);
                        View.newTagShadow.SetActive(true);
                    }

                    // The worm is forced on the third session and has a 1 in 4 chance on later
                    // ones (Random.Range(0, 4) returns 0 to 3). With fewer sessions the flag keeps
                    // whatever value it already had.
                    if (TechMgr.Datastore.GameDb.storeSessionList.Count == 3)
                    {
                        GameStatus.canShowWorm = true;
                    }
                    else if (TechMgr.Datastore.GameDb.storeSessionList.Count > 3)
                    {
                        GameStatus.canShowWorm = Random.Range(0, 4) == 0;
                    }

                    if (GameStatus.canShowWorm && TechMgr.Datastore.GameDb.todayVideoShowCount < TechMgr.Remote.Config.AdVideoWatchLimitPerDay)
                    {
                        StartCoroutine("WormAnimation");
                    }
                });

            SwitchTick();
        });

        // The session is appended before the panel finishes sliding. StoreSessionTimer and
        // WormAnimation both address it as the last element.
        TechMgr.Datastore.GameDb.storeSessionList.Add(new StoreSession()
        {
            openOnStageNum = TechMgr.Datastore.GameDb.nowStageOrder,
            entryButton = _entry,
            isChangedTag = false,
            fruitFrame_BuyOrderList = new List<int>(),
            fruitFrame_BuySkuList = new List<string>(),
            knifeFrame_BuyOrderList = new List<int>(),
            knifeFrame_BuySkuList = new List<string>(),
            wallFrame_BuyOrderList = new List<int>(),
            wallFrame_BuySkuList = new List<string>(),
            fruitFrame_ChangeOrder = -1,
            fruitFrame_ChangeSku = string.Empty,
            knifeFrame_ChangeOrder = -1,
            knifeFrame_ChangeSku = string.Empty,
            wallFrame_ChangeOrder = -1,
            wallFrame_ChangeSku = string.Empty,
            sessionDuration = 0
        });

        StartCoroutine("StoreSessionTimer");

        // Usage time for a frame is not counted while the store is open; CloseStore restarts it.
        StopCoroutine("FrameUsedTimer");

        // Highlights the saved frame of the open tab; it also sets canCloseStore false until the
        // name slide completes.
        SelectFrameSwitch(nowFrameList[selectedNowFrame].self.transform);

        // Checked after the animation callbacks are queued. A marker destroyed on an earlier visit
        // stays null, so the tutorial is not restarted.
        if(View.newTag != null)
            StartCoroutine("TabTutorial");

        var storeEnterTag = GameScene.iapManager.btn.GetComponent<Image>();
        // Dims the store entry button to dark grey while inside; CloseStore restores it to
        // UITextColor.
        storeEnterTag.color = new Color(0.2470588f, 0.2470588f, 0.2470588f, 1f);


        if (GameStatus.canSkipStoreTutorial == false)
        {
            GameStatus.canSkipStoreTutorial = true;
        }
    }

    /// <summary>
    /// Starts an endless ping-pong on selectedItem: knives rock 15 degrees about Z, fruit and walls
    /// grow to 1.2 times. It runs until SelectFrameSwitch cancels it and restores the captured
    /// pose.
    /// </summary>
    public void SelectAnimation(Transform parent)
    {
        switch (nowTag)
        {
            case NowStoreTag.Knife:
                LeanTween.rotateZ(selectedItem, selectedItemQ.eulerAngles.z + 15f, 0.5f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(-1);
                break;

            case NowStoreTag.Fruit:
                LeanTween.scale(selectedItem, selectedItem.transform.localScale * 1.2f, 0.5f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(-1);
                break;

            case NowStoreTag.Wall:
                LeanTween.scale(selectedItem, selectedItem.transform.localScale * 1.2f, 0.5f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(-1);
                break;
        }
    }

    /// <summary>
    /// Marks a frame as sold in the UI: hides its price and clears the material on the item image.
    /// The image is on the item itself or, when missing there, on its child 1.
    /// </summary>
    public void SetSoldFrame(StoreView.FrameList frameList)
    {
        frameList.priceText.gameObject.SetActive(false);

        //有些勾格子是本來就沒有，必須用getcomponent才知道
        if (frameList.itemObj.GetComponent<Image>() != null)
        {
            frameList.itemObj.GetComponent<Image>().material = null;
        }
        else
        {
            frameList.itemObj.transform.GetChild(1).GetComponent<Image>().material = null;
        }
    }

    /// <summary>
    /// Shows the new-knife reminder once per entry of the app-time thresholds list. Each shown
    /// reminder uses the next threshold and the next knife in the reminder order list.
    /// </summary>
    public void ShowStoreReminderIfConditionOk()
    {
        // Once every threshold has been used, no further reminder is shown.
        if(TechMgr.Datastore.GameDb.reminderShowCount >= OGTuner.globalParam.NewKnifePromptWhenAppTimeMinutesReachList.Count)
        {
            return;
        }

        // At stage 33, before any reminder has appeared, the app-time check is skipped and the
        // first reminder shows at once.
        if (GameScene.model.nowStageOrder == 33 && TechMgr.Datastore.GameDb.reminderShowCount == 0)
        {

        }
        else
        {
            // The threshold is in minutes and app time in seconds. A threshold of 5 needs more
            // than 300 s of app time; at exactly 300 s the reminder stays hidden.
            if (OGTuner.globalParam.NewKnifePromptWhenAppTimeMinutesReachList[TechMgr.Datastore.GameDb.reminderShowCount] * 60 >= TechMgr.Stats.AppTimeInSeconds)
            {
                return;
            }
        }

        isReminderShowing = true;

        View.reminder.groupObj.SetActive(true);

        // Destroys any copy left from an earlier reminder so only one item sits in the box.
        if (View.reminder.itemBoxObj.transform.childCount != 0)
        {
            foreach (Transform key in View.reminder.itemBoxObj.transform)
            {
                Destroy(key.gameObject);
            }
        }

        // Copies the knife frame's item chosen for this reminder and stretches it to the box. The
        // copy gets the default material, so it never carries a sold or locked material from the
        // list.
        View.reminderItem = Instantiate(View.knifeFrameList[OGTuner.globalParam.newKnifeReminderShowKnifeOrder[TechMgr.Datastore.GameDb.reminderShowCount]].itemObj, View.reminder.itemBoxObj.transform);
        View.reminderItem.GetComponent<RectTransform>().offsetMin = Vector2.zero;
        View.reminderItem.GetComponent<RectTransform>().offsetMax = Vector2.zero;
        View.reminderItem.transform.GetChild(1).GetComponent<Image>().material = GameScene.view.defaultMaterial;

        LeanTween.cancel(View.reminderItem);
        Quaternion qTmp = View.reminderItem.transform.rotation;
        LeanTween.rotateZ(View.reminderItem, qTmp.z + 15f, 0.5f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(-1);

        // The banner slides 1000 right of its base X. After 0.4 s the item box overshoots to +1220
        // and settles at +1120. Seven seconds after settling, HideReminder runs on its own.
        LeanTween.moveLocalX(View.reminder.bannerObj, bannerObjX + 1000f, 0.8f).setEase(LeanTweenType.easeOutSine);
        View.reminder.itemBoxObj.transform.localPosition = itemBoxObjLPos;
        LeanTween.delayedCall(0.4f, () => 
        {
            LeanTween.moveLocalX(View.reminder.itemBoxObj, itemBoxObjLPos.x + 1220f, 0.3f).setEase(LeanTweenType.easeOutSine).setOnComplete(()=> 
            {
                LeanTween.moveLocalX(View.reminder.itemBoxObj, itemBoxObjLPos.x + 1120f, 0.2f).setEase(LeanTweenType.easeInOutSine).setOnComplete(() => 
                {
                    LeanTween.delayedCall(7f, HideReminder);
                });
            });
        });
        
        LeanTween.alpha(View.reminder.shadowRT, 1f, 1f);
        StartCoroutine("LightRotate", View.reminder.lightTransform);

        // Incremented last, so the threshold and knife order above use the count from before this
        // reminder.
        ++TechMgr.Datastore.GameDb.reminderShowCount;
    }

    /// <summary>
    /// Retracts the reminder. Each call appends one false to reminderSelectedList, stops the item's
    /// rocking, nudges the banner 40 right, then slides it back to bannerObjX and hides the group.
    /// </summary>
    public void HideReminder()
    {
        isReminderShowing = false;
        TechMgr.Datastore.GameDb.reminderSelectedList.Add(false);

        LeanTween.cancel(View.reminderItem);
        
        xTmp = View.reminder.bannerObj.transform.localPosition.x + 40f;
        LeanTween.moveLocalX(View.reminder.bannerObj, xTmp, 0.15f).setEase(LeanTweenType.easeOutSine).setOnComplete(() => 
        {
            LeanTween.moveLocalX(View.reminder.bannerObj, bannerObjX, 0.4f).setEase(LeanTweenType.easeInSine).setOnComplete(() => 
            {
                View.reminder.groupObj.SetActive(false);
            });
        });
        LeanTween.alpha(View.reminder.shadowRT, 0f, 1f);
        // Stopping by name halts every LightRotate running on this component, including the
        // new-item light if it is spinning.
        StopCoroutine("LightRotate");
    }

    #endregion

    #region IE

    /// <summary>
    /// Adds one second of usage to the given frame entry each second until stopped by name.
    /// OpenStore stops it and CloseStore starts it again for the selected frame.
    /// </summary>
    private IEnumerator FrameUsedTimer(FrameData frameData)
    {
        while (true)
        {
            yield return WaitFor.s1;
            ++frameData.itemUsageDuration;
        }
    }

    /// <summary>
    /// Always increments the newest session, the one OpenStore appended, and runs until CloseStore
    /// stops it.
    /// </summary>
    private IEnumerator StoreSessionTimer()
    {
        while (true)
        {
            yield return WaitFor.s1;
            ++TechMgr.Datastore.GameDb.storeSessionList[TechMgr.Datastore.GameDb.storeSessionList.Count - 1].sessionDuration;
        }
    }

    /// <summary>
    /// Offsets the marker from its shadow, waits a second, then bobs it. Each cycle drops it onto
    /// the shadow and shrinks both to 0.5 in 0.4 s, then lifts it 40 above and grows both to 0.75
    /// in 1.2 s.
    /// </summary>
    private IEnumerator TabTutorial()
    {
        View.newTag.transform.localPosition = View.newTagShadow.transform.localPosition - new Vector3(10, -40, 0f);

        yield return WaitFor.s1;

        View.newTag.SetActive(true);
        View.newTagShadow.SetActive(true);
        while (View.newTag != null)
        {
            LeanTween.moveLocalY(View.newTag, View.newTagShadow.transform.localPosition.y, 0.4f).setEase(LeanTweenType.easeInOutSine);
            LeanTween.scale(View.newTag, new Vector3(0.5f, 0.5f, 1f), 0.4f).setEase(LeanTweenType.easeInOutSine);
            LeanTween.scale(View.newTagShadow, new Vector3(0.5f, 0.5f, 1f), 0.4f).setEase(LeanTweenType.easeInOutSine);
            yield return new WaitForSeconds(0.5f);

            // OpenStore may destroy the marker mid-cycle; a destroyed Unity object compares equal
            // to null, so the loop exits instead of tweening a dead object.
            if (View.newTag == null)
                break;

            LeanTween.moveLocalY(View.newTag, View.newTagShadow.transform.localPosition.y + 40f, 1.2f).setEase(LeanTweenType.easeInOutSine);
            LeanTween.scale(View.newTag, new Vector3(0.75f, 0.75f, 1f), 1.2f).setEase(LeanTweenType.easeInOutSine);
            LeanTween.scale(View.newTagShadow, new Vector3(0.75f, 0.75f, 1f), 1.2f).setEase(LeanTweenType.easeInOutSine);
            yield return new WaitForSeconds(1.2f);
        }
    }

    /// <summary>
    /// Reveals a newly obtained item. The item is borrowed into the reveal group, blown up with
    /// fixed offsets under a spinning light, and held until canHideNewItem turns true. It then
    /// shrinks back to its saved offsets and returns to its original parent and index. The screen
    /// is locked during the enter and exit transitions.
    /// </summary>
    private IEnumerator ShowNewItem(StoreView.FrameList obj)
    {
        Scenes.ScreenLock(true);

        View.scrollView.StopMovement();

        View.newItemAnime.groupObj.SetActive(true);

        foreach (Transform key in View.newItemAnime.groupObj.transform)
        {
            key.gameObject.SetActive(true);
        }

        StartCoroutine("LightRotate", View.newItemAnime.lightObj.transform);

        Transform objTransform = obj.itemObj.transform;
        // Parent, sibling index and offsets are saved before the move so the item can be put back
        // exactly where SelectFrameSwitch expects it.
        Transform parentTmp = objTransform.parent;
        int siblingTmp = objTransform.GetSiblingIndex();
        obj.itemObj.transform.SetParent(View.newItemAnime.groupObj.transform);

        RectTransform objRectTransform = obj.itemObj.GetComponent<RectTransform>();
        Vector2 minV = objRectTransform.offsetMin;
        Vector2 maxV = objRectTransform.offsetMax;

        objRectTransform.offsetMin = new Vector2(300f, 600f);
        objRectTransform.offsetMax = new Vector2(-300f, -510f);

        View.newItemAnime.bannerText.text = obj.itemObj.name;

        yield return new WaitForSeconds(0.5f);

        Scenes.ScreenLock(false);

        canHideNewItem = false;

        LeanTween.delayedCall(3f, () => 
        {
            canHideNewItem = true;
        });

        // The delayed call above sets the flag after 3 s, so the enlarged item stays up for at
        // least that long.
        yield return new WaitUntil(() => canHideNewItem);

        Scenes.ScreenLock(true);

        // Four value tweens each own one component of the offsets and rebuild the vector from the
        // current value of the other. This keeps them from overwriting each other over the 0.25 s.
        LeanTween.value(obj.itemObj,
            (float value) =>
            {
                objRectTransform.offsetMin = new Vector2(value, objRectTransform.offsetMin.y);
            },
            300f, minV.x, 0.25f);
        LeanTween.value(obj.itemObj,
            (float value) =>
            {
                objRectTransform.offsetMax = new Vector2(value, objRectTransform.offsetMax.y);
            },
            -300f, maxV.x, 0.25f);
        LeanTween.value(obj.itemObj,
            (float value) =>
            {
                objRectTransform.offsetMin = new Vector2(objRectTransform.offsetMin.x, value);
            },
            600, minV.y, 0.25f);
        LeanTween.value(obj.itemObj,
            (float value) =>
            {
                objRectTransform.offsetMax = new Vector2(objRectTransform.offsetMax.x, value);
            },
            -510f, maxV.y, 0.25f);

        StopCoroutine("LightRotate");

        // Switches off everything in the reveal group except the borrowed item, which must stay
        // active for its return.
        foreach (Transform key in View.newItemAnime.groupObj.transform)
        {
            if (key.gameObject != obj.itemObj)
            {
                key.gameObject.SetActive(false);
            }
        }

        yield return new WaitForSeconds(0.5f);

        Scenes.ScreenLock(false);

        obj.itemObj.transform.SetParent(parentTmp);
        // Back at its own index: above the highlight base, at child 1 where SelectFrameSwitch reads it.
        obj.itemObj.transform.SetSiblingIndex(siblingTmp);
        View.newItemAnime.groupObj.SetActive(false);

        // The returned item gets the looping select animation and the select button comes up, as
        // if the frame had just been clicked.
        SelectAnimation(obj.self.transform);

        ShowSelectBtn();
    }

    /// <summary>
    /// Spins the given transform about Z at 100 degrees per second, once per frame, until stopped
    /// by name.
    /// </summary>
    private IEnumerator LightRotate(Transform objTransform)
    {
        while (true)
        {
            objTransform.Rotate(0, 0, Time.deltaTime * 100f);
            yield return WaitFor.EndOfFrame;
        }
    }

    /// <summary>
    /// Closes the store once the name slide has finished. It restores the game canvases and applies
    /// the saved selections to the game. It swaps session timing for usage timing and slides the
    /// panel away. It then restores the HUD and tears down the tab wobble, new-tab marker, dialog
    /// and worm.
    /// </summary>
    private IEnumerator CloseStore()
    {
        yield return new WaitUntil(() => canCloseStore);

        Scenes.ScreenLock(true);

        GameStatus.stayInScene = StayInScene.Null;
        // Every way out of the store clears the store-showing flag.
        GameStatus.isStoreShowing = false;

        GameScene.instance.MainCanvas.gameObject.SetActive(true);
        GameScene.instance.RotateCanvas.gameObject.SetActive(true);
        GameScene.instance.wallCanvas.gameObject.SetActive(true);

        LeanTween.cancel(View.itemNameText.gameObject);

        HideBtn();

        // Each saved selection is passed minus one, matching Init's wall call.
        GameScene.model.DirectSetFruit(TechMgr.Datastore.GameDb.selectedFruitFrame - 1);
        GameScene.model.DirectSetKnife(TechMgr.Datastore.GameDb.selectedKnifeFrame - 1);
        GameScene.model.DirectSetWall(TechMgr.Datastore.GameDb.selectedWallFrame - 1);

        yield return WaitFor.s0_1;

        // Session timing stops and usage timing starts for the selected frame of the tab that was
        // last open.
        StopCoroutine("StoreSessionTimer");

        // Only the tab open at close gets a usage timer. selectedNowFrame indexes the matching
        // frame data list, which holds Count + 1 entries.
        switch (nowTag)
        {
            case NowStoreTag.Fruit:
                StartCoroutine("FrameUsedTimer", TechMgr.Datastore.GameDb.fruitFrameDataList[selectedNowFrame]);
                break;
            case NowStoreTag.Knife:
                StartCoroutine("FrameUsedTimer", TechMgr.Datastore.GameDb.knifeFrameDataList[selectedNowFrame]);
                break;
            case NowStoreTag.Wall:
                StartCoroutine("FrameUsedTimer", TechMgr.Datastore.GameDb.wallFrameDataList[selectedNowFrame]);
                break;
        }

        // Moving the pivot to 1.5 at the same local X shifts the panel a full width to the side.
        // OpenStore resets it to centre before sliding in.
        View.panel.GetComponent<RectTransform>().pivot = new Vector2(1.5f, 0.5f);

        // With a pending fruit change the stage change coroutine is restarted and the panel simply
        // slides. Otherwise the panel's completion callback unlocks the screen, re-enables play
        // unless failed, and switches off the store children.
        if (GameModel.isFruitChange)
        {
            GameScene.model.StopCoroutine("StageChangeIE");
            GameScene.model.StartCoroutine("StageChangeIE", false);
            LeanTween.moveLocalX(View.panel, 0f, 0.5f).setEase(LeanTweenType.easeInOutCubic);
        }
        else
        {
            if (GameScene.model.isTextShowing)
            {
                    // One risky count is taken back when the game model's text is showing at
                    // close.
                    GameScene.model.riskyCount--;
            }
           
            LeanTween.moveLocalX(View.panel, 0f, 0.5f).setEase(LeanTweenType.easeInOutCubic).setOnComplete(() =>
            {
                Scenes.ScreenLock(false);

                if(GameStatus.isFail == false)
                {
                    GameStatus.canRotate = true;
                    GameStatus.canTiming = true;
                }

                foreach (Transform key in GameScene.instance.StoreCanvas.transform.GetChild(1))
                {
                    if (key.name != "Enter Button" && key.name != "New Item Anime")
                    {
                        key.gameObject.SetActive(false);
                    }
                }

                foreach (Transform key in GameScene.instance.StoreCanvas.transform)
                {
                    if (key.name != "Panel" && key.name != "Coin Group" && key.name != "Reminder Group" && key.name != "New Tag")
                    {
                        key.gameObject.SetActive(false);
                    }
                }

              
                
            });

            // Resumes the game 0.5 s in, matching the panel slide length.
            LeanTween.delayedCall(0.5f, () =>
            {
                GameScene.model.ResumeAll();
                GameStatus.stayInScene = StayInScene.Game;
            }); 
        }

        // Raises the top bar by animating its top offset from 0 back to 360, the reverse of
        // OpenStore.
        LeanTween.value(View.topGroup,
                (float value) =>
                {
                    View.topGroup.GetComponent<RectTransform>().offsetMax = new Vector2(0f, value);
                },
                0f, 360f, 0.5f)
                .setEase(LeanTweenType.easeOutCubic);

        var storeEnterTag = GameScene.iapManager.btn.GetComponent<Image>();
        storeEnterTag.color = GameScene.view.UITextColor;

        yield return new WaitForSeconds(0.25f);

        View.topGroup.SetActive(false);

        GameScene.view.coinText.color = GameScene.view.UITextColor;

        // A marker destroyed in OpenStore is null here and skipped; otherwise it is stopped,
        // returned to its saved Y and hidden.
        if (View.newTag != null)
        {
            StopCoroutine("TabTutorial");
            LeanTween.cancel(View.newTag);
            LeanTween.cancel(View.newTagShadow);

            View.newTag.transform.position = new Vector3(View.newTag.transform.position.x, newTagPos.y, 0f);
            View.newTagShadow.transform.position = new Vector3(View.newTagShadow.transform.position.x, newTagShadowPos.y, 0f);

            View.newTag.SetActive(false);
            View.newTagShadow.SetActive(false);
        }

        // Stops the tab wobble the nowTag setter started and resets every tab's scale.
        LeanTween.cancel(View.storeTab[0].tabObj);
        View.storeTab[0].tabTransform.localScale = Vector3.one;
        LeanTween.cancel(View.storeTab[1].tabObj);
        View.storeTab[1].tabTransform.localScale = Vector3.one;
        LeanTween.cancel(View.storeTab[2].tabObj);
        View.storeTab[2].tabTransform.localScale = Vector3.one;

        if (TechMgr.Datastore.GameDb.holdFruitCount + TechMgr.Datastore.GameDb.holdKnifeCount + TechMgr.Datastore.GameDb.holdWallCount <= 3)
        {
            LeanTween.alpha(View.dialogBox.GetComponent<RectTransform>(), 0f, 0.1f);
            LeanTween.textAlpha(View.dialogText.GetComponent<RectTransform>(), 0f, 0.1f);
        }

        // The worm may still be waiting for canEndWormAnimation. Stopping it and cancelling the
        // button's tweens also kills its queued frame swaps, since they are all tied to that
        // button.
        StopCoroutine("WormAnimation");
        LeanTween.cancel(View.wormFreeCoinBtn);
        View.wormFreeCoinBtn.SetActive(false);

        for (int i = 0; i < View.wormList.Count; i++)
        {
            View.wormList[i].SetActive(false);
        }

        if (TechMgr.Datastore.GameDb.canShowStoreTutorial)
        {
            TechMgr.Datastore.GameDb.canShowStoreTutorial = false;
        }

        yield break;
    }

    #endregion

    #region Button Methods

    /// <summary>
    /// Only button index 1 opens the purchase flow; any other index does nothing.
    /// </summary>
    public void OnAlertDismissedDelegate(int buttonIndex)
    {
        if (buttonIndex == 1)
        {
            GameScene.iapManager.OnOpenBtnDown();
        }
        else
        {
            return;
        }
    }

    /// <summary>
    /// Held false by SelectFrameSwitch while the item name slides, and awaited by CloseStore.
    /// </summary>
    public bool canCloseStore = true;

    /// <summary>
    /// Plays a video ad when one is ready and otherwise shows a native alert.
    /// </summary>
    public void ShowAdVideo()
    {
        if (TechMgr.Ad.HasVideo())
            TechMgr.Ad.ShowVideo();
        else
            TechMgr.NativeHelper.ShowAlert("Video Unavailable", "Video is unavailable for now.\nPlease try again later.", "Okay", null);
    }

    #endregion

    #region Wrom Animation

    /// <summary>
    /// Plays the worm coin button. It logs a worm session, flips through worm frames 0 to 3 as an
    /// entrance, and keeps a loop that steps 3-4-5-4-3. It waits for canEndWormAnimation, then
    /// plays a short exit through frames 1 and 0 under a screen lock. The worm list needs at least
    /// six entries.
    /// </summary>
    private IEnumerator WormAnimation()
    {
        // Records the app time and the index of the current store session, the one OpenStore just
        // appended.
        TechMgr.Datastore.GameDb.wormSession.Add(new WormSession()
        {
            showOnAppTime = TechMgr.Stats.AccumAppTimeInSeconds,
            showOnStoreSession = TechMgr.Datastore.GameDb.storeSessionList.Count - 1
        });

        View.wormFreeCoinBtn.SetActive(true);

        View.wormList[0].SetActive(true);

        for (int i = 1; i < View.wormList.Count; i++)
        {
            View.wormList[i].SetActive(false);
        }

        // Every delayed call is attached to the coin button, so a single LeanTween.cancel on it
        // stops the whole chain, as the exit here and CloseStore both do.
        LeanTween.delayedCall(View.wormFreeCoinBtn, 0.1f, () =>
        {
            View.wormList[0].SetActive(false);
            View.wormList[1].SetActive(true);

            LeanTween.delayedCall(View.wormFreeCoinBtn, 0.1f, () => 
            {
                View.wormList[1].SetActive(false);
                View.wormList[2].SetActive(true);

                LeanTween.delayedCall(View.wormFreeCoinBtn, 0.2f, () =>
                {
                    View.wormList[2].SetActive(false);
                    View.wormList[3].SetActive(true);
                });
            });

            // Three seconds after the entrance starts, the peek sequence runs and is set to loop
            // indefinitely.
            LeanTween.delayedCall(View.wormFreeCoinBtn, 3f, () => 
            {
                View.wormList[3].SetActive(false);
                View.wormList[4].SetActive(true);

                LeanTween.delayedCall(View.wormFreeCoinBtn, 0.1f, () => 
                {
                    View.wormList[4].SetActive(false);
                    View.wormList[5].SetActive(true);

                    LeanTween.delayedCall(View.wormFreeCoinBtn, 1f, () =>
                    {
                        View.wormList[5].SetActive(false);
                        View.wormList[4].SetActive(true);

                        LeanTween.delayedCall(View.wormFreeCoinBtn, 0.1f, () => 
                        {
                            View.wormList[4].SetActive(false);
                            View.wormList[3].SetActive(true);
                        });
                    });
                });
            }).setLoopPingPong(-1);
        });

        yield return new WaitUntil(() => GameStatus.canEndWormAnimation);

        Scenes.ScreenLock(true);

        // Cleared immediately, so the next WormAnimation waits for a fresh signal instead of
        // ending at once.
        GameStatus.canEndWormAnimation = false;

        LeanTween.cancel(View.wormFreeCoinBtn);

        for (int i = 0; i < View.wormList.Count; i++)
        {
            View.wormList[i].SetActive(false);
        }

        View.wormList[1].SetActive(true);

        LeanTween.delayedCall(View.wormFreeCoinBtn, 0.5f, () =>
        {
            View.wormList[1].SetActive(false);
            View.wormList[0].SetActive(true);

            LeanTween.delayedCall(View.wormFreeCoinBtn, 0.25f, () => 
            {
                View.wormList[0].SetActive(false);
                View.wormFreeCoinBtn.SetActive(false);

                Scenes.ScreenLock(false);
            });
        });

    }

    #endregion
}
