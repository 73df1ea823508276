/*
 * Animates a knife throw and detects a bad hit. StartShot plays the throw and, per the current
 * stage settings, changes the target's spin direction and speed and restarts the light show.
 * OnTriggerEnter2D reacts to touching an object named "Player Static" tagged Player by starting
 * the fail sequence. Stage settings come from nowParam, which picks between the main stage list
 * and a mission's stage list. Start must run before StartShot, since InitEffect in the base class
 * sets ghostSprites and the collider is cached there.
 */
using UnityEngine;

public class Knife : KnifeBase {
	public int knifePokeOrder;
	public bool isTopKnife;
	private PolygonCollider2D myPolygonCollider2D;
	public PolygonCollider2D riskyPolygonCollider2D;

	/// <summary>
	/// Mission 0 means the main stages, indexed by nowStageOrder; any other mission indexes its own
	/// stage list by missionStageOrder.
	/// </summary>
	private StageParameters nowParam {
		get {
			if (GameStatus.nowMission == 0) {
				return OGTuner.stageParam[GameScene.model.nowStageOrder];
			}
			else {
				return OGTuner.globalParam.missionParamList[GameStatus.nowMission].stageParamList[GameStatus.missionStageOrder];
			}
		}
	}

	private void Start () {
		InitEffect();
		myPolygonCollider2D = GetComponent<PolygonCollider2D>();
	}
	#region Shot
	public void StartShot () {
		ghostSprites.enabled = true;

		//reverse
		if (nowParam.shotReverse == 1) {
			// Flipping the sign reverses the target's spin direction on every shot in such a
			// stage.
			GameStatus.nowRotateSpeed *= -1.0f;
		}
		//spped change
		if (nowParam.shotSpeedChange == 1) {
			// Toggles between the min and max magnitudes while keeping the current direction: with
			// speed -90, max 90 and min 30, speed matches max and has the opposite sign to min, so
			// it becomes -30. The test is exact float equality, so any other speed goes to max.
			if (Mathf.Abs(GameStatus.nowRotateSpeed) == Mathf.Abs(GameStatus.nowRotateMaxSpeed)) {
				if ((GameStatus.nowRotateSpeed > 0.0f && GameStatus.nowRotateMinSpeed > 0.0f) ||
					(GameStatus.nowRotateSpeed < 0.0f && GameStatus.nowRotateMinSpeed < 0.0f)) {
					GameStatus.nowRotateSpeed = GameStatus.nowRotateMinSpeed;
				}
				else {
					GameStatus.nowRotateSpeed = -GameStatus.nowRotateMinSpeed;
				}

			}
			else {
				if ((GameStatus.nowRotateSpeed > 0.0f && GameStatus.nowRotateMaxSpeed > 0.0f) ||
					(GameStatus.nowRotateSpeed < 0.0f && GameStatus.nowRotateMaxSpeed < 0.0f)) {
					GameStatus.nowRotateSpeed = GameStatus.nowRotateMaxSpeed;
				}
				else {
					GameStatus.nowRotateSpeed = -GameStatus.nowRotateMaxSpeed;
				}
			}
		}
		//light show
		if (nowParam.shotLight == 1 && GameStatus.canShotLight) {
			// Stops the running ShotShow and cancels tweens on shadow clones and Player-tagged
			// sprites before restarting it, so a new show does not overlap the last.
			GameScene.main.StopCoroutine("ShotShow");
			foreach (Transform shadow in GameScene.view.targetGroup.shadowImgGroup.transform) {
				if (shadow.name == "Knife Shadow(Clone)") {
					LeanTween.cancel(shadow.gameObject);
				}
			}
			foreach (Transform sprite in GameScene.view.targetGroup.rotateTransform) {
				if (sprite.tag == "Player") {
					LeanTween.cancel(sprite.gameObject);
				}
			}
			GameScene.main.StartCoroutine("ShotShow");
		}
		//roate & move out
		bool isSlow = GameStatus.nowKnifeLeft == 0 && Random.Range(0, 3) == 0;
		LeanTween.rotateZ(gameObject, 120, GameStatus.nowShotTime * 0.25f).setEase(LeanTweenType.easeOutSine).setOnComplete(()=>{
			if (isSlow && !GameStatus.isFail) {
				Time.timeScale = 0.1f;
				ghostSprites.enabled = false;
			}
			LeanTween.rotateZ(gameObject, 0, GameStatus.nowShotTime).setEase(LeanTweenType.easeInSine);
			// Moves to y = 120 - 170 * targetSize, so targetSize 1 gives -50.
			LeanTween.moveLocalY(gameObject, 120 - 170 * nowParam.targetSize, GameStatus.nowShotTime).setOnComplete(()=>{
				//cancel 'No1 VS No2' judgement
				myPolygonCollider2D.offset = Vector2.zero;
				riskyPolygonCollider2D.offset = Vector2.zero;
				if (isSlow) {
					Time.timeScale = 1.0f;
				}
			});
		});
	}
	private void OnTriggerEnter2D(Collider2D obj) {
		//2D trigger: collider2D
		if (GameStatus.canJudge && !GameStatus.isFail && !GameStatus.isSharePhotoShowing) {
			GameObject touchObj = obj.gameObject;
			if (touchObj.name == "Player Static" && touchObj.tag == "Player") {
				//animation
				if (nowParam.showingTime != 0.0f) {
					touchObj.GetComponent<SpriteRenderer>().color = Color.white;
					gameObject.GetComponent<SpriteRenderer>().color = Color.white;
				}
				// Untagging both objects makes this pair fail the Player tag check on any further
				// contact.
				touchObj.tag = "Untagged";
				gameObject.tag = "Untagged";
				GameScene.model.touchPlayer[0] = gameObject;
				GameScene.model.touchPlayer[1] = touchObj;
				if (!GameStatus.isSuccess && !GameStatus.isFail) {
					LeanTween.cancel(GameScene.model.touchPlayer[0]);
					LeanTween.cancel(GameScene.model.touchPlayer[1]);
					//is failure
					if (transform.position.y > 0.0f) {
						GameStatus.isTopFail = true;
					}
					// The fail position is the target group's position offset by fixFailY *
					// targetSize, downward for a top fail and upward otherwise.
					if (GameStatus.isTopFail) {
						GameScene.model.StartCoroutine("Fail", new Vector3(GameScene.view.targetGroup.self.transform.localPosition.x,
												 GameScene.view.targetGroup.self.transform.localPosition.y - GameModel.fixFailY * nowParam.targetSize,
			                                     GameScene.view.targetGroup.self.transform.localPosition.z));
					}
					else {
						GameScene.model.StartCoroutine("Fail", new Vector3(GameScene.view.targetGroup.self.transform.localPosition.x,
						GameScene.view.targetGroup.self.transform.localPosition.y + GameModel.fixFailY * nowParam.targetSize,
						GameScene.view.targetGroup.self.transform.localPosition.z));
					}
				}
			}
		}
	}
	#endregion
}
