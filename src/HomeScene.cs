/*
 * Shows the title screen over the running game scene and hands control to play. Start first tears
 * down any mission still running, then skins the background, fruit and title colours from the
 * saved wall and fruit choices, and runs StartAnime to bring the titles and fruit in. StartAnime
 * either goes straight to StartGame or waits for a tap, during which dragging rotates the fruit
 * and releasing calls StartGame. StartGame moves the fruit onto the game target, clears the
 * titles, brings in the stage labels and player, then resumes the game model and closes this
 * scene; GameStatus flags carry the state to the game code.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TechMgr;

public class HomeScene : BaseScene
{
	/// <summary>
	/// Set in Awake; holds the most recently awakened instance.
	/// </summary>
	public static HomeScene instance;

	public GameObject tapPanel;
	public GameObject title_Knife;
	public GameObject title_Fruit;
	public GameObject title_VS;
	public GameObject melon;
	public Transform melonChildTransform;
	public GameObject tapHint;

	public GameObject handShadow;
	public GameObject hand;
	/// <summary>
	/// Stays false until StartAnime takes the tap branch; it gates both drag rotation and the
	/// pointer-up start.
	/// </summary>
	bool canTap = false;

	Vector3 firstPos, newPos;
	/// <summary>
	/// Resting local Y of the stage labels, captured in StartGame so they can be pushed 500 up and
	/// tweened back to it.
	/// </summary>
	float stageTextY;
	float stageNumberY;

	/// <summary>
	/// Fruit angle in degrees from the last drag; if no drag happens, 50 is kept, and its sign
	/// picks the spin and rotation direction in StartGame.
	/// </summary>
	float rotateValue = 50f;

	private void Awake()
	{
		instance = this;
	}

	private void Start()
	{
		GameStatus.stayInScene = StayInScene.Null;

		// A nonzero mission means home was opened from inside a mission, so coroutines and tweens
		// are stopped, the mission object reset, the store UI restored and the stage reloaded
		// through StageChangeIE before mission 0 is assumed.
		if (GameStatus.nowMission != 0)
		{
			GameScene.main.StopAllCoroutines();

			if (GameScene.main.extraKnife != null)
			{
				LeanTween.cancel(GameScene.main.extraKnife);
			}
				
			if (GameScene.view.leftKnifeTempGroup.gameObject != null)
			{
				LeanTween.cancel(GameScene.view.leftKnifeTempGroup.gameObject);
			}
				
			if (GameScene.view.nextFruitBtn != null)
			{
				LeanTween.cancel(GameScene.view.nextFruitBtn);
			}

			if (OGTuner.globalParam.missionParamList[GameStatus.nowMission].obj != null)
			{
				OGTuner.globalParam.missionParamList[GameStatus.nowMission].obj.GetComponent<MissionBase>().ResetWhenMissionEnd();
			}

			GameScene.view.totalLeftKnifeImageGroup.SetActive(false);
			GameScene.view.nextFruitBtn.SetActive(false);
			GameStatus.enableStore = true;
			GameScene.view.ActiveStoreUI(true);

			if (GameScene.view.darkModeMask.activeSelf)
			{
				GameScene.view.darkModeMask.SetActive(false);
			}
				
			GameStatus.nowMission = 0;
			GameScene.model.StartCoroutine("StageChangeIE", false);
		}

		// Wall order 0 means no wallpaper sprite and a plain green fill; otherwise the sprite is
		// tinted white so its own colours show unchanged.
		if (Datastore.GameDb.nowWallOrder > 0)
		{
			tapPanel.GetComponent<Image>().sprite = GameScene.view.wallSetList[Datastore.GameDb.nowWallOrder];
			tapPanel.GetComponent<Image>().color = Color.white;
		}
		else
		{
			tapPanel.GetComponent<Image>().sprite = null;
			tapPanel.GetComponent<Image>().color = Scenes.BgColor.green;
		}

        // A fruit with no shadow sprite borrows the shadow of fruit entry 0.
        if (GameScene.view.targetSetList[Datastore.GameDb.nowFruitOrder].shadowSprite != null)
		{
			melon.GetComponent<Image>().sprite = GameScene.view.targetSetList[Datastore.GameDb.nowFruitOrder].shadowSprite;
		}
		else
		{
			melon.GetComponent<Image>().sprite = GameScene.view.targetSetList[0].shadowSprite;
		}

		melonChildTransform.GetComponent<Image>().sprite = GameScene.view.targetSetList[Datastore.GameDb.nowFruitOrder].mainSprite;

		// wallItemList is read at nowWallOrder + 1, one past the index used for wallSetList. A
		// light wall gets 0.1 grey titles and hint for contrast, a dark wall gets white.
		if (OGTuner.globalParam.wallItemList[Datastore.GameDb.nowWallOrder + 1].isLight == true)
		{
			title_Knife.GetComponent<Image>().color = new Color(0.1f, 0.1f, 0.1f, 1f);
			title_Fruit.GetComponent<Image>().color = new Color(0.1f, 0.1f, 0.1f, 1f);
			title_VS.GetComponent<Image>().color = new Color(0.1f, 0.1f, 0.1f, 1f);
			tapHint.GetComponent<Text>().color = new Color(0.1f, 0.1f, 0.1f, 1f);
		}
		else
		{
			title_Knife.GetComponent<Image>().color = Color.white;
			title_Fruit.GetComponent<Image>().color = Color.white;
			title_VS.GetComponent<Image>().color = Color.white;
			tapHint.GetComponent<Text>().color = Color.white;
		}

		tapHint.SetActive(false);
		handShadow.SetActive(false);
		// The shadow starts fully transparent; StartAnime fades it up to 63/255.
		melon.GetComponent<Image>().color = new Color(31f / 255f, 31f / 255f, 31f / 255f, 0f);

		StartCoroutine("StartAnime");
	}

	IEnumerator StartAnime()
	{
		GameStatus.isHomeShowing = true;

		GameStatus.stayInScene = StayInScene.Null;
		GameStatus.canRotate = false;
		GameStatus.canTiming = false;
		
		// Waits until the end of the frame and a further 0.25 s before the titles enter.
		yield return WaitFor.EndOfFrame;

		yield return new WaitForSeconds(0.25f);

		// Each title fades in while overshooting to 1.2 scale, then settles to 1 over 0.2 s; the
		// three are staggered by 0.1 s and 0.25 s.
		LeanTween.alpha(title_Knife.GetComponent<RectTransform>(), 1f, 0.5f).setEase(LeanTweenType.easeOutSine);
		LeanTween.scale(title_Knife, new Vector3(1.2f, 1.2f, 1f), 0.5f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
		{
			LeanTween.scale(title_Knife, Vector3.one, 0.2f).setEase(LeanTweenType.easeInOutSine);
		});

		yield return WaitFor.s0_1;

		LeanTween.alpha(title_Fruit.GetComponent<RectTransform>(), 1f, 0.5f).setEase(LeanTweenType.easeOutSine);
		LeanTween.scale(title_Fruit, new Vector3(1.2f, 1.2f, 1f), 0.5f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
		{
			LeanTween.scale(title_Fruit, Vector3.one, 0.2f).setEase(LeanTweenType.easeInOutSine);
		});

		yield return new WaitForSeconds(0.25f);

		LeanTween.alpha(title_VS.GetComponent<RectTransform>(), 1f, 0.5f).setEase(LeanTweenType.easeOutSine);
		LeanTween.scale(title_VS, new Vector3(1.2f, 1.2f, 1f), 0.5f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
		{
			LeanTween.scale(title_VS, Vector3.one, 0.2f).setEase(LeanTweenType.easeInOutSine);
		});

		// The shadow fades to 63/255 and grows to 1.6 while the child fruit fades fully in; when
		// that fade completes the shadow settles at 1.3.
		LeanTween.alpha(melon.GetComponent<RectTransform>(), 63f / 255f, 0.5f).setEase(LeanTweenType.easeOutSine);
		LeanTween.scale(melon, new Vector3(1.6f, 1.6f, 1f), 0.5f).setEase(LeanTweenType.easeOutSine);
		LeanTween.alpha(melon.transform.GetChild(0).GetComponent<RectTransform>(), 1f, 0.5f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
		{
			LeanTween.scale(melon, new Vector3(1.3f, 1.3f, 1f), 0.2f).setEase(LeanTweenType.easeInOutSine);
		});

		// A loop count of -1 ping-pongs the hint's text alpha toward 0.5 and back without end.
		LeanTween.textAlpha(tapHint.GetComponent<RectTransform>(), 0.5f, 0.5f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(-1);

		yield return new WaitForSeconds(0.7f);

		// After more than three app opens, and when not called from the menu, the tap step is
		// skipped. Otherwise the lock is lifted, and isMenuCallHome is cleared so it affects only
		// this one visit.
		if (Datastore.GameDb.appOpenCount > 3 && GameStatus.isMenuCallHome == false)
		{
			StartCoroutine("StartGame");
		}
		else
		{
			Scenes.ScreenLock(false);
			GameStatus.isMenuCallHome = false;

			canTap = true;
			tapHint.SetActive(true);
			StartCoroutine("HandAnimation");
			GameStatus.stayInScene = StayInScene.Home;
		}
	}

	/// <summary>
	/// Loops until StartGame stops it by name, which is why it is started by string. Each cycle
	/// resets both objects from positions captured at entry, drops the hand from (-0.4, +0.6) onto
	/// its rest point in 0.5 s, slides the shadow 5 units left and down, then pauses 1 s.
	/// </summary>
	IEnumerator HandAnimation()
	{
		handShadow.SetActive(true);

		Vector3 handShadowV3 = handShadow.transform.position;
		Vector3 handV3 = hand.transform.position;

		while (true)
		{
			handShadow.transform.position = handShadowV3;
			hand.transform.position = new Vector3(handV3.x - 0.4f, handV3.y + 0.6f, 0f);

			LeanTween.move(hand, handV3, 0.5f).setEase(LeanTweenType.easeInSine);

			yield return new WaitForSeconds(0.5f);

			LeanTween.moveX(handShadow, handShadowV3.x - 5f, 0.5f).setEase(LeanTweenType.easeInQuad);
			LeanTween.moveY(handShadow, handShadowV3.y - 5f, 0.5f).setEase(LeanTweenType.easeOutQuad);

			yield return WaitFor.s1;
		}
	}

	/// <summary>
	/// Hides the fruit shadow by zeroing its alpha on press.
	/// </summary>
	public void OnPointDown()
	{
		melon.GetComponent<Image>().color = new Color(31f / 255f, 31f / 255f, 31f / 255f, 0f);
	}

	public void OnPointerUp()
	{
		if (canTap)
        {
			StartCoroutine("StartGame");
        }
	}

	public void OnPointerDrag()
    {
		if (canTap)
        {
			newPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			// Angle of the pointer's world point around the world origin, in -180..180; a pointer
			// at (1, 1) gives 45, which becomes the fruit's z rotation.
			rotateValue = Mathf.Atan2(newPos.y, newPos.x) * Mathf.Rad2Deg;
			melonChildTransform.rotation = Quaternion.Euler(0, 0, rotateValue);
		}
	}

    /// <summary>
    /// Both properties read and write the game model's lists directly.
    /// </summary>
    List<GameObject> newKnife { get { return GameScene.model.newKnifeList; } set { GameScene.model.newKnifeList = value; } }
	List<GameObject> newShadow { get { return GameScene.model.newShadow; } set { GameScene.model.newShadow = value; } }

	IEnumerator StartGame()
    {
		tapHint.SetActive(false);
		handShadow.SetActive(false);
		melon.GetComponent<Image>().color = new Color(31f / 255f, 31f / 255f, 31f / 255f, 0f);

		GameStatus.stayInScene = StayInScene.Null;
		StopCoroutine("HandAnimation");
		Scenes.ScreenLock(true);

		// Spins by 1000 degrees in the sign of rotateValue plus five times the angle: 50 gives
		// 1250, -30 gives -1000 - 150 = -1150.
		LeanTween.rotateZ(melonChildTransform.gameObject, (rotateValue > 0 ? 1000 : -1000) + rotateValue * 5f, 1.6f).setEase(LeanTweenType.easeOutSine);

		// If the game's rotation speed points against the drag sign it is negated, and the three
		// clock images flip fill direction to match; an angle of exactly 0 changes nothing.
		if (MainGame.nowRotateSpeed < 0f && rotateValue > 0f || MainGame.nowRotateSpeed > 0f && rotateValue < 0f)
		{
			MainGame.nowRotateSpeed *= -1f;

            GameScene.view.clockGroup.rotateImg.fillClockwise = !GameScene.view.clockGroup.rotateImg.fillClockwise;
            GameScene.view.clockGroup.speedObj1Img.fillClockwise = !GameScene.view.clockGroup.speedObj1Img.fillClockwise;
            GameScene.view.clockGroup.speedObj1Img2.fillClockwise = !GameScene.view.clockGroup.speedObj1Img2.fillClockwise;
		}

		yield return new WaitForSeconds(0.4f);

		GameStatus.canRotate = true;

		// The shadow shrinks or grows to the stage's target size and moves onto the gameplay
		// target so the handover lines up.
		LeanTween.scale(melon, new Vector3(OGTuner.stageParam[Datastore.GameDb.nowStageOrder].targetSize, OGTuner.stageParam[Datastore.GameDb.nowStageOrder].targetSize, 1f), 0.4f);
		LeanTween.move(melon, GameScene.view.targetGroup.target.transform.position, 0.4f);
		LeanTween.moveLocalY(title_Knife, title_Knife.transform.localPosition.y - 20f, 0.2f).setEase(LeanTweenType.easeOutSine);
		LeanTween.moveLocalY(title_VS, title_VS.transform.localPosition.y - 20f, 0.2f).setEase(LeanTweenType.easeOutSine);
		// Titles dip 20 to 30 units, and once the fruit title's dip ends all three rise 800 units
		// off screen.
		LeanTween.moveLocalY(title_Fruit, title_Fruit.transform.localPosition.y - 30f, 0.2f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
		{
			LeanTween.moveLocalY(title_Knife, title_Knife.transform.localPosition.y + 800f, 0.35f).setEase(LeanTweenType.easeInSine);
			LeanTween.moveLocalY(title_Fruit, title_Knife.transform.localPosition.y + 800f, 0.4f).setEase(LeanTweenType.easeInSine);
			LeanTween.moveLocalY(title_VS, title_VS.transform.localPosition.y + 800f, 0.4f).setEase(LeanTweenType.easeInSine);
		});

		GameScene.model.SetShotStaticKnife();
        // The hand shadow is set to the knife's height and the player group is placed at the
        // camera's bottom edge, so it can rise to y 0 later.
        GameScene.view.playerGroup_HandShadow.transform.position = new Vector3(GameScene.view.playerGroup_HandShadow.transform.position.x, GameScene.view.playerKnife.transform.position.y, GameScene.view.playerKnife.transform.position.z);
        GameScene.view.playerGroup.transform.position = new Vector3(0f, Camera.main.ViewportToWorldPoint(Vector3.zero).y, 0);

        yield return new WaitForSeconds(0.4f);

		LeanTween.delayedCall(0.1f, () =>
		{
			Scenes.ScreenFlash(0.5f, false, true);
		});
		LeanTween.alpha(tapPanel.GetComponent<RectTransform>(), 0f, 0.5f);
		stageTextY = GameScene.view.stageTextObj.transform.localPosition.y;
		stageNumberY = GameScene.view.stageNumber.transform.localPosition.y;
		// Labels start 500 units above their rest point and slide back down after the 0.5 s wait.
		GameScene.view.stageTextObj.transform.localPosition = new Vector3(0f, stageTextY + 500f, 0f);
		GameScene.view.stageNumber.transform.localPosition = new Vector3(0f, stageNumberY + 500f, 0f);
		LeanTween.alpha(melon.GetComponent<RectTransform>(), 0f, 0.5f);
		LeanTween.alpha(melon.transform.GetChild(0).GetComponent<RectTransform>(), 0f, 0.5f);

		yield return new WaitForSeconds(0.5f);

		LeanTween.moveLocalY(GameScene.view.stageTextObj, stageTextY, 0.4f).setEase(LeanTweenType.easeOutSine);
		LeanTween.moveLocalY(GameScene.view.stageNumber, stageNumberY, 0.4f).setEase(LeanTweenType.easeOutSine);

        // The target image position is saved before the entry knife shots start and written back
        // 0.5 s into them.
        Vector3 targetTmpV3 = GameScene.view.targetGroup.imgGroup.transform.position;

		GameScene.model.StartCoroutine("ShotStaticKnifeWhenEnterStage");

		GameScene.view.playerGroup_HandShadow.SetActive(true);
		// Captured after the shadow was placed at knife height; it is used as the shadow's tween
		// goal and restored after the shadow is hidden.
		Vector3 handTmpV3 = GameScene.view.playerGroup_HandShadow.transform.position;
		LeanTween.moveY(GameScene.view.playerGroup, 0f, 0.4f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
		{
			LeanTween.moveY(GameScene.view.playerGroup_HandShadow, handTmpV3.y, 0.6f).setEase(LeanTweenType.easeInSine);
		});

		yield return new WaitForSeconds(0.5f);

        GameScene.view.targetGroup.imgGroup.transform.position = targetTmpV3;

		yield return new WaitForSeconds(0.5f);

        // Handover: unlock input, clear isHomeShowing, resume the model, then switch stayInScene
        // to Game and allow banners.
        GameScene.view.playerGroup_HandShadow.SetActive(false);
        Scenes.ScreenLock(false);
		GameStatus.isHomeShowing = false;
		GameScene.model.ResumeAll();

		GameStatus.stayInScene = StayInScene.Game;

        GameScene.view.playerGroup_HandShadow.transform.position = handTmpV3;

		GameStatus.canLoadBanner = true;

		// Closing comes last, after every flag for the game has been set.
		Scenes.instance.CloseScene<HomeScene>();
	}
}
