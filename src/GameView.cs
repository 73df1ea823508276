/*
 * Holds the game screen's Inspector-wired UI and sprite references and, in Init, turns them into
 * ready-to-use state. Init caches components from the assigned GameObjects, builds one target and
 * shadow object per fruit sprite and one wall per background sprite, and shows only the entries
 * matching the saved fruit, wall and knife choices. It also makes ten rotated copies of the entry
 * effect. Init must run before the UITextColor setter or anything else that reads the
 * HideInInspector fields, because Init is what assigns them. The remaining methods are helpers
 * called afterwards: toggling the store UI, LeanTween shake chains, and a coroutine that spins a
 * light.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

using static TechMgr.Datastore;

public class GameView : MonoBehaviour
{
    #region publics

    public Transform wallCanvasTransform;
    public Material defaultMaterial;
    public Material grayMaterial;
    public Material failGrayMaterial;
    public GameObject effectGroup;
    public GameObject successEffectGroup;
    public Text timerText;

    /// <summary>
    /// These three point at the currently selected knife. Init sets them from knifeSetList using
    /// GameStatus.nowKnifeType and nowKnifeColor.
    /// </summary>
    [HideInInspector]
    public GameObject playerKnife;
    [HideInInspector]
    public SpriteRenderer playerKnifeSpriteRenderer;
    [HideInInspector]
    public GameObject playerKnifeStaticShadow;

    public GameObject blackBg;

    [System.Serializable]
    public class ClockGroup
    {
        public GameObject speedObj;
        public GameObject speedBaseObj;
        public GameObject speedObj2;
        public GameObject speedBaseObj2;
        public GameObject fastTextObj;


        public GameObject rotateObj;


        public GameObject leftTextObj;
        public GameObject rightTextObj;
        public GameObject rotateTextObj;

        /// <summary>
        /// Init fills these Image fields from speedObj, speedBaseObj, speedObj2, speedBaseObj2 and
        /// rotateObj, in that order. The setter of UITextColor reads rotateImg.
        /// </summary>
        [HideInInspector]
        public Image speedObj1Img;
        [HideInInspector]
        public Image speedObj1Img2;
        [HideInInspector]
        public Image speedObj2Img;
        [HideInInspector]
        public Image speedObj2Img2;

        [HideInInspector]
        public Image rotateImg;
    }
    public ClockGroup clockGroup;

    [Space(10)]
    public GameObject stageTextObj;
    [HideInInspector]
    public Text stageText;
    public GameObject warningTextObj;
    [HideInInspector]
    public Text warningText;

    public GameObject stageNumber;
    [HideInInspector]
    public Text stageNumberText;

    public GameObject leftCount;
    [HideInInspector]
    public Text leftCountText;

    public GameObject handGroup;

    [System.Serializable]
    public class TargetGroup
    {
        public GameObject self;
        public GameObject shadowImgGroup;
        public GameObject target;
        public GameObject rotate;
        public GameObject imgGroup;

        [HideInInspector]
        public Transform rotateTransform;
        [HideInInspector]
        public Transform imgGroupTransform;
    }
    public TargetGroup targetGroup;

    public UnityEngine.EventSystems.EventTrigger tapZoneET;

    public GameObject playerGroup;
    public GameObject playerGroup_HandShadow;
    public GameObject playerGroup_Hand0;
    public GameObject playerGroup_Hand1;

    [Header("Sets")]
    public GameObject targetDefaultObj;
    public GameObject shadowDefaultObj;
    public GameObject wallDefaultObj;
    [System.Serializable]
    public class KnifeSet
    {
        public GameObject shadow;
        public GameObject[] color;
        /// <summary>
        /// Init sets this to the parent of color[0]. Every color entry is therefore expected to
        /// share that parent, and color must hold at least one element.
        /// </summary>
        [HideInInspector]
        public GameObject group;
    }
    
    [System.Serializable]
    public class TargetSet
    {
        public Sprite mainSprite;
        public Sprite shadowSprite;
        /// <summary>
        /// Init creates these under the target's image and shadow groups. Only the entry at
        /// GameDb.nowFruitOrder starts active.
        /// </summary>
        [HideInInspector]
        public GameObject mainObj;
        [HideInInspector]
        public GameObject shadowObj;
    }
    public List<TargetSet> targetSetList;
    public List<KnifeSet> knifeSetList;
    public List<Sprite> wallSetList;

    /// <summary>
    /// Init builds this list. Index 0 is the wall canvas's existing first child, and each later
    /// index i is a clone showing wallSetList[i], so indices line up with wallSetList from 1
    /// onward.
    /// </summary>
    [HideInInspector]
    public List<GameObject> wallObj;

    [Header("Tip")]
    public Transform tipGroupTrans;
    public RectTransform tipGroupRT;

    
    public Text tipText;

    
    
    public Text tipShadowText;

    public static GameObject tipCoinBtnObj;

    public RectTransform tipTapContinueRT;

    [System.Serializable]
    public class ShareGroup
    {
        public GameObject panel;
        public GameObject photoGroup;
        public GameObject photo;
        public Transform shotPointLBTransform;
        public RectTransform frameRectTransform;
        
        public Text stageText;
        public Text stageNumberText;
        public Text attemptCountText;
        public Text attemptCountShadowText;
        public Text dialogTextUp;
        public Text dialogTextDown;
        public GameObject shareBtnObj;
        public Image shareBtnImg;
        public Text shareBtnText;

        public Text coinText;
        public Image cancelBtnImg;
        public Text exitBtnText;

        public Text shareDialogText;
        
        public List<GameObject> coinList;
        [HideInInspector]
        public List<Vector3> coinV3List;

        
    }
    public ShareGroup shareGroup;

    public GameObject attemptGroup;
    public RectTransform attemptCountPanelRT;
    public GameObject attemptCountNumber;

    [System.Serializable]
    public class IntroGroup
    {
        public GameObject self; //intro
        public GameObject tag; //tag
        public GameObject titleObj;
        public GameObject okButton; //tap to continue
    }
    public IntroGroup introGroup;



    [Header("Main")]
    public SuccessEffectGroup successBgGroup;
    [System.Serializable]
    public class SuccessEffectGroup
    {
        public GameObject obj0;
        public GameObject obj1;
    }

    

    [Space(10)]
    public TutorialGroup tutorialGroup;
    [System.Serializable]
    public class TutorialGroup
    {
        public GameObject self;
        public GameObject shadowObj;
        public GameObject handObj;
        public GameObject effectObj;
    }

    [Space(10)]
    public GameObject effectTmp;

    [System.Serializable]
    public class Sticker
        {
            public GameObject objGroup;
            public GameObject[] Item;
        }

    [Header("Stickers")]
    public GameObject stickerGroup;
    public Sticker[] stickerArray;


    [Space(10)]
    public GameObject effectIn;

    public GameObject closeObj;
    [HideInInspector]
    public Text closeText;
    public Text closeChildText;

    public Transform leftKnifeTempGroup;
    public Transform tempGroup;

    public Transform coinTempGroup;
    public GameObject coinTextGroup;
    public GameObject coinImgObj;
    [HideInInspector]
    public Transform coinImgTrans;
    [HideInInspector]
    public Vector3 coinImgLPos;
    public Text coinText;

    [System.Serializable]
    public class MenuBtnGroup
    {
        public GameObject self;
        public GameObject enterImgObj;
        public Image enterImg;
        public Image closeImg;
        public GameObject dialog;

        public GameObject dialogText;

        public Vector3 dialogLPos;
    }
    public MenuBtnGroup menuGroup;

    public class EffectIn
    {
        public GameObject obj;
        public Transform _transform;
        public RectTransform _rectTransform;
    }

    /// <summary>
    /// Init fills ten entries. Each is a copy of effectIn placed in its own copy of effectIn's
    /// parent, and that parent is rotated by i times 36 degrees. The array is static, so it refers
    /// to the clones from the most recent Init.
    /// </summary>
    public static EffectIn[] effectInClone;

    [System.Serializable]
    public class RevivePanel
    {
        public GameObject self;
        public GameObject clock;
        public GameObject fruit;
        public GameObject[] mask;
        public GameObject yesBtnObj;
        public GameObject noBtnObj;
    }
    public RevivePanel revivePanel;

    [System.Serializable]
    public class VideoCoinPanel
    {
        public GameObject self;
        public GameObject textObj;
        public List<GameObject> coinList;
        [HideInInspector]
        public List<Vector3> coinPosList;
    }
    public VideoCoinPanel videoCoinPanel;

    [System.Serializable]
    public class WormDialogPanel
    {
        public GameObject self;
        public GameObject window;
        public Text dialogText;

        public Text coinText;

        public GameObject worm;

        public GameObject worm_Face0;
        public GameObject worm_Face1;

        public GameObject worm_Eye0;
        public GameObject worm_Eye1;

        public GameObject heart;

        public GameObject yesBtn;
        public Text yesBtnText;
        public GameObject noBtn;
        public Text noBtnText;
    }
    public WormDialogPanel wormDialogPanel;


    public GameObject creditsPanel;

    public GameObject secondChanceObj;

    public GameObject darkModeMask;

    public GameObject nextFruitBtn;
    public GameObject nextFruitBtnMask;


    public GameObject totalLeftKnifeImageGroup;
    public List<GameObject> totalLeftKnifeImageList;
    public Text totalLeftKnifeText;




    [System.Serializable]
    public class SkipGroup
    {
        public GameObject self;
        public Vector3 lPos;
        public Text coinText;
    }
    public SkipGroup skipGroup;


    public GameObject bossBg;
    public GameObject bossRewardGroup;
    public Text bossRewardText;
    public GameObject bossRewardLight;
    public GameObject bossRewardItem;
    public GameObject bossRewardUseBtn;
    public GameObject bossRewardTapToUseTextObj;


    public GameObject stageNumScrollPanel;
    public List<Text> stageNumTextList;
    public List<GameObject> stageNumObjList;

    [HideInInspector]
    public List<RectTransform> stageNumTextRTList;
    [HideInInspector]
    public List<RectTransform> stageNumObjRTList;
    /// <summary>
    /// Init records the local positions of the stageNumObjList entries here, index-aligned with the
    /// two RectTransform lists above.
    /// </summary>
    [HideInInspector]
    public List<Vector3> stageNumLPosList;

    [System.Serializable]
    public class BossRibbon
    {
        public GameObject group;
        public GameObject ribbon;
        public GameObject titleText;
        public GameObject dialogText;
        public GameObject btnShadow;
        public GameObject btn;
        public GameObject face;
    }
    public BossRibbon bossRibbon;

    public GameObject baseLineObj;

    public GameObject storeBtnTutorialMask;
    public GameObject storeBtnLight;
    #endregion

    #region properties

    /// <summary>
    /// Static mirror of targetGroup, filled at the end of Init by copying each reference so static
    /// code can reach the target objects. Its fields stay null until Init has run.
    /// </summary>
    public static TargetGroup _targetGroup = new TargetGroup();

    Color _uiTextColor = Color.white;
    public Color UITextColor
    {
        get
        {
            return _uiTextColor;
        }
        set
        {
            _uiTextColor = value;

            // Expects Init to have run, since leftCountText, stageNumberText and
            // clockGroup.rotateImg are only assigned there.
            timerText.color = value;
            tipText.color = value;
            coinText.color = value;
            // The left-count text and the rotate image keep the new RGB but get a fixed 0.75
            // alpha. For example, white becomes (1, 1, 1, 0.75).
            leftCountText.color = new Color(value.r, value.g, value.b, 0.75f);
            stageTextObj.GetComponent<Text>().color = value;
            stageNumberText.color = value;
            clockGroup.rotateImg.color = new Color(value.r, value.g, value.b, 0.75f);
            clockGroup.fastTextObj.GetComponent<Text>().color = value;
            clockGroup.leftTextObj.GetComponent<Text>().color = value;
            clockGroup.rightTextObj.GetComponent<Text>().color = value;
            clockGroup.rotateTextObj.GetComponent<Text>().color = value;
            menuGroup.enterImg.color = value;
            menuGroup.closeImg.color = value;
            secondChanceObj.GetComponent<Text>().color = value;
            GameScene.iapManager.btn.GetComponent<Image>().color = value;


            shareGroup.dialogTextUp.color = value;
            shareGroup.dialogTextDown.color = value;
            shareGroup.coinText.color = value;
        }
    }


    public string TipTextStr
    {
        get
        {
            return tipText.text;
        }
        set
        {
            // Both texts always receive the same string so the shadow matches the visible text.
            // The getter reads only tipText.
            tipText.text = value;
            tipShadowText.text = value;
        }
    }

    #endregion

    #region functions

    public void Init()
    {
        // With ads enabled, the baseline and the sticker group's lower anchor move up to 8% of the
        // screen height. The attempt group is also placed at 10% of the viewport height instead of
        // 5%.
        if (GameDb.enableAds)
        {
            // Removing the handler before adding it keeps a single subscription if Init runs more
            // than once.
            TechMgr.Ad.OnBannerLoaded -= OnBannerLoaded;
            TechMgr.Ad.OnBannerLoaded += OnBannerLoaded;

            baseLineObj.GetComponent<RectTransform>().anchorMin = new Vector2(0, 0.08f);
            baseLineObj.GetComponent<RectTransform>().anchorMax = new Vector2(1, 0.08f);
            
            stickerGroup.GetComponent<RectTransform>().anchorMin = new Vector2(0, 0.08f);
            
            attemptGroup.transform.position = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0.1f, 0));
        }
        else
        {
            attemptGroup.transform.position = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0.05f, 0));
        }
        // ViewportToWorldPoint with z 0 gives a point at the camera's own depth. Resetting only
        // the local z puts the group back in its parent's plane while keeping the computed x and
        // y.
        attemptGroup.transform.localPosition = new Vector3(attemptGroup.transform.localPosition.x, attemptGroup.transform.localPosition.y, 0);

        GameScene.instance.HomeCanvas.gameObject.SetActive(true);

        #region skipGroup
        
        // The skip button's local position is recorded before anything moves it, as are
        // coinImgObj's and the menu dialog's below.
        skipGroup.lPos = skipGroup.self.transform.localPosition;
        skipGroup.coinText.text = "x" + GameStatus.skipCost;

        #endregion

        #region GET COMPONENT SET

        #region values

        coinImgLPos = coinImgObj.transform.localPosition;

        #endregion



        #region clockGroup


        clockGroup.speedObj1Img = clockGroup.speedObj.GetComponent<Image>();
        clockGroup.speedObj1Img2 = clockGroup.speedBaseObj.GetComponent<Image>();
        clockGroup.speedObj2Img = clockGroup.speedObj2.GetComponent<Image>();
        clockGroup.speedObj2Img2 = clockGroup.speedBaseObj2.GetComponent<Image>();

        clockGroup.rotateImg = clockGroup.rotateObj.GetComponent<Image>();

        #endregion

        #region etc

        stageText = stageTextObj.GetComponent<Text>();
        warningText = warningTextObj.GetComponent<Text>();
        stageNumberText = stageNumber.GetComponent<Text>();
        leftCountText = leftCount.GetComponent<Text>();

        #endregion

        #region shareGroup

        shareGroup.coinText.text = "Free     x " + OGTuner.globalParam.ShareRewardCoins;

        #endregion

        #region KnifeSet

        // Assumes each KnifeSet has a non-empty color array; an empty one throws on color[0].
        foreach (KnifeSet k in knifeSetList)
        {
            k.group = k.color[0].transform.parent.gameObject;
        }

        #endregion

        #region targetGroup

        targetGroup.rotateTransform = targetGroup.rotate.transform;
        targetGroup.imgGroupTransform = targetGroup.imgGroup.transform;

        #endregion

        #region stageNumObj



        stageNumLPosList = new List<Vector3>();

        for (int i = 0; i < stageNumObjList.Count; i++)
        {
            stageNumLPosList.Add(stageNumObjList[i].transform.localPosition);

            // Uses the same index i into stageNumTextList, so that list needs at least as many
            // entries as stageNumObjList. The two RectTransform lists are appended to, not
            // recreated.
            stageNumTextRTList.Add(stageNumTextList[i].GetComponent<RectTransform>());
            stageNumObjRTList.Add(stageNumObjList[i].GetComponent<RectTransform>());
        }

        #endregion

        #region menuBtn Group

        menuGroup.dialogLPos = menuGroup.dialog.transform.localPosition;

        #endregion

        #endregion

        #region Sets
        #region Target Set

        for (int i = 0; i < targetSetList.Count; i++)
        {

            // With three target sets and nowFruitOrder 1, three sprite objects and three shadows
            // are created, and only the second pair is active. Each main object is named after its
            // sprite.
            targetSetList[i].mainObj = Instantiate(targetDefaultObj, targetGroup.imgGroupTransform);
            targetSetList[i].mainObj.GetComponent<SpriteRenderer>().sprite = targetSetList[i].mainSprite;
            targetSetList[i].mainObj.name = targetSetList[i].mainSprite.name;
            targetSetList[i].mainObj.SetActive(i == GameDb.nowFruitOrder);


            targetSetList[i].shadowObj = Instantiate(shadowDefaultObj, targetGroup.shadowImgGroup.transform);
            // Without a shadowSprite, the shadow keeps whatever sprite the shadowDefaultObj prefab
            // carries. Its name is still derived from the main object's name.
            if (targetSetList[i].shadowSprite != null)
            {
                targetSetList[i].shadowObj.GetComponent<SpriteRenderer>().sprite = targetSetList[i].shadowSprite;
            }
            targetSetList[i].shadowObj.name = targetSetList[i].mainObj.name + " Shadow";
            targetSetList[i].shadowObj.SetActive(i == GameDb.nowFruitOrder);

        }
        #endregion

        #region knifeSet

        // Only the chosen knife type's group and the chosen color are activated here; other sets
        // keep their scene state. nowKnifeType and nowKnifeColor must be valid indices into
        // knifeSetList and its color array.
        knifeSetList[GameStatus.nowKnifeType].group.SetActive(true);
        knifeSetList[GameStatus.nowKnifeType].color[GameStatus.nowKnifeColor].SetActive(true);
        playerKnife = knifeSetList[GameStatus.nowKnifeType].color[GameStatus.nowKnifeColor];
        playerKnifeStaticShadow = knifeSetList[GameStatus.nowKnifeType].shadow;
        playerKnifeSpriteRenderer = playerKnife.GetComponent<SpriteRenderer>();
        #endregion

        #region wallSet

        // Index 0 reuses the canvas's first child instead of a clone, so wallSetList[0]'s sprite
        // is never applied. That wall is colored near the end of Init and is not toggled by
        // nowWallOrder.
        wallObj = new List<GameObject> { wallCanvasTransform.GetChild(0).gameObject };
        for (int i = 1; i < wallSetList.Count; i++)
        {

            // Instantiate with a parent appends the clone as the last child, so the clones follow
            // any children the canvas already had.
            wallObj.Add(Instantiate(wallDefaultObj, wallCanvasTransform));
            wallObj[i].GetComponent<Image>().sprite = wallSetList[i];
            wallObj[i].name = wallSetList[i].name;
            wallObj[i].SetActive(i == GameDb.nowWallOrder);


        }
        // Moves whatever child sits at index 1 after the loop to the end, then makes bossBg last
        // among its own siblings. In a UI canvas, later siblings draw over earlier ones. For
        // example, children [wall0, X, w1, w2] become [wall0, w1, w2, X].
        wallCanvasTransform.GetChild(1).SetAsLastSibling();
        bossBg.transform.SetAsLastSibling();

        #endregion
        #endregion

        #region Effect Tmp

        // Each of the ten copies duplicates effectIn's parent under the grandparent and puts a
        // fresh effectIn clone inside it. Rotating each parent by i * 360 * 0.1 spreads them
        // evenly: i = 3 gives 108 degrees and i = 9 gives 324.
        GameObject[] effectParent = new GameObject[10];
        effectInClone = new EffectIn[] { new EffectIn(), new EffectIn(), new EffectIn(), new EffectIn(), new EffectIn(), new EffectIn(), new EffectIn(), new EffectIn(), new EffectIn(), new EffectIn() };
        for (int i = 0; i < 10; i++)
        {
            effectParent[i] = Instantiate(effectIn.transform.parent.gameObject, effectIn.transform.parent.parent);
            effectInClone[i].obj = Instantiate(effectIn, effectParent[i].transform);
            effectInClone[i]._transform = effectInClone[i].obj.transform;
            effectInClone[i]._rectTransform = effectInClone[i].obj.GetComponent<RectTransform>();
            effectParent[i].transform.localRotation = Quaternion.Euler(0, 0, i * 360 * 0.1f);
        }
        // Destroy takes effect at the end of the frame. After that the template is gone, and only
        // the clones referenced by effectInClone remain.
        Destroy(effectIn);


        #endregion

        // The base wall gets a background color chosen by nowBgColorOrder, which must be within
        // the range of Scenes.NewColor.Bg.
        wallObj[0].GetComponent<Image>().color = Scenes.NewColor.Bg[GameStatus.nowBgColorOrder];

        Singleton<GameMgr>.Instance.Audios.StopBgm();
        Singleton<GameMgr>.Instance.Audios.PlayBgm(Singleton<GameMgr>.Instance.Audios.BGM, true);
        closeText = closeObj.GetComponent<Text>();
        coinImgTrans = coinImgObj.GetComponent<Transform>();


        // Offsets the tip group horizontally by the screen width in canvas units
        // (Screen.width * canvasDefaultHeight / Screen.height); the default width cancels out.
        tipGroupTrans.localPosition = new Vector3((GameStatus.canvasDefaultWidth * (Screen.width / (Screen.height / GameStatus.canvasDefaultHeight))) / GameStatus.canvasDefaultWidth, 0, 0);

        // Once highestStageOrderStay reaches 1, the tutorial objects are destroyed. Afterwards
        // Unity reports tutorialGroup.self as null, so later code using it must check.
        if (GameDb.highestStageOrderStay >= 1)
        {
            Destroy(GameScene.view.tutorialGroup.self);
        }

        #region videoCoinPanel

        // This list is recreated on each Init and stores world positions, unlike the local
        // positions recorded above.
        videoCoinPanel.coinPosList = new List<Vector3>();
        foreach (GameObject g in videoCoinPanel.coinList)
        {
            videoCoinPanel.coinPosList.Add(g.transform.position);
        }

        #endregion
        
        // Must come after the rotate and imgGroup transforms are cached above; otherwise the
        // static copy would hold null transforms. Only references are copied, so both groups point
        // at the same scene objects.
        _targetGroup.self = targetGroup.self;
        _targetGroup.shadowImgGroup = targetGroup.shadowImgGroup;
        _targetGroup.target = targetGroup.target;
        _targetGroup.rotate = targetGroup.rotate;
        _targetGroup.imgGroup = targetGroup.imgGroup;
        _targetGroup.rotateTransform = targetGroup.rotateTransform;
        _targetGroup.imgGroupTransform = targetGroup.imgGroupTransform;
    }

    /// <summary>
    /// Handles banner-loaded events, subscribed in Init only when ads are enabled. It shows the
    /// banner and records in GameStatus that the banner is visible.
    /// </summary>
    void OnBannerLoaded()
    {
        TechMgr.Ad.ShowBanner();
        GameStatus.isBannerShowing = true;
    }

    public void ActiveStoreUI(bool isActive)
    {
        // Hiding always goes through, while showing happens only when GameStatus.enableStore is
        // true. The store canvas is switched on when needed for showing but never switched off;
        // hiding affects only the panel and the coin text group.
        if (!isActive || GameStatus.enableStore)
        {
            if (!GameScene.instance.StoreCanvas.gameObject.activeSelf && isActive)
                GameScene.instance.StoreCanvas.gameObject.SetActive(true);
            GameScene.storeView.panel.SetActive(isActive);
            coinTextGroup.SetActive(isActive);
        }
    }

    public void Shake(GameObject obj, float value, float second, bool isScreenLock)
    {
        // With isScreenLock, input stays locked for the whole vertical chain. The lock is released
        // and the start position restored in the chain's final callback; without the lock, the
        // object is not snapped back.
        if (isScreenLock)
        {
            Scenes.ScreenLock(true);
        }
        Vector3 tmpV3 = obj.transform.localPosition;

        // The vertical chain runs four ping-pong legs in sequence: +value and -value over second/8
        // each, then +value/2 and -value/2 over second/16. Each leg's target is computed from the
        // position at the moment that leg starts.
        LeanTween.moveLocalY(obj, obj.transform.localPosition.y + value, second / 8).setEase(LeanTweenType.easeOutSine)
                    .setLoopPingPong(1).setOnComplete(() =>
                        LeanTween.moveLocalY(obj, obj.transform.localPosition.y - value, second / 8).setEase(LeanTweenType.easeOutSine)
                    .setLoopPingPong(1).setOnComplete(() =>
                    LeanTween.moveLocalY(obj, obj.transform.localPosition.y + value / 2, second / 16).setEase(LeanTweenType.easeOutSine)
                        .setLoopPingPong(1).setOnComplete(() =>
                        LeanTween.moveLocalY(obj, obj.transform.localPosition.y - value / 2, second / 16).setEase(LeanTweenType.easeOutSine)
                    .setLoopPingPong(1).setOnComplete(() =>
                {
                    if (isScreenLock)
                    {
                        Scenes.ScreenLock(false);
                        obj.transform.localPosition = tmpV3;
                    }
                }))));

        
        // The horizontal chain runs at the same time with the same amplitudes but its own timings:
        // second/16, second/8, second/16, second/16. It does no work on completion.
        LeanTween.moveLocalX(obj, obj.transform.localPosition.x + value, second / 16).setEase(LeanTweenType.easeOutSine).setLoopPingPong(1).setOnComplete(() =>
            LeanTween.moveLocalX(obj, obj.transform.localPosition.x - value, second / 8).setEase(LeanTweenType.easeOutSine)
                .setLoopPingPong(1).setOnComplete(() =>
                LeanTween.moveLocalX(obj, obj.transform.localPosition.x + value / 2, second / 16).setEase(LeanTweenType.easeOutSine)
                    .setLoopPingPong(1).setOnComplete(() =>
                    LeanTween.moveLocalX(obj, obj.transform.localPosition.x - value / 2, second / 16).setEase(LeanTweenType.easeOutSine)
                    .setLoopPingPong(1))));

    }

    /// <summary>
    /// A shorter shake: on Y, one up and one down ping-pong of second/4 each; on X, one right and
    /// one left of second/6 and second/4. It uses no screen lock and does no position restore.
    /// </summary>
    public void ShakeOnce(GameObject obj, float value, float second)
    {
        LeanTween.moveLocalY(obj, obj.transform.localPosition.y + value, second / 4).setEase(LeanTweenType.easeOutSine)
                    .setLoopPingPong(1).setOnComplete(() =>
                    LeanTween.moveLocalY(obj, obj.transform.localPosition.y - value, second / 4).setEase(LeanTweenType.easeOutSine)
                    .setLoopPingPong(1));

        LeanTween.moveLocalX(obj, obj.transform.localPosition.x + value, second / 6).setEase(LeanTweenType.easeOutSine).setLoopPingPong(1).setOnComplete(() =>
        LeanTween.moveLocalX(obj, obj.transform.localPosition.x - value, second / 4).setEase(LeanTweenType.easeOutSine)
        .setLoopPingPong(1));
    }

    public void StartLightRotate(Transform objTransform)
    {
        // The coroutine is started by name so StopLightRotate can stop it with the string
        // overload. Calling this twice without stopping runs two loops, which doubles the spin
        // speed.
        StartCoroutine("LightRotate", objTransform);
    }

    public void StopLightRotate()
    {
        StopCoroutine("LightRotate");
    }



    IEnumerator LightRotate(Transform objTransform)
    {
        while (true)
        {
            // Rotates 100 degrees per second around Z, scaled by frame time; at 60 fps that is
            // about 1.67 degrees per frame. The loop runs until stopped or until this GameObject
            // is deactivated or destroyed.
            objTransform.Rotate(0, 0, Time.deltaTime * 100);
            yield return null;
        }

    }

    #endregion
}
