/*
 * Handles a knife hitting the target. When the trigger fires, the knife is stuck into the rotating
 * target and the stage's per-shot rules from nowParam are applied: reversing or switching rotation
 * speed and restarting the ShotShow coroutine. It then updates the poke counters in GameStatus and
 * starts the model's Success coroutine once the stage or mission knife total is reached. Top
 * knives are attached but not counted.
 */
using UnityEngine;

public class Target : MonoBehaviour {

    /// <summary>
    /// Regular play (nowMission 0) reads the stage list by stage order; a mission reads the current
    /// stage of that mission's own list.
    /// </summary>
    private StageParameters nowParam
    {
        get { return GameStatus.nowMission == 0 ? OGTuner.stageParam[GameScene.model.nowStageOrder]
                : OGTuner.globalParam.missionParamList[GameStatus.nowMission].stageParamList[GameStatus.missionStageOrder]; }
    }

    private void OnTriggerEnter2D(Collider2D knife)
    {
		// canJudge is set and the knife's tweens are cancelled before the poke is processed, even
		// when OnKnifePoke then returns early.
		GameStatus.canJudge =  true;
		LeanTween.cancel(knife.gameObject);
        OnKnifePoke(knife.gameObject);
    }
    private void OnKnifePoke(GameObject knife)
    {
        // Pokes after the stage has already been won or lost are ignored.
        if (GameStatus.isSuccess == true || GameStatus.isFail == true) return;

        if (nowParam.shotReverse == 2)
        {
            MainGame.nowRotateSpeed *= -1f;
        }
        if (nowParam.shotSpeedChange == 2)
        {
            // Toggles between the minimum and maximum magnitudes while keeping the current
            // direction. With speed -5, max 5 and min 2, the magnitude equals max and the signs
            // differ, so speed becomes -2; the next poke sets it back to -5.
            if (Mathf.Abs(GameStatus.nowRotateSpeed) == Mathf.Abs(GameStatus.nowRotateMaxSpeed))
            {
                if ((GameStatus.nowRotateSpeed > 0 && GameStatus.nowRotateMinSpeed > 0) ||
                    (GameStatus.nowRotateSpeed < 0 && GameStatus.nowRotateMinSpeed < 0))
                    GameStatus.nowRotateSpeed = GameStatus.nowRotateMinSpeed;
                else
                    GameStatus.nowRotateSpeed = -GameStatus.nowRotateMinSpeed;
            }
            else
            {
                if ((GameStatus.nowRotateSpeed > 0 && GameStatus.nowRotateMaxSpeed > 0) ||
                    (GameStatus.nowRotateSpeed < 0 && GameStatus.nowRotateMaxSpeed < 0))
                    GameStatus.nowRotateSpeed = GameStatus.nowRotateMaxSpeed;
                else
                    GameStatus.nowRotateSpeed = -GameStatus.nowRotateMaxSpeed;
            }
        }

        if (nowParam.shotLight == 2)
        {
            // ShotShow is stopped, tweens on shadow clones and on already stuck knives are
            // cancelled, and it is restarted, so each poke begins the effect anew.
            GameScene.main.StopCoroutine("ShotShow");
            foreach (Transform shadowKnife in GameScene.view.targetGroup.shadowImgGroup.transform)
            {
                if (shadowKnife.name == "Knife Shadow(Clone)")
                {
                    LeanTween.cancel(shadowKnife.gameObject);
                }
            }
            foreach (Transform knifeChild in GameScene.view.targetGroup.rotateTransform)
            {
                if (knifeChild.tag == "Player")
                {
                    LeanTween.cancel(knifeChild.gameObject);
                }
            }
            GameScene.main.StartCoroutine("ShotShow");
        }
        /* FB音效處理 */

        knife.layer = 10;
        knife.transform.Find("CloseColider").gameObject.layer = 8;
        Destroy(knife.GetComponent<GhostSprites>());

		Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Poke_First);

		LeanTween.delayedCall(Singleton<GameMgr>.Instance.Audios.Poke_First_Delay, () =>
		{
            Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Poke);
		});


        // Only non-top knives count toward nowKnifePoked and the mission total and shake the
        // target; a top knife is turned 180 degrees instead.
        if (knife.GetComponent<Knife>().isTopKnife == false)
        {
            GameStatus.nowKnifePoked++;
            GameStatus.missionTotalKnifePoked++;
            /* 擊打時畫面上下抖動 */
            LeanTween.cancel(GameScene.view.targetGroup.self);
            // The target snaps to y 300 before the ping-pong tween to 330, so repeated hits always
            // bounce from the same base.
            GameScene.view.targetGroup.self.transform.localPosition = new Vector3(0, 300, 0);
            LeanTween.moveLocalY(GameScene.view.targetGroup.self, 330f, 0.05f)
            .setEase(LeanTweenType.easeOutSine).setLoopPingPong(1);
        }
        else
        {
            knife.transform.eulerAngles = new Vector3(0, 0, 180);
        }
        // A top knife gets the current count as its order without raising it.
        knife.GetComponent<Knife>().knifePokeOrder = GameStatus.nowKnifePoked;
        // Parenting to rotateTransform makes the knife turn with the target, and the "Player" tag
        // is what the shotLight loop looks for on later pokes.
        knife.transform.SetParent(GameScene.view.targetGroup.rotateTransform);
        knife.GetComponent<Rigidbody2D>().velocity = Vector3.zero;
        knife.GetComponent<PolygonCollider2D>().isTrigger = true;
        knife.name = "Player Static";
        knife.tag = "Player";

        GameScene.model.SetKnifeShadow(knife);

        if (GameStatus.nowMission == 0)
        {
            // Regular stages are won when the counted pokes equal knifeLeft. The gift bar grows
            // only once the highest stage reached is past GiftShowFromStageNum.
            if (GameStatus.nowKnifePoked == nowParam.knifeLeft)
            {
                GameScene.model.StartCoroutine("Success", true);
            }
            if (TechMgr.Datastore.GameDb.highestStageOrderStay >= OGTuner.globalParam.GiftShowFromStageNum + 1)
            {
                GameScene.giftMgr.giftBarAddCount ++;
            }
        }
        else
        {
            if (OGTuner.globalParam.missionParamList[GameStatus.nowMission].obj != null)
            {
                OGTuner.globalParam.missionParamList[GameStatus.nowMission].obj.GetComponent<MissionBase>().OnKnifePoke(knife);
            }

            // A non-final mission stage is won on its own knifeLeft (skipped when it is 0) and
            // passes false to Success. The last stage instead compares the mission-wide
            // missionTotalKnifePoked with totalLeftKnife and passes true.
            if (GameStatus.missionStageOrder != OGTuner.globalParam.missionParamList[GameStatus.nowMission].stageParamList.Count - 1)
            {
                if (nowParam.knifeLeft > 0 &&
                    GameStatus.nowKnifePoked == nowParam.knifeLeft)
                {
                    GameScene.model.StartCoroutine("Success", false);
                }
            }
            else
            {
                if (GameStatus.missionTotalKnifePoked == OGTuner.globalParam.missionParamList[GameStatus.nowMission].totalLeftKnife)
                {
                    GameScene.model.StartCoroutine("Success", true);
                }
            }
        }

        knife.GetComponent<Knife>().PlayEffect(knife.GetComponent<Knife>().effect);
        // isTopKnife is cleared only after the checks above, so it affects this poke alone.
        knife.GetComponent<Knife>().isTopKnife = false;
    }
}
