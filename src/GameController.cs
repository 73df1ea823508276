using UnityEngine;

/// <summary>
/// The handlers of the game screen's tap zone and buttons. Each one only sets the flag or starts
/// the coroutine that GameModel, MainGame or the store wait on.
/// </summary>
public class GameController : MonoBehaviour
{
    GameView view { get { return GameScene.view; } }
    GameModel model { get { return GameScene.model; } }
    Audios audios { get { return Singleton<GameMgr>.Instance.Audios; } }

    /// <summary>
    /// The tap zone: throws a knife in play, retries after a fail (a mission from its first
    /// stage), and moves an intro card on ("tap to continue").
    /// </summary>
    public void TapScreen()
    {
        if (GameStatus.stayInScene == StayInScene.Fail && GameStatus.isFail)
        {
            Retry();
            return;
        }
        if (GameStatus.stayInScene == StayInScene.Intro)
        {
            OnIntroOkBtnDown();
            return;
        }
        // Stage changes, the store, the shop panel and the intro all pause; the rest have flags.
        if (!GameStatus.canShot || GameStatus.isPause || GameStatus.isFail || GameStatus.isSuccess
            || GameStatus.isMenuShowing || GameStatus.isStoreShowing || GameStatus.isHomeShowing
            || GameStatus.isSharePhotoShowing)
        {
            return;
        }
        if (GameStatus.nowMission == 0)
        {
            // Shot throws a copy of the knife in hand, which is back 0.1 s after a throw.
            if (GameStatus.nowKnifeLeft <= 0 || !view.playerKnife.activeInHierarchy)
            {
                return;
            }
        }
        else if (GameStatus.totalLeftKnife <= 0 || model.leftKnifeObjList.Count == 0)
        {
            return;
        }
        // Shot allows the next throw 0.05 s after this one.
        GameStatus.canShot = false;
        GameScene.main.StartCoroutine("Shot");
    }

    // The failed stage is built again, as at the start.
    void Retry()
    {
        GameStatus.stayInScene = StayInScene.Null;
        if (GameStatus.nowMission != 0)
        {
            GameStatus.missionStageOrder = 0;
            // Fail hid the menu button; StageChangeIE shows it again only in the main run.
            view.menuGroup.self.SetActive(true);
        }
        else if (TechMgr.Datastore.GameDb.highestStageOrderStay > 0)
        {
            // Fail hid the store button, as the revive brings it back.
            view.ActiveStoreUI(true);
        }
        model.StopCoroutine("StageChangeIE");
        model.StartCoroutine("StageChangeIE", false);
    }

    public void OnIntroOkBtnDown()
    {
        if (GameStatus.isIntroShowing && !GameStatus.canSkipIntro)
        {
            audios.PlaySfx(audios.Button);
            GameStatus.canSkipIntro = true;
        }
    }

    // The worm's free coins: paid by OnVideoRewarded, which closes the dialog.
    public void OnWormYesBtnDown()
    {
        if (!view.wormDialogPanel.self.activeSelf)
        {
            return;
        }
        audios.PlaySfx(audios.Button);
        GameStatus.videoRewardType = "Coin";
        GameStatus.coinRewardType = CoinRewardType.Worm;
        GameScene.storeModel.ShowAdVideo();
    }

    /// <summary>
    /// Undoes StoreController.OnWormBtnDown: the dialog closes and the worm button is back in the
    /// store, still waiting for a later tap.
    /// </summary>
    public void OnWormNoBtnDown()
    {
        if (!view.wormDialogPanel.self.activeSelf)
        {
            // The dialog was closed by its reward; the back key then leaves the store.
            GameStatus.stayInScene = StayInScene.Store;
            GameScene.storeCtrl.OnExitBtnDown();
            return;
        }
        audios.PlaySfx(audios.Button);
        LeanTween.cancel(view.wormDialogPanel.worm);
        view.wormDialogPanel.worm.transform.eulerAngles = Vector3.zero;
        view.wormDialogPanel.self.SetActive(false);
        GameScene.storeView.wormFreeCoinBtn.SetActive(true);
        Scenes.ScreenLock(false);
        GameStatus.stayInScene = StayInScene.Store;
    }

    // The reward knife stays in the store, won for good: saved at once, as "use" saves it.
    public void OnBossExitBtnDown()
    {
        if (GameStatus.isBossRewardShowing)
        {
            audios.PlaySfx(audios.Button);
            TechMgr.Datastore.SaveGameDbToDisk();
            GameStatus.isBossRewardShowing = false;
        }
    }

    /// <summary>
    /// Puts the won knife in the game as the store's select does: the saved choice is its frame
    /// order, one above the model's knife order.
    /// </summary>
    public void OnBossRewardUseBtnDown()
    {
        if (!GameStatus.isBossRewardShowing)
        {
            return;
        }
        audios.PlaySfx(audios.Button);
        TechMgr.Datastore.GameDb.selectedKnifeFrame = GameStatus.nowBossRewardKnifeFrameOrder;
        model.DirectSetKnife(GameStatus.nowBossRewardKnifeFrameOrder - 1);
        TechMgr.Datastore.SaveGameDbToDisk();
        GameStatus.isBossRewardShowing = false;
    }

    public void OnBossRibbonBtnDown()
    {
        GameStatus.canSkipBossRibbon = true;
    }

    // Each tap eats the next piece at once instead of waiting for the clock.
    public void OnReviveAnimationPointerDown()
    {
        if (view.revivePanel.self.activeSelf && !model.canRevivePass)
        {
            model.reviveAnimationOrder++;
        }
    }

    // OnVideoRewarded starts VideoRewarded_Revive when the video pays.
    public void OnReviveYesBtnDown()
    {
        if (!view.revivePanel.self.activeSelf || model.canRevivePass)
        {
            return;
        }
        audios.PlaySfx(audios.Button);
        GameStatus.videoRewardType = "Revive";
        GameScene.storeModel.ShowAdVideo();
    }

    public void OnReviveNoBtnDown()
    {
        if (view.revivePanel.self.activeSelf)
        {
            audios.PlaySfx(audios.Button);
            model.canRevivePass = true;
        }
    }

    // ScreenShotAndShare locks the screen and closes the panel when it is done.
    public void OnShareBtnDown()
    {
        if (GameStatus.isSharePhotoShowing && !model.canCloseSharePanel)
        {
            audios.PlaySfx(audios.Button);
            model.StartCoroutine("ScreenShotAndShare");
        }
    }

    public void OnShareExitBtnDown()
    {
        if (GameStatus.isSharePhotoShowing)
        {
            audios.PlaySfx(audios.Button);
            model.canCloseSharePanel = true;
        }
    }

    /// <summary>
    /// Skips the furthest main-run stage (the only one that shows the skip group) for skipCost
    /// coins, in play or after a fail. With too few coins nothing is skipped.
    /// </summary>
    public void OnSkipBtnDown()
    {
        if (GameStatus.nowMission != 0 || GameStatus.isSkipping || !view.skipGroup.self.activeSelf
            || GameStatus.isPause || GameStatus.isSuccess || GameStatus.isMenuShowing || GameStatus.isStoreShowing
            || (GameStatus.stayInScene != StayInScene.Game && GameStatus.stayInScene != StayInScene.Fail))
        {
            return;
        }
        if (model.coinHoldCount < GameStatus.skipCost)
        {
            audios.PlaySfx(audios.Fail);
            view.ShakeOnce(view.skipGroup.self, 10f, 0.2f);
            return;
        }
        audios.PlaySfx(audios.Button);
        model.coinHoldCount -= GameStatus.skipCost;
        GameStatus.isSkipping = true;
        HideMenuNotice();
        // A skip passes by StageChangeIE's "show store as default": a first clear builds it here.
        if (GameStatus.enableStore && GameScene.instance.StoreCanvas.gameObject.activeSelf == false)
        {
            view.ActiveStoreUI(true);
            GameScene.storeView.InitStore();
        }
        if (GameStatus.isFail)
        {
            // What a retry or a revive would undo of the fail.
            model.InitSticker();
            view.ActiveStoreUI(true);
        }
        GameStatus.stayInScene = StayInScene.Null;
        model.StopGame();
        TechMgr.Datastore.SaveGameDbToDisk();
        // Cleared as Success does, without its effects; StageChangeIE ends the skip.
        model.StopCoroutine("StageChangeIE");
        model.StartCoroutine("StageChangeIE", true);
    }

    // A mission stage with no knife limit ends here, as Target ends the others.
    public void OnNextFruitBtnDown()
    {
        if (GameStatus.nowMission == 0 || !view.nextFruitBtn.activeSelf || view.nextFruitBtnMask.activeSelf
            || GameStatus.isPause || GameStatus.isSuccess || GameStatus.isFail)
        {
            return;
        }
        audios.PlaySfx(audios.Button);
        model.StartCoroutine("Success", false);
    }

    /// <summary>
    /// Hands a mission back to the main run, as HomeScene.Start does when home opens inside one.
    /// The caller builds the main-run stage.
    /// </summary>
    public void EndMission()
    {
        if (GameStatus.nowMission == 0)
        {
            return;
        }
        GameScene.main.StopAllCoroutines();
        if (GameScene.main.extraKnife != null)
        {
            LeanTween.cancel(GameScene.main.extraKnife);
        }
        LeanTween.cancel(view.leftKnifeTempGroup.gameObject);
        LeanTween.cancel(view.nextFruitBtn);
        if (OGTuner.globalParam.missionParamList[GameStatus.nowMission].obj != null)
        {
            OGTuner.globalParam.missionParamList[GameStatus.nowMission].obj.GetComponent<MissionBase>().ResetWhenMissionEnd();
        }
        view.totalLeftKnifeImageGroup.SetActive(false);
        view.nextFruitBtn.SetActive(false);
        GameStatus.enableStore = true;
        view.ActiveStoreUI(true);
        view.darkModeMask.SetActive(false);
        GameStatus.nowMission = 0;
        GameStatus.missionStageOrder = 0;
    }

    // The hint beside the menu button ("Level Menu", "Skip Level?") goes once it is acted on.
    public void HideMenuNotice()
    {
        LeanTween.cancel(view.menuGroup.dialog);
        LeanTween.cancel(view.menuGroup.enterImgObj);
        view.menuGroup.enterImgObj.transform.localScale = Vector3.one;
        view.menuGroup.dialog.SetActive(false);
    }
}
