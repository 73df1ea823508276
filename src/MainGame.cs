/*
 * Runs one stage of a knife-throwing round on a rotating target. Init reads the current stage's
 * parameters, sets the starting speed and the speed bounds, and scales them with RubberBanding for
 * main-mode stages that have no extra knives. It then restarts the reverse, speed-switch, timer,
 * fade and extra-knife coroutines for each parameter that is non-zero. Update spins the target
 * every frame from GameStatus.nowRotateSpeed, and RotateReverse and RotateSpeedSwitch overwrite
 * that value while they run. Most state lives in the static GameStatus, so this class and
 * GameScene.model share flags such as canShot, nowKnifeLeft and isTimeUp.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MainGame : MonoBehaviour
{
    /// <summary>
    /// Backing value for TimeCount; its setter also updates the timer text and can end the stage.
    /// </summary>
    private int _timeCount;
    /// <summary>
    /// Speed change added or subtracted once per frame in Update's ramp; Init sets it from the
    /// stage's speed bounds.
    /// </summary>
    private float rotateSpeedStep;
    /// <summary>
    /// Knives still to be fired by ShotExtraKnife; a negative value never reaches zero because the
    /// loop only decrements positive counts.
    /// </summary>
    private int extraKnifeLeft;

    /// <summary>
    /// Collects every GameObject this class hands to LeanTween; Init replaces it with a new empty
    /// list when a stage starts.
    /// </summary>
    public List<GameObject> leanTweenObjList = new List<GameObject>();
    /// <summary>
    /// 暂停协程用
    /// </summary>
    private WaitWhile waitWhilePause = new WaitWhile(() => GameStatus.isPause);
    /// <summary>
    /// Holds the newest clone made by ShotTopKnife and is overwritten on every call.
    /// </summary>
    public GameObject extraKnife;
    /// <summary>
    /// Direction of Update's ramp: true heads toward maxRotateSpeed, false heads toward
    /// -minRotateSpeed.
    /// </summary>
    private bool speedSwitch = true;
    /// <summary>
    /// Multiplier on the reverse and speed-switch dial durations; it stays 1 until RubberBanding
    /// raises it.
    /// </summary>
    private float rubberBandingTime = 1f;
    /// <summary>
    /// 记录下一关卡按钮的输入位置
    /// </summary>
    private Vector3 nextFruitBtnStartPos = Vector3.zero;

    /// <summary>
    /// 当前关卡参数
    /// </summary>
    private StageParameters nowParam
    {
        // Mission 0 reads the main stage table by nowStageOrder; other missions read that
        // mission's stage list by missionStageOrder. The value is re-read on every access, so a
        // change in GameStatus takes effect at once.
        get
        {
            return GameStatus.nowMission == 0 ?
                OGTuner.stageParam[GameScene.model.nowStageOrder] :
                OGTuner.globalParam.missionParamList[GameStatus.nowMission].stageParamList[GameStatus.missionStageOrder];
        }
    }

    /// <summary>
    /// 当前旋转速度最大值
    /// </summary>
    private float maxRotateSpeed
    {
        get
        {
            // Kept in GameStatus so that other code reading the bounds sees the values scaled by
            // RubberBanding.
            return GameStatus.nowRotateMaxSpeed;
        }

        set
        {
            GameStatus.nowRotateMaxSpeed = value;
        }
    }

    /// <summary>
    /// 当前旋转速度最小值
    /// </summary>
    private float minRotateSpeed
    {
        get
        {
            return GameStatus.nowRotateMinSpeed;
        }

        set
        {
            GameStatus.nowRotateMinSpeed = value;
        }
    }

    /// <summary>
    /// 目标物对象组
    /// </summary>
    private GameView.TargetGroup targetGroup
    {
        get
        {
            return GameScene.view.targetGroup;
        }

        set
        {
            GameScene.view.targetGroup = value;
        }
    }

    /// <summary>
    /// 各关卡本地数据
    /// </summary>
    private List<StageData> stageDataList
    {
        get
        {
            return TechMgr.Datastore.GameDb.stageDataList;
        }

        set
        {
            TechMgr.Datastore.GameDb.stageDataList = value;
        }
    }

    /// <summary>
    /// 当前旋转速度
    /// </summary>
    public static float nowRotateSpeed
    {
        get
        {
            // Static and stored in GameStatus; its sign sets the spin direction, and Init negates
            // it for clockwise starts.
            return GameStatus.nowRotateSpeed;
        }

        set
        {
            GameStatus.nowRotateSpeed = value;
        }
    }

    /// <summary>
    /// 当前进度
    /// </summary>
    private int nowStageOrder
    {
        get
        {
            return GameScene.model.nowStageOrder;
        }
    }

    /// <summary>
    /// 关卡计时器数值
    /// </summary>
    private int TimeCount
    {
        get
        {
            return _timeCount;
        }

        set
        {
            // The value is stored before the untimed check, so TimeCount still holds a number on
            // stages without a timer.
            _timeCount = value;
            // Stages with timer 0 skip both the display and the time-up handling.
            if (nowParam.timer == 0)
            {
                return;
            }
            GameScene.view.timerText.text = "Time:" + _timeCount.ToString();
            // Reaching zero fails the stage only while knives remain. It stops Shot and starts
            // Fail on GameScene.model, passing the target's current local position.
            if (_timeCount == 0 && GameStatus.nowKnifeLeft != 0)
            {
                GameStatus.isTimeUp = true;
                GameScene.model.StopCoroutine("Shot");
                GameScene.model.StartCoroutine("Fail", new Vector3(GameScene.view.targetGroup.self.transform.localPosition.x, GameScene.view.targetGroup.self.transform.localPosition.y, GameScene.view.targetGroup.self.transform.localPosition.z));
            }
        }
    }

    /// <summary>
    /// 计时器对象组
    /// </summary>
    private GameView.ClockGroup clockGroup
    {
        get
        {
            return GameScene.view.clockGroup;
        }

        set
        {
            GameScene.view.clockGroup = value;
        }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        // Reloads the stage setup. Each coroutine below is stopped by name before its optional
        // restart, so a repeated Init never leaves two copies running. StopCoroutine(string) only
        // stops coroutines that were started with the string overload, which is how they are all
        // started here. isTimeUp is cleared before the timer restarts, so a flag from an earlier
        // stage does not carry over.
        leanTweenObjList = new List<GameObject>();
        //初始化速度
        if (Math.Abs(nowParam.rotateSpeedMin) < Math.Abs(nowParam.rotateSpeedMax))
        {
            // Starts at whichever bound has the smaller magnitude and keeps its sign: min -50 and
            // max 120 give 50 < 120, so the start is -50.
            GameStatus.nowRotateSpeed = nowParam.rotateSpeedMin;
        }
        else
        {
            GameStatus.nowRotateSpeed = nowParam.rotateSpeedMax;
        }
        // A clockwise start flips the sign, so a start of 80 becomes -80.
        if (GameStatus.startInCW)
        {
            GameStatus.nowRotateSpeed *= -1;
        }

        // The bounds must be copied before RubberBanding, which multiplies the current speed and
        // both bounds together.
        maxRotateSpeed = nowParam.rotateSpeedMax;
        minRotateSpeed = nowParam.rotateSpeedMin;
        // Only main-mode stages without extra knives are rubber-banded; on other stages the speeds
        // stay as loaded and rubberBandingTime keeps its current value.
        if (GameStatus.nowMission == 0 && nowParam.extraKnife == 0)
            RubberBanding();


        // The step uses the raw parameters, not the scaled ones. Max 200 and min -100 give 0.01 *
        // 300 / 8 = 0.375 per frame.
        rotateSpeedStep = 0.01f * (Math.Abs(nowParam.rotateSpeedMax) + Math.Abs(nowParam.rotateSpeedMin)) / 8f;
        //************************以下为协程

        //反转
        StopCoroutine("RotateReverse");
        if (nowParam.reverseTime != 0)
        {
            StartCoroutine("RotateReverse");
        }

        //变速
        StopCoroutine("RotateSpeedSwitch");
        if (nowParam.speedSwitchTime != 0)
        {
            StartCoroutine("RotateSpeedSwitch");
        }

        //计时器
        GameStatus.isTimeUp = false;
        StopCoroutine("Timer");
        if (nowParam.timer != 0)
        {
            StartCoroutine("Timer");
        }
        else
        {
            // Untimed stages hide the text; Timer shows it again when it runs.
            GameScene.view.timerText.gameObject.SetActive(false);
        }

        //渐隐渐现
        StopCoroutine("ShowHide");
        if (nowParam.showingTime != 0)
        {
            StartCoroutine("ShowHide");
        }

        //额外飞刀
        StopCoroutine("ShotExtraKnife");
        if (nowParam.extraKnifeTime != 0)
        {
            StartCoroutine("ShotExtraKnife");
        }
    }

    /// <summary>
    /// 当前速度橡皮筋机制
    /// </summary>
    private void RubberBanding()
    {
        // The speed factor starts at 1 and falls by 0.02 for each fail from the fifth on: 0.98 at
        // 5 fails, 0.72 at 18, and 0.70 for 19 or more. rubberBandingTime rises in the same steps,
        // from 1.02 to 1.30. Four or fewer fails, including negative counts, leave the factor at
        // 1.
        float rate = 0.01f;
        if (stageDataList[nowStageOrder].failCount > 4)
        {
            switch (stageDataList[nowStageOrder].failCount)
            {
                case 5:
                    rate *= 98f;
                    rubberBandingTime = 1.02f;
                    break;
                case 6:
                    rate *= 96f;
                    rubberBandingTime = 1.04f;
                    break;
                case 7:
                    rate *= 94f;
                    rubberBandingTime = 1.06f;
                    break;
                case 8:
                    rate *= 92f;
                    rubberBandingTime = 1.08f;
                    break;
                case 9:
                    rate *= 90f;
                    rubberBandingTime = 1.10f;
                    break;
                case 10:
                    rate *= 88f;
                    rubberBandingTime = 1.12f;
                    break;
                case 11:
                    rate *= 86f;
                    rubberBandingTime = 1.14f;
                    break;
                case 12:
                    rate *= 84f;
                    rubberBandingTime = 1.16f;
                    break;
                case 13:
                    rate *= 82f;
                    rubberBandingTime = 1.18f;
                    break;
                case 14:
                    rate *= 80f;
                    rubberBandingTime = 1.20f;
                    break;
                case 15:
                    rate *= 78f;
                    rubberBandingTime = 1.22f;
                    break;
                case 16:
                    rate *= 76f;
                    rubberBandingTime = 1.24f;
                    break;
                case 17:
                    rate *= 74f;
                    rubberBandingTime = 1.26f;
                    break;
                case 18:
                    rate *= 72f;
                    rubberBandingTime = 1.28f;
                    break;
                default:
                    rate *= 70f;
                    rubberBandingTime = 1.30f;
                    break;
            }
        }
        else
        {
            rate *= 100;
        }
        // Each block of 100 stages adds 10%: stages 0–99 use ×1, 100–199 ×1.1, 200–299 ×1.2. With
        // 7 fails on stage 150 the factor is 0.94 * 1.1 = 1.034.
        rate *= 1f + (Mathf.Floor(nowStageOrder / 100f) * 0.1f);
        // The current speed and both bounds get the same factor, so the sign chosen in Init is
        // kept.
        nowRotateSpeed *= rate;
        maxRotateSpeed *= rate;
        minRotateSpeed *= rate;
    }

    /// <summary>
    /// 目标物转动
    /// </summary>
    private void Update()
    {
        // canRotate gates both the speed ramp and the spin. The spin turns the group about z by
        // nowRotateSpeed * deltaTime * 0.48 degrees: a speed of 100 at 60 fps gives 0.8° per
        // frame, or 48° per second.
        if (GameStatus.canRotate)
        {
            //变速
            if (nowParam.speedSwitchTime == 0 && nowParam.shotSpeedChange == 0 && maxRotateSpeed != minRotateSpeed)
            {
                // The ramp runs only when no timed switch and no shot-driven change is set and the
                // bounds differ. It moves nowRotateSpeed by one step per frame between
                // maxRotateSpeed and -minRotateSpeed. With start 100, max 200, min 100 and step
                // 0.375, it climbs for about 267 frames, then falls through zero to -100, so the
                // spin reverses on the way down. In clockwise mode the comparisons are mirrored.
                if (speedSwitch)
                {
                    if (!GameStatus.startInCW)
                        if (nowRotateSpeed < maxRotateSpeed)
                        {
                            nowRotateSpeed += rotateSpeedStep;
                        }
                        else
                        {
                            speedSwitch = false;
                        }
                    else if (nowRotateSpeed > maxRotateSpeed)
                    {
                        nowRotateSpeed -= rotateSpeedStep;
                    }
                    else
                    {
                        speedSwitch = false;
                    }
                }
                else
                {
                    if (!GameStatus.startInCW)
                        if (nowRotateSpeed > -minRotateSpeed)
                        {
                            nowRotateSpeed -= rotateSpeedStep;
                        }
                        else
                        {
                            speedSwitch = true;
                        }
                    else
                    if (nowRotateSpeed < -minRotateSpeed)
                    {
                        nowRotateSpeed += rotateSpeedStep;
                    }
                    else
                    {
                        speedSwitch = true;
                    }
                }
            }
            //旋转
            targetGroup.imgGroupTransform.Rotate(0, 0, nowRotateSpeed * Time.deltaTime * 0.48f);
            // The shadow group and rotateTransform copy the rotation instead of turning on their
            // own, so the three stay aligned and cannot drift apart.
            targetGroup.shadowImgGroup.transform.rotation = targetGroup.imgGroupTransform.rotation;
            targetGroup.rotateTransform.rotation = targetGroup.imgGroupTransform.rotation;
        }
    }

    /// <summary>
    /// 计时器
    /// </summary>
    /// <returns></returns>
    private IEnumerator Timer()
    {
        // Counting waits until the menu closes.
        yield return new WaitUntil(() => !GameStatus.isMenuShowing);
        GameScene.view.timerText.gameObject.SetActive(true);
        // After a revive the remaining count is kept instead of being reset to the full timer.
        if (!GameStatus.isRevive)
        {
            TimeCount = nowParam.timer;
        }
        // Each decrement goes through the TimeCount setter, which starts Fail when the count
        // reaches zero.
        while (TimeCount > 0)
        {
            yield return waitWhilePause;
            // While the target is stopped, the loop polls every WaitFor.s0_1 without counting, so
            // the clock freezes. A tick is also skipped whenever canTiming is false.
            if (nowRotateSpeed != 0)
            {
                yield return WaitFor.s1;
                if (GameStatus.canTiming)
                    TimeCount--;
            }
            else
            {
                yield return WaitFor.s0_1;
            }
        }
    }

    /// <summary>
    /// 玩家发射
    /// </summary>
    /// <returns></returns>
    private IEnumerator Shot()
    {
        // In main mode the resting playerKnife is cloned into tempGroup as the flying knife, and
        // the original is hidden until the next one is ready.
        if (GameStatus.nowMission == 0)
        {
            // Restarted on every shot, so canOpenStore stays false for WaitFor.s0_2 after the most
            // recent shot.
            StopCoroutine("CanOpenStoreTimer");
            StartCoroutine("CanOpenStoreTimer");

            // The count drops before the knife flies, so TimeCount's time-up check sees the
            // reduced value.
            GameStatus.nowKnifeLeft--;

            // 可使用的飞刀-1 播放发射动画
            GameScene.model.lastUsedKnife = Instantiate(GameScene.view.playerKnife, GameScene.view.tempGroup);
            GameScene.view.playerKnife.SetActive(false);
            GameScene.view.playerKnifeStaticShadow.SetActive(false);

            Knife knifeCloneScript = GameScene.model.lastUsedKnife.GetComponent<Knife>();
            knifeCloneScript.StartShot();
            Rigidbody2D knifeCloneRigid = GameScene.model.lastUsedKnife.GetComponent<Rigidbody2D>();
            knifeCloneRigid.simulated = true;
            knifeCloneRigid.bodyType = RigidbodyType2D.Dynamic;

            Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Shot);
            // shotTop also launches a knife from above. Its start y is the target's y plus the
            // floor of the gap to the player knife: target 2.3 and knife -3.1 give 2.3 +
            // floor(5.4) = 7.3.
            if (nowParam.shotTop)
            {
                ShotTopKnife(GameStatus.nowShotTime * 1.25f, GameScene.view.targetGroup.target.transform.position.y + Mathf.Floor(GameScene.view.targetGroup.target.transform.position.y - GameScene.view.playerKnife.transform.position.y));
            }
            yield return WaitFor.s0_05;
            GameStatus.canShot = true;
            yield return WaitFor.s0_05;
            if (GameStatus.nowKnifeLeft > 0)
            {
                GameScene.view.playerKnife.SetActive(true);
                GameScene.view.playerKnifeStaticShadow.SetActive(true);
            }
        }
        else
        {
            // In missions a knife flies when knifeLeft is 0 (no limit) or fewer than knifeLeft
            // have been shot. The first object in leftKnifeObjList is moved rather than cloned, so
            // that list must not be empty here.
            if (nowParam.knifeLeft == 0 ||
                (nowParam.knifeLeft > 0 && GameStatus.nowKnifeShoted < nowParam.knifeLeft))//飞刀不足则射不出
            {
                GameStatus.nowKnifeLeft--;
                GameStatus.totalLeftKnife--;
                // 可使用的飞刀-1 播放发射动画
                GameScene.model.leftKnifeObjList[0].SetActive(true);
                // The object is reparented and then removed from the list, so the next shot takes
                // the following knife.
                GameScene.model.lastUsedKnife = GameScene.model.leftKnifeObjList[0];
                GameScene.model.lastUsedKnife.transform.SetParent(GameScene.view.tempGroup.transform);
                GameScene.model.leftKnifeObjList.RemoveAt(0);

                // When the mission has an object, its MissionBase is told which knife was fired.
                if (OGTuner.globalParam.missionParamList[GameStatus.nowMission].obj != null)
                {
                    OGTuner.globalParam.missionParamList[GameStatus.nowMission].obj.GetComponent<MissionBase>().OnKnifeShot(GameScene.model.lastUsedKnife);
                }


                GameScene.view.playerKnife.SetActive(false);
                GameScene.view.playerKnifeStaticShadow.SetActive(false);

                Knife knifeCloneScript = GameScene.model.lastUsedKnife.GetComponent<Knife>();
                knifeCloneScript.StartShot();
                Rigidbody2D knifeCloneRigid = GameScene.model.lastUsedKnife.GetComponent<Rigidbody2D>();
                knifeCloneRigid.simulated = true;
                knifeCloneRigid.bodyType = RigidbodyType2D.Dynamic;

                Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Shot);
                if (nowParam.shotTop)
                {
                    ShotTopKnife(GameStatus.nowShotTime * 1.25f, GameScene.view.targetGroup.target.transform.position.y + Mathf.Floor(GameScene.view.targetGroup.target.transform.position.y - GameScene.view.playerKnife.transform.position.y));
                }
                // This counter is the one ShowNextFruitBtn waits on.
                GameStatus.nowKnifeShoted++;
                yield return WaitFor.s0_05;
            }
            // canShot becomes true even when no knife was fired, so input is released in every
            // case.
            GameStatus.canShot = true;
            yield return WaitFor.s0_05;
            // Shows the next queued knife after a short delay, as long as any knives remain in
            // total.
            if (GameStatus.totalLeftKnife > 0)//飞刀播放自我补充效果
            {
                GameScene.model.leftKnifeObjList[0].SetActive(true);
                GameScene.view.playerKnifeStaticShadow.SetActive(true);
            }
        }
    }

    private IEnumerator CanOpenStoreTimer()
    {
        // Blocks opening the store for the short span after a shot.
        GameStatus.canOpenStore = false;
        yield return WaitFor.s0_2;
        GameStatus.canOpenStore = true;
    }

    /// <summary>
    /// 反向旋转
    /// </summary>
    /// <returns></returns>
    private IEnumerator RotateReverse()
    {
        // Dial layout: when both the reverse and speed-switch timers run with different periods,
        // the dial moves to x -80 and its label is shown; otherwise the dial is centred.
        yield return new WaitUntil(() => !GameStatus.isMenuShowing);
        if (nowParam.speedSwitchTime != 0 && nowParam.reverseTime != nowParam.speedSwitchTime)
        {
            clockGroup.rotateObj.transform.localPosition = new Vector3(-80f, clockGroup.rotateObj.transform.localPosition.y, clockGroup.rotateObj.transform.localPosition.z);
            clockGroup.rotateTextObj.SetActive(true);
        }
        else
        {
            clockGroup.rotateObj.transform.localPosition = new Vector3(0, clockGroup.rotateObj.transform.localPosition.y, clockGroup.rotateObj.transform.localPosition.z);
            clockGroup.rotateTextObj.SetActive(false);
        }
        // Local flag set by the tween's completion callback; it ends each wait and is reset at the
        // start of the next pass.
        bool canRotateReverse = false;
        clockGroup.rotateObj.SetActive(true);
        clockGroup.rotateImg.fillClockwise = !GameStatus.startInCW;
        if (!GameStatus.isRevive)
        {
            clockGroup.rotateImg.fillAmount = 1;
        }
        leanTweenObjList.Add(clockGroup.rotateObj);
        while (true)
        {
            yield return waitWhilePause;
            // The sign flips at the start of every pass, including the first, so after the menu
            // closes the target turns opposite to its Init direction.
            nowRotateSpeed *= -1;
            canRotateReverse = false;
            // Positive speed drains the dial from 1 to 0 and negative speed refills it from 0 to
            // 1, so the fill tracks the direction. Each half lasts reverseTime *
            // rubberBandingTime: 3 and 1.06 give 3.18 s.
            if (nowRotateSpeed > 0)
            {
                LeanTween.value(clockGroup.rotateObj, (v) => { clockGroup.rotateImg.fillAmount = v; }, 1f, 0f, nowParam.reverseTime * rubberBandingTime).setOnComplete(() => canRotateReverse = true);
                // The left and right hint labels only appear for stage orders up to 20, read from
                // the saved GameDb.
                if (TechMgr.Datastore.GameDb.nowStageOrder <= 20)
                {
                    clockGroup.leftTextObj.SetActive(true);
                    clockGroup.rightTextObj.SetActive(false);
                }
            }
            else
            {
                LeanTween.value(clockGroup.rotateObj, (v) => { clockGroup.rotateImg.fillAmount = v; }, 0f, 1f, nowParam.reverseTime * rubberBandingTime).setOnComplete(() => canRotateReverse = true);
                if (TechMgr.Datastore.GameDb.nowStageOrder <= 20)
                {
                    clockGroup.leftTextObj.SetActive(false);
                    clockGroup.rightTextObj.SetActive(true);
                }
            }
            yield return new WaitUntil(() => canRotateReverse);
        }
    }

    /// <summary>
    /// 变速旋转
    /// </summary>
    /// <returns></returns>
    private IEnumerator RotateSpeedSwitch()
    {
        yield return new WaitUntil(() => !GameStatus.isMenuShowing);
        // Dial set 2 is used when reversal also runs with a different period; set 1 otherwise.
        // When reverseTime equals speedSwitchTime, set 1 is not activated here, but its fill is
        // still reset.
        if (nowParam.reverseTime != 0 && nowParam.reverseTime != nowParam.speedSwitchTime)
        {
            clockGroup.speedObj2.SetActive(true);
            clockGroup.speedBaseObj2.SetActive(true);
            clockGroup.speedObj2Img.fillClockwise = !GameStatus.startInCW;
            clockGroup.speedObj2Img2.fillClockwise = !GameStatus.startInCW;
            if (!GameStatus.isRevive)
            {
                clockGroup.speedObj2Img.fillAmount = 1;
            }
        }
        else
        {
            if (nowParam.reverseTime == 0)
            {
                clockGroup.speedObj.SetActive(true);
                clockGroup.speedBaseObj.SetActive(true);
                clockGroup.speedObj1Img.fillClockwise = !GameStatus.startInCW;
                clockGroup.speedObj1Img2.fillClockwise = !GameStatus.startInCW;
            }
            if (!GameStatus.isRevive)
            {
                clockGroup.speedObj1Img.fillAmount = 1;
            }
        }
        bool canSwitch = false;
        // Cached wait; the lambda captures canSwitch, so the tween callback that sets it releases
        // the wait.
        WaitUntil waitUntilCanSwitch = new WaitUntil(() => canSwitch);
        while (true)
        {
            yield return waitWhilePause;
            // Each pass toggles between the fast and slow bound and keeps the current sign, so a
            // flip by RotateReverse is respected: -200 with max 200 and min 120 becomes -120. A
            // speed of exactly 0 goes to -maxRotateSpeed.
            if (nowParam.reverseTime != 0 && nowParam.reverseTime != nowParam.speedSwitchTime)
            {
                // Exact float equality holds because the speed was assigned straight from
                // ±maxRotateSpeed; any other value counts as slow.
                if ((nowRotateSpeed > 0 && nowRotateSpeed == maxRotateSpeed) || (nowRotateSpeed < 0 && nowRotateSpeed == -maxRotateSpeed))
                {
                    // The dial images swap sibling order and the one for the new phase drains over
                    // speedSwitchTime * rubberBandingTime. The fast label is only used up to stage
                    // order 18.
                    nowRotateSpeed = nowRotateSpeed > 0 ? minRotateSpeed : -minRotateSpeed;
                    clockGroup.speedObj2.transform.SetAsFirstSibling();
                    clockGroup.speedObj2Img.fillAmount = 1;
                    LeanTween.value(clockGroup.rotateObj, (v) => { clockGroup.speedObj2Img2.fillAmount = v; }, 1f, 0f, nowParam.speedSwitchTime * rubberBandingTime).setOnComplete(() => canSwitch = true);
                    if (TechMgr.Datastore.GameDb.nowStageOrder <= 18)
                    {
                        clockGroup.fastTextObj.SetActive(false);
                    }
                }
                else
                {
                    nowRotateSpeed = nowRotateSpeed > 0 ? maxRotateSpeed : -maxRotateSpeed;
                    clockGroup.speedBaseObj2.transform.SetAsFirstSibling();
                    clockGroup.speedObj2Img2.fillAmount = 1;
                    LeanTween.value(clockGroup.rotateObj, (v) => { clockGroup.speedObj2Img.fillAmount = v; }, 1f, 0f, nowParam.speedSwitchTime * rubberBandingTime).setOnComplete(() => canSwitch = true);
                    if (TechMgr.Datastore.GameDb.nowStageOrder <= 18)
                    {
                        clockGroup.fastTextObj.SetActive(true);
                    }
                }
            }
            else
            {
                // The same toggle as above, driving dial set 1.
                if ((nowRotateSpeed > 0 && nowRotateSpeed == maxRotateSpeed) || (nowRotateSpeed < 0 && nowRotateSpeed == -maxRotateSpeed))
                {
                    nowRotateSpeed = nowRotateSpeed > 0 ? minRotateSpeed : -minRotateSpeed;
                    clockGroup.speedObj.transform.SetAsFirstSibling();
                    clockGroup.speedObj1Img.fillAmount = 1;
                    LeanTween.value(clockGroup.rotateObj, (v) => { clockGroup.speedObj1Img2.fillAmount = v; }, 1f, 0f, nowParam.speedSwitchTime * rubberBandingTime).setOnComplete(() => canSwitch = true);
                    if (TechMgr.Datastore.GameDb.nowStageOrder <= 18)
                    {
                        clockGroup.fastTextObj.SetActive(false);
                    }
                }
                else
                {
                    nowRotateSpeed = nowRotateSpeed > 0 ? maxRotateSpeed : -maxRotateSpeed;
                    clockGroup.speedBaseObj.transform.SetAsFirstSibling();
                    clockGroup.speedObj1Img2.fillAmount = 1;
                    LeanTween.value(clockGroup.rotateObj, (v) => { clockGroup.speedObj1Img.fillAmount = v; }, 1f, 0f, nowParam.speedSwitchTime * rubberBandingTime).setOnComplete(() => canSwitch = true);
                    if (TechMgr.Datastore.GameDb.nowStageOrder <= 18)
                    {
                        clockGroup.fastTextObj.SetActive(true);
                    }
                }
            }
            yield return waitUntilCanSwitch;
            canSwitch = false;
        }
    }

    /// <summary>
    /// 目标物渐出渐入
    /// </summary>
    /// <returns></returns>
    private IEnumerator ShowHide()
    {
        // Repeating cycle: visible for showingTime, fade out over 0.5 s, then hidden for
        // hidingTime, fade back in over 0.5 s.
        while (true)
        {
            yield return waitWhilePause;
            // The pause is checked only before and after this wait, not during it.
            yield return new WaitForSeconds(nowParam.showingTime);

            yield return waitWhilePause;
            // Only direct children are visited. They are re-enumerated on each pass, so knives
            // stuck since the last pass are included.
            foreach (Transform item in GameScene.view.targetGroup.shadowImgGroup.transform)
            {
                if (item.name == "Knife Shadow(Clone)")
                {
                    leanTweenObjList.Add(item.gameObject);
                    LeanTween.alpha(item.gameObject, 0f, 0.5f);
                }
            }
            // Stuck knives are the children tagged "Player"; their shadows are the children named
            // "Knife Shadow(Clone)".
            foreach (Transform item in GameScene.view.targetGroup.rotateTransform)
            {
                if (item.tag == "Player")
                {                    
                    leanTweenObjList.Add(item.gameObject);
                    LeanTween.alpha(item.gameObject, 0f, 0.5f);
                }
            }

            // A negative hidingTime leaves everything hidden and ends the coroutine.
            if (nowParam.hidingTime < 0)
            {
                break;
            }

            // Shadows return to 50/255 alpha and knives to fully opaque.
            yield return new WaitForSeconds(nowParam.hidingTime);
            yield return waitWhilePause;
            foreach (Transform item in GameScene.view.targetGroup.shadowImgGroup.transform)
            {
                if (item.name == "Knife Shadow(Clone)")
                {
                    leanTweenObjList.Add(item.gameObject);
                    LeanTween.alpha(item.gameObject, 50f / 255f, 0.5f);
                }
            }
            foreach (Transform item in GameScene.view.targetGroup.rotateTransform)
            {
                if (item.tag == "Player")
                {
                    leanTweenObjList.Add(item.gameObject);
                    LeanTween.alpha(item.gameObject, 1f, 0.5f);
                }
            }
        }
    }

    /// <summary>
    /// 击中目标遮挡物出现的渐入渐出
    /// </summary>
    /// <returns></returns>
    private IEnumerator ShotShow()
    {
        // Brief reveal after a hit: shadows fade to 50/255 and knives to full over 0.2 s, hold for
        // showingTime, then fade to 0 over 0.4 s.
        yield return waitWhilePause;
        // canShotLight stays false for the whole reveal.
        GameStatus.canShotLight = false;
        foreach (Transform item in GameScene.view.targetGroup.shadowImgGroup.transform)
        {
            if (item.name == "Knife Shadow(Clone)")
            {
                leanTweenObjList.Add(item.gameObject);
                LeanTween.alpha(item.gameObject, 50f / 255f, 0.2f);
            }
        }
        foreach (Transform item in GameScene.view.targetGroup.rotateTransform)
        {
            if (item.tag == "Player")
            {
                leanTweenObjList.Add(item.gameObject);
                LeanTween.alpha(item.gameObject, 1f, 0.2f);
            }
        }
        // The fade-out below reuses the stage's showingTime as the hold length.
        yield return new WaitForSeconds(nowParam.showingTime);
        yield return waitWhilePause;
        foreach (Transform item in GameScene.view.targetGroup.shadowImgGroup.transform)
        {
            if (item.name == "Knife Shadow(Clone)")
            {
                leanTweenObjList.Add(item.gameObject);
                LeanTween.alpha(item.gameObject, 0f, 0.4f);
            }
        }
        foreach (Transform item in GameScene.view.targetGroup.rotateTransform)
        {
            if (item.tag == "Player")
            {
                leanTweenObjList.Add(item.gameObject);
                LeanTween.alpha(item.gameObject, 0f, 0.4f);
            }
        }
        // Set as soon as the fade-out tweens start, not when they finish.
        GameStatus.canShotLight = true;
    }

    private IEnumerator ShowNextFruitBtn()
    {
        // The button and its mask appear together; the mask stays until both conditions below are
        // met.
        GameScene.view.nextFruitBtn.SetActive(true);
        GameScene.view.nextFruitBtnMask.SetActive(true);
        //记录下一关卡按钮的输入位置并使得每次显示的位置不变
        if (nextFruitBtnStartPos == Vector3.zero)
        {
            // A button that really sits at Vector3.zero is re-recorded on every call, because zero
            // means "unrecorded".
            nextFruitBtnStartPos = GameScene.view.nextFruitBtn.transform.position;
        }
        else
        {
            GameScene.view.nextFruitBtn.transform.position = nextFruitBtnStartPos;
        }

        bool canShow = false;
        leanTweenObjList.Add(GameScene.view.nextFruitBtn);
        // The delay is attached to the button, so it appears in leanTweenObjList with the button's
        // other tweens.
        LeanTween.delayedCall(GameScene.view.nextFruitBtn, 1.5f, () =>
        {
            canShow = true;
        });
        yield return new WaitUntil(() => canShow);
        // Waits until at least one mission knife has been fired, in addition to the 1.5 s delay.
        yield return new WaitUntil(() => GameStatus.nowKnifeShoted > 0);
        GameScene.view.nextFruitBtnMask.SetActive(false);

        // Only the first mission stage bobs the button: earlier tweens are cancelled, then a
        // looping ping-pong of 20 local units every 0.25 s starts.
        if (GameStatus.missionStageOrder == 0)
        {
            LeanTween.cancel(GameScene.view.nextFruitBtn);

            LeanTween.moveLocalY(GameScene.view.nextFruitBtn, GameScene.view.nextFruitBtn.transform.localPosition.y + 20, 0.25f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(-1);
        }
    }

    /// <summary>
    /// 不断射额外飞刀
    /// </summary>
    /// <returns></returns>
    private IEnumerator ShotExtraKnife()
    {
        // The stage's extraKnife sets the count: 0 fires none, a negative value never stops.
        extraKnifeLeft = nowParam.extraKnife;
        bool canShot = false;
        // Knives come from 3 world units above the top screen edge and fly for nowShotTime * 2 *
        // 1.2. The next one waits extraKnifeTime through a delayed call on leftKnifeTempGroup.
        while (extraKnifeLeft != 0)
        {
            yield return waitWhilePause;
            // A negative count is never decremented, so it keeps the loop running.
            if (extraKnifeLeft > 0)
            {
                extraKnifeLeft--;
            }
            ShotTopKnife(GameStatus.nowShotTime * 2 * 1.2f, Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height, 0)).y + 3);
            leanTweenObjList.Add(GameScene.view.leftKnifeTempGroup.gameObject);
            // The local canShot is separate from GameStatus.canShot and only paces this loop.
            LeanTween.delayedCall(GameScene.view.leftKnifeTempGroup.gameObject, nowParam.extraKnifeTime, () => canShot = true);
            yield return new WaitUntil(() => canShot);
            canShot = false;
        }
    }

    /// <summary>
    /// 顶部出刀
    /// </summary>
    /// <param name="flyTime"></param>
    /// <param name="startY"></param>
    private void ShotTopKnife(float flyTime, float startY)
    {
        // Clones the player knife even while the original is hidden, which Shot does before
        // calling this. The clone is activated when it starts inactive.
        extraKnife = Instantiate(GameScene.view.playerKnife, GameScene.view.tempGroup);
        if (!extraKnife.activeSelf)
        {
            extraKnife.SetActive(true);
        }
        // The start is set in world space at x 0, while the flight tween below moves local y.
        extraKnife.transform.position = new Vector3(0, startY, 0);
        // Turned 180° to point downward and marked isTopKnife, with physics made dynamic.
        extraKnife.transform.eulerAngles = new Vector3(0, 0, 180);
        extraKnife.GetComponent<Knife>().isTopKnife = true;
        Rigidbody2D knifeCloneRigid = extraKnife.GetComponent<Rigidbody2D>();
        knifeCloneRigid.simulated = true;
        knifeCloneRigid.bodyType = RigidbodyType2D.Dynamic;

        leanTweenObjList.Add(extraKnife);
        // extraKnife holds the newest clone; the callback resets this knife's collider.
        GameObject topKnife = extraKnife;
        // Flies to local y 475 + 170 * targetSize: a targetSize of 1 gives 645. The collider
        // offset is zeroed only when the flight ends.
        LeanTween.moveLocalY(extraKnife, 475f + 170f * nowParam.targetSize, flyTime).setOnComplete(() =>
        {
            topKnife.GetComponent<PolygonCollider2D>().offset = new Vector2();
        });
    }
}
