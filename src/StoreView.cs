/*
 * Builds the shop's three tabbed grids of fruit, knife and wall items in one pass through
 * InitStore. It scales the grid cells to the screen's aspect ratio and fills each panel with one
 * frame per item. Item data and owned state are copied into the model's frame lists, then the
 * frames are reordered and priced in a fixed sequence. Tab-dependent work goes through nowTag,
 * whose setter repoints the panel and item list, and through Model.nowFrameList. Each loop must
 * therefore assign nowTag before it calls SetNewFrameBox, SetFrame and SetSold.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class StoreView : MonoBehaviour
{
    #region -Variables-

    #region Components
    /// <summary>
    /// Model and Ctrl read and write the shared instances held by GameScene, so this view keeps no
    /// references of its own and anything assigned here is what every other GameScene user sees.
    /// </summary>
    private StoreModel Model
    {
        get { return GameScene.storeModel; }
        set { GameScene.storeModel = value; }
    }
    private StoreController Ctrl
    {
        get { return GameScene.storeCtrl; }
        set { GameScene.storeCtrl = value; }
    }
    #endregion

    #region Variables
    /// <summary>
    /// The setter also repoints nowPanelTransform and nowItemList, so SetFrame, SetSold and
    /// SetNewFrameBox act on whichever tab was assigned last.
    /// </summary>
    private NowStoreTag nowTag
    {
        get { return Model.nowTag; }
        set
        {
            Model.nowTag = value;
            switch (Model.nowTag)
            {
                case NowStoreTag.Fruit:
                    nowPanelTransform = fruitPanelTransform;
                    nowItemList = OGTuner.globalParam.fruitItemList;                    
                    break;
                case NowStoreTag.Knife:
                    nowPanelTransform = knifePanelTransform;
                    nowItemList = OGTuner.globalParam.knifeItemList;
                    break;
                case NowStoreTag.Wall:
                    nowPanelTransform = wallPanelTransform;
                    nowItemList = OGTuner.globalParam.wallItemList;
                    break;
            }
        }
    }
    /// <summary>
    /// Any tag other than Fruit or Knife reads the wall list, while the setter does nothing for a
    /// tag outside the three cases.
    /// </summary>
    private List<bool> isSoldNowFrame
    {
        get
        {            
            switch (Model.nowTag)
            {
                case NowStoreTag.Fruit:
                    return TechMgr.Datastore.GameDb.isSoldFruitFrame;
                case NowStoreTag.Knife:
                    return TechMgr.Datastore.GameDb.isSoldKnifeFrame;
                default:
                    return TechMgr.Datastore.GameDb.isSoldWallFrame;
            }
        }
        set
        {            
            switch (Model.nowTag)
            {
                case NowStoreTag.Fruit:
                    TechMgr.Datastore.GameDb.isSoldFruitFrame = value;
                    break;
                case NowStoreTag.Knife:
                    TechMgr.Datastore.GameDb.isSoldKnifeFrame = value;
                    break;
                case NowStoreTag.Wall:
                    TechMgr.Datastore.GameDb.isSoldWallFrame = value;
                    break;
            }
        }
    }
    /// <summary>
    /// Same per-tab routing as isSoldNowFrame, applied to the owned-item counters in GameDb.
    /// </summary>
    private int holdNowItemCount
    {
        get
        {            
            switch (Model.nowTag)
            {
                case NowStoreTag.Fruit:
                    return TechMgr.Datastore.GameDb.holdFruitCount;
                case NowStoreTag.Knife:
                    return TechMgr.Datastore.GameDb.holdKnifeCount;
                default:
                    return TechMgr.Datastore.GameDb.holdWallCount;
            }
        }
        set
        {            
            switch (Model.nowTag)
            {
                case NowStoreTag.Fruit:
                    TechMgr.Datastore.GameDb.holdFruitCount = value;
                    break;
                case NowStoreTag.Knife:
                    TechMgr.Datastore.GameDb.holdKnifeCount = value;
                    break;
                case NowStoreTag.Wall:
                    TechMgr.Datastore.GameDb.holdWallCount = value;
                    break;
            }
        }
    }    

    [Serializable]
    public class Reminder
    {
        public GameObject groupObj;
        public RectTransform shadowRT;
        public GameObject bannerObj;
        [HideInInspector]
        public RectTransform bannerRT;
        public Transform lightTransform;
        public GameObject itemBoxObj;
    }
    public Material LockItemMaterial;
    public Material LockItemWallMaterial;
    public Reminder reminder;

    [Serializable]
    public class StoreTab
    {
        public GameObject tabObj;
        [HideInInspector]
        public Transform tabTransform;
        public GameObject baseObj;
        public Text tagText;
    }

    [Header("Panel")]
    public GameObject panel;
    public StoreTab[] storeTab;
    public GameObject newTag;
    public GameObject newTagShadow;
    public Color selectTabColor;

    [Header("-ScrollView")]
    public ScrollRect scrollView;
    public GameObject fruitPanel;
    [HideInInspector]
    public Transform fruitPanelTransform;
    [HideInInspector]
    public RectTransform fruitPanelRT;
    public GameObject knifePanel;
    [HideInInspector]
    public Transform knifePanelTransform;
    [HideInInspector]
    public RectTransform knifePanelRT;
    public GameObject wallPanel;
    [HideInInspector]
    public Transform wallPanelTransform;
    [HideInInspector]
    public RectTransform wallPanelRT;
    public GameObject selectFrameObj;
    public Transform selectFrameTransform;
    public RectTransform selectFrameRectTransform;
    public GameObject selectBase;

    /// <summary>
    /// One entry per grid cell. Index 0 of each list is left unfilled (no self, sku or item), so
    /// entry i matches panel child i and entry i of the tab's item list.
    /// </summary>
    public class FrameList
    {
        public GameObject self;
        public GameObject itemObj;
        public Text priceText;
        public bool isLight;
        public int order;
        public string sku;
        public int price;
        public bool isSold;
        public string tag;
    }
    public List<FrameList> fruitFrameList = new List<FrameList>();
    public List<FrameList> knifeFrameList = new List<FrameList>();
    public List<FrameList> wallFrameList = new List<FrameList>();

    /// <summary>
    /// Each badge exists once per tab; SetFrameTag moves it under the frame whose tag names it.
    /// </summary>
    [Serializable]
    public class FrameTag
    {
        public GameObject no1;
        public GameObject no2;
        public GameObject no3;
        public GameObject hot;
    }
    public FrameTag fruitFrameTag;
    public FrameTag knifeFrameTag;
    public FrameTag wallFrameTag;

    /// <summary>
    /// Overwritten in InitStore with the cell width scaled to the screen; 280 is only the value
    /// before that runs.
    /// </summary>
    [HideInInspector]
    public float fixedCellSizeX = 280f;

    [Space]
    public GameObject enterBtn;
    public GameObject noticeObj;
    [HideInInspector]
    public RectTransform noticeRT;
    [HideInInspector]
    public Vector3 noticeLPos;
    public GameObject noticeShadowObj;
    [HideInInspector]
    public RectTransform noticeShadowRT;
    [HideInInspector]
    public Vector3 noticeShadowLPos;
    public Text noticeText;

    [Serializable]
    public class NewItemAnime
    {
        public GameObject groupObj;
        public GameObject lightObj;
        public Text bannerText;
    }
    public NewItemAnime newItemAnime;
    public GameObject itemNameLineObj;
    public Text itemNameText;
    public GameObject SelectBtnGroupObj;
    public GameObject BuyBtnGroupObj;
    public GameObject dialogBox;
    public GameObject dialogText;
    public GameObject tick;

    [Header("TopGroup")]
    public GameObject topGroup;
    public GameObject coinBase;        

    [Header("Resources")]
    public List<Sprite> wallItemSetList;
    public GameObject frameBoxDefaultObj;
    public GameObject fruitItemDefaultObj;
    public GameObject knifeItemDefaultObj;
    public GameObject wallItemDefaultObj;
    public GameObject itemBossView;
    public GameObject reminderItem;

    /// <summary>
    /// Both are set only by the nowTag setter.
    /// </summary>
    private Transform nowPanelTransform;
    private List<FrameList> nowItemList;

    public GameObject wormFreeCoinBtn;
    public List<GameObject> wormList;

    public GameObject btnNotice;
    #endregion

    #endregion

    public Vector3 enterBtnLPos;
    /// <summary>
    /// Running position within one tab during ResortItem; every third step raises the price by 10.
    /// </summary>
    private int itemPriceAreaCount;
    [HideInInspector]
    public List<GameObject> itemBossViewList;
    #region -Functions-

    /// <summary>
    /// Appends to fruitFrameList, knifeFrameList and wallFrameList without clearing them, so it
    /// expects them empty and must run before anything reads them or itemBossViewList.
    /// </summary>
    public void InitStore()
    {
        // All three panels are switched on so their components and children can be read and
        // filled; only the fruit panel is left active at the end.
        panel.SetActive(true);
        fruitPanel.SetActive(true);
        knifePanel.SetActive(true);
        wallPanel.SetActive(true);
        fruitPanelTransform = fruitPanel.transform;
        knifePanelTransform = knifePanel.transform;
        wallPanelTransform = wallPanel.transform;
        fruitPanelRT = fruitPanel.GetComponent<RectTransform>();
        knifePanelRT = knifePanel.GetComponent<RectTransform>();
        wallPanelRT = wallPanel.GetComponent<RectTransform>();
        selectFrameTransform = selectFrameObj.transform;
        selectFrameRectTransform = selectFrameObj.GetComponent<RectTransform>();

        noticeRT = noticeObj.GetComponent<RectTransform>();
        noticeShadowRT = noticeShadowObj.GetComponent<RectTransform>();

        // Kept as the resting local positions of the notice and its shadow.
        noticeLPos = noticeRT.localPosition;
        noticeShadowLPos = noticeShadowRT.localPosition;

        itemBossViewList = new List<GameObject>();

        float baseCellSize = fruitPanel.GetComponent<GridLayoutGroup>().cellSize.x;
        // Scales the designed cell width by the screen's aspect ratio relative to the default
        // canvas. For example, a 280 cell with a 1080 by 1920 default on a 1080 by 2160 screen
        // gives 280 * 0.5 / 0.5625, about 249. Cells stay square because both axes use this width.
        fixedCellSizeX = baseCellSize*((float)Screen.width/(float)Screen.height/(GameStatus.canvasDefaultWidth/GameStatus.canvasDefaultHeight));
        Vector2 vector2FixedCellSize = new Vector2(fixedCellSizeX,fixedCellSizeX);        

        fruitPanel.GetComponent<GridLayoutGroup>().cellSize = vector2FixedCellSize;
        knifePanel.GetComponent<GridLayoutGroup>().cellSize = vector2FixedCellSize;
        wallPanel.GetComponent<GridLayoutGroup>().cellSize = vector2FixedCellSize;

        // Pulls each panel's bottom edge down by its row count times the cell plus 60. With 249
        // cells, the fruit panel grows by (249 + 60) * 5 = 1545; knife uses 10 rows, fruit and
        // wall 5.
        fruitPanel.GetComponent<RectTransform>().offsetMin = new Vector2(0f, -(fixedCellSizeX + 60f) * 5);
        
        knifePanel.GetComponent<RectTransform>().offsetMin = new Vector2(0f, -(fixedCellSizeX + 60f) * 10);
        wallPanel.GetComponent<RectTransform>().offsetMin = new Vector2(0f, -(fixedCellSizeX + 60f) * 5);

        for (int i = 0; i < storeTab.Length; i++)
        {
            storeTab[i].tabTransform = storeTab[i].tabObj.transform;
        }
        Model.Init();
        // Entry nowWallOrder + 1 is read because item lists leave index 0 unused, as the frame
        // loops below show; a light wall turns the UI text black.
        if (OGTuner.globalParam.wallItemList[TechMgr.Datastore.GameDb.nowWallOrder + 1].isLight == true)
            GameScene.view.UITextColor = Color.black;
        else
            GameScene.view.UITextColor = Color.white;

        // Each loop first selects its tab so SetNewFrameBox, SetFrame and SetSold target that
        // tab's panel, item list and sold flags.
        nowTag = NowStoreTag.Fruit;
        // Runs one step past the item count because slot 0 gets no item. With 14 fruit sets, i
        // runs 0 to 14 and set i - 1 fills frame i.
        for (int i = 0; i < GameScene.view.targetSetList.Count + 1; i++)
        {
            // fruitFrameList[i].self is read right after SetFrame fills
            // Model.nowFrameList[i].self, so while nowTag is Fruit the two must be the same entry.
            fruitFrameList.Add(new FrameList());
            // The panel must already hold children 0 to 2. From index 3 a new frame box is
            // appended first, so GetChild(i) in SetFrame finds it.
            if (i > 2) SetNewFrameBox(i);
            if (i != 0)
            {
                // SetFrame caches the frame's child 1 as the price text before the item is added.
                // SetAsFirstSibling then moves the item to child 0, drawing it beneath the frame's
                // other children without touching that cached reference.
                SetFrame(i);            
                fruitFrameList[i].itemObj = Instantiate(fruitItemDefaultObj,fruitFrameList[i].self.transform);
                // In the item prefab, child 1 holds the main sprite and child 0 the shadow;
                // SetSold relies on child 1 when it applies the lock material.
                fruitFrameList[i].itemObj.transform.GetChild(1).GetComponent<Image>().sprite = GameScene.view.targetSetList[i - 1].mainSprite;
                fruitFrameList[i].itemObj.transform.GetChild(1).name = GameScene.view.targetSetList[i - 1].mainSprite.name;
                fruitFrameList[i].itemObj.transform.SetAsFirstSibling();
                fruitFrameList[i].itemObj.name = fruitFrameList[i].sku;
                fruitFrameList[i].order = i;
                if (GameScene.view.targetSetList[i - 1].shadowSprite != null)
                {
                    fruitFrameList[i].itemObj.transform.GetChild(0).GetComponent<Image>().sprite = GameScene.view.targetSetList[i - 1].shadowSprite;
                }            
                // itemObj must exist before SetSold, which reads its children.
                SetSold(i);
                // A locked fruit's item object is renamed here, replacing the sku name given
                // above.
                if (fruitFrameList[i].isSold == false) fruitFrameList[i].itemObj.name = "Mysterious";
            }
            // Also runs for slot 0, whose tag is unset, so no badge moves.
            SetFrameTag(fruitFrameList[i], fruitFrameTag);
            
        }                

        nowTag = NowStoreTag.Knife;
        int setOrder = 0;
        int colorOrder = 0;
        // Each knife set has three colour entries. i = 1, 2, 3 use set 0 colours 0 to 2, i = 4
        // starts set 1, and every slot with i % 3 == 0 is a boss-reward slot handled in SetFrame.
        for (int i = 0; i < GameScene.view.knifeSetList.Count * 3 + 1; i++)
        {
            knifeFrameList.Add(new FrameList());
            if (i > 2) SetNewFrameBox(i);
            if (i != 0)
            {
                SetFrame(i);            
                knifeFrameList[i].itemObj = Instantiate(knifeItemDefaultObj, knifeFrameList[i].self.transform);
                knifeFrameList[i].itemObj.transform.GetChild(1).GetComponent<Image>().sprite =
                    GameScene.view.knifeSetList[setOrder].color[colorOrder].GetComponent<SpriteRenderer>().sprite;
                knifeFrameList[i].itemObj.transform.GetChild(1).name = knifeFrameList[i].sku;
                knifeFrameList[i].itemObj.transform.SetAsFirstSibling();
                knifeFrameList[i].itemObj.name = knifeFrameList[i].sku;
                knifeFrameList[i].order = i;
                // The shadow comes from the set, so all three colours share it.
                if (GameScene.view.knifeSetList[setOrder].shadow.GetComponent<SpriteRenderer>().sprite != null)
                    knifeFrameList[i].itemObj.transform.GetChild(0).GetComponent<Image>().sprite =
                    GameScene.view.knifeSetList[setOrder].shadow.GetComponent<SpriteRenderer>().sprite;
                SetSold(i);
                colorOrder++;
                if (colorOrder > 2)
                {
                    colorOrder = 0;
                    setOrder++;
                }
            }
            SetFrameTag(knifeFrameList[i], knifeFrameTag);
        }
        
        nowTag = NowStoreTag.Wall;
        for (int i = 0; i < GameScene.view.wallSetList.Count + 1; i++)
        {
            wallFrameList.Add(new FrameList());
            if (i > 2) SetNewFrameBox(i);
            if (i != 0)
            {
                SetFrame(i);            
                wallFrameList[i].itemObj = Instantiate(wallItemDefaultObj, wallFrameList[i].self.transform);
                // Wall items are a single Image with no sprite children, which is how SetSold
                // tells them apart.
                wallFrameList[i].itemObj.GetComponent<Image>().sprite = wallItemSetList[i - 1];
                wallFrameList[i].itemObj.name = wallItemSetList[i - 1].name;
                wallFrameList[i].itemObj.transform.SetAsFirstSibling();
                wallFrameList[i].itemObj.name = wallFrameList[i].sku;
                wallFrameList[i].order = i;
                SetSold(i);
            }
            SetFrameTag(wallFrameList[i], wallFrameTag);
        }
             

        // Tab state ends on Fruit to match the panel left active and the scroll view content.
        nowTag = NowStoreTag.Fruit;

        fruitPanel.SetActive(true);
        knifePanel.SetActive(false);
        wallPanel.SetActive(false);

        scrollView.content = fruitPanelRT;

        reminder.bannerRT = reminder.bannerObj.GetComponent<RectTransform>();
        Model.bannerObjX = reminder.bannerRT.localPosition.x;

        // ResortItem sets final prices and fills lockedItemPriceList. The sort leaves that list
        // ascending, so its first entry is the cheapest locked item.
        ResortItem();
        Model.lockedItemPriceList.Sort();

		GameScene.model.coinHoldCount = TechMgr.Datastore.GameDb.coinHoldCount;

        enterBtnLPos = enterBtn.transform.localPosition;
    }

    #region Resort
    /// <summary>
    /// Each call moves a frame to the end of its panel, so the call sequence becomes the on-screen
    /// order and also decides price tiers. Fruit indexes 1 to 14, knife 1 to 30 and wall 1 to 15
    /// each appear once, so those lists need at least 15, 31 and 16 entries. Knife calls keep each
    /// set's three colours together.
    /// </summary>
    private void ResortItem()
    {
        // Reset per tab so each tab's first three items start at the base price.
        itemPriceAreaCount = 0;
        ResetItemOrder(fruitFrameList, 1);
        ResetItemOrder(fruitFrameList, 7);
        ResetItemOrder(fruitFrameList, 10);
        ResetItemOrder(fruitFrameList, 12);
        ResetItemOrder(fruitFrameList, 9);
        ResetItemOrder(fruitFrameList, 4);
        ResetItemOrder(fruitFrameList, 5);
        ResetItemOrder(fruitFrameList, 13);
        ResetItemOrder(fruitFrameList, 8);
        ResetItemOrder(fruitFrameList, 6);
        ResetItemOrder(fruitFrameList, 3);
        ResetItemOrder(fruitFrameList, 2);
        ResetItemOrder(fruitFrameList, 14);
        ResetItemOrder(fruitFrameList, 11);

        itemPriceAreaCount = 0;
        ResetItemOrder(knifeFrameList, 1);
        ResetItemOrder(knifeFrameList, 2);
        ResetItemOrder(knifeFrameList, 3);
        ResetItemOrder(knifeFrameList, 7);
        ResetItemOrder(knifeFrameList, 8);
        ResetItemOrder(knifeFrameList, 9);
        ResetItemOrder(knifeFrameList, 10);
        ResetItemOrder(knifeFrameList, 11);
        ResetItemOrder(knifeFrameList, 12);
        ResetItemOrder(knifeFrameList, 19);
        ResetItemOrder(knifeFrameList, 20);
        ResetItemOrder(knifeFrameList, 21);
        ResetItemOrder(knifeFrameList, 25);
        ResetItemOrder(knifeFrameList, 26);
        ResetItemOrder(knifeFrameList, 27);
        ResetItemOrder(knifeFrameList, 4);
        ResetItemOrder(knifeFrameList, 5);
        ResetItemOrder(knifeFrameList, 6);
        ResetItemOrder(knifeFrameList, 22);
        ResetItemOrder(knifeFrameList, 23);
        ResetItemOrder(knifeFrameList, 24);
        ResetItemOrder(knifeFrameList, 16);
        ResetItemOrder(knifeFrameList, 17);
        ResetItemOrder(knifeFrameList, 18);
        ResetItemOrder(knifeFrameList, 13);
        ResetItemOrder(knifeFrameList, 14);
        ResetItemOrder(knifeFrameList, 15);
        ResetItemOrder(knifeFrameList, 28);
        ResetItemOrder(knifeFrameList, 29);
        ResetItemOrder(knifeFrameList, 30);

        itemPriceAreaCount = 0;
        ResetItemOrder(wallFrameList, 1);
        ResetItemOrder(wallFrameList, 6);
        ResetItemOrder(wallFrameList, 8);
        ResetItemOrder(wallFrameList, 11);
        ResetItemOrder(wallFrameList, 7);
        ResetItemOrder(wallFrameList, 3);
        ResetItemOrder(wallFrameList, 9);
        ResetItemOrder(wallFrameList, 13);
        ResetItemOrder(wallFrameList, 15);
        ResetItemOrder(wallFrameList, 5);
        ResetItemOrder(wallFrameList, 12);
        ResetItemOrder(wallFrameList, 2);
        ResetItemOrder(wallFrameList, 10);
        ResetItemOrder(wallFrameList, 4);
        ResetItemOrder(wallFrameList, 14);
    }
    private void ResetItemOrder(List<FrameList> frameList, int oldOrder)
    {
        frameList[oldOrder].self.transform.SetAsLastSibling();

        // Price rises by 10 every three positions. Positions 0 to 2 cost StoreBasePrice, 3 to 5
        // cost base + 10, and the last knife (position 29) costs base + 90. This replaces the
        // price SetFrame copied from the item list.
        frameList[oldOrder].price = (int)(TechMgr.Remote.Config.StoreBasePrice 
            + Math.Floor(itemPriceAreaCount / 3f)*10);
        itemPriceAreaCount++;
        frameList[oldOrder].priceText.text = frameList[oldOrder].price.ToString();

        // The totals accumulate without being reset here, so they reflect one ResortItem run per
        // InitStore; locked items' prices also go into lockedItemPriceList.
        Model.totalItemPrice += frameList[oldOrder].price;
        Model.totalItemCount++;
        if (frameList[oldOrder].isSold == false)
        {
            Model.lockedItemPriceList.Add(frameList[oldOrder].price);
        }
    }
    #endregion Resort   

    /// <summary>
    /// Fills Model.nowFrameList[i] for the current tab from panel child i, item list entry i and
    /// the saved sold flag, and wires the frame's button to Ctrl.OnFrameDown(i). The lambda
    /// captures the parameter i, so each button reports its own index.
    /// </summary>
    private void SetFrame(int i)
    {
        nowPanelTransform.GetChild(i).GetComponent<Button>().onClick.AddListener(() =>
        {
            Ctrl.OnFrameDown(i);
        });
        Model.nowFrameList[i].self = nowPanelTransform.GetChild(i).gameObject;
        Model.nowFrameList[i].sku = nowItemList[i].sku;
        Model.nowFrameList[i].price = nowItemList[i].price;
        Model.nowFrameList[i].isSold = isSoldNowFrame[i];
        Model.nowFrameList[i].tag = nowItemList[i].tag;

        if (i != 0)
        {
            Model.nowFrameList[i].priceText = nowPanelTransform.GetChild(i).GetChild(1).GetComponent<Text>();
        }

        // Knife boss slots ignore the saved sold flag: ownership comes from bossRewardUnlockList
        // at the position of i in boxOrder. For example, i = 21 is position 3, so
        // bossRewardUnlockList[3] is used. A slot missing from boxOrder stays locked.
        if (nowTag == NowStoreTag.Knife && i % 3 == 0)
        {
            Model.nowFrameList[i].isSold = false;

            List<int> boxOrder = new List<int>();
            boxOrder.Add(3);
            boxOrder.Add(9);
            boxOrder.Add(12);
            boxOrder.Add(21);
            boxOrder.Add(27);
            boxOrder.Add(6);
            boxOrder.Add(24);
            boxOrder.Add(18);
            boxOrder.Add(15);
            boxOrder.Add(30);
            for (int j=0;j < boxOrder.Count; j++)
            {
                if (i == boxOrder[j])
                {
                    Model.nowFrameList[i].isSold = TechMgr.Datastore.GameDb.bossRewardUnlockList[j];
                    break;
                }
            }

            // A boss view is added for every boss slot, owned or not, and the one just made is
            // always the last element, hence the Count - 1 index below.
            itemBossViewList.Add(Instantiate(Resources.Load("Prefabs/Store/Item Boss View"), Model.nowFrameList[i].self.transform) as GameObject);
            if (Model.nowFrameList[i].isSold == false)
            {
                int wave = 0;
                // Maps the slot to a two-digit wave label; i = 12 gives i / 3 = 4, wave 3, text
                // "03". Each wave equals that slot's boxOrder position plus one (i = 21 is
                // position 3 and wave 4), so both tables must change together.
                switch (i/3)
                {
                    case 1:
                        wave = 1;
                        break;
                    case 2:
                        wave = 6;
                        break;
                    case 3:
                        wave = 2;
                        break;
                    case 4:
                        wave = 3;
                        break;
                    case 5:
                        wave = 9;
                        break;
                    case 6:
                        wave = 8;
                        break;
                    case 7:
                        wave = 4;
                        break;
                    case 8:
                        wave = 7;
                        break;
                    case 9:
                        wave = 5;
                        break;
                    case 10:
                        wave = 10;
                        break;
                }
                itemBossViewList[itemBossViewList.Count-1].transform.GetChild(0).GetComponent<Text>().text = wave.ToString("00");
            }
            else
            {
                itemBossViewList[itemBossViewList.Count - 1].SetActive(false);
            }
        }
    }    

    /// <summary>
    /// The box is appended as the panel's last child and named by its index. It becomes child i
    /// only if the panel already holds children 0 to i - 1.
    /// </summary>
    private void SetNewFrameBox(int i)
    {
        if (i == 0) return;
        GameObject newObj = Instantiate(frameBoxDefaultObj, nowPanelTransform);
        newObj.name = "Frame " + i.ToString();
    }

    /// <summary>
    /// Owned frames go to Model.SetSoldFrame and locked ones get a lock material. Fruit and knife
    /// items have a second child holding the main sprite, while wall items have only their own
    /// Image, so the child count picks where the material goes.
    /// </summary>
    private void SetSold(int i)
    {
        if (Model.nowFrameList[i].isSold == true)
        {
            Model.SetSoldFrame(Model.nowFrameList[i]);
        }
        else
        {
            if (Model.nowFrameList[i].itemObj.transform.childCount > 1)
                Model.nowFrameList[i].itemObj.transform.GetChild(1).GetComponent<Image>().material = LockItemMaterial;
            else
                Model.nowFrameList[i].itemObj.GetComponent<Image>().material = LockItemWallMaterial;
            // Locked boss slots hide their price, since their state comes from
            // bossRewardUnlockList rather than a purchase.
            if (nowTag == NowStoreTag.Knife && i % 3 == 0)
            {
                Model.nowFrameList[i].priceText.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Marks a frame as holding no item: sku "Null", a price of 99999, locked, with its price text
    /// hidden. priceText must already be set.
    /// </summary>
    private void SetNull(int i)
    {
        Model.nowFrameList[i].sku = "Null";
        Model.nowFrameList[i].price = 99999;
        Model.nowFrameList[i].isSold = false;
        Model.nowFrameList[i].priceText.gameObject.SetActive(false);
    }

    /// <summary>
    /// Each badge object exists once per tab, so it is reparented rather than copied; if two frames
    /// share a tag, the later call in the loop takes the badge. Tags other than "hot", "1", "2" and
    /// "3", including null, leave every badge in place.
    /// </summary>
    private void SetFrameTag(FrameList frameList, FrameTag frameTag)
    {
        RectTransform FrameTagTransform = null;
        switch (frameList.tag)
        {
            case "hot":
                frameTag.hot.transform.SetParent(frameList.self.transform);
                FrameTagTransform = frameTag.hot.GetComponent<RectTransform>();
                break;
            case "1":
                frameTag.no1.transform.SetParent(frameList.self.transform);
                FrameTagTransform = frameTag.no1.GetComponent<RectTransform>();
                break;
            case "2":
                frameTag.no2.transform.SetParent(frameList.self.transform);
                FrameTagTransform = frameTag.no2.GetComponent<RectTransform>();
                break;
            case "3":
                frameTag.no3.transform.SetParent(frameList.self.transform);
                FrameTagTransform = frameTag.no3.GetComponent<RectTransform>();
                break;
        }
        if (FrameTagTransform != null)
        {
            // Zeroing both offsets fits the badge to its anchors inside the new parent frame.
            FrameTagTransform.offsetMax = Vector2.zero;
            FrameTagTransform.offsetMin = Vector2.zero;
        }
    }
    #endregion
}
