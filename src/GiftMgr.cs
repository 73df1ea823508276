/*
 * Runs the shot-count gift bar: a panel slides in, fills its bar toward a goal, then hands out a
 * coin gift when the goal is reached. Init measures the bar's full width and wires the two button
 * entries. ShowGiftBarIfConditionOk checks the cooldowns and progress, may run a one-time
 * tutorial, and then either animates pending shots in CutAnimation or plays ShowPokeKnifeGift.
 * Progress is kept in the saved giftKnifePoke. The goal and coin amount are picked by how many
 * gifts have been claimed. Flags such as canClaimCoin and isGiftEnd let coroutines wait on button
 * handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Random = UnityEngine.Random;

public class GiftMgr : MonoBehaviour
{
    public GameObject self;
    [HideInInspector]
    public Vector3 selfPos;
    public GameObject bg;
    public Text bgText;
    public GameObject btnObj;
    public Text btnText;
    public GameObject closeBtnObj;
    public GameObject giftLight;

    public Image cutLineImg;

    public GameObject fillLine;
    [HideInInspector]
    public RectTransform fillLineRectTransform;
    public GameObject fillLineHead;

    [HideInInspector]
    public Transform fillLineHeadTransform;
    public GameObject fillLineHeadTextOBj;

    public Transform fillLineGoalTransform;
    float fillLineGoalPosX;

    public GameObject giftMask;
    public GameObject gift;
    [HideInInspector]
    public Vector3 giftLPos;
    public GameObject tutorialGroup;

    /// <summary>
    /// Both entries are built once in Init, then swapped into the single button's trigger list, so
    /// one button acts first as claim and then as go-to-shop.
    /// </summary>
    EventTrigger.Entry cliamEntry = new EventTrigger.Entry();
    EventTrigger.Entry goShopEntry = new EventTrigger.Entry();

    bool canSkipGiftBarTutorial = false;

    public float giftKnifePoke
    {
        get { return TechMgr.Datastore.GameDb.giftKnifePoke; }
        set { TechMgr.Datastore.GameDb.giftKnifePoke = value; }
    }

    /// <summary>
    /// Shots queued since the bar was last shown. CutAnimation moves them into giftKnifePoke one at
    /// a time; the bar will not show while this is zero or less.
    /// </summary>
    [HideInInspector]
    public int giftBarAddCount;

    /// <summary>
    /// App time in whole seconds when the bar was last shown or hidden, used for the 1-second and
    /// 5-second cooldowns.
    /// </summary>
    int giftLastShowTimeInSecond = 0;

    /// <summary>
    /// Bar width at 100% progress, measured in Init; widths are giftKnifePoke * this /
    /// giftPokeGoal.
    /// </summary>
    float fillLineFullSizeDeltaX;

    bool canClaimCoin = false;

    /// <summary>
    /// Indexed by the number of gifts already claimed and clamped to the last entry: with goals
    /// [10,20,30], one claim gives 20 and five claims give 30.
    /// </summary>
    public int giftPokeGoal
    {
        get
        {
            return OGTuner.globalParam.GiftBaseGoalShotCountReach.Count > TechMgr.Datastore.GameDb.getGiftRewardOnStageNumList.Count ? OGTuner.globalParam.GiftBaseGoalShotCountReach[TechMgr.Datastore.GameDb.getGiftRewardOnStageNumList.Count] : OGTuner.globalParam.GiftBaseGoalShotCountReach[OGTuner.globalParam.GiftBaseGoalShotCountReach.Count-1];
        }
    }

    /// <summary>
    /// Uses the same claimed-count index and clamping as giftPokeGoal, so the coin amount pairs
    /// with the goal of the same gift.
    /// </summary>
    public int giftCoin
    {
        get
        {
            return OGTuner.globalParam.giftCoin.Count > TechMgr.Datastore.GameDb.getGiftRewardOnStageNumList.Count ? OGTuner.globalParam.giftCoin[TechMgr.Datastore.GameDb.getGiftRewardOnStageNumList.Count] : OGTuner.globalParam.giftCoin[OGTuner.globalParam.giftCoin.Count-1];
        }
    }

    EventTrigger btnEventTrigger;
    public void Init()
    {
        fillLineRectTransform = fillLine.GetComponent<RectTransform>();
        fillLineHeadTransform = fillLineHead.transform;
        fillLineGoalPosX = fillLineGoalTransform.position.x;


        if (TechMgr.Datastore.GameDb.enableAds)
        {
            self.GetComponent<RectTransform>().anchorMin = new Vector2(0f, 0.07f);
        }
        giftLPos = gift.transform.localPosition;

        selfPos = self.transform.position;

        // Widens the bar one unit per pass until the head's world x reaches the goal marker. The
        // width it stops at is the full-progress width.
        while (fillLineHeadTransform.position.x < fillLineGoalPosX)
        {
            fillLineRectTransform.sizeDelta = new Vector2(fillLineRectTransform.sizeDelta.x + 1f, 24f);
        }

        fillLineFullSizeDeltaX = fillLineRectTransform.sizeDelta.x;
        // Example: a full width of 600, 5 shots and a goal of 20 give a width of 150.
        fillLineRectTransform.sizeDelta = new Vector2(giftKnifePoke * fillLineFullSizeDeltaX / giftPokeGoal, 24f);

        btnEventTrigger = btnObj.GetComponent<EventTrigger>();
        cliamEntry.eventID = EventTriggerType.PointerDown;
        cliamEntry.callback.AddListener((eventData) => { OnClaimBtnDown(); });
        goShopEntry.eventID = EventTriggerType.PointerDown;
        goShopEntry.callback.AddListener((eventData) => { OnGoShopBtnDown(); });
    }

    IEnumerator ShowGiftBarIfConditionOk()
    {
        if (GameStatus.isSomeIntroShowing)
            yield break;

        // Skips the bar if it was shown or hidden less than a second ago. Within 5 seconds, it
        // shows again only if the goal is already met.
        if (TechMgr.Stats.AppTimeInSeconds < giftLastShowTimeInSecond+1)
            yield break;

        if (TechMgr.Stats.AppTimeInSeconds < giftLastShowTimeInSecond + 5 && giftKnifePoke < giftPokeGoal)
            yield break;

        if (TechMgr.Datastore.GameDb.highestStageOrderStay < OGTuner.globalParam.GiftShowFromStageNum + 1)
            yield break;

        if (giftBarAddCount <= 0)
            yield break;

        Scenes.ScreenLock(true);
        GameStatus.isGiftBarShowing = true;

        giftLastShowTimeInSecond = (int)TechMgr.Stats.AppTimeInSeconds;

        if (!self.activeSelf)
            self.SetActive(true);

        fillLineHead.GetComponent<Image>().color = GameScene.view.UITextColor;
        fillLineHeadTextOBj.GetComponent<Text>().color = GameScene.view.UITextColor;

        // giftKnifePoke is a float, so this is a real fraction. Below 40% the label sits to the
        // right of the head; otherwise it sits to the left.
        if (giftKnifePoke / giftPokeGoal < 0.4f)
            fillLineHeadTextOBj.transform.localPosition = new Vector3(280f, fillLineHeadTextOBj.transform.localPosition.y, 0f);
        else
            fillLineHeadTextOBj.transform.localPosition = new Vector3(-200f, fillLineHeadTextOBj.transform.localPosition.y, 0f);
        fillLineHeadTextOBj.GetComponent<Text>().text = string.Format ("{0}/{1} shots", (int)giftKnifePoke, giftPokeGoal);
        // Slides the panel up to the y stored in Init; HideGiftBar sends it 4 units below that.
        LeanTween.moveY(GameScene.giftMgr.self, GameScene.giftMgr.selfPos.y, 0.25f).setEase(LeanTweenType.easeOutSine);
        yield return new WaitForSeconds(0.25f);

        // First-time tutorial: the bar blinks and other UI is hidden. The screen is unlocked so
        // the tutorial button can set canSkipGiftBarTutorial, and everything is restored after
        // that.
        if (TechMgr.Datastore.GameDb.haveNotShowGiftBar)
        {
            tutorialGroup.SetActive(true);
            LeanTween.alpha(fillLine.GetComponent<RectTransform>(), 0f, 0.5f).setLoopPingPong(-1);
            LeanTween.alpha(fillLineHead.GetComponent<RectTransform>(), 0f, 0.5f).setLoopPingPong(-1);
            LeanTween.textAlpha(fillLineHeadTextOBj.GetComponent<RectTransform>(), 0f, 0.5f).setLoopPingPong(-1);
            GameScene.storeView.enterBtn.SetActive(false);
            GameScene.view.menuGroup.self.SetActive(false);
            GameScene.view.coinTextGroup.SetActive(false);
            Scenes.ScreenLock(false);
            yield return new WaitUntil(() => canSkipGiftBarTutorial);
            Scenes.ScreenLock(true);
            // The ping-pong tweens loop forever, so they must be cancelled before alpha is set
            // back to 1.
            LeanTween.cancel(fillLine);
            LeanTween.cancel(fillLineHead);
            LeanTween.cancel(fillLineHeadTextOBj);
            LeanTween.alpha(fillLine.GetComponent<RectTransform>(), 1f, 0.01f);
            LeanTween.alpha(fillLineHead.GetComponent<RectTransform>(), 1f, 0.01f);
            LeanTween.textAlpha(fillLineHeadTextOBj.GetComponent<RectTransform>(), 1f, 0.01f);
            GameScene.storeView.enterBtn.SetActive(true);
            tutorialGroup.SetActive(false);
            TechMgr.Datastore.GameDb.haveNotShowGiftBar = false;
            GameScene.view.menuGroup.self.SetActive(true);
            GameScene.view.coinTextGroup.SetActive(true);
        }

        if (giftKnifePoke >= giftPokeGoal)
        {
            // Progress resets before the gift plays, but the goal index only advances when
            // ShowPokeKnifeGift records the claim.
            giftKnifePoke = 0;
            yield return new WaitForSeconds(0.5f);
            yield return StartCoroutine("ShowPokeKnifeGift");
        }
        else
        {
            if(giftBarAddCount > 0)
                yield return WaitFor.s0_1;
            StartCoroutine("CutAnimation");
        }
    }

    IEnumerator CutAnimation()
    {
        // Moves one queued shot every 0.05 s and stops at the goal. Any shots left over are
        // dropped when the count is zeroed below. When the bar is full, the gift is shown by a
        // later ShowGiftBarIfConditionOk call, which needs new queued shots.
        while (giftBarAddCount > 0 && giftKnifePoke < giftPokeGoal)
        {
            yield return WaitFor.s0_05;
            giftBarAddCount--;
            giftKnifePoke += 1;

            fillLineHeadTextOBj.GetComponent<Text>().text =  string.Format("{0}/{1} shots", (int)giftKnifePoke, giftPokeGoal);

            LeanTween.value(fillLine, (float value) =>
            {
                fillLineRectTransform.sizeDelta = new Vector2(value, 24f);
            }, fillLineRectTransform.sizeDelta.x, giftKnifePoke * fillLineFullSizeDeltaX / giftPokeGoal, 0.05f);

            // Flips the label to the left of the head once progress passes 75% while it is still
            // on the right.
            if (fillLineHeadTextOBj.transform.localPosition.x > 0 && giftKnifePoke / giftPokeGoal > 0.75f)
                fillLineHeadTextOBj.transform.localPosition = new Vector3(-280, fillLineHeadTextOBj.transform.localPosition.y, 0f);
        }

        giftBarAddCount = 0;

        LeanTween.delayedCall(1f, () => { HideGiftBar(); });
    }

    public void OnGiftBarTutorialBtnDown()
    {
        canSkipGiftBarTutorial = true;
    }

    public void HideGiftBar()
    {
        // The showing flag clears only when the slide finishes. The timestamp is set right away,
        // so the cooldowns count from the hide.
        LeanTween.moveY(GameScene.giftMgr.self, GameScene.giftMgr.selfPos.y - 4f, 0.25f).setEase(LeanTweenType.easeOutSine).setOnComplete(() => { GameStatus.isGiftBarShowing = false; });
        giftLastShowTimeInSecond = (int)TechMgr.Stats.AppTimeInSeconds;
    }

    IEnumerator ShowPokeKnifeGift()
    {
        // Pauses play and blocks the menu, store and IAP panel until InitInEnd gives them back.
        GameScene.model.PauseAll();
        canClaimCoin = false;
        GameScene.view.menuGroup.self.SetActive(false);
        closeBtnObj.SetActive(false);

        GameScene.storeView.enterBtn.SetActive(false);
        GameScene.iapManager.canOpenPanel = false;
        LeanTween.scaleY(fillLine, 1f, 0.1f);
        yield return WaitFor.s0_1;
        fillLine.SetActive(false);
        cutLineImg.enabled = true;

        giftMask.SetActive(true);
        gift.SetActive(true);
        gift.transform.localScale = Vector3.one;
        gift.transform.localPosition = giftLPos;

        // giftPokeGoal still reads the goal just reached, because the claim is recorded further
        // down.
        bgText.text =  "wow!\nmake " + giftPokeGoal.ToString() + " throws";
        // The gift rises for 1 s and then shrinks for 0.5 s; only then does the claim button
        // appear, wired to cliamEntry.
        LeanTween.moveY(gift, 1f, 1f).setEase(LeanTweenType.easeOutBack).setOnComplete(() => {
            bg.SetActive(true);
            giftLight.SetActive(true);
            GameScene.view.StartLightRotate(giftLight.transform);
            LeanTween.scale(gift, new Vector3(0.6f, 0.6f, 0.6f), 0.5f).setEase(LeanTweenType.easeInOutSine).setOnComplete(() =>
                {
                    btnObj.SetActive(true);
                    btnObj.GetComponent<Image>().color = new Color(1f, 0.8509804f, 0.2509804f);
                    btnText.text = "CLIAM";
                    btnText.color = new Color(0f, 0f, 0f);
                    btnEventTrigger.triggers.Clear();
                    btnEventTrigger.triggers.Add(cliamEntry);
                });
        });

        // Waits out those 1.5 s of tweens before unlocking the screen.
        yield return new WaitForSeconds(1.5f);
        Scenes.ScreenLock(false);

        // canClaimCoin is set by OnClaimBtnDown after its press animation finishes.
        yield return new WaitUntil(() => canClaimCoin);
        Scenes.ScreenLock(true);
        btnText.text = "GO to SHOP";
        btnText.color = new Color(1f, 1f, 1f);
        btnObj.GetComponent<Image>().color = new Color(0.7921569f, 0.19607843f, 0.19607843f, 1f);
        btnEventTrigger.triggers.Clear();
        btnEventTrigger.triggers.Add(goShopEntry);

        GameScene.view.StopLightRotate();

        giftLight.SetActive(false);

        // giftCoin is read before the claim is recorded, so it matches the goal that was just
        // reached.
        yield return GameScene.model.StartCoroutine("VideoRewarded_Coin", giftCoin);

        // Adding to this list moves giftPokeGoal and giftCoin to the next entry, so the label
        // below shows 0 over the new goal.
        TechMgr.Datastore.GameDb.getGiftRewardOnStageNumList.Add(GameScene.model.nowStageOrder+1);

        closeBtnObj.SetActive(true);
        gift.SetActive(false);
        giftMask.SetActive(false);
        fillLineHeadTextOBj.GetComponent<Text>().text = string.Format("{0}/{1} shots", (int)giftKnifePoke, giftPokeGoal);
        fillLineRectTransform.sizeDelta = new Vector2(0f, 24f);
        LeanTween.scaleY(fillLine, 0.33f, 0.1f);
        cutLineImg.enabled = false;

        isGiftEnd = false;
        // Holds the coroutine until InitInEnd runs from either the shop or the close button.
        yield return new WaitUntil(() => isGiftEnd);
    }

    public void OnClaimBtnDown()
    {
        float nowY = btnObj.transform.localPosition.y;
        Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Button);
        btnObj.transform.localPosition = new Vector3(0, btnObj.transform.localPosition.y - 10f, btnObj.transform.localPosition.z);
        // Sets canClaimCoin only after the button springs back to its original y.
        LeanTween.moveLocalY(btnObj, nowY, 0.1f).setOnComplete(()=> { canClaimCoin = true; });
    }

    public void OnGoShopBtnDown()
    {
        float nowY = btnObj.transform.localPosition.y;
        Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Button);
        btnObj.transform.localPosition = new Vector3(0, btnObj.transform.localPosition.y - 10f, btnObj.transform.localPosition.z);
        LeanTween.moveLocalY(btnObj, nowY, 0.1f).setOnComplete(() =>
        {
            InitInEnd();
            GameScene.storeCtrl.OnStoreBtnDown();
        });
    }

    public void OnCloseBtnDown()
    {
        // canClaimCoin is cleared at the start of each gift, so closing does nothing until the
        // claim has been pressed.
        if (canClaimCoin)
        {
            Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Button);
            GameScene.model.ResumeAll();
            GameStatus.canShot = true;
            InitInEnd();
        }
    }

    /// <summary>
    /// Restores the UI that ShowPokeKnifeGift hid, slides the bar away, and releases
    /// ShowPokeKnifeGift's final wait through isGiftEnd.
    /// </summary>
    void InitInEnd()
    {
        GameScene.storeView.enterBtn.SetActive(true);
        GameScene.view.menuGroup.self.SetActive(true);
        btnObj.SetActive(false);
        bg.SetActive(false);
        GameScene.iapManager.canOpenPanel = true;
        HideGiftBar();
        fillLine.SetActive(true);

        isGiftEnd = true;

        closeBtnObj.SetActive(false);
    }

    bool isGiftEnd = false;
}
