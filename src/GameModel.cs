/*
 * Runs the stage life cycle of a knife-throwing game on the shared GameScene view and the saved
 * GameDb. Init hooks the ad and rate-us callbacks, restores the stage order, seeds per-stage coin
 * counts and starts StageChangeIE, which resets the board, builds static knives and coins, plays
 * the stage-number, boss and tutorial intros and then resumes play. Success and Fail end a round:
 * Success starts StageChangeIE with true to advance, while Fail grays the board and may offer a
 * video revive. Coins go through getCoinWaitCount into GetCoin, whose coinHoldCount writes refresh
 * the store badge and coin layout. Most coordination runs through GameStatus static flags and
 * coroutines started by string name, each waiting on flags the others set.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

public class GameModel : MonoBehaviour
{
	/// <summary>
	/// Last badge number shown on the store button. The coinHoldCount setter compares against it so
	/// the pop animation runs only when the number changes. TimerPerSecond also uses it to pick a
	/// noticeTimer bucket.
	/// </summary>
	int noticeCount;
	/// <summary>
	/// Badge size for a one-digit count. _noticeSize2 below is the wider size used for ten or more.
	/// </summary>
	Vector2 _noticeSize1 = new Vector2(114, 114);
	Vector2 _noticeSize2 = new Vector2(214, 114);
	/// <summary>
	/// Peak scales of the badge and its shadow during the pop played when coins are gained.
	/// </summary>
	Vector3 _noticeScale = new Vector3(1.2f, 1.2f, 1f);
	Vector3 _noticeShadowScale = new Vector3(1.1f, 1.1f, 1f);
	public static bool isSkipTip = false;
	/// <summary>
	/// Set by DirectSetFruit when the fruit really changes. StageChangeIE then runs SwitchFruit,
	/// which clears it again.
	/// </summary>
	public static bool isFruitChange = false;
	/// <summary>
	/// Streak counter behind the "Risky x N!" label. StageChangeIE resets it only on a fresh entry,
	/// not on a clear, so the streak carries across cleared stages. A revive also resets it.
	/// </summary>
	public int riskyCount = 0;
	/// <summary>
	/// True while the risky label is on screen. A second ShowRiskyText during that time starts the
	/// label from a smaller mid-position instead of from scale zero.
	/// </summary>
	public bool isTextShowing = false;
	public GameObject lastUsedKnife;
	/// <summary>
	/// Kept parallel to newKnifeList: SetKnifeShadow appends one shadow per static knife, so index
	/// i in both lists is the same knife. SetShotStaticKnife and ShotStaticKnifeWhenEnterStage rely
	/// on this pairing.
	/// </summary>
	public List<GameObject> newShadow = new List<GameObject>();
	/// <summary>
	/// Index of the next knife in newKnifeList while SetStageStaticObj or SetMissionObj builds the
	/// board. StageChangeIE resets it to 0 before building.
	/// </summary>
	public static int newKnifeCounter = 0;
	/// <summary>
	/// The two knives involved in the collision that ended the round. Fail tints both.
	/// VideoRewarded_Revive destroys the one with the larger knifePokeOrder.
	/// </summary>
	public GameObject[] touchPlayer = new GameObject[2];
	public List<GameObject> newKnifeList = new List<GameObject>();
	/// <summary>
	/// Mission-only stack of playerKnife copies, one per knife in the mission total. Only the first
	/// copy starts active.
	/// </summary>
	public List<GameObject> leftKnifeObjList = new List<GameObject>();
	/// <summary>
	/// AskForShare waits on this flag and ScreenShotAndShare sets it. AskForShare clears it once
	/// the panel has closed.
	/// </summary>
	public bool canCloseSharePanel = false;
	/// <summary>
	/// Set when the revive countdown runs out. ShowRevivePanel waits on it.
	/// </summary>
	public bool canRevivePass = false;
	/// <summary>
	/// Step counter of the revive countdown, advanced by delayed calls. ShowRevivePanel reads it to
	/// play the steps that have not run yet.
	/// </summary>
	public int reviveAnimationOrder = 0;
	/// <summary>
	/// isReadyForShotStaticKnife is set by SetShotStaticKnife and used up by
	/// ShotStaticKnifeWhenEnterStage. isShottingStaticKnife blocks the end of ScrollStageNum until
	/// the knives have landed.
	/// </summary>
	bool isReadyForShotStaticKnife = false;
	bool isShottingStaticKnife = false;
	/// <summary>
	/// Three-state counter for SaveOrPost. The first call only moves -1 to 0. After that, calls
	/// alternate between saving to disk (0 to 1) and posting analytics (1 back to 0).
	/// </summary>
	public int canSaveDB = -1;
	/// <summary>
	/// Coins placed on the current board. SetStageStaticObj caps it at the stage's stored coinLeft.
	/// </summary>
	int _newCoinCounter = 0;
	/// <summary>
	/// Pairs a coin object with its cached transform and the local position it must fly back to
	/// during CoinScale.
	/// </summary>
	class Coin
	{
		public GameObject obj;
		public Transform _transform;
		public Vector3 _position;
	}
	/// <summary>
	/// ShowIntro casts these values to an index into OGTuner.globalParam.introStrList, so their
	/// order must match that list.
	/// </summary>
	enum IntroType
	{
		SpdSwitchTime,
		ShotSpdSwitch2,
		ShotSpdSwitch1,
		Timer,
		ExtraKnife,
		Hiding,
		ShotLight2,
		ShotLight1,
		ShotTop
	}
	/// <summary>
	/// Coins built for the current board. StageChangeIE rebuilds the list each time, and its count
	/// decides whether CoinScale runs and whether the knife UI is shown at once.
	/// </summary>
	List<Coin> newCoin = new List<Coin>();
	public bool isGettingCoin = false;
	/// <summary>
	/// Coins still waiting to be paid out by GetCoin. ScreenShotAndShare and VideoRewarded_Coin add
	/// to it, and GetCoin counts it down.
	/// </summary>
	public int getCoinWaitCount = 0;
	/// <summary>
	/// True while CoinScale animates. ShotStaticKnifeWhenEnterStage waits for it to clear before it
	/// reports the knife entry as done.
	/// </summary>
	bool isScaleCoins = false;
	/// <summary>
	/// Which sticker group, 0 to 3, appears on failure. Fail draws it at random, limited to 1 to 3
	/// while nowFruitOrder is 0.
	/// </summary>
	public int nowStickerNumber = 1;
	GameObject _fruitCloneObj;
	/// <summary>
	/// Index into BossShowInStageNumList and the matching stage number of the current boss. -1
	/// means none.
	/// </summary>
	int nowBossOrder = -1;
	int nowBossStage = -1;

	/// <summary>
	/// missionDataList is zero-based while mission numbers start at 1, so the entry is read at
	/// missionNum-1. Example: attempts 3 gives "3rd Attempts" and 11 gives "11th Attempts".
	/// StageChangeIE calls this only when attempts is above 0.
	/// </summary>
	public string attemptStr(int missionNum)
	{
		string str = string.Empty;
		if(TechMgr.Datastore.GameDb.missionDataList[missionNum-1].attempts == 1)
		{
			str = "1st Attempt";
		}
		else if (TechMgr.Datastore.GameDb.missionDataList[missionNum-1].attempts == 2)
		{
			str = "2nd Attempts";
		}
		else if (TechMgr.Datastore.GameDb.missionDataList[missionNum - 1].attempts == 3)
		{
			str = "3rd Attempts";
		}
		else
		{
			str = TechMgr.Datastore.GameDb.missionDataList[missionNum - 1].attempts.ToString() + "th Attempts";
		}
		return str;
	}
	/// <summary>
	/// Stage tuning in effect. The main run (nowMission 0) indexes stageParam by nowStageOrder. A
	/// mission indexes missionParamList by nowMission, not nowMission-1, and then its stage list by
	/// missionStageOrder. StageChangeIE assigns fields through this property, which compiles only
	/// for a class, so those writes change the shared tuning objects themselves.
	/// </summary>
	StageParameters nowParam
	{
		get
		{
			return (GameStatus.nowMission == 0) ? OGTuner.stageParam[nowStageOrder] :
				OGTuner.globalParam.missionParamList[GameStatus.nowMission].stageParamList[GameStatus.missionStageOrder];
		}
	}
	#region GameView
	/////////////////////////////////
	// GameView
	/////////////////////////////////
	GameView view
	{
		get
		{
			return GameScene.view;
		}
		set
		{
			GameScene.view = value;
		}
	}
	#endregion
	/// <summary>
	/// The getter reads the saved count. The setter refreshes the coin text, the store badge and
	/// the coin-bar layout before it stores the value at its end. Storing last matters: the badge
	/// code compares the still-stored old count with the new value to tell a gain from a spend.
	/// </summary>
	public int coinHoldCount
	{
		get
		{
			return TechMgr.Datastore.GameDb.coinHoldCount;
		}
		set
		{
			view.coinText.text = value.ToString();
			// Number of locked store items the new balance could buy in list order; see
			// NoticeCount.
			int newNoticeCount = NoticeCount(value);
			// The badge is hidden when nothing is affordable, or once the held fruit, knife and
			// wall counts all reach these thresholds.
			if(newNoticeCount < 1 || 
				(TechMgr.Datastore.GameDb.holdFruitCount >= 14
				 && TechMgr.Datastore.GameDb.holdKnifeCount >= 30
				 && TechMgr.Datastore.GameDb.holdWallCount >= 15))
			{
				GameScene.storeView.noticeObj.SetActive(false);
				GameScene.storeView.noticeShadowObj.SetActive(false);
			}
			else
			{
				GameScene.storeView.noticeObj.SetActive(true);
				GameScene.storeView.noticeShadowObj.SetActive(true);
				// A one-digit badge uses the narrow size and anything from 10 up the wide one. The
				// shadow then copies the chosen size.
				if (newNoticeCount < 10)
				{
					GameScene.storeView.noticeRT.sizeDelta = _noticeSize1;
				}
				else
				{
					GameScene.storeView.noticeRT.sizeDelta = _noticeSize2;
				}
				GameScene.storeView.noticeShadowRT.sizeDelta = GameScene.storeView.noticeRT.sizeDelta;
				// Only a change of the badge number updates noticeCount and its text, so repeated
				// writes with the same affordable count do nothing more.
				if (noticeCount != newNoticeCount)
				{
					noticeCount = newNoticeCount;
					// The GameDb count is still the old balance here, so the pop animation plays
					// only when coins increase. A spend just updates the number.
					if (TechMgr.Datastore.GameDb.coinHoldCount < value)
					{
						// Pop: the badge moves 50 units up-right and its shadow 25, both grow over
						// 0.2s. After a 0.6s hold they return to their rest positions and shrink
						// to 0.7.
						LeanTween.moveLocal(GameScene.storeView.noticeObj, new Vector3(GameScene.storeView.noticeLPos.x + 50f, GameScene.storeView.noticeLPos.y + 50f, 0f), 0.2f).setEase(LeanTweenType.easeOutSine);
						LeanTween.moveLocal(GameScene.storeView.noticeShadowObj, new Vector3(GameScene.storeView.noticeShadowLPos.x + 25f, GameScene.storeView.noticeShadowLPos.y + 25f, 0f), 0.2f).setEase(LeanTweenType.easeOutSine);
						LeanTween.scale(GameScene.storeView.noticeObj, _noticeScale, 0.2f).setEase(LeanTweenType.easeOutSine);
						LeanTween.scale(GameScene.storeView.noticeShadowObj, _noticeShadowScale, 0.2f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
						{
							LeanTween.delayedCall(GameScene.storeView.noticeRT.gameObject, 0.6f, () =>
							{
								LeanTween.moveLocal(GameScene.storeView.noticeObj, GameScene.storeView.noticeLPos, 0.2f).setEase(LeanTweenType.easeInSine);
								LeanTween.moveLocal(GameScene.storeView.noticeShadowObj, GameScene.storeView.noticeShadowLPos, 0.2f).setEase(LeanTweenType.easeInSine);
								LeanTween.scale(GameScene.storeView.noticeObj, new Vector3(0.7f, 0.7f, 1f), 0.2f).setEase(LeanTweenType.easeInSine);
								LeanTween.scale(GameScene.storeView.noticeShadowObj, new Vector3(0.7f, 0.7f, 1f), 0.2f).setEase(LeanTweenType.easeInSine);
							});
						});
						// Blocks opening the store for the 0.2s of the pop so a tap during the
						// animation is ignored.
						GameScene.storeModel.canOpenStore = false;
						LeanTween.delayedCall(0.2f, () => { GameScene.storeModel.canOpenStore = true; });
					}
					GameScene.storeView.noticeText.text = noticeCount.ToString();
				}
			}

			// Layout grows with the digit count: each extra digit moves the IAP button 54 units
			// right and widens the coin base by 55. Example: 250 coins has three digits, so the
			// button moves +108 and the base is 295 wide.
			if (value < 10)
			{
				GameScene.iapManager.btn.transform.localPosition = GameScene.iapManager.btnLPos;
				GameScene.storeView.coinBase.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 185f);
			}
			else if (value < 100)
			{
				GameScene.iapManager.btn.transform.localPosition = new Vector3(GameScene.iapManager.btnLPos.x + 54f, GameScene.iapManager.btnLPos.y, GameScene.iapManager.btnLPos.z);
				GameScene.storeView.coinBase.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 240f);
			}
			else if (value < 1000)
			{
				GameScene.iapManager.btn.transform.localPosition = new Vector3(GameScene.iapManager.btnLPos.x + 108f, GameScene.iapManager.btnLPos.y, GameScene.iapManager.btnLPos.z);
				GameScene.storeView.coinBase.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 295f);
			}
			else
			{
				GameScene.iapManager.btn.transform.localPosition = new Vector3(GameScene.iapManager.btnLPos.x + 162f, GameScene.iapManager.btnLPos.y, GameScene.iapManager.btnLPos.z);
				GameScene.storeView.coinBase.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 350f);
			}
			TechMgr.Datastore.GameDb.coinHoldCount = value;
		}
	}
	#region stageDataList

	/// <summary>
	/// Walks lockedItemPriceList in list order and subtracts each price while the balance covers
	/// it, stopping at the first it cannot pay. Example: prices 100, 200, 300 and 350 coins gives
	/// 250, then 50, then a stop, so 2. An empty list gives 0.
	/// </summary>
	int NoticeCount(int value)
	{
		int count = 0;
		for (int i = 0; i < GameScene.storeModel.lockedItemPriceList.Count; i++)
		{
			if (value >= GameScene.storeModel.lockedItemPriceList[i])
			{
				value -= GameScene.storeModel.lockedItemPriceList[i];
				count++;
			}
			else
			{
				break;
			}
		}
		return count;
	}

	/// <summary>
	/// Direct view of the saved per-stage records, indexed by stage order.
	/// </summary>
	List<StageData> stageDataList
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
	#endregion
	#region GameView.TargetGroup
	/////////////////////////////////
	// GameView.TargetGroup
	/////////////////////////////////
	GameView.TargetGroup targetGroup
	{
		get
		{
			return view.targetGroup;
		}
		set
		{
			view.targetGroup = value;
		}
	}
	#endregion
	#region GameView.KnifeSetList
	/////////////////////////////////
	// GameView.KnifeSetList
	/////////////////////////////////
	List<GameView.KnifeSet> knifeSetList
	{
		get
		{
			return view.knifeSetList;
		}
		set
		{
			view.knifeSetList = value;
		}
	}
	#endregion
	/// <summary>
	/// The setter stores the order and shows it one-based. On first reaching a new highest stage it
	/// lowers GameStatus.skipCost by a step tied to the current cost, never below 20. Assigning an
	/// unchanged value still runs these side effects.
	/// </summary>
	public int nowStageOrder
	{
		get
		{
			return TechMgr.Datastore.GameDb.nowStageOrder;
		}
		set
		{
			TechMgr.Datastore.GameDb.nowStageOrder = value;
			view.stageNumberText.text = (value + 1).ToString();
			if (value > TechMgr.Datastore.GameDb.highestStageOrderStay)
			{
				TechMgr.Datastore.GameDb.highestStageOrderStay = value;
				int diffNum = 1;
				// Step sizes: below 40 costs 2, below 60 costs 3, below 80 costs 4, otherwise 5.
				// Example: 65 drops by 4 to 61, while 21 would drop to 19, so it is set to 20
				// instead.
				if (GameStatus.skipCost < 40)
				{
					diffNum = 2;
				}
				else if (GameStatus.skipCost < 60)
				{
					diffNum = 3;
				}
				else if (GameStatus.skipCost < 80)
				{
					diffNum = 4;
				}
				else
				{
					diffNum = 5;
				}
				if (GameStatus.skipCost - diffNum >= 20)
				{
					GameStatus.skipCost -= diffNum;
				}
				else
				{
					GameStatus.skipCost = 20;
				}
			}
		}
	}
	#region GameView.ClockGroup
	/////////////////////////////////
	// GameView.ClockGroup
	/////////////////////////////////
	GameView.ClockGroup clockGroup
	{
		get
		{
			return view.clockGroup;
		}
		set
		{
			view.clockGroup = value;
		}
	}
	#endregion
	/// <summary>
	/// Number of knife slots around the target: floor(18 × targetSize). StageChangeIE clamps
	/// targetSize to 0.5–2 on the main run, giving 9 to 36. Example: 1.3 gives floor(23.4) = 23.
	/// </summary>
	int maxPlayer
	{
		get
		{
			return (int)Math.Floor(18 * nowParam.targetSize);
		}
	}
	/// <summary>
	/// Always indexes stageDataList by nowStageOrder, even while a mission is running.
	/// </summary>
	int failCount
	{
		get
		{
			return TechMgr.Datastore.GameDb.stageDataList[nowStageOrder].failCount;
		}
		set
		{
			TechMgr.Datastore.GameDb.stageDataList[nowStageOrder].failCount = value;
		}
	}

	/// <summary>
	/// Yield objects built once and reused by the coroutines below instead of being allocated on
	/// every wait.
	/// </summary>
	WaitWhile waitWhilePause = new WaitWhile(() => { return GameStatus.isPause; });
	Vector2 _closeObjLPos = new Vector2(0, 300);

	WaitUntil waitUntilMenuNotShowing = new WaitUntil(() => { return !GameStatus.isMenuShowing; });

	/// <summary>
	/// Coin offsets from a knife for coinBase 1, 2 and 3. SetStageStaticObj picks one of these by
	/// the coins-per-knife count.
	/// </summary>
	Vector2 _coinEasyPos = new Vector2(100, -160);
	Vector2 _coinNormalPos = new Vector2(78, -120);
	Vector2 _coinHardPos = new Vector2(56, -80);

	Vector2 _targetGroupVector2 = new Vector2(1.2f, 1.2f);

	///Animation///
	float _effectTime = 0.1f;
	/// <summary>
	/// Settings for the success streak effect: [0] is the starting pivot, [1] the starting local
	/// position and [2] the pivot used when the streaks collapse upward.
	/// </summary>
	Vector2[] _effectInVector2 = new Vector2[] { new Vector2(0.1f, 0f), new Vector2(0, 320), new Vector2(0.5f, 1) };
	public void Init()
	{
		// Each callback is removed before it is added, so calling Init again does not subscribe
		// the same handler twice.
		TechMgr.Ad.OnVideoClosed -= GameScene.model.OnVideoClosed;
		TechMgr.Ad.OnVideoClosed += GameScene.model.OnVideoClosed;
		TechMgr.Ad.OnVideoRewarded -= GameScene.model.OnVideoRewarded;
		TechMgr.Ad.OnVideoRewarded += GameScene.model.OnVideoRewarded;
		TechMgr.RateUs.onRateUsAlertClosedDelegate -= GameScene.model.OnRateUsAlertClosedDelegate;
		TechMgr.RateUs.onRateUsAlertClosedDelegate += GameScene.model.OnRateUsAlertClosedDelegate;
		//Init stagesOrder
		if (TechMgr.Datastore.GameDb.nowStageOrder == 0)
		{
			nowStageOrder = TechMgr.Datastore.GameDb.highestStageOrderStay;
		}
		else
		{
			nowStageOrder = TechMgr.Datastore.GameDb.nowStageOrder;
		}

		//Init coinLeft
		for (int i = 0; i < 1000; i++)
		{
			if (OGTuner.stageParam[i].staticKnifeCount > 0 && stageDataList[i].coinLeft < 0)
			{
				int knifeCount = OGTuner.stageParam[i].staticKnifeCount < 7 ? OGTuner.stageParam[i].staticKnifeCount : 6;
				knifeCount = knifeCount < OGTuner.stageParam[i].knifeLeft ? knifeCount : OGTuner.stageParam[i].knifeLeft;
				int coinBase = knifeCount < 3 ? 3 : knifeCount < 4 ? 2 : 1;
				stageDataList[i].coinLeft = knifeCount * coinBase;
			}
		}

		view.closeObj.transform.localPosition = _closeObjLPos;
		view.closeObj.transform.localScale = Vector3.zero;
		GameStatus.nowBgColorOrder = TechMgr.Datastore.GameDb.nowBgColorOrder;
		// The store UI appears once stage order 1 has been reached and the store is enabled; the
		// level menu appears from order 2.
		if (TechMgr.Datastore.GameDb.highestStageOrderStay >= 1 && GameStatus.enableStore == true)
		{
			GameScene.view.ActiveStoreUI(true);
			GameScene.storeView.InitStore();
		}
		if (TechMgr.Datastore.GameDb.highestStageOrderStay >= 2)
		{
			GameScene.view.menuGroup.self.SetActive(true);
		}
		// Started by name, so it can be stopped by the same string. false marks a fresh entry, not
		// a cleared stage.
		StartCoroutine("StageChangeIE", false);
		view.coinText.text = coinHoldCount.ToString();

		// The tip reward list is built only once, with 41 entries each set to TipRewardCoins.
		if (TechMgr.Datastore.GameDb.tipCoinLeftList == null)
		{
			TechMgr.Datastore.GameDb.tipCoinLeftList = new List<int>();
			for (int i = 0; i < 41; i++)
			{
				TechMgr.Datastore.GameDb.tipCoinLeftList.Add(OGTuner.globalParam.TipRewardCoins);
			}
		}
		StartCoroutine("TimerPerSecond");
		// Only a player who has never passed the first stage gets the hand tutorial, which starts
		// half a second later.
		if (nowStageOrder < 1 && TechMgr.Datastore.GameDb.highestStageOrderStay < 1)
		{
			LeanTween.delayedCall(0.5f, () => { StartCoroutine("Tutorial"); });
		}

		// Starts the interstitial spacing clock from the current app time.
		GameStatus.lastInterstitialShowTime = (int)TechMgr.Stats.AppTimeInSeconds;
		// Builds a day key (year*372 + month*31 + day) that grows with every new day. The key is only
		// compared with the stored one. A larger key resets the daily rewarded-video count.
		if (DateTime.UtcNow.Year * 372 + DateTime.UtcNow.Month * 31 + DateTime.UtcNow.Day > TechMgr.Datastore.GameDb.videoLimitDateTimeDay)
		{
			TechMgr.Datastore.GameDb.videoLimitDateTimeDay = DateTime.UtcNow.Year * 372 + DateTime.UtcNow.Month * 31 + DateTime.UtcNow.Day;
			TechMgr.Datastore.GameDb.todayVideoShowCount = 0;
		}
	}
	/// <summary>
	/// Freezes rotation and every LeanTween tween at once. The stage timer is only stopped on timed
	/// stages. ResumeAll mirrors these steps exactly.
	/// </summary>
	public void PauseAll()
	{
		GameStatus.isPause = true;
		GameStatus.canRotate = false;
		if (nowParam.timer != 0)
		{
			GameStatus.canTiming = false;
		}
		LeanTween.pauseAll();
	}
	/// <summary>
	/// Ends play at once. It stops every coroutine on GameScene.main (not on this component),
	/// restores normal time scale and cancels the tweens listed in leanTweenObjList.
	/// </summary>
	public void StopGame()
	{
		GameStatus.canRotate = false;
		GameScene.main.StopAllCoroutines();
		GameStatus.canOpenStore = true;

		if (Time.timeScale != 1f)
		{
			Time.timeScale = 1f;
		}
		// On hiding stages knife shadows may have been faded and knives tinted, so shadows are
		// reset to alpha 50/255 and player knives to white to show the final board.
		if (nowParam.showingTime != 0f)
		{
			foreach (Transform shadow in GameScene.view.targetGroup.shadowImgGroup.transform)
			{
				if (shadow.name == "Knife Shadow(Clone)")
				{
					shadow.GetComponent<SpriteRenderer>().color = new Color(shadow.GetComponent<SpriteRenderer>().color.r, shadow.GetComponent<SpriteRenderer>().color.g, shadow.GetComponent<SpriteRenderer>().color.b, 50f / 255f);
				}
			}
			foreach (Transform child in GameScene.view.targetGroup.rotateTransform)
			{
				if (child.tag == "Player")
				{
					child.GetComponent<SpriteRenderer>().color = Color.white;
				}
			}
		}
		foreach (GameObject obj in GameScene.main.leanTweenObjList)
		{
			if (obj != null)
			{
				LeanTween.cancel(obj);
			}
		}
		GameScene.view.nextFruitBtn.SetActive(false);
	}

	public void ResumeAll()
	{
		GameStatus.isPause = false;
		GameStatus.canRotate = true;
		if (nowParam.timer != 0)
		{
			GameStatus.canTiming = true;
		}
		LeanTween.resumeAll();
	}

	/// <summary>
	/// Clones the static shadow template, copies the knife's rotation and offsets it by (+0.08,
	/// −0.1) in world space before moving it under shadowImgGroup. The knife must already be placed
	/// and rotated when this runs.
	/// </summary>
	public void SetKnifeShadow(GameObject knife)
	{
		newShadow.Add(Instantiate(view.playerKnifeStaticShadow, view.playerKnifeStaticShadow.transform.parent));
		newShadow[newShadow.Count - 1].transform.rotation = knife.transform.rotation;
		newShadow[newShadow.Count - 1].transform.position = new Vector3(knife.transform.position.x + 0.08f, knife.transform.position.y - 0.1f, 0f);
		newShadow[newShadow.Count - 1].transform.SetParent(view.targetGroup.shadowImgGroup.transform);
	}

	/// <summary>
	/// Cancels tweens on every child of tempGroup before destroying it, so no tween keeps running
	/// on a destroyed object.
	/// </summary>
	public void ClearTmp()
	{
		foreach (Transform child in view.tempGroup)
		{
			LeanTween.cancel(child.gameObject);
			Destroy(child.gameObject);
		}
	}

	/// <summary>
	/// Once per second, after any pause ends, adds playing time while the target is rotating: to
	/// the stage timer on the main run or to the mission's playTime. It also adds a second to
	/// noticeTimer at the current badge count, with counts of 4 or more sharing bucket 4.
	/// </summary>
	IEnumerator TimerPerSecond()
	{
		while (true)
		{
			yield return WaitFor.s1;
			yield return waitWhilePause;
			if (GameStatus.canRotate)
			{
				if (GameStatus.nowMission == 0)
				{
					stageDataList[nowStageOrder].stageTimer++;
				}
				else
				{
					TechMgr.Datastore.GameDb.missionDataList[GameStatus.nowMission - 1].playTime++;
				}
				// A missing or short noticeTimer list is replaced with five zeros so the indexes
				// below stay in range.
				if (TechMgr.Datastore.GameDb.noticeTimer.Count < 5)
				{
					TechMgr.Datastore.GameDb.noticeTimer = new List<int> { 0, 0, 0, 0, 0 };
				}
				if (noticeCount < 4)
				{
					TechMgr.Datastore.GameDb.noticeTimer[noticeCount] += 1;
				}
				else
				{
					TechMgr.Datastore.GameDb.noticeTimer[4] += 1;
				}
			}
		}
	}
	/// <summary>
	/// Fills the stage-number strip for the scroll after a clear. Slot i shows i + nowStageOrder −
	/// 4. nowStageOrder has already advanced, so slot 4 holds the cleared stage's one-based number
	/// and slot 5 the new one. Example: after clearing stage 10, slots 1 to 8 show 7 to 14.
	/// </summary>
	IEnumerator ShowStageNumPanel()
	{
		view.stageNumScrollPanel.SetActive(true);

		//Set TextNumbers on panel
		for (int i = 1; i < view.stageNumObjList.Count; i++)
		{
			int stageNum = i + nowStageOrder - 4;
			// Slots that would show 0 or less are hidden, which happens near the start of the
			// game.
			if (stageNum > 0)
			{
				view.stageNumObjList[i].transform.localPosition = view.stageNumLPosList[i];
				view.stageNumObjList[i].SetActive(true);
				view.stageNumTextList[i].GetComponent<Text>().text = stageNum.ToString();
				// Slot 4 is shown full size and opaque. Slot 8 stays opaque, while the others
				// start small and transparent and fade in.
				if (i == 4)
				{
					view.stageNumObjList[i].transform.localScale = Vector3.one;
					view.stageNumTextList[i].GetComponent<Text>().color = view.stageNumberText.color;
				}
				else
				{
					view.stageNumObjList[i].transform.localScale = new Vector3(0.4f, 0.4f, 1f);
					if (i != 8)
					{
						view.stageNumTextList[i].GetComponent<Text>().color = new Color(view.stageNumberText.color.r, view.stageNumberText.color.g, view.stageNumberText.color.b, 0f);
					}
					else
					{
						view.stageNumTextList[i].GetComponent<Text>().color = view.stageNumberText.color;
					}
				}
			}
			else
			{
				view.stageNumObjList[i].SetActive(false);
			}
			// The slot image serves as a boss marker. It is tinted against the text (dark when the
			// text is light) and enabled only when the slot's number is in BossShowInStageNumList.
			view.stageNumObjList[i].GetComponent<Image>().enabled = false;
			if (view.stageNumberText.color.r > 0.5f)
			{
				view.stageNumObjList[i].GetComponent<Image>().color = new Color(63f / 255f, 63f / 255f, 63f / 255f, 0f);
			}
			else
			{
				view.stageNumObjList[i].GetComponent<Image>().color = new Color(239f / 255f, 239f / 255f, 239f / 255f, 0f);
			}
			foreach (var bossStage in OGTuner.globalParam.BossShowInStageNumList)
			{
				if (bossStage == stageNum)
				{
					view.stageNumObjList[i].GetComponent<Image>().enabled = true;
					break;
				}
			}
		}
		view.stageNumber.SetActive(false);
		// The numbers appear outward in pairs: 3 and 5 first, then 2 and 6 after 0.1s, then 1 and
		// 7 after another 0.1s.
		view.stageNumObjRTList[3].transform.localScale = Vector3.zero;
		view.stageNumObjRTList[5].transform.localScale = Vector3.zero;
		LeanTween.scale(view.stageNumObjRTList[3], new Vector3(0.4f, 0.4f, 1f), 0.2f);
		LeanTween.scale(view.stageNumObjRTList[5], new Vector3(0.4f, 0.4f, 1f), 0.2f);
		LeanTween.alpha(view.stageNumObjRTList[4], 1f, 0.2f);
		LeanTween.alpha(view.stageNumObjRTList[3], 1f, 0.2f);
		LeanTween.alpha(view.stageNumObjRTList[5], 1f, 0.2f);
		LeanTween.textAlpha(view.stageNumTextRTList[3], 1f, 0.2f);
		LeanTween.textAlpha(view.stageNumTextRTList[5], 1f, 0.2f);
		LeanTween.delayedCall(0.1f, () =>
		{
			view.stageNumObjRTList[2].transform.localScale = Vector3.zero;
			view.stageNumObjRTList[6].transform.localScale = Vector3.zero;
			LeanTween.scale(view.stageNumObjRTList[2], new Vector3(0.4f, 0.4f, 1f), 0.2f);
			LeanTween.scale(view.stageNumObjRTList[6], new Vector3(0.4f, 0.4f, 1f), 0.2f);
			LeanTween.alpha(view.stageNumObjRTList[2], 1f, 0.2f);
			LeanTween.alpha(view.stageNumObjRTList[6], 1f, 0.2f);
			LeanTween.textAlpha(view.stageNumTextRTList[2], 1f, 0.2f);
			LeanTween.textAlpha(view.stageNumTextRTList[6], 1f, 0.2f);
			LeanTween.delayedCall(0.1f, () =>
			{
				view.stageNumObjRTList[1].transform.localScale = Vector3.zero;
				view.stageNumObjRTList[7].transform.localScale = Vector3.zero;
				LeanTween.scale(view.stageNumObjRTList[1], new Vector3(0.4f, 0.4f, 1f), 0.2f);
				LeanTween.scale(view.stageNumObjRTList[7], new Vector3(0.4f, 0.4f, 1f), 0.2f);
				LeanTween.alpha(view.stageNumObjRTList[1], 1f, 0.2f);
				LeanTween.alpha(view.stageNumObjRTList[7], 1f, 0.2f);
				LeanTween.textAlpha(view.stageNumTextRTList[1], 1f, 0.2f);
				LeanTween.textAlpha(view.stageNumTextRTList[7], 1f, 0.2f);
			});
		});
		yield return new WaitForSeconds(0.4f);
	}
	/// <summary>
	/// Slides every slot one place left over 0.5s so the new stage number takes the centre. It then
	/// fades the strip out in waves and shows the real stage label, ending with a boss intro when
	/// the centre slot carries the boss marker. The yields below run alongside the tween chain and
	/// end only after the static knives have landed.
	/// </summary>
	IEnumerator ScrollStageNum()
	{
		yield return WaitFor.EndOfFrame;
		// The ribbon title is the boss's one-based position in the list. Example: a match on the
		// third entry gives "BOSS 3".
		for (int i = 0; i < OGTuner.globalParam.BossShowInStageNumList.Count; i++)
		{
			if (nowStageOrder + 1 == OGTuner.globalParam.BossShowInStageNumList[i])
			{
				GameScene.view.bossRibbon.titleText.GetComponent<Text>().text = "BOSS " + (i + 1).ToString();
				break;
			}
		}
		for (int i = 1; i < view.stageNumObjList.Count; i++)
		{
			LeanTween.moveLocalX(view.stageNumObjList[i], view.stageNumLPosList[i - 1].x, 0.5f).setEase(LeanTweenType.easeInOutSine);
		}
		LeanTween.scale(view.stageNumObjList[4], new Vector3(0.4f, 0.4f, 1f), 0.5f).setEase(LeanTweenType.easeInOutSine);
		LeanTween.scale(view.stageNumObjList[5], Vector3.one, 0.5f).setEase(LeanTweenType.easeInOutSine).setOnComplete(() =>
		{
			LeanTween.alpha(view.stageNumObjRTList[1], 0f, 0.2f);
			LeanTween.alpha(view.stageNumObjRTList[2], 0f, 0.2f);
			LeanTween.alpha(view.stageNumObjRTList[8], 0f, 0.2f);
			LeanTween.textAlpha(view.stageNumTextRTList[1], 0f, 0.2f);
			LeanTween.textAlpha(view.stageNumTextRTList[2], 0f, 0.2f);
			LeanTween.textAlpha(view.stageNumTextRTList[8], 0f, 0.2f);

			LeanTween.delayedCall(0.1f, () =>
			{
				LeanTween.alpha(view.stageNumObjRTList[3], 0f, 0.2f);
				LeanTween.alpha(view.stageNumObjRTList[7], 0f, 0.2f);
				LeanTween.textAlpha(view.stageNumTextRTList[3], 0f, 0.2f);
				LeanTween.textAlpha(view.stageNumTextRTList[7], 0f, 0.2f);

				LeanTween.delayedCall(0.05f, () =>
				{
					LeanTween.alpha(view.stageNumObjRTList[4], 0f, 0.2f);
					LeanTween.alpha(view.stageNumObjRTList[6], 0f, 0.2f);
					LeanTween.textAlpha(view.stageNumTextRTList[4], 0f, 0.2f);
					LeanTween.textAlpha(view.stageNumTextRTList[6], 0f, 0.2f);
					LeanTween.delayedCall(0.05f, () =>
				   {
					   view.stageNumber.SetActive(true);
					   view.stageTextObj.SetActive(true);
					   view.stageTextObj.GetComponent<Text>().color = new Color(view.stageNumber.GetComponent<Text>().color.r, view.stageNumber.GetComponent<Text>().color.g, view.stageNumber.GetComponent<Text>().color.b, 0);
					   LeanTween.textAlpha(view.stageTextObj.GetComponent<RectTransform>(), 1f, 0.2f);
					   // A boss marker on the new centre slot (slot 5) turns on the boss stage:
					   // the dark background grows from 0.9 to 20 times its size, UI text turns
					   // white and the ribbon group shows.
					   if (view.stageNumObjList[5].GetComponent<Image>().enabled)
					   {
						   GameStatus.isBossStage = true;
						   GameScene.view.bossBg.SetActive(true);
						   GameScene.view.bossBg.transform.SetAsLastSibling();
						   GameScene.view.bossBg.transform.localScale = new Vector3(0.9f, 0.9f, 1f);
						   LeanTween.scale(GameScene.view.bossBg, new Vector3(20f, 20f, 1f), 0.5f);
						   GameScene.view.UITextColor = Color.white;
						   GameScene.view.bossRibbon.group.SetActive(true);
						   GameStatus.isSomeIntroShowing = true;
						   // The first boss, on a first visit, gets a tall ribbon with dialog text
						   // and a pulsing button and waits for a tap. Every other boss gets a
						   // short ribbon that leaves by itself.
						   if (nowStageOrder + 1 == OGTuner.globalParam.BossShowInStageNumList[0] &&
							   TechMgr.Datastore.GameDb.highestStageOrderStay <= nowStageOrder)
						   {
							   GameScene.view.bossRibbon.ribbon.GetComponent<RectTransform>().sizeDelta = new Vector2(GameScene.view.bossRibbon.ribbon.GetComponent<RectTransform>().sizeDelta.x, 720);
							   GameScene.view.bossRibbon.dialogText.SetActive(true);
							   GameScene.view.bossRibbon.btnShadow.SetActive(true);
							   GameScene.view.bossRibbon.btn.SetActive(true);
							   GameStatus.canSkipBossRibbon = false;
							   LeanTween.scale(GameScene.view.bossRibbon.btn, new Vector3(1.1f, 1.1f, 1f), 0.5f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong();
							   LeanTween.scale(GameScene.view.bossRibbon.btnShadow, new Vector3(1.1f, 1.1f, 1f), 0.5f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong();
						   }
						   else
						   {
							   GameScene.view.bossRibbon.ribbon.GetComponent<RectTransform>().sizeDelta = new Vector2(GameScene.view.bossRibbon.ribbon.GetComponent<RectTransform>().sizeDelta.x, 320);
							   GameScene.view.bossRibbon.dialogText.SetActive(false);
							   GameScene.view.bossRibbon.btnShadow.SetActive(false);
							   GameScene.view.bossRibbon.btn.SetActive(false);
						   }
						   GameScene.view.bossRibbon.face.transform.localScale = Vector3.zero;
						   GameScene.view.bossRibbon.titleText.transform.localScale = Vector3.zero;
						   GameScene.view.bossRibbon.ribbon.transform.position = new Vector3(-20f, GameScene.view.bossRibbon.ribbon.transform.position.y, 1f);
						   LeanTween.delayedCall(0.25f, () =>
						   {
							   LeanTween.moveX(GameScene.view.bossRibbon.ribbon, 0f, 0.2f).setEase(LeanTweenType.easeInSine).setOnComplete(() =>
							   {
								   LeanTween.scale(GameScene.view.bossRibbon.face, new Vector3(0.5f, 0.5f, 1f), 0.2f).setEase(LeanTweenType.easeInSine);
								   LeanTween.scale(GameScene.view.bossRibbon.titleText, Vector3.one, 0.2f).setEase(LeanTweenType.easeInSine);
							   });
						   });
						   LeanTween.delayedCall(0.75f, () =>
						   {
							   LeanTween.textColor(GameScene.view.bossRibbon.titleText.GetComponent<RectTransform>(), new Color(0.5f, 0.5f, 0.5f, 1f), 0.1f).setLoopPingPong(3);
						   });
					   }
					   LeanTween.alpha(view.stageNumObjRTList[5], 0f, 0.2f);
					   LeanTween.textAlpha(view.stageNumTextRTList[5], 0f, 0.2f).setOnComplete(() =>
					   {
						   GameScene.view.stageNumScrollPanel.SetActive(false);
					   });
				   });
				});
			});
		});

		// Boss path: after 1s it either unlocks the screen until canSkipBossRibbon becomes true or
		// holds for 2s, then shrinks the face and title and slides the ribbon out. A normal stage
		// just waits 0.7s.
		if (view.stageNumObjList[5].GetComponent<Image>().enabled)
		{
			yield return WaitFor.s1;
			if (!GameStatus.canSkipBossRibbon)
			{
				Scenes.ScreenLock(false);
				yield return new WaitUntil(() => GameStatus.canSkipBossRibbon);
				Scenes.ScreenLock(true);
				LeanTween.cancel(GameScene.view.bossRibbon.btn);
				LeanTween.cancel(GameScene.view.bossRibbon.btnShadow);
				GameScene.view.bossRibbon.btn.transform.localScale = Vector3.one;
				GameScene.view.bossRibbon.btnShadow.transform.localScale = Vector3.one;
			}
			else
			{
				yield return new WaitForSeconds(2f);
			}
			LeanTween.scale(GameScene.view.bossRibbon.face, Vector3.zero, 0.2f).setEase(LeanTweenType.easeOutSine);
			LeanTween.scale(GameScene.view.bossRibbon.titleText, Vector3.zero, 0.2f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
			{
				LeanTween.moveX(GameScene.view.bossRibbon.ribbon, 20f, 0.25f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
				{
					GameScene.view.bossRibbon.group.SetActive(false);
				});
			});
		}
		else
		{
			yield return new WaitForSeconds(0.7f);
		}
		yield return new WaitUntil(() => { return !isShottingStaticKnife; });
	}
	/// <summary>
	/// Shows the level-menu hint bubble for the tag in GameStatus.noticeTag. The bubble wobbles 10
	/// units sideways, fades in to half alpha and fades out after 7s.
	/// </summary>
	void ShowMenuNotice()
	{
		switch (GameStatus.noticeTag)
		{
			case NoticeTag.Select:
				view.menuGroup.dialogText.GetComponent<Text>().text = "Level Menu";
				// The "Level Menu" hint appears at most three times in total, and only while the
				// previous stage still has coins left to collect. The caller passes only orders
				// above 1, so nowStageOrder − 1 stays in range.
				if (TechMgr.Datastore.GameDb.menuBtnDialogShowCount < 3)
				{
					if (TechMgr.Datastore.GameDb.stageDataList[nowStageOrder - 1].coinLeft > 0)
					{
						view.menuGroup.dialog.SetActive(true);
						view.menuGroup.dialog.transform.localPosition = view.menuGroup.dialogLPos;
						LeanTween.moveLocalX(view.menuGroup.dialog, view.menuGroup.dialog.transform.localPosition.x + 10f, 0.24f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong();
						LeanTween.alpha(view.menuGroup.dialog.GetComponent<RectTransform>(), 0.5f, 0.5f);
						LeanTween.textAlpha(view.menuGroup.dialogText.GetComponent<RectTransform>(), 1f, 0.5f).setOnComplete(() =>
						{
							LeanTween.delayedCall(7f, () =>
							{
								LeanTween.alpha(view.menuGroup.dialog.GetComponent<RectTransform>(), 0f, 0.5f);
								LeanTween.textAlpha(view.menuGroup.dialogText.GetComponent<RectTransform>(), 0f, 0.5f).setOnComplete(() =>
								{
									LeanTween.cancel(view.menuGroup.enterImgObj);
									LeanTween.cancel(view.menuGroup.dialog);
									view.menuGroup.enterImgObj.transform.localScale = new Vector3(1f, 1f, 1f);
									view.menuGroup.dialog.SetActive(false);
								});
							});
						});
						TechMgr.Datastore.GameDb.menuBtnDialogShowCount++;
					}
				}
				break;
			// The "Skip Level?" hint has no show limit, but it still adds to the same counter.
			case NoticeTag.Skip:
				view.menuGroup.dialogText.GetComponent<Text>().text = "Skip Level?";
				view.menuGroup.dialog.SetActive(true);
				view.menuGroup.dialog.transform.localPosition = view.menuGroup.dialogLPos;
				LeanTween.moveLocalX(view.menuGroup.dialog, view.menuGroup.dialog.transform.localPosition.x + 10f, 0.24f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong();
				LeanTween.alpha(view.menuGroup.dialog.GetComponent<RectTransform>(), 0.5f, 0.5f);
				LeanTween.textAlpha(view.menuGroup.dialogText.GetComponent<RectTransform>(), 1f, 0.5f).setOnComplete(() =>
				{
					LeanTween.delayedCall(7f, () =>
					{
						LeanTween.alpha(view.menuGroup.dialog.GetComponent<RectTransform>(), 0f, 0.5f);
						LeanTween.textAlpha(view.menuGroup.dialogText.GetComponent<RectTransform>(), 0f, 0.5f).setOnComplete(() =>
						{
							LeanTween.cancel(view.menuGroup.enterImgObj);
							LeanTween.cancel(view.menuGroup.dialog);
							view.menuGroup.enterImgObj.transform.localScale = new Vector3(1f, 1f, 1f);
							view.menuGroup.dialog.SetActive(false);
						});
					});
				});
				TechMgr.Datastore.GameDb.menuBtnDialogShowCount++;
				break;
		}
	}
	/// <summary>
	/// Each call either posts analytics (state 1), saves GameDb to disk (state 0) or waits one
	/// frame (state −1), then moves the state on as described at canSaveDB.
	/// </summary>
	IEnumerator SaveOrPost()
	{
		if (canSaveDB == 1)
		{
			canSaveDB = 0;
			TechMgr.Analytics.PostDataToServer();
			yield return WaitFor.EndOfFrame;
		}
		else
		{
			if (canSaveDB == 0)
			{
				TechMgr.Datastore.SaveGameDbToDisk();
				yield return WaitFor.EndOfFrame;
				yield return WaitFor.EndOfFrame;
			}
			else
			{
				yield return null;
			}
			canSaveDB++;
		}
	}
	/// <summary>
	/// Pushes each static knife and its shadow six times farther from their parent origin and hides
	/// them. ShotStaticKnifeWhenEnterStage later divides by six to fly them back. Example: a knife
	/// at (0, −400) is parked at (0, −2400).
	/// </summary>
	public void SetShotStaticKnife()
	{
		for (int i = 0; i < newKnifeList.Count; i++)
		{
			newKnifeList[i].transform.localPosition = new Vector3(newKnifeList[i].transform.localPosition.x * 6f, newKnifeList[i].transform.localPosition.y * 6f, 1f);
			newShadow[i].transform.localPosition = new Vector3(newShadow[i].transform.localPosition.x * 6f, newShadow[i].transform.localPosition.y * 6f, 1f);
			newKnifeList[i].SetActive(false);
			newShadow[i].SetActive(false);
		}
		isReadyForShotStaticKnife = true;
	}
	/// <summary>
	/// Flies the parked knives back in when SetShotStaticKnife has prepared them. The lock state at
	/// entry is remembered so that a lock already held by the caller is not released here.
	/// </summary>
	IEnumerator ShotStaticKnifeWhenEnterStage()
	{
		if (isReadyForShotStaticKnife)
		{
			isReadyForShotStaticKnife = false;
			bool isScreenLockInEnter = Scenes.instance.screenLockImg.raycastTarget;
			if (!isScreenLockInEnter)
			{
				Scenes.ScreenLock(true);
			}
			float shotTimeLength = 0f;
			// Flight time shrinks with more knives: 0.5s under 4, 0.4s for 4 to 6, 0.3s for 7 or
			// more. Knives start 20% of that apart, and the final wait of the other 80% lets the
			// last one land. Example: 5 knives take 5 × 0.08 + 0.32 = 0.72s.
			if (nowParam.staticKnifeCount < 4)
			{
				shotTimeLength = 0.5f;
			}
			else if (nowParam.staticKnifeCount < 7)
			{
				shotTimeLength = 0.4f;
			}
			else
			{
				shotTimeLength = 0.3f;
			}
			WaitForSeconds waitForNextShotSecond = new WaitForSeconds(shotTimeLength * 0.2f);
			isShottingStaticKnife = true;
			for (int i = 0; i < newKnifeList.Count; i++)
			{
				newKnifeList[i].SetActive(true);
				newShadow[i].SetActive(true);
				LeanTween.moveLocal(newKnifeList[i], new Vector3(newKnifeList[i].transform.localPosition.x / 6f, newKnifeList[i].transform.localPosition.y / 6f, 0f), shotTimeLength).setEase(LeanTweenType.easeInSine);
				// The sound and the target shake are tied to each shadow's landing, so they follow
				// the stagger.
				LeanTween.moveLocal(newShadow[i], new Vector3(newShadow[i].transform.localPosition.x / 6f, newShadow[i].transform.localPosition.y / 6f, 0f), shotTimeLength).setEase(LeanTweenType.easeInSine).setOnComplete(() =>
				{
					Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Poke);
					GameScene.view.ShakeOnce(GameScene.view.targetGroup.imgGroup, 2f, 0.02f);
				});
				yield return waitForNextShotSecond;
			}
			yield return new WaitForSeconds(shotTimeLength * 0.8f);
			if (!isScreenLockInEnter)
			{
				Scenes.ScreenLock(false);
			}
		}
		// Whether or not knives flew, the entry counts as done only after CoinScale finishes.
		yield return new WaitUntil(() => { return !isScaleCoins; });
		isShottingStaticKnife = false;
	}
	/// <summary>
	/// Sets up a stage. isClearStage is true after a success (advance) and false for a fresh entry
	/// or retry. It resets state and HUD, advances the order, plays the transition intros, builds
	/// the board, runs the boss and reward flows and finally resumes play. The screen stays locked
	/// for most of it.
	/// </summary>
	IEnumerator StageChangeIE(bool isClearStage)
	{
		Scenes.ScreenLock(true);
		// A fresh entry saves or posts first, unless the menu is open.
		if (!isClearStage && !GameStatus.isMenuShowing)
		{
			yield return StartCoroutine("SaveOrPost");
		}

		//set Skip Condition
		if (nowStageOrder < TechMgr.Datastore.GameDb.highestStageOrderStay)
		{
			if (GameScene.view.skipGroup.self.activeSelf)
			{
				GameScene.view.skipGroup.self.SetActive(false);
			}
		}
		else
		{
			if (!GameScene.view.skipGroup.self.activeSelf)
			{
				GameScene.view.skipGroup.self.SetActive(true);
			}
		}
		// wallItemList is read at nowWallOrder + 1, as in DirectSetWall. A light wall gets black
		// UI text.
		if (OGTuner.globalParam.wallItemList[TechMgr.Datastore.GameDb.nowWallOrder + 1].isLight)
		{
			view.UITextColor = Color.black;
		}
		else
		{
			view.UITextColor = Color.white;
		}
		// Missions 4, 5 and 6 move the HUD text under TopCanvas. These are the same missions that
		// turn on darkModeMask further down. All other stages keep the HUD on BaseSecondCanvas at
		// sibling index 4.
		if (GameStatus.nowMission == 4 || GameStatus.nowMission == 5 || GameStatus.nowMission == 6)
		{
			GameScene.view.stageTextObj.transform.SetParent(GameScene.instance.TopCanvas.transform);
			GameScene.view.stageTextObj.transform.SetAsFirstSibling();
			GameScene.view.stageNumber.transform.SetParent(GameScene.instance.TopCanvas.transform);
			GameScene.view.stageNumber.transform.SetAsFirstSibling();
			GameScene.view.warningTextObj.transform.SetParent(GameScene.instance.TopCanvas.transform);
			GameScene.view.warningTextObj.transform.SetAsFirstSibling();
			GameScene.view.leftCount.transform.SetParent(GameScene.instance.TopCanvas.transform);
			GameScene.view.leftCount.transform.SetAsFirstSibling();
		}
		else
		{
			GameScene.view.stageTextObj.transform.SetParent(GameScene.instance.BaseSecondCanvas.transform);
			GameScene.view.stageTextObj.transform.SetAsFirstSibling();
			GameScene.view.stageNumber.transform.SetParent(GameScene.instance.BaseSecondCanvas.transform);
			GameScene.view.stageNumber.transform.SetSiblingIndex(4);
			GameScene.view.warningTextObj.transform.SetParent(GameScene.instance.BaseSecondCanvas.transform);
			GameScene.view.warningTextObj.transform.SetSiblingIndex(4);
			GameScene.view.leftCount.transform.SetParent(GameScene.instance.BaseSecondCanvas.transform);
			GameScene.view.leftCount.transform.SetSiblingIndex(4);
		}
		LeanTween.cancel(clockGroup.rotateObj);
		LeanTween.cancel(clockGroup.speedObj);
		if (view.warningTextObj.activeSelf)
		{
			LeanTween.cancel(view.warningTextObj);
			view.warningTextObj.SetActive(false);
		}
		if (view.stageTextObj.activeSelf)
		{
			LeanTween.cancel(view.stageTextObj);
			view.stageTextObj.SetActive(false);
		}
		GameStatus.canShotLight = true;
		// Everything is paused while the board is rebuilt. ResumeAll near the end undoes this.
		if (!GameStatus.isPause)
		{
			PauseAll();
		}
		GameStatus.isFail = false;
		GameStatus.isSuccess = false;
		GameStatus.canJudge = false;
		GameStatus.nowKnifeShoted = 0;
		GameStatus.nowKnifePoked = 0;
		GameStatus.isTopFail = false;
		GameStatus.isBossStage = false;
		// Child objects are destroyed only at the end of the frame, so indexing children by count
		// while destroying them still visits each one.
		for (int i = 0; i < view.coinTempGroup.childCount; i++)
		{
			LeanTween.cancel(view.coinTempGroup.GetChild(i).gameObject);
			Destroy(view.coinTempGroup.GetChild(i).gameObject);
		}
		ClearTmp();
		view.grayMaterial.SetFloat("_GrayLevel", 1f);
		view.playerKnifeSpriteRenderer.material = view.defaultMaterial;
		targetGroup.self.transform.localScale = Vector2.one;
		clockGroup.rotateImg.fillAmount = 0;
		clockGroup.speedObj1Img.fillAmount = 0;
		view.closeObj.transform.localPosition = _closeObjLPos;
		view.closeObj.transform.localScale = Vector3.zero;

		TechMgr.Datastore.GameDb.nowBgColorOrder = GameStatus.nowBgColorOrder;
		view.blackBg.SetActive(false);
		clockGroup.rotateObj.SetActive(false);
		clockGroup.speedObj.SetActive(false);
		clockGroup.speedObj2.SetActive(false);
		clockGroup.speedBaseObj.SetActive(false);
		clockGroup.speedBaseObj2.SetActive(false);
		clockGroup.fastTextObj.SetActive(false);
		clockGroup.leftTextObj.SetActive(false);
		clockGroup.rightTextObj.SetActive(false);

		//load AD
		if (!GameStatus.isMenuShowing && Application.internetReachability != NetworkReachability.NotReachable)
		{
			if (!TechMgr.Ad.HasVideo())
			{
				TechMgr.Ad.LoadVideo();
			}
			if (!TechMgr.Ad.HasInterstitial())
			{
				TechMgr.Ad.LoadInterstitial();
			}
		}

		GameStatus.canRevive = true;
		targetGroup.self.transform.localPosition = new Vector3(0, 300);
		targetGroup.imgGroupTransform.localPosition = Vector3.zero;

		// Only a fresh entry resets the risky streak.
		if (!isClearStage)
		{
			riskyCount = 0;
		}
		if (isClearStage)
		{
			if (GameStatus.nowMission == 0)
			{
				// The main run advances until order Count − 2 and then wraps to 0. Example: with
				// 1001 entries, 998 becomes 999 and 999 wraps to 0.
				if (nowStageOrder < OGTuner.stageParam.Count - 2)
				{
					nowStageOrder++;
				}
				else
				{
					nowStageOrder = 0;
				}
			}
			else
			{
				GameStatus.missionStageOrder++;
				// The mission's last stage is cleared: it hands back to the main run, as HomeScene.Start does.
				if (GameStatus.missionStageOrder == OGTuner.globalParam.missionParamList[GameStatus.nowMission].stageParamList.Count)
				{
					GameScene.ctrl.EndMission();
					StartCoroutine("StageChangeIE", false);
					yield break;
				}
			}
			if (GameStatus.nowMission == 0 || GameStatus.missionStageOrder == OGTuner.globalParam.missionParamList[GameStatus.nowMission].stageParamList.Count)
			{
				// Slide transition. The slide distance is Screen.width divided by the ratio of
				// Screen.height to canvasDefaultHeight, that is the screen width in canvas units.
				// The old target leaves to the left while the label, counter, knife and shadow
				// come in from the right.
				view.stageTextObj.transform.localPosition = new Vector2(Screen.width / (Screen.height / GameStatus.canvasDefaultHeight), view.stageTextObj.transform.localPosition.y);
				LeanTween.moveLocalX(view.stageTextObj, 0f, 0.3f).setEase(LeanTweenType.easeInOutSine);
				LeanTween.moveLocalX(targetGroup.self, targetGroup.self.transform.localPosition.x - (Screen.width / (Screen.height / GameStatus.canvasDefaultHeight)), 0.3f).setEase(LeanTweenType.easeInSine);
				view.playerKnife.transform.localPosition = new Vector2(view.playerKnife.transform.localPosition.x + (Screen.width / (Screen.height / GameStatus.canvasDefaultHeight)), view.playerKnife.transform.localPosition.y);
				LeanTween.moveLocalX(view.playerKnife, view.playerKnife.transform.localPosition.x - (Screen.width / (Screen.height / GameStatus.canvasDefaultHeight)), 0.3f).setEase(LeanTweenType.easeInOutSine);
				view.playerKnifeStaticShadow.transform.localPosition = new Vector3(view.playerKnifeStaticShadow.transform.localPosition.x + (Screen.width / (Screen.height / GameStatus.canvasDefaultHeight)), view.playerKnifeStaticShadow.transform.localPosition.y, 1f);
				LeanTween.moveLocalX(view.playerKnifeStaticShadow, view.playerKnifeStaticShadow.transform.localPosition.x - (Screen.width / (Screen.height / GameStatus.canvasDefaultHeight)), 0.3f).setEase(LeanTweenType.easeInOutSine);
				view.leftCount.transform.localPosition = new Vector2(Screen.width / (Screen.height / GameStatus.canvasDefaultHeight), view.leftCount.transform.localPosition.y);
				LeanTween.moveLocalX(view.leftCount, 0f, 0.3f).setEase(LeanTweenType.easeInOutSine);
				// Builds and fades in the number strip; ScrollStageNum later scrolls it.
				yield return StartCoroutine("ShowStageNumPanel");
			}
		}
		else
		{
			// A fresh entry puts the failure sticker back off-screen, unless the menu is open.
			if (!GameStatus.isMenuShowing)
			{
				InitSticker();
			}
		}

		if (GameStatus.nowMission == 0)
		{
			if (isClearStage)
			{
				view.closeText.text = string.Empty;
				// After a normal clear (not a skip): the share photo or rate-us prompt, the store,
				// any boss reward and the store reminder, in that order.
				if (!GameStatus.isSkipping)
				{
					if (GameStatus.isSharePhotoShowing)
					{
						// AskForShare needs running tweens, so everything is resumed while
						// rotation and the timer stay off.
						ResumeAll();
						GameStatus.canRotate = false;
						GameStatus.canTiming = false;
						GameScene.view.stageNumScrollPanel.SetActive(false);
						yield return StartCoroutine("AskForShare");
						GameScene.view.stageNumScrollPanel.SetActive(true);
					}
					else if (!TechMgr.Datastore.GameDb.isAlreadyRateUs && TechMgr.Datastore.GameDb.highestStageOrderStay > 14)
					{
						TechMgr.RateUs.ShowRateUsIfConditionOk(new List<int>(OGTechUtil.ConvertStringtoIntArray(TechMgr.Remote.Config.OGRateUsShowInAppTimeMinuteList)));
						yield return new WaitUntil(() => { return !GameStatus.isRateUsShowing; });
					}
					//show store as default
					if (GameStatus.enableStore && GameScene.instance.StoreCanvas.gameObject.activeSelf == false)
					{
						GameScene.view.ActiveStoreUI(true);
						GameScene.storeView.InitStore();
						yield return WaitFor.EndOfFrame;
					}

					// The list holds one-based stage numbers. nowStageOrder has already advanced
					// to equal the cleared stage's number, so this matches the boss just beaten.
					// Each boss reward is given once, guarded by bossRewardUnlockList.
					for (int i = 0; i < OGTuner.globalParam.BossShowInStageNumList.Count; i++)
					{
						if (OGTuner.globalParam.BossShowInStageNumList[i] == nowStageOrder)
						{
							if (!TechMgr.Datastore.GameDb.bossRewardUnlockList[i])
							{
								TechMgr.Datastore.GameDb.bossRewardUnlockList[i] = true;
								int knifeOrder = GameScene.storeModel.BossKnifeOrder(i);
								GameStatus.nowBossRewardKnifeFrameOrder = knifeOrder;

								GameScene.storeModel.SetSoldFrame(GameScene.storeView.knifeFrameList[knifeOrder]);
								GameScene.storeView.knifeFrameList[knifeOrder].isSold = true;
								TechMgr.Datastore.GameDb.isSoldKnifeFrame[knifeOrder] = true;
								GameScene.storeView.knifeFrameList[knifeOrder].itemObj.name = GameScene.storeView.knifeFrameList[knifeOrder].sku;
								yield return StartCoroutine("ShowBossRewardPanel");
								GameScene.view.bossBg.SetActive(false);
							}
							break;
						}
					}
					GameScene.storeModel.ShowStoreReminderIfConditionOk();
				}
			}
			else
			{
				view.stageTextObj.SetActive(true);
			}
			if (TechMgr.Datastore.GameDb.highestStageOrderStay >= 2)
			{
				GameScene.view.menuGroup.self.SetActive(true);
			}
			// The main run takes its knife count from the stage tuning and shows "N of 1000".
			GameStatus.nowKnifeLeft = nowParam.knifeLeft;
			view.stageNumberText.fontSize = 140;
			view.stageNumberText.text = (nowStageOrder + 1).ToString();
			view.stageText.text = "of 1000";
			view.stageText.color = GameScene.view.UITextColor;
		}
		else
		{
			// Entering a mission's first stage counts one more attempt.
			if (GameStatus.missionStageOrder == 0)
			{
				TechMgr.Datastore.GameDb.missionDataList[GameStatus.nowMission - 1].attempts++;
			}
			GameStatus.nowKnifeLeft = OGTuner.globalParam.missionParamList[GameStatus.nowMission].totalLeftKnife;
			view.stageNumberText.fontSize = 100;
			view.stageNumberText.text = "Mission " + GameStatus.nowMission.ToString();
			if (TechMgr.Datastore.GameDb.missionDataList[GameStatus.nowMission - 1].attempts > 0)
			{
				if (GameStatus.missionStageOrder == 0)
				{
					view.stageTextObj.SetActive(true);
					view.stageText.text = attemptStr(GameStatus.nowMission);
					view.stageText.color = GameScene.view.UITextColor;
					// The attempt label fades out over 1s after a 2s hold.
					LeanTween.delayedCall(view.stageTextObj, 2f, () =>
						LeanTween.textAlpha(view.stageTextObj.GetComponent<RectTransform>(), 0f, 1f));
				}
				else
				{
					view.stageTextObj.SetActive(false);
				}
			}
			else
			{
				view.stageText.text = string.Empty;
			}
		}
		view.playerKnife.SetActive(true);
		targetGroup.self.SetActive(true);
		view.playerKnifeStaticShadow.SetActive(true);
		view.leftCount.SetActive(true);
		// A shot time of 0 in the tuning falls back to 0.2s.
		GameStatus.nowShotTime = OGTuner.globalParam.shotTimeLength != 0f ? OGTuner.globalParam.shotTimeLength : 0.2f;

		targetGroup.self.transform.SetSiblingIndex(6);
		newCoin = new List<Coin>();
		// With the coin entry animation on, the knife and counter stay hidden until CoinScale
		// shows them. They are shown straight away further down when no coin was placed.
		if (GameStatus.canShowCoinEnterAnimation)
		{
			view.leftCountText.gameObject.SetActive(false);
			view.playerKnife.transform.parent.gameObject.SetActive(false);
		}
		if (GameStatus.nowMission == 0)
		{
			// Main-run sanity limits, written into the shared tuning. A space stage has no static
			// knives and at most space knives to throw. targetSize is held to 0.5–2 and
			// reverseTime to 0 or more.
			if (nowParam.space != 0)
			{
				nowParam.staticKnifeCount = 0;
				if (nowParam.knifeLeft > nowParam.space)
				{
					nowParam.knifeLeft = nowParam.space;
				}
			}
			if (nowParam.targetSize > 2f)
			{
				nowParam.targetSize = 2f;
			}
			else if (nowParam.targetSize < 0.5f)
			{
				nowParam.targetSize = 0.5f;
			}
			if (nowParam.reverseTime < 0f)
			{
				nowParam.reverseTime = 0f;
			}
		}

		foreach (Transform child in targetGroup.rotateTransform)
		{
			Destroy(child.gameObject);
		}

		foreach (Transform child in view.effectTmp.transform)
		{
			Destroy(child.gameObject);
		}

		// Only cloned knife shadows are removed. SwitchFruit uses the other children of
		// shadowImgGroup by fruit index.
		foreach (Transform child in view.targetGroup.shadowImgGroup.transform)
		{
			GameObject obj = child.gameObject;
			if (obj.name == "Knife Shadow(Clone)")
			{
				Destroy(obj);
			}
		}
		if (GameStatus.nowMission == 0)
		{
			foreach (Transform child in GameScene.view.leftKnifeTempGroup)
			{
				Destroy(child.gameObject);
			}
		}
		newKnifeList.Clear();
		newKnifeCounter = 0;
		_newCoinCounter = 0;
		newShadow = new List<GameObject>();
		if (GameStatus.nowMission == 0)
		{
			// If the target was swapped out, the main run restores every targetGroup reference
			// from GameView._targetGroup.
			if (!GameView._targetGroup.target.activeSelf)
			{
				GameView._targetGroup.target.SetActive(true);
				GameScene.view.targetGroup.self = GameView._targetGroup.self;
				GameScene.view.targetGroup.shadowImgGroup = GameView._targetGroup.shadowImgGroup;
				GameScene.view.targetGroup.target = GameView._targetGroup.target;
				GameScene.view.targetGroup.rotate = GameView._targetGroup.rotate;
				GameScene.view.targetGroup.imgGroup = GameView._targetGroup.imgGroup;
				GameScene.view.targetGroup.rotateTransform = GameView._targetGroup.rotateTransform;
				GameScene.view.targetGroup.imgGroupTransform = GameView._targetGroup.imgGroupTransform;
			}
			// The player knife sits lower for larger targets: y = −500 − 100 × targetSize, with
			// its shadow 10 below. Example: targetSize 1.5 gives −650 and −660.
			view.playerKnife.transform.localPosition = new Vector2(view.playerKnife.transform.localPosition.x, -500f - nowParam.targetSize * 100f);
			view.playerKnifeStaticShadow.transform.localPosition = new Vector3(view.playerKnifeStaticShadow.transform.localPosition.x, -510f - nowParam.targetSize * 100f, 1);
			targetGroup.target.transform.localScale = new Vector2(nowParam.targetSize, nowParam.targetSize);
			targetGroup.imgGroupTransform.localScale = new Vector2(nowParam.targetSize, nowParam.targetSize);
			targetGroup.shadowImgGroup.transform.localScale = new Vector2(nowParam.targetSize, nowParam.targetSize);
			// A space stage fills all but space slots, so the knives the player has (capped at
			// space) exactly fill the rest. Example: 18 slots with space 5 places 13 knives.
			if (nowParam.space > 0)
			{
				SetStageStaticObj(maxPlayer - nowParam.space);
			}
			else
			{
				SetStageStaticObj(nowParam.staticKnifeCount);
			}
		}
		else
		{
			view.playerKnife.transform.localPosition = new Vector2(view.playerKnife.transform.localPosition.x, -500f - nowParam.targetSize * 100f);
			view.playerKnifeStaticShadow.transform.localPosition = new Vector3(view.playerKnifeStaticShadow.transform.localPosition.x, -510f - nowParam.targetSize * 100f, 1);
			targetGroup.target.transform.localScale = new Vector2(nowParam.targetSize, nowParam.targetSize);
			targetGroup.imgGroupTransform.localScale = new Vector2(nowParam.targetSize, nowParam.targetSize);
			targetGroup.shadowImgGroup.transform.localScale = new Vector2(nowParam.targetSize, nowParam.targetSize);
			if (nowParam.space > 0)
			{
				SetMissionObj(maxPlayer - nowParam.space);
			}
			else
			{
				SetMissionObj(nowParam.staticKnifeCount);
			}
			// On a mission's first stage a zero knife total is filled by summing each stage's
			// knifeLeft. The sum is written back into the tuning, so it is computed once per run.
			// One knife copy is built per knife in the total, with only the first one active.
			if (GameStatus.missionStageOrder == 0)
			{
				GameStatus.missionTotalKnifePoked = 0;
				if (OGTuner.globalParam.missionParamList[GameStatus.nowMission].totalLeftKnife == 0)
				{
					foreach (var st in OGTuner.globalParam.missionParamList[GameStatus.nowMission].stageParamList)
					{
						OGTuner.globalParam.missionParamList[GameStatus.nowMission].totalLeftKnife += st.knifeLeft;
					}
				}
				if (OGTuner.globalParam.missionParamList[GameStatus.nowMission].totalLeftKnife > 0)
				{
					GameStatus.totalLeftKnife = OGTuner.globalParam.missionParamList[GameStatus.nowMission].totalLeftKnife;
				}
				foreach (Transform child in GameScene.view.leftKnifeTempGroup)
				{
					Destroy(child.gameObject);
				}
				leftKnifeObjList.Clear();
				for (int i = 0; i < GameStatus.totalLeftKnife; i++)
				{
					GameObject obj = Instantiate(GameScene.view.playerKnife, GameScene.view.leftKnifeTempGroup);
					leftKnifeObjList.Add(obj);
					if (i != 0)
					{
						obj.SetActive(false);
					}
				}
			}
			foreach (GameObject item in leftKnifeObjList)
			{
				item.transform.position = GameScene.view.playerKnife.transform.position;
			}
			GameScene.view.playerGroup.SetActive(GameStatus.nowMission != 0);
			if (GameStatus.nowMission == 4 || GameStatus.nowMission == 5 || GameStatus.nowMission == 6)
			{
				GameScene.view.darkModeMask.SetActive(true);
			}
		}
		// Only the main run flies the static knives in (ShotStaticKnifeWhenEnterStage); a mission keeps them in place.
		if (isClearStage && GameStatus.nowMission == 0)
		{
			SetShotStaticKnife();
		}
		if (newCoin.Count <= 0)
		{
			view.leftCountText.gameObject.SetActive(true);
			view.playerKnife.transform.parent.gameObject.SetActive(true);
		}
		// nowBossStage becomes the current stage's one-based number when it is a boss stage. A
		// fresh entry shows the boss background at full size straight away. A clear leaves it off
		// here because ScrollStageNum grows it in.
		nowBossStage = -1;
		foreach (var bossStage in OGTuner.globalParam.BossShowInStageNumList)
		{
			if (bossStage == nowStageOrder + 1)
			{
				nowBossStage = bossStage;
				break;
			}
		}
		if (nowBossStage > 0)
		{
			if (!isClearStage)
			{
				GameScene.view.bossBg.transform.localScale = new Vector3(20f, 20f, 1f);
				GameStatus.isBossStage = true;
				GameScene.view.bossBg.SetActive(true);
				GameScene.view.bossBg.transform.SetAsLastSibling();
				view.UITextColor = Color.white;
			}
			else
			{
				GameScene.view.bossBg.SetActive(false);
			}
		}
		else
		{
			GameScene.view.bossBg.SetActive(false);
			view.UITextColor = view.UITextColor;
		}
		if (GameStatus.nowMission == 0)
		{
			// A fresh entry unlocks the screen so the open menu can be used, waits for it to
			// close, then locks again. A clear saves or posts instead.
			if (!isClearStage)
			{
				Scenes.ScreenLock(false);
				yield return waitUntilMenuNotShowing;
				Scenes.ScreenLock(true);
			}
			else
			{
				yield return StartCoroutine("SaveOrPost");
			}
		}

		GameStatus.stayInScene = StayInScene.Null;
		// Orders 7 and 89 start at fixed angles. Every other stage starts at a random multiple of
		// 60° from 0 to 240, because the integer Random.Range excludes 5.
		switch (nowStageOrder)
		{
			case 7:
				targetGroup.rotateTransform.rotation = Quaternion.Euler(0f, 0f, 100f);
				break;
			case 89:
				targetGroup.rotateTransform.rotation = Quaternion.Euler(0f, 0f, 140f);
				break;
			default:
				targetGroup.rotateTransform.rotation = Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(0, 5) * 60f);
				break;
		}
		targetGroup.shadowImgGroup.transform.rotation = targetGroup.rotateTransform.rotation;
		targetGroup.imgGroupTransform.rotation = targetGroup.rotateTransform.rotation;
		if (nowStageOrder <= 1)
		{
			TechMgr.Backdoor.EnableKnob();
		}
		else
		{
			TechMgr.Backdoor.DisableKnob();
		}
		// Counts one more cleared stage for each of the selected fruit, knife and wall.
		if (isClearStage)
		{
			TechMgr.Datastore.GameDb.fruitFrameDataList[TechMgr.Datastore.GameDb.selectedFruitFrame].itemUsageNumOfStages++;
			TechMgr.Datastore.GameDb.knifeFrameDataList[TechMgr.Datastore.GameDb.selectedKnifeFrame].itemUsageNumOfStages++;
			TechMgr.Datastore.GameDb.wallFrameDataList[TechMgr.Datastore.GameDb.selectedWallFrame].itemUsageNumOfStages++;
		}


		//load AD Banner
		if (TechMgr.Datastore.GameDb.enableAds 
			&& !GameStatus.isBannerShowing 
			&& GameStatus.canLoadBanner 
			&& TechMgr.Datastore.GameDb.highestStageOrderStay >= TechMgr.Remote.Config.AdBannerShowFromStageNum - 1)
		{
			TechMgr.Ad.LoadBanner();
		}

		////Fruit Change /////
		if (isFruitChange)
		{
			GameStatus.canRotate = false;
			GameStatus.canTiming = false;
			yield return StartCoroutine("SwitchFruit");
		}
		else if (isClearStage)
		{
			if (GameStatus.canShowCoinEnterAnimation)
			{
				if (newCoin.Count > 0)
				{
					TechMgr.Datastore.GameDb.coinShowCount++;
					StartCoroutine("CoinScale", newCoin[0]._transform.localScale.x);
				}
			}
			if (GameStatus.nowMission == 0)
			{
				targetGroup.self.transform.localPosition = new Vector2(targetGroup.self.transform.localPosition.x + ((Screen.width / (Screen.height / GameStatus.canvasDefaultHeight)) * 2), targetGroup.self.transform.localPosition.y);
				LeanTween.moveLocalX(targetGroup.self, 0f, 0.3f).setEase(LeanTweenType.easeOutCubic);

				StartCoroutine("ShotStaticKnifeWhenEnterStage");

				yield return StartCoroutine("ScrollStageNum");
			}
			else if (GameStatus.missionStageOrder == OGTuner.globalParam.missionParamList[GameStatus.nowMission].stageParamList.Count)
			{
				targetGroup.self.transform.localPosition = new Vector2(targetGroup.self.transform.localPosition.x + ((Screen.width / (Screen.height / GameStatus.canvasDefaultHeight)) * 2), targetGroup.self.transform.localPosition.y);
				LeanTween.moveLocalX(targetGroup.self, 0f, 0.3f).setEase(LeanTweenType.easeOutCubic);
				yield return WaitFor.s0_3;
			}
		}
		else
		{
			// A fresh entry waits for the coin animation before play starts.
			if (GameStatus.canShowCoinEnterAnimation)
			{
				if (newCoin.Count > 0)
				{
					TechMgr.Datastore.GameDb.coinShowCount++;
					yield return StartCoroutine("CoinScale", newCoin[0]._transform.localScale.x);
				}
			}
		}

		// GameScene.main.Init runs with the board built. The main run is then paused again so
		// notices and intros can play.
		GameScene.main.Init();
		if (GameStatus.nowMission == 0)
		{

			if (!GameStatus.isPause)
			{
				PauseAll();
			}
			if (isClearStage && nowStageOrder > 1)
			{
				GameStatus.noticeTag = NoticeTag.Select;
				ShowMenuNotice();
			}
			//Notice Menu Failing Count, Stage Failing Count
			if (!isClearStage)
			{
				int fCount = TechMgr.Datastore.GameDb.stageDataList[nowStageOrder].failCount;
				// Every tenth failure shows an attempt banner. Example: failCount 20 shows "20th
				// attempt", fades in to half alpha over 1s and fades out after 6s.
				if (fCount > 0 && fCount % 10 == 0)
				{
					view.attemptGroup.SetActive(true);
					view.attemptCountNumber.GetComponent<Text>().text = fCount.ToString() + "th attempt";
					LeanTween.alpha(view.attemptCountPanelRT, 0.5f, 1f);
					LeanTween.textAlpha(view.attemptCountNumber.GetComponent<RectTransform>(), 0.5f, 1f);
					LeanTween.delayedCall(6f, () =>
					{
						LeanTween.alpha(view.attemptCountPanelRT, 0f, 1f);
						LeanTween.textAlpha(view.attemptCountNumber.GetComponent<RectTransform>(), 0f, 1f).setOnComplete(() =>
						{
							view.attemptGroup.SetActive(false);
						});
					});
				}
			}
			if (isClearStage)
			{
				PauseAll();
				// Feature intros after clearing into these stage orders, each awaited before play
				// resumes.
				switch (nowStageOrder)
				{
					case 4:
						yield return StartCoroutine("ShowIntro", IntroType.SpdSwitchTime);
						break;
					case 10:
						yield return StartCoroutine("ShowIntro", IntroType.ShotSpdSwitch2);
						break;
					case 22:
						yield return StartCoroutine("ShowIntro", IntroType.ShotSpdSwitch1);
						break;
					case 61:
						yield return StartCoroutine("ShowIntro", IntroType.Timer);
						break;
					case 72:
						yield return StartCoroutine("ShowIntro", IntroType.ExtraKnife);
						break;
					case 78:
						yield return StartCoroutine("ShowIntro", IntroType.Hiding);
						break;
					case 87:
						yield return StartCoroutine("ShowIntro", IntroType.ShotLight2);
						break;
					case -1:
						yield return StartCoroutine("ShowIntro", IntroType.ShotLight1);
						break;
				}
			}
		}
		else if (OGTuner.globalParam.missionParamList[GameStatus.nowMission].obj != null)
		{
			OGTuner.globalParam.missionParamList[GameStatus.nowMission].obj.GetComponent<MissionBase>().InitAfterLoaded();
		}

		//show gift
		yield return GameScene.giftMgr.StartCoroutine("ShowGiftBarIfConditionOk");

		// The main run stays paused while the home screen is showing.
		if (GameStatus.nowMission != 0 || !GameStatus.isHomeShowing)
		{
			ResumeAll();
		}
		// A mission unlocks too: nothing else would give its taps back.
		if (!GameStatus.isHomeShowing)
		{
			Scenes.ScreenLock(false);
		}
		// Shows the store tutorial when exactly one item is affordable, no intro ran during this
		// change and the saved flag still allows it.
		if (noticeCount == 1 && !GameStatus.isSomeIntroShowing && TechMgr.Datastore.GameDb.canShowStoreTutorial)
		{
			PauseAll();
			GameStatus.canSkipStoreTutorial = false;
			yield return StartCoroutine("ShowStoreTutorial");
			ResumeAll();
		}

		if (nowParam.timer != 0)
		{
			GameStatus.canTiming = true;
		}
		////////////////////////
		/// SHOW NOTICE ///////
		if (GameStatus.nowMission == 0)
		{
			if (GameScene.view.leftCountText.fontSize != 135)
			{
				GameScene.view.leftCountText.fontSize = 135;
			}
			// On the frontier stage, each entry of SkipPromptWhenRetryCountReachList that equals
			// the stage's failCount calls ShowMenuNotice with the skip hint.
			if (TechMgr.Datastore.GameDb.highestStageOrderStay <= nowStageOrder)
			{
				foreach (int count in OGTuner.globalParam.SkipPromptWhenRetryCountReachList)
				{
					if (TechMgr.Datastore.GameDb.stageDataList[nowStageOrder].failCount == count)
					{
						GameStatus.noticeTag = NoticeTag.Skip;
						ShowMenuNotice();
					}
				}
			}
		}
		else
		{
			LeanTween.cancel(GameScene.view.nextFruitBtn);
			if (GameScene.view.leftCountText.fontSize != 80)
			{
				GameScene.view.leftCountText.fontSize = 80;
			}
			// Missions show progress as "current of total". Example: the second of five stages
			// shows "2 of 5".
			GameScene.view.leftCountText.text = (GameStatus.missionStageOrder + 1).ToString() + " of " + OGTuner.globalParam.missionParamList[GameStatus.nowMission].stageParamList.Count.ToString();
			GameScene.view.totalLeftKnifeImageGroup.SetActive(true);
			// Up to 10 knife icons are shown, plus a number when the total is above 10. Example:
			// 14 shows 10 icons and "14".
			if (GameStatus.totalLeftKnife > 10)
			{
				GameScene.view.totalLeftKnifeText.gameObject.SetActive(true);
				GameScene.view.totalLeftKnifeText.text = GameStatus.totalLeftKnife.ToString();
			}
			else
			{
				GameScene.view.totalLeftKnifeText.gameObject.SetActive(false);
			}
			foreach (GameObject obj in GameScene.view.totalLeftKnifeImageList)
			{
				obj.SetActive(false);
			}
			for (int i = 0; i < GameStatus.totalLeftKnife && i < 10; i++)
			{
				GameScene.view.totalLeftKnifeImageList[i].SetActive(true);
			}
			if (GameStatus.missionStageOrder == OGTuner.globalParam.missionParamList[GameStatus.nowMission].stageParamList.Count - 1 && GameScene.view.nextFruitBtn.activeSelf)
			{
				GameScene.view.nextFruitBtn.SetActive(false);
			}

			// A stage with no knives to throw, other than the last one, gets the next-fruit
			// button.
			if (GameStatus.missionStageOrder < OGTuner.globalParam.missionParamList[GameStatus.nowMission].stageParamList.Count - 1 && nowParam.knifeLeft == 0)
			{
				GameScene.main.StartCoroutine("ShowNextFruitBtn");
			}
		}
		// Clears the transition flags and lets the player shoot.
		GameStatus.canShot = true;
		GameStatus.isSkipping = false;
		GameStatus.isSomeIntroShowing = false;
		GameStatus.isMenuSwitchStage = false;
		// The home screen keeps its Home (the back key quits there); its StartGame sets Game.
		if (!GameStatus.isHomeShowing)
		{
			GameStatus.stayInScene = StayInScene.Game;
		}
	}

	/// <summary>
	/// Lights and masks the store button, then waits until canSkipStoreTutorial and the saved
	/// canShowStoreTutorial flag are both true.
	/// </summary>
	IEnumerator ShowStoreTutorial()
	{
		GameScene.view.storeBtnLight.SetActive(true);
		GameScene.view.storeBtnTutorialMask.SetActive(true);
		LeanTween.alpha(GameScene.view.storeBtnLight.GetComponent<RectTransform>(), 0f, 0.2f).setLoopPingPong();
		GameScene.storeView.btnNotice.SetActive(true);

		yield return new WaitUntil(() => GameStatus.canSkipStoreTutorial && TechMgr.Datastore.GameDb.canShowStoreTutorial);
		LeanTween.cancel(GameScene.view.storeBtnLight);
		GameScene.view.storeBtnLight.SetActive(false);
		GameScene.view.storeBtnTutorialMask.SetActive(false);
		GameScene.storeView.btnNotice.SetActive(false);
	}

	/// <summary>
	/// Places max static knives for a main-run stage, plus coins from the stage's coinLeft. Coins
	/// per knife follow the same rule as Init, and a stage with an explicit angle list gets no
	/// coins.
	/// </summary>
	void SetStageStaticObj(int max)
	{
		int knifeCount = nowParam.staticKnifeCount < 7 ? nowParam.staticKnifeCount : 6;
		knifeCount = knifeCount < nowParam.knifeLeft ? knifeCount : nowParam.knifeLeft;

		int coinBase = knifeCount < 3 ? 3 : (knifeCount < 4) ? 2 : 1;
		if (nowParam.angleList.Count > 1)
		{
			knifeCount = 0;
			coinBase = 0;
		}

		for (int i = 0; i < max; i++)
		{
			// The prefab path joins the knife type, formatted to two digits ("00" turns 3 into
			// "03"), with the knife colour.
			newKnifeList.Add(Instantiate(Resources.Load("Prefabs/Knife Static/Knife Static " + GameStatus.nowKnifeType.ToString("00") + GameStatus.nowKnifeColor.ToString()) as GameObject, targetGroup.self.transform));
			// The group is turned before each knife is placed. A space stage turns by i × 360 /
			// maxPlayer in integer degrees (slot 5 of 23 gives 1800 / 23 = 78). Evenly spread
			// knives use i × 360 / staticKnifeCount, and an angle list turns by each entry added
			// to the current angle.
			if (nowParam.space > 0)
			{
				targetGroup.rotateTransform.rotation = Quaternion.Euler(0, 0, i * 360 / maxPlayer);
			}
			else if (nowParam.staticKnifeCount > 0)
			{
				if (nowParam.angleList.Count < 2)
				{
					targetGroup.rotateTransform.rotation = Quaternion.Euler(0, 0, i * 360 / nowParam.staticKnifeCount);
				}
				else
				{
					targetGroup.rotateTransform.rotation = Quaternion.Euler(0, 0, targetGroup.rotateTransform.eulerAngles.z + nowParam.angleList[i]);
				}
			}
			// Adds up to coinBase coins at this knife while the stage still has coinLeft. j only
			// goes up to coinBase − 1, stacking coins 30 units apart.
			for (int j = 0; j < coinBase; j++)
			{
				if (_newCoinCounter < stageDataList[nowStageOrder].coinLeft)
				{
					_newCoinCounter++;
					newCoin.Add(new Coin() { obj = Instantiate(Resources.Load("Prefabs/Coin") as GameObject, targetGroup.self.transform) });
					newCoin[newCoin.Count - 1]._transform = newCoin[newCoin.Count - 1].obj.transform;
					switch (coinBase)
					{
						case 1:
							newCoin[newCoin.Count - 1]._transform.localPosition = new Vector3(newKnifeList[newKnifeCounter].transform.localPosition.x + _coinEasyPos.x, newKnifeList[newKnifeCounter].transform.localPosition.y - (_coinEasyPos.y + nowParam.targetSize * 180 + j * 30), 0f);
							break;
						case 2:
							newCoin[newCoin.Count - 1]._transform.localPosition = new Vector3(newKnifeList[newKnifeCounter].transform.localPosition.x + _coinNormalPos.x, newKnifeList[newKnifeCounter].transform.localPosition.y - (_coinNormalPos.y + nowParam.targetSize * 180) + j * 30, 0f);
							break;
						case 3:
							newCoin[newCoin.Count - 1]._transform.localPosition = new Vector3(newKnifeList[newKnifeCounter].transform.localPosition.x + _coinHardPos.x, newKnifeList[newKnifeCounter].transform.localPosition.y - (_coinHardPos.y + nowParam.targetSize * 180) + j * 30, 0f);
							break;
					}
					newCoin[newCoin.Count - 1]._transform.SetParent(targetGroup.rotateTransform);
					if (GameStatus.canShowCoinEnterAnimation)
					{
						newCoin[newCoin.Count - 1].obj.SetActive(false);
					}
				}
				else
				{
					break;
				}
			}
			// The knife is put at the bottom of the unrotated group and then reparented with its
			// world pose kept, so it stays fixed relative to the group. The next rotation turns
			// the earlier knives along with the group, spreading them by the step.
			newKnifeList[newKnifeCounter].transform.localPosition = new Vector2(0, -178f - (173f * nowParam.targetSize));
			newKnifeList[newKnifeCounter].SetActive(true);
			newKnifeList[newKnifeCounter].transform.SetParent(targetGroup.rotateTransform);
			newKnifeList[newKnifeCounter].transform.SetAsFirstSibling();

			// The shadow group is matched to the rotation before SetKnifeShadow so the new shadow
			// lines up with its knife.
			targetGroup.shadowImgGroup.transform.rotation = targetGroup.rotateTransform.rotation;
			SetKnifeShadow(newKnifeList[newKnifeCounter]);

			newKnifeCounter++;
		}
	}
	/// <summary>
	/// Places mission static knives with the same rotation and placement as SetStageStaticObj, but
	/// without coins.
	/// </summary>
	void SetMissionObj(int max)
	{
		for (int i = 0; i < max; i++)
		{
			newKnifeList.Add(Instantiate(Resources.Load("Prefabs/Knife Static/Knife Static " + GameStatus.nowKnifeType.ToString("00") + GameStatus.nowKnifeColor.ToString()) as GameObject, targetGroup.self.transform));
			if (nowParam.space > 0)
			{
				targetGroup.rotateTransform.rotation = Quaternion.Euler(0, 0, i * 360 / maxPlayer);
			}
			else if (nowParam.staticKnifeCount > 0)
			{
				if (nowParam.angleList.Count < 2)
				{
					targetGroup.rotateTransform.rotation = Quaternion.Euler(0, 0, i * 360 / nowParam.staticKnifeCount);
				}
				else
				{
					targetGroup.rotateTransform.rotation = Quaternion.Euler(0, 0, targetGroup.rotateTransform.eulerAngles.z + nowParam.angleList[i]);
				}
			}
			newKnifeList[newKnifeCounter].transform.localPosition = new Vector2(0f, -178 - 173 * nowParam.targetSize);
			newKnifeList[newKnifeCounter].SetActive(true);
			newKnifeList[newKnifeCounter].transform.SetParent(targetGroup.rotateTransform);
			newKnifeList[newKnifeCounter].transform.SetAsFirstSibling();

			targetGroup.shadowImgGroup.transform.rotation = targetGroup.rotateTransform.rotation;
			SetKnifeShadow(newKnifeList[newKnifeCounter]);
			newKnifeCounter++;
		}
	}
	/// <summary>
	/// The 0.1s wait lets a collision at the same moment set isFail first, which cancels the
	/// success.
	/// </summary>
	IEnumerator Success(bool playAnimation)
	{
		yield return WaitFor.s0_1;
		if (!GameStatus.isFail)
		{
			GameStatus.isSuccess = true;
			Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Success);
			Scenes.ScreenLock(true);
			// With the default wall the next background colour is fixed after stage orders 5, 10,
			// 15, 20 and 30, and random from 0 to 7 otherwise. The saved order is still the
			// cleared stage here, because StageChangeIE advances it later.
			if (TechMgr.Datastore.GameDb.nowWallOrder == 0)
			{
				switch (TechMgr.Datastore.GameDb.nowStageOrder)
				{
					case 5:
						GameStatus.nowBgColorOrder = 1;
						break;
					case 10:
						GameStatus.nowBgColorOrder = 2;
						break;
					case 15:
						GameStatus.nowBgColorOrder = 3;
						break;
					case 20:
						GameStatus.nowBgColorOrder = 4;
						break;
					case 30:
						GameStatus.nowBgColorOrder = 5;
						break;
					default:
						GameStatus.nowBgColorOrder = UnityEngine.Random.Range(0, 8);
						break;
				}
			}

			///turn off all players and stop target
			StopGame();

			view.successBgGroup.obj0.SetActive(true);
			// The coloured sweep layer is used only with the default wall and no boss background.
			view.successBgGroup.obj1.SetActive(TechMgr.Datastore.GameDb.nowWallOrder == 0 && !GameScene.view.bossBg.activeSelf);
			view.successBgGroup.obj1.GetComponent<Image>().color = Scenes.NewColor.Bg[GameStatus.nowBgColorOrder];
			// Without the animation, a mission is just reset for the target switch.
			if (playAnimation)
			{
				if (OGTuner.globalParam.missionParamList[GameStatus.nowMission].obj != null)
				{
					OGTuner.globalParam.missionParamList[GameStatus.nowMission].obj.GetComponent<MissionBase>().OnGameEnd();
				}
				LeanTween.scale(targetGroup.self, _targetGroupVector2, 0.2f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(1);
				LeanTween.scale(view.successBgGroup.obj0, new Vector3(1.5f, 1.5f, 1f), 0.6f).setEase(LeanTweenType.easeInOutSine);
				yield return WaitFor.s0_05;
				if (TechMgr.Datastore.GameDb.nowWallOrder == 0)
				{
					LeanTween.scale(view.successBgGroup.obj1, Vector3.one, 0.6f).setEase(LeanTweenType.easeInOutSine).setOnComplete(() =>
					{
						GameScene.view.stageTextObj.SetActive(false);
						view.successBgGroup.obj0.transform.localScale = Vector2.zero;
						view.wallObj[0].GetComponent<Image>().color = Scenes.NewColor.Bg[GameStatus.nowBgColorOrder];
						view.successBgGroup.obj0.SetActive(false);
						view.successBgGroup.obj1.SetActive(false);
					});
				}
				else
				{
					LeanTween.delayedCall(view.successBgGroup.obj1, 0.6f, () =>
					{
						GameScene.view.stageTextObj.SetActive(false);
						view.successBgGroup.obj0.transform.localScale = Vector2.zero;
						view.wallObj[0].GetComponent<Image>().color = Scenes.NewColor.Bg[GameStatus.nowBgColorOrder];
						view.successBgGroup.obj0.SetActive(false);
						view.successBgGroup.obj1.SetActive(false);
					});
				}
				clockGroup.rotateObj.SetActive(false);
				clockGroup.speedObj.SetActive(false);
				clockGroup.speedObj2.SetActive(false);
				clockGroup.speedBaseObj.SetActive(false);
				clockGroup.speedBaseObj2.SetActive(false);
				view.leftCount.SetActive(false);

				yield return WaitFor.s0_2;
				view.successEffectGroup.SetActive(true);

				// Ten streaks grow from zero height, rise to y 370, then change pivot and collapse
				// upward to y 420. Each phase lasts _effectTime.
				for (int i = 0; i < 10; i++)
				{
					GameView.effectInClone[i]._rectTransform.pivot = _effectInVector2[0];
					GameView.effectInClone[i]._transform.localPosition = _effectInVector2[1];
					GameView.effectInClone[i]._transform.localScale = Vector2.right;
					LeanTween.scaleY(GameView.effectInClone[i].obj, 1f, _effectTime).setEase(LeanTweenType.easeInSine);
				}
				yield return WaitFor.s0_1;
				for (int i = 0; i < 10; i++)
				{
					LeanTween.moveLocalY(GameView.effectInClone[i].obj, 370f, _effectTime);
				}
				yield return WaitFor.s0_1;
				for (int i = 0; i < 10; i++)
				{
					GameView.effectInClone[i]._rectTransform.pivot = _effectInVector2[2];
					GameView.effectInClone[i]._transform.localPosition = new Vector2(0, GameView.effectInClone[i]._transform.localPosition.y + 50f);
					LeanTween.scaleY(GameView.effectInClone[i].obj, 0f, _effectTime).setEase(LeanTweenType.easeOutSine);
					LeanTween.moveLocalY(GameView.effectInClone[i].obj, 420f, _effectTime).setOnComplete(() =>
					{
						view.successEffectGroup.SetActive(false);
					});
				}
				yield return WaitFor.s0_3;
				view.successBgGroup.obj0.SetActive(false);
			}
			else if (OGTuner.globalParam.missionParamList[GameStatus.nowMission].obj != null)
			{
				OGTuner.globalParam.missionParamList[GameStatus.nowMission].obj.GetComponent<MissionBase>().ResetWhenTargetSwitch();
			}
			view.closeText.text = string.Empty;

			// Reaching the last order shows the "all 1000 levels" alert.
			if (TechMgr.Datastore.GameDb.nowStageOrder >= 999)
			{
				TechMgr.Analytics.m_autoDb.highestStageOrderPassed = 999;
				TechMgr.NativeHelper.ShowAlert("Congrats, Knife Master!", "You finished all 1000 levels! BRAVO!\nWe’re updating soon, stay tuned!", "Okay", null);
				yield return WaitFor.EndOfFrame;
			}

			if (TechMgr.Datastore.GameDb.highestFail < failCount)
			{
				TechMgr.Datastore.GameDb.highestFail = failCount;
			}
			// The share flow needs the configured stage, more failures than ShareShowFailCount,
			// and canShare. Each time it runs, the failure threshold rises by 3 and ShareTimer
			// blocks sharing for 300s. TakePhoto sets isSharePhotoShowing, and StageChangeIE reads
			// that flag to run AskForShare.
			if (nowStageOrder >= TechMgr.Remote.Config.ShareShowFromStageNum - 1 && failCount > TechMgr.Datastore.GameDb.ShareShowFailCount &&
				GameStatus.canShare)
			{
				yield return StartCoroutine("TakePhoto");
				TechMgr.Datastore.GameDb.ShareShowFailCount += 3;
				StartCoroutine("ShareTimer");
			}
			// Started without waiting, so Success ends while the stage change runs on.
			StartCoroutine("StageChangeIE", true);
		}
	}
	public static int fixFailY = 200;
	/// <summary>
	/// Handles a failed round. It records the shots made this round, then on the main run counts
	/// the failure and picks a sticker, while a mission clears its knife stack and tells the
	/// mission object. It grays the board, zooms toward zoomInLocalPos and flashes the colliding
	/// knives, then offers a revive or an interstitial.
	/// </summary>
	IEnumerator Fail(Vector3 zoomInLocalPos)
	{
		GameStatus.isFail = true;
		Scenes.ScreenLock(true);
		if (stageDataList[nowStageOrder].shotCountWhenFailList == null)
		{
			stageDataList[nowStageOrder].shotCountWhenFailList = new List<int>();
		}
		// Shots made = stage knifeLeft − knives still left. Example: 8 − 3 = 5.
		stageDataList[nowStageOrder].shotCountWhenFailList.Add(nowParam.knifeLeft - GameStatus.nowKnifeLeft);
		GameStatus.nowKnifeLeft = 0;
		StopGame();
		view.menuGroup.self.SetActive(false);
		if (GameStatus.nowMission == 0)
		{
			GameScene.view.ActiveStoreUI(false);
			failCount++;
			nowStickerNumber = (TechMgr.Datastore.GameDb.nowFruitOrder != 0)
				? UnityEngine.Random.Range(0, 4) : UnityEngine.Random.Range(1, 4);
		}
		else
		{
			foreach (Transform child in GameScene.view.leftKnifeTempGroup)
			{
				Destroy(child.gameObject);
			}
			if (GameScene.view.darkModeMask.activeSelf)
			{
				GameScene.view.darkModeMask.SetActive(false);
			}
			for (int i = 0; i < GameScene.view.leftKnifeTempGroup.transform.childCount; i++)
			{
				GameScene.view.leftKnifeTempGroup.transform.GetChild(i).GetComponent<SpriteRenderer>().material = GameScene.view.grayMaterial;
			}
			if (OGTuner.globalParam.missionParamList[GameStatus.nowMission].obj != null)
			{
				OGTuner.globalParam.missionParamList[GameStatus.nowMission].obj.GetComponent<MissionBase>().OnGameEnd();
			}
		}
		view.attemptGroup.SetActive(false);
		view.leftCount.SetActive(false);
		view.playerKnife.SetActive(false);
		view.playerKnifeStaticShadow.SetActive(false);
		if (!GameStatus.isTimeUp)
		{
			StickerEnter();
		}

		clockGroup.rotateObj.SetActive(false);
		clockGroup.speedObj.SetActive(false);
		clockGroup.speedBaseObj.SetActive(false);

		// Objects on layer 9 in tempGroup are frozen in place and moved onto the rotating board so
		// they stay in the final picture. Everything else in tempGroup is destroyed.
		foreach (Transform child in view.tempGroup)
		{
			LeanTween.cancel(child.gameObject);
		
			if (child.gameObject.layer == 9)
			{
				child.GetComponent<GhostSprites>().enabled = false;
				child.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
				child.SetParent(GameScene.view.targetGroup.rotateTransform);
			}
			else
			{
				Destroy(child.gameObject);
			}
		}

		for (int i = 0; i < targetGroup.rotateTransform.childCount; i++)
		{
			targetGroup.rotateTransform.GetChild(i).GetComponent<SpriteRenderer>().material = view.grayMaterial;
		}
		view.playerKnifeSpriteRenderer.material = view.grayMaterial;
		view.grayMaterial.SetFloat("_GrayLevel", 0f);
		view.blackBg.SetActive(true);
		if (GameStatus.isBossStage)
		{
			view.blackBg.transform.SetAsLastSibling();
		}
		// Unless time ran out, the target doubles in size and moves toward zoomInLocalPos over
		// 0.2s.
		if (!GameStatus.isTimeUp)
		{
			LeanTween.scale(targetGroup.self, new Vector2(2f, 2f), 0.2f).setEase(LeanTweenType.easeInOutSine);
			if (GameStatus.isTopFail)
			{
				LeanTween.moveLocal(targetGroup.self, zoomInLocalPos, 0.2f).setEase(LeanTweenType.easeInOutSine);
			}
			else
			{
				LeanTween.moveLocal(targetGroup.self, zoomInLocalPos, 0.2f).setEase(LeanTweenType.easeInOutSine);
			}
		}
		yield return WaitFor.s0_2;
		ClearTmp();
		Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Fail);
		Singleton<OGAnimation>.Instance.Shake(targetGroup.self, 0.1f, 0.5f);
		if (!GameStatus.isTimeUp)
		{
			view.timerText.gameObject.SetActive(false);
			// The colliding knives get the fail material, and the first is drawn just under the
			// second. The tweens then flash its green and blue 0 → 1 → 0.25 → 1 → 0.25, 0.15s per
			// step, so it blinks red.
			if (touchPlayer[0] != null)
			{
				touchPlayer[0].GetComponent<SpriteRenderer>().material = view.failGrayMaterial;
			}
			if (touchPlayer[1] != null)
			{
				touchPlayer[1].GetComponent<SpriteRenderer>().material = view.failGrayMaterial;
				if (touchPlayer[0] != null)
				{
					touchPlayer[0].GetComponent<SpriteRenderer>().sortingOrder = touchPlayer[1].GetComponent<SpriteRenderer>().sortingOrder - 1;
				}
			}
			LeanTween.value(targetGroup.self, (float value) =>
			{
				view.failGrayMaterial.color = new Color(1f, value, value, 1f);
			}, 0f, 1f, 0.15f);
			yield return WaitFor.s0_15;
			LeanTween.value(targetGroup.self, (float value) =>
			{
				view.failGrayMaterial.color = new Color(1f, value, value, 1f);
			}, 1f, 0.25f, 0.15f);
			yield return WaitFor.s0_15;
			LeanTween.value(targetGroup.self, (float value) =>
			{
				view.failGrayMaterial.color = new Color(1f, value, value, 1f);
			}, 0.25f, 1f, 0.15f);
			yield return WaitFor.s0_15;
			LeanTween.value(targetGroup.self, (float value) =>
			{
				view.failGrayMaterial.color = new Color(1f, value, value, 1f);
			}, 1f, 0.25f, 0.15f);
		}
		yield return WaitFor.s0_15;
		Scenes.ScreenLock(false);
		GameStatus.stayInScene = StayInScene.Fail;

		view.closeText.text = string.Empty;
		// A revive is offered only when time did not run out, the stage has no extra-knife time,
		// more than one knife and every knife was thrown, the order is above 5, and the daily
		// video limit is not reached. canRevive is set again on each stage change, so this happens
		// once per stage entry. Otherwise an interstitial may show.
		if (!GameStatus.isTimeUp && nowParam.extraKnifeTime <= 0f && nowParam.knifeLeft > 1
			&& GameStatus.nowKnifePoked == nowParam.knifeLeft && nowStageOrder > 5 && GameStatus.canRevive
			&& TechMgr.Datastore.GameDb.todayVideoShowCount < TechMgr.Remote.Config.AdVideoWatchLimitPerDay)
		{
			GameStatus.canRevive = false;
			yield return StartCoroutine("ShowRevivePanel");
		}
		else if (TechMgr.Ad.HasInterstitial() && GameStatus.canShowInterstitial)
		{
			TechMgr.Ad.ShowInterstitial();
		}
	}

	/// <summary>
	/// Flags the fruit for change only when it really differs. The swap happens in the next
	/// StageChangeIE.
	/// </summary>
	public void DirectSetFruit(int newOrder)
	{
		if (TechMgr.Datastore.GameDb.nowFruitOrder != newOrder)
		{
			TechMgr.Datastore.GameDb.nowFruitOrder = newOrder;
			isFruitChange = true;
		}
	}
	/// <summary>
	/// Stores the knife order, hides every knife set and colour, then shows the set at
	/// GameStatus.nowKnifeType and nowKnifeColor. It points view.playerKnife and its shadow at that
	/// set and repositions them for the current targetSize.
	/// </summary>
	public void DirectSetKnife(int newOrder)
	{
		TechMgr.Datastore.GameDb.nowKnifeOrder = newOrder;
		foreach (GameView.KnifeSet set in knifeSetList)
		{
			foreach (GameObject colorObj in set.color)
			{
				colorObj.SetActive(false);
			}
			set.group.SetActive(false);
		}
		knifeSetList[GameStatus.nowKnifeType].group.SetActive(true);
		knifeSetList[GameStatus.nowKnifeType].color[GameStatus.nowKnifeColor].SetActive(true);
		view.playerKnife = knifeSetList[GameStatus.nowKnifeType].color[GameStatus.nowKnifeColor];
		view.playerKnifeStaticShadow = knifeSetList[GameStatus.nowKnifeType].shadow;
		if (GameStatus.nowMission == 0)
		{
			view.playerKnife.transform.localPosition = new Vector2(view.playerKnife.transform.localPosition.x, -500f - nowParam.targetSize * 100f);
			view.playerKnifeStaticShadow.transform.localPosition = new Vector3(view.playerKnifeStaticShadow.transform.localPosition.x, -510f - nowParam.targetSize * 100f, 1);
		}
		else
		{
			view.playerKnife.transform.localPosition = new Vector2(view.playerKnife.transform.localPosition.x, -500f - nowParam.targetSize * 100f);
			view.playerKnifeStaticShadow.transform.localPosition = new Vector3(view.playerKnifeStaticShadow.transform.localPosition.x, -510f - nowParam.targetSize * 100f, 1);
		}
	}
	/// <summary>
	/// Shows only the chosen wall. During a boss stage the UI text colour is left as it is (white);
	/// otherwise it follows the wall's isLight flag at newOrder + 1.
	/// </summary>
	public void DirectSetWall(int newOrder)
	{
		foreach (GameObject wall in view.wallObj)
		{
			wall.SetActive(false);
		}
		if (!GameStatus.isBossStage)
		{
			if (OGTuner.globalParam.wallItemList[newOrder + 1].isLight)
			{
				view.UITextColor = Color.black;
			}
			else
			{
				view.UITextColor = Color.white;
			}
		}
		view.wallObj[newOrder].SetActive(true);
		TechMgr.Datastore.GameDb.nowWallOrder = newOrder;
	}
	/// <summary>
	/// Parks the sticker group off-screen at x −800 (StickerEnter slides it to −250) and resets the
	/// chosen sticker's parts. Cancelling tweens on stickerGroup also stops the looping delayed
	/// calls StickerEnter attached to it.
	/// </summary>
	public void InitSticker()
	{
		view.stickerGroup.transform.localPosition = new Vector3(-800f, view.stickerGroup.transform.localPosition.y, 0f);
		view.stickerArray[1].Item[1].SetActive(false);
		view.stickerArray[1].Item[2].SetActive(false);
		view.stickerArray[1].Item[3].SetActive(false);
		foreach (var group in view.stickerArray)
		{
			group.objGroup.SetActive(false);
		}
		LeanTween.cancel(view.stickerGroup);
		switch (nowStickerNumber)
		{
			case 1:
				view.stickerArray[1].objGroup.transform.rotation = Quaternion.Euler(0f, 0f, 90f);
				break;
			case 0:
				view.stickerArray[0].Item[1].SetActive(false);
				view.stickerArray[0].Item[2].SetActive(false);
				view.stickerArray[0].Item[3].SetActive(false);
				LeanTween.cancel(view.stickerArray[0].Item[0]);
				view.stickerArray[0].Item[0].transform.rotation = Quaternion.identity;
				view.stickerArray[0].Item[1].transform.localPosition = Vector3.zero;
				view.stickerArray[0].Item[2].transform.localPosition = Vector3.zero;
				view.stickerArray[0].Item[3].transform.localPosition = Vector3.zero;
				break;
			case 2:
				view.stickerArray[2].Item[0].SetActive(true);
				view.stickerArray[2].Item[1].SetActive(false);
				view.stickerArray[2].Item[2].SetActive(true);
				view.stickerArray[2].Item[3].SetActive(false);
				view.stickerArray[2].Item[4].SetActive(false);
				view.stickerArray[2].Item[1].transform.localScale = Vector3.one;
				LeanTween.cancel(view.stickerArray[2].Item[4]);
				view.stickerArray[2].Item[4].transform.localScale = Vector3.one;
				break;
			case 3:
				view.stickerArray[3].Item[0].SetActive(true);
				view.stickerArray[3].Item[1].SetActive(false);
				view.stickerArray[3].Item[2].SetActive(false);
				view.stickerArray[3].Item[3].SetActive(false);
				LeanTween.cancel(view.stickerArray[3].Item[3]);
				view.stickerArray[3].Item[3].transform.localScale = Vector3.one;
				break;
		}
	}
	/// <summary>
	/// Slides the intro card in from the canvas width and pulses its OK button. After 0.5s it
	/// unlocks the screen and waits for canSkipIntro, then slides the card out to −1440 and resets
	/// the flags for the next intro.
	/// </summary>
	IEnumerator ShowIntro(IntroType introType)
	{
		GameStatus.stayInScene = StayInScene.Null;
		GameStatus.isSomeIntroShowing = true;
		Scenes.ScreenLock(true);
		view.introGroup.self.SetActive(true);
		GameStatus.isIntroShowing = true;
		view.introGroup.self.transform.localPosition = new Vector3(GameStatus.canvasDefaultWidth, 60f, 0f);
		LeanTween.moveLocalX(view.introGroup.self, 0f, 0.3f).setEase(LeanTweenType.easeOutCubic);
		view.introGroup.tag.transform.localScale = Vector2.zero;
		view.introGroup.titleObj.GetComponent<Text>().text = OGTuner.globalParam.introStrList[(int)introType];
		view.introGroup.okButton.transform.localScale = Vector3.one;
		LeanTween.scale(view.introGroup.okButton, new Vector3(1.1f, 1.1f, 1f), 0.5f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong();
		yield return WaitFor.s0_3;
		LeanTween.scale(view.introGroup.tag, new Vector3(1.2f, 1.2f, 1f), 0.3f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
		{
			LeanTween.scale(view.introGroup.tag, Vector3.one, 0.3f).setEase(LeanTweenType.easeOutSine);
		});
		yield return new WaitForSeconds(0.5f);
		Scenes.ScreenLock(false);
		GameStatus.stayInScene = StayInScene.Intro;
		yield return new WaitUntil(() => { return GameStatus.canSkipIntro; });
		GameStatus.stayInScene = StayInScene.Null;
		LeanTween.moveLocalX(view.introGroup.self, -1440f, 0.3f).setEase(LeanTweenType.easeInCubic);
		yield return WaitFor.s0_3;
		LeanTween.cancel(view.introGroup.okButton);
		GameStatus.isIntroShowing = false;
		GameStatus.canSkipIntro = false;
		LeanTween.cancel(view.introGroup.self);
		view.introGroup.self.SetActive(false);
		yield return WaitFor.EndOfFrame;
	}
	/// <summary>
	/// Shows the fruit at nowFruitOrder and its shadow, and makes every board piece transparent.
	/// The target rises with the hand group to y 300. The hand halves then split ±500 and fade, the
	/// hand is reset and the board pieces fade back in. The 1.6s wait covers the two 0.75s hand
	/// moves.
	/// </summary>
	IEnumerator SwitchFruit()
	{
		isFruitChange = false;
		foreach (GameView.TargetSet set in view.targetSetList)
		{
			set.mainObj.SetActive(false);
		}
		view.targetSetList[TechMgr.Datastore.GameDb.nowFruitOrder].mainObj.SetActive(true);
		foreach (Transform shadow in view.targetGroup.shadowImgGroup.transform)
		{
			shadow.gameObject.SetActive(false);
		}
		view.targetGroup.shadowImgGroup.transform.GetChild(TechMgr.Datastore.GameDb.nowFruitOrder).gameObject.SetActive(true);
		for (int i = 0; i < targetGroup.rotateTransform.childCount; i++)
		{
			targetGroup.rotateTransform.GetChild(i).GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
		}
		targetGroup.self.transform.position = view.handGroup.transform.position;
		LeanTween.moveLocalY(targetGroup.self, 300, 0.75f).setEase(LeanTweenType.easeOutCubic);
		view.handGroup.SetActive(true);
		LeanTween.moveLocalY(view.handGroup, 300, 0.75f).setEase(LeanTweenType.easeOutCubic).setOnComplete(() =>
		{
			view.handGroup.transform.GetChild(2).gameObject.SetActive(true);
			view.handGroup.transform.GetChild(1).gameObject.SetActive(true);
			view.handGroup.transform.GetChild(0).gameObject.SetActive(false);
			LeanTween.moveLocalY(view.handGroup, 1500, 0.75f).setEase(LeanTweenType.easeInCubic);
			LeanTween.moveLocalX(view.handGroup.transform.GetChild(2).gameObject, 500, 0.75f).setEase(LeanTweenType.easeInCubic);
			LeanTween.moveLocalX(view.handGroup.transform.GetChild(1).gameObject, -500, 0.75f).setEase(LeanTweenType.easeInCubic);
			LeanTween.alpha(view.handGroup.transform.GetChild(2).GetComponent<RectTransform>(), 0.5f, 0.75f).setEase(LeanTweenType.easeInQuint);
			LeanTween.alpha(view.handGroup.transform.GetChild(1).GetComponent<RectTransform>(), 0.5f, 0.75f).setEase(LeanTweenType.easeInQuint).setOnComplete(() =>
			{
				view.handGroup.transform.GetChild(1).GetComponent<Image>().color = Color.white;
				view.handGroup.transform.GetChild(2).GetComponent<Image>().color = Color.white;
				view.handGroup.transform.GetChild(1).gameObject.SetActive(false);
				view.handGroup.transform.GetChild(2).gameObject.SetActive(false);
				view.handGroup.transform.GetChild(0).gameObject.SetActive(true);
				view.handGroup.transform.GetChild(2).localPosition = new Vector3(225f, 0f, 0f);
				view.handGroup.transform.GetChild(1).transform.localPosition = new Vector3(-225f, 0f, 0f);
				view.handGroup.SetActive(false);
				for (int i = 0; i < targetGroup.rotateTransform.childCount; i++)
				{
					LeanTween.alpha(targetGroup.rotateTransform.GetChild(i).gameObject, 1f, 0.5f).setEase(LeanTweenType.easeInCubic);
				}
			});
		});
		yield return new WaitForSeconds(1.6f);
	}
	IEnumerator GetCoin(bool isStageCoin)
	{
		isGettingCoin = true;
		int skipCoin = 1;
		// Large payouts go in tens: when pending coins reach the first IAP pack size, the count
		// becomes a tenth (truncated) and each step adds 10. Example: 250 pending with a pack of
		// 100 gives 25 steps of 10.
		if (getCoinWaitCount >= OGTuner.globalParam.IapCoinPackCoinsList[0])
		{
			skipCoin = 10;
			getCoinWaitCount = (int)(getCoinWaitCount * 0.1f);
		}
		else
		{
			skipCoin = 1;
		}
		bool canPlaySfx = true;
		// The step time is fixed once from the count: 0.05 − 0.0004 × count, and each step waits
		// 2.4 times that. Example: 20 coins gives 0.042s, about 0.1s per coin. Below 0.025s (63 or
		// more coins) the sound and bounce play only on every other step.
		float time = 0.05f - (getCoinWaitCount * 0.0004f);
		while (getCoinWaitCount > 0)
		{
			coinHoldCount += skipCoin;
			TechMgr.Datastore.GameDb.coinEarnedCount++;
			// Stage coins also move from the stage's coinLeft to its coinEarned, one per step.
			if (isStageCoin)
			{
				TechMgr.Datastore.GameDb.stageDataList[TechMgr.Datastore.GameDb.nowStageOrder].coinLeft--;
				TechMgr.Datastore.GameDb.stageDataList[TechMgr.Datastore.GameDb.nowStageOrder].coinEarned++;
			}
			getCoinWaitCount--;
			if (canPlaySfx)
			{
				Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.CoinGet);
				LeanTween.cancel(view.coinImgObj);
				view.coinImgObj.transform.localPosition = GameScene.view.coinImgLPos;
				view.coinImgObj.transform.position = view.coinImgObj.transform.position;
				view.coinImgObj.transform.localScale = Vector3.one;
				LeanTween.moveLocalY(view.coinImgObj, view.coinImgObj.transform.localPosition.y + 20f, time).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(1);
				LeanTween.scale(view.coinImgObj, new Vector3(0.9f, 1.1f, 1f), time).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(1);
			}
			if (time < 0.025)
			{
				canPlaySfx = !canPlaySfx;
			}
			yield return new WaitForSeconds(time * 2.4f);
		}
		view.coinImgObj.transform.localPosition = GameScene.view.coinImgLPos;
		view.coinImgObj.transform.position = view.coinImgObj.transform.position;
		view.coinImgObj.transform.localScale = Vector3.one;
		isGettingCoin = false;
	}
	/// <summary>
	/// Blocks sharing for 300 seconds.
	/// </summary>
	IEnumerator ShareTimer()
	{
		GameStatus.canShare = false;
		yield return new WaitForSeconds(300f);
		GameStatus.canShare = true;
	}
	/// <summary>
	/// Slides the sticker group in to x −250 and animates the chosen sticker. Sticker 1 shows item
	/// min(failCount, 3), so failCount 1 shows item 1 and 5 shows item 3. The other stickers loop
	/// with ping-pong delayed calls on stickerGroup until InitSticker cancels them.
	/// </summary>
	private void StickerEnter()
	{
		LeanTween.moveLocalX(view.stickerGroup, -250f, 0.4f).setEase(LeanTweenType.easeOutSine);
		view.stickerArray[nowStickerNumber].objGroup.SetActive(true);
		switch (nowStickerNumber)
		{
			case 1:
				view.stickerArray[1].Item[4].SetActive(false);
				for (int i = 0; i < view.stickerArray[1].Item.Length; i++)
				{
					view.stickerArray[1].Item[i].SetActive(i == ((failCount > 3) ? 3 : failCount));
				}
				LeanTween.rotateZ(view.stickerArray[1].objGroup, -30f, 0.4f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
				{
					view.stickerArray[1].Item[4].SetActive(true);
				});
				break;
			case 0:
				LeanTween.delayedCall(view.stickerGroup, 0.4f, () =>
				{
					view.stickerArray[0].Item[1].SetActive(true);
					LeanTween.delayedCall(view.stickerGroup, 0.8f, () =>
					{
						LeanTween.moveLocalY(view.stickerArray[0].Item[1], 10f, 0.1f).setLoopPingPong(1);
					}).setLoopPingPong(-1);
				});
				LeanTween.delayedCall(view.stickerGroup, 0.5f, () =>
				{
					view.stickerArray[0].Item[2].SetActive(true);
					LeanTween.delayedCall(view.stickerGroup, 0.8f, () =>
					{
						LeanTween.moveLocalY(view.stickerArray[0].Item[2], 10f, 0.1f).setLoopPingPong(1);
					}).setLoopPingPong(-1);
				});
				LeanTween.delayedCall(view.stickerGroup, 0.6f, () =>
				{
					view.stickerArray[0].Item[3].SetActive(true);
					LeanTween.delayedCall(view.stickerGroup, 0.8f, () =>
					{
						LeanTween.moveLocalY(view.stickerArray[0].Item[3], 10f, 0.1f).setLoopPingPong(1);
					}).setLoopPingPong(-1);
				});
				LeanTween.delayedCall(view.stickerGroup, 0.4f, () =>
				{
					LeanTween.rotateZ(view.stickerArray[0].Item[0], 15f, 0.5f).setEase(LeanTweenType.easeInOutCubic).setLoopPingPong(-1);
				});
				break;

			case 2:
				LeanTween.delayedCall(view.stickerGroup, 0.5f, () =>
				{
					view.stickerArray[2].Item[0].SetActive(false);
					view.stickerArray[2].Item[1].SetActive(true);
					LeanTween.delayedCall(view.stickerGroup, 0.25f, () =>
					{
						view.stickerArray[2].Item[2].SetActive(!view.stickerArray[2].Item[2].activeSelf);
						view.stickerArray[2].Item[3].SetActive(!view.stickerArray[2].Item[3].activeSelf);
					}).setLoopPingPong(-1);
					LeanTween.delayedCall(view.stickerGroup, 0.25f, () =>
					{
						view.stickerArray[2].Item[4].SetActive(true);
						LeanTween.scale(view.stickerArray[2].Item[4], new Vector3(1.1f, 1.1f, 1f), 0.2f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(-1);
					});
					LeanTween.delayedCall(view.stickerGroup, 0.8f, () =>
					{
						LeanTween.scaleY(view.stickerArray[2].Item[1], 0.8f, 1f / 10f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(1).setOnComplete(() =>
						{
							LeanTween.scaleY(view.stickerArray[2].Item[1], 0.9f, 1f / 10f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(1);
						});
					}).setLoopPingPong(-1);

				});
				break;
			case 3:
				LeanTween.delayedCall(view.stickerGroup, 0.5f, () =>
				{
					view.stickerArray[3].Item[0].SetActive(false);
					view.stickerArray[3].Item[1].SetActive(true);
					LeanTween.delayedCall(view.stickerGroup, 1f / 5f, () =>
					{
						view.stickerArray[3].Item[1].SetActive(false);
						view.stickerArray[3].Item[2].SetActive(true);
						LeanTween.delayedCall(view.stickerGroup, 1f / 5f, () =>
						{
							view.stickerArray[3].Item[3].SetActive(true);
							LeanTween.scale(view.stickerArray[3].Item[3], new Vector3(1.1f, 1.1f, 1f), 0.2f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(-1);
						});
					});
				});
				break;
		}
	}

	/// <summary>
	/// Stacks all new coins at world x 0 from y −5 down in steps of 2.2, at five times their size.
	/// Example: three coins sit at −5, −7.2 and −9.4. Every 0.2s one coin flies back to its saved
	/// local position and shrinks. The knife and counter reappear afterwards.
	/// </summary>
	IEnumerator CoinScale(float coinSize)
	{
		isScaleCoins = true;
		float newY = -5f;
		foreach (Coin coin in newCoin)
		{
			coin.obj.SetActive(true);
			coin._position = coin._transform.localPosition;

			coin._transform.position = new Vector3(0f, newY, 0f);
			coin._transform.localScale = new Vector3(coinSize * 5, coinSize * 5, 0.5f);
			coin._transform.eulerAngles = Vector3.zero;
			newY -= 2.2f;
		}
		foreach (Coin coin in newCoin)
		{
			yield return WaitFor.s0_2;
			LeanTween.moveLocal(coin.obj, coin._position, 0.6f).setEase(LeanTweenType.easeInOutQuad);
			Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.CoinSet);
			LeanTween.scale(coin.obj, new Vector3(coinSize, coinSize, 1f), 0.6f).setEase(LeanTweenType.easeInCubic);
		}
		yield return new WaitForSeconds(0.5f);
		view.playerKnife.transform.parent.gameObject.SetActive(true);
		yield return WaitFor.s0_1;
		view.leftCountText.gameObject.SetActive(true);
		isScaleCoins = false;
	}
	/// <summary>
	/// After 0.1s, and only if the round has not failed, shows "Risky!" or "Risky x N!". The first
	/// label drops in from (0, 300) at scale 0, and a repeat from (0, 70) at 0.4. Cancelling
	/// closeObj's tweens also drops the pending hide, so each new risky call restarts the 1s hold.
	/// </summary>
	IEnumerator ShowRiskyText()
	{
		yield return WaitFor.s0_1;
		if (!GameStatus.isFail)
		{
			riskyCount++;
			view.closeText.text = "Risky";
			if (riskyCount > 1)
			{
				view.closeText.text += " x " + riskyCount.ToString();
			}
			LeanTween.cancel(view.closeObj);
			view.closeText.text += "!";
			view.closeChildText.text = view.closeText.text;
			if (!isTextShowing)
			{
				isTextShowing = true;
				view.closeObj.transform.localPosition = new Vector3(0f, 300f, 0f);
				view.closeObj.transform.localScale = Vector3.zero;
			}
			else
			{
				view.closeObj.transform.localPosition = new Vector3(0f, 70f, 0f);
				view.closeObj.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
			}
			LeanTween.moveLocalY(view.closeObj, -160f, 0.1f);
			LeanTween.scale(view.closeObj, new Vector3(0.8f, 0.8f, 0.8f), 0.1f);
			LeanTween.delayedCall(view.closeObj, 1f, () =>
			{
				LeanTween.scale(view.closeObj, Vector3.zero, 0.2f);
				LeanTween.alpha(view.closeObj, 0f, 0.2f).setOnComplete(() =>
				{
					isTextShowing = false;
				});

			});
		}
	}
	/// <summary>
	/// Repeats the tap animation (press, flash, release) until the first stage is passed, then
	/// fades the hand and destroys the tutorial group.
	/// </summary>
	IEnumerator Tutorial()
	{
		view.tutorialGroup.self.SetActive(true);
		LeanTween.alpha(view.tutorialGroup.handObj.GetComponent<RectTransform>(), 1f, 0.5f);
		LeanTween.alpha(view.tutorialGroup.shadowObj.GetComponent<RectTransform>(), 1f, 0.5f);
		LeanTween.alpha(view.tutorialGroup.effectObj.GetComponent<RectTransform>(), 1f, 0.5f);
		while (TechMgr.Datastore.GameDb.highestStageOrderStay < 1)
		{
			LeanTween.moveLocal(view.tutorialGroup.handObj, view.tutorialGroup.shadowObj.transform.localPosition, 0.4f).setEase(LeanTweenType.easeInOutSine);
			LeanTween.scale(view.tutorialGroup.handObj, new Vector3(0.75f, 0.75f, 1f), 0.4f).setEase(LeanTweenType.easeInOutSine);
			LeanTween.scale(view.tutorialGroup.shadowObj, new Vector3(0.75f, 0.75f, 1f), 0.4f).setEase(LeanTweenType.easeInOutSine);
			yield return new WaitForSeconds(0.4f);
			if (view.tutorialGroup.effectObj != null)
			{
				view.tutorialGroup.effectObj.SetActive(true);
			}
			yield return WaitFor.s0_2;
			if (view.tutorialGroup.effectObj != null)
			{
				view.tutorialGroup.effectObj.SetActive(false);
			}
			LeanTween.moveLocal(view.tutorialGroup.handObj, view.tutorialGroup.shadowObj.transform.localPosition - new Vector3(10f, -40f, 0), 1.2f).setEase(LeanTweenType.easeInOutSine);
			LeanTween.scale(view.tutorialGroup.handObj, Vector3.one, 1.2f).setEase(LeanTweenType.easeInOutSine);
			LeanTween.scale(view.tutorialGroup.shadowObj, Vector3.one, 1.2f).setEase(LeanTweenType.easeInOutSine);
			yield return new WaitForSeconds(1.2f);
		}
		LeanTween.alpha(view.tutorialGroup.handObj.GetComponent<RectTransform>(), 0f, 0.5f);
		LeanTween.alpha(view.tutorialGroup.shadowObj.GetComponent<RectTransform>(), 0f, 0.5f);
		LeanTween.alpha(view.tutorialGroup.effectObj.GetComponent<RectTransform>(), 0f, 0.5f).setOnComplete(() =>
		{
			Destroy(view.tutorialGroup.self);
		});
	}

	/// <summary>
	/// Clones the target into the share photo and strips PolygonCollider2D from its pieces and
	/// their second children. It hides the real target and buttons and fills in the share texts
	/// from failCount. isSharePhotoShowing tells the next StageChangeIE to run AskForShare.
	/// </summary>
	IEnumerator TakePhoto()
	{
		GameStatus.isSharePhotoShowing = true;
		view.shareGroup.panel.SetActive(true);
		Scenes.ScreenLock(true);
		_fruitCloneObj = Instantiate(view.targetGroup.self, view.shareGroup.photo.transform);
		foreach (Transform child in _fruitCloneObj.transform.GetChild(1).GetChild(0))
		{
			Destroy(child.GetComponent<PolygonCollider2D>());
		}
		foreach (Transform child in _fruitCloneObj.transform.GetChild(1).GetChild(0))
		{
			if (child.childCount > 1)
			{
				Destroy(child.GetChild(1).GetComponent<PolygonCollider2D>());
			}
		}
		view.timerText.gameObject.SetActive(false);
		view.targetGroup.self.SetActive(false);
		view.menuGroup.enterImgObj.SetActive(false);
		GameScene.storeView.enterBtn.SetActive(false);
		_fruitCloneObj.transform.SetAsFirstSibling();
		_fruitCloneObj.transform.localPosition = new Vector2(0f, 180f);
		_fruitCloneObj.transform.GetChild(0).localScale = new Vector3(0.9f, 0.9f, 1f);
		_fruitCloneObj.transform.GetChild(1).localScale = new Vector3(0.9f, 0.9f, 1f);
		view.shareGroup.cancelBtnImg.color = view.UITextColor;
		view.shareGroup.stageNumberText.color = view.UITextColor;
		view.shareGroup.stageText.color = view.UITextColor;
		view.shareGroup.shareBtnText.color = view.UITextColor;
		view.shareGroup.exitBtnText.color = view.UITextColor;
		view.shareGroup.shareBtnImg.color = view.UITextColor;
		view.shareGroup.stageNumberText.text = view.stageNumberText.text;
		view.shareGroup.attemptCountText.text = failCount.ToString();
		view.shareGroup.shareDialogText.text = "You took " + failCount.ToString() + " attempts to pass.";
		view.shareGroup.attemptCountShadowText.text = view.shareGroup.attemptCountText.text;
		view.shareGroup.shareBtnObj.transform.localScale = new Vector3(0.01f, 0.01f, 1f);

		Scenes.ScreenFlash();
		yield return WaitFor.EndOfFrame;
	}
	/// <summary>
	/// Tilts the photo −45° and rotates it in, then lets the photo sway and pops the share button
	/// before unlocking. nowStageOrder has already advanced, so the session is logged for the
	/// previous order, and an order of 0 maps back to Count − 2. The coroutine waits for
	/// canCloseSharePanel, then slides the panel out and restores the hidden UI.
	/// </summary>
	IEnumerator AskForShare()
	{
		if (TechMgr.Datastore.GameDb.enableAds)
		{
			TechMgr.Ad.HideBanner();
		}
		GameScene.view.menuGroup.self.SetActive(false);
		view.shareGroup.photo.transform.localScale = new Vector3(0.9f, 0.9f, 0f);
		view.shareGroup.photo.transform.eulerAngles = Vector3.zero;
		view.shareGroup.photoGroup.transform.eulerAngles = new Vector3(0f, 0f, -45f);
		yield return new WaitForSeconds(0.5f);
		LeanTween.rotateLocal(view.shareGroup.photoGroup, Vector3.zero, 0.25f).setEase(LeanTweenType.easeOutCubic).setOnComplete(() =>
		{
			LeanTween.rotate(view.shareGroup.photo, new Vector3(0, 0, -3f), 1f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(-1);
			LeanTween.scale(view.shareGroup.shareBtnObj, new Vector3(1.2f, 1.2f, 1f), 0.4f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
			{
				LeanTween.scale(view.shareGroup.shareBtnObj, Vector3.one, 0.2f).setEase(LeanTweenType.easeInOutSine);
				Scenes.ScreenLock(false);
			});
		});
		TechMgr.Datastore.GameDb.shareSessionList.Add(new ShareSession
		{
			stageOrder = nowStageOrder == 0 ? OGTuner.stageParam.Count - 2 : nowStageOrder - 1,
			failCount = TechMgr.Datastore.GameDb.stageDataList[nowStageOrder == 0 ? OGTuner.stageParam.Count - 2 : nowStageOrder - 1].failCount
		});
		yield return new WaitUntil(() => canCloseSharePanel);
		Scenes.ScreenLock(true);
		LeanTween.moveLocalX(view.shareGroup.panel, -1440f, 0.33f).setEase(LeanTweenType.easeInSine);
		yield return new WaitForSeconds(0.33f);
		view.shareGroup.panel.transform.localPosition = Vector2.zero;
		LeanTween.cancel(view.shareGroup.photoGroup);
		view.shareGroup.photoGroup.transform.rotation = Quaternion.identity;
		canCloseSharePanel = false;
		Destroy(_fruitCloneObj);
		view.shareGroup.panel.SetActive(false);
		view.targetGroup.self.SetActive(true);
		view.menuGroup.enterImgObj.SetActive(true);
		GameScene.storeView.enterBtn.SetActive(true);
		GameStatus.isSharePhotoShowing = false;
		yield return WaitFor.EndOfFrame;
		GameScene.view.menuGroup.self.SetActive(true);
		if (TechMgr.Datastore.GameDb.enableAds)
		{
			TechMgr.Ad.ShowBanner();
		}
	}
	/// <summary>
	/// Captures the photo frame, minus a 30 × 47 border, scaled by Screen.height /
	/// canvasDefaultHeight. ReadPixels runs after the end-of-frame wait so the frame is fully
	/// drawn. The PNG is saved under persistentDataPath, the share reward is paid through GetCoin,
	/// and the share sheet opens.
	/// </summary>
	IEnumerator ScreenShotAndShare()
	{
		Scenes.ScreenLock(true);
		LeanTween.cancel(view.shareGroup.photo);
		view.shareGroup.photo.transform.eulerAngles = Vector3.zero;
		view.shareGroup.photo.transform.localScale = Vector3.one;
		float width = GameScene.view.shareGroup.frameRectTransform.sizeDelta.x - 30f;
		float height = GameScene.view.shareGroup.frameRectTransform.sizeDelta.y - 47f;
		float sizeFix = Screen.height / GameStatus.canvasDefaultHeight;
		Texture2D newTex = new Texture2D((int)(width * sizeFix), (int)(height * sizeFix));
		yield return WaitFor.EndOfFrame;
		Vector2 shotPoint = Camera.main.WorldToScreenPoint(GameScene.view.shareGroup.shotPointLBTransform.position);
		newTex.ReadPixels(new Rect(shotPoint.x, shotPoint.y, (width * sizeFix), (height * sizeFix)), 0, 0);
		newTex.Apply();
		byte[] bytes = newTex.EncodeToPNG();
		Destroy(newTex);
		File.WriteAllBytes(Application.persistentDataPath + "/Screenshot.png", bytes);
		yield return WaitFor.EndOfFrame;
		getCoinWaitCount += OGTuner.globalParam.ShareRewardCoins;
		// Restarts GetCoin so the new coins are paid out together with any still pending.
		StopCoroutine("GetCoin");
		StartCoroutine("GetCoin", false);
		yield return WaitFor.s1;
		TechMgr.NativeHelper.ShareCustomImage("I just passed the riskiest level in #KnifeVSFruit!\nTry beat me now!", OGPlatform.IsAndroid ? TechMgr.Remote.Config.ShareLink_Android : TechMgr.Remote.Config.ShareLink_iOS, Application.persistentDataPath + "/Screenshot.png");
		TechMgr.Datastore.GameDb.shareSessionList[TechMgr.Datastore.GameDb.shareSessionList.Count - 1].response = true;
		yield return WaitFor.EndOfFrame;
		canCloseSharePanel = true;
	}
	public void OnVideoClosed()
	{
		if (!TechMgr.Ad.HasVideo())
		{
			TechMgr.Ad.LoadVideo();
		}
	}
	/// <summary>
	/// Picks the reward from GameStatus.videoRewardType, not from the type argument. Every reward
	/// counts toward the daily limit. Reaching the limit stamps today's day key so Init resets the
	/// count only on a later day.
	/// </summary>
	public void OnVideoRewarded(string type, double amount)
	{
		switch (GameStatus.videoRewardType)
		{
			case "Revive":
				StartCoroutine("VideoRewarded_Revive");
				break;
			case "Coin":
				switch (GameStatus.coinRewardType)
				{
					case CoinRewardType.Normal:
						TechMgr.Datastore.GameDb.iapSessionList[TechMgr.Datastore.GameDb.iapSessionList.Count - 1].isGetVideoReward = true;
						StartCoroutine("VideoRewarded_Coin", OGTuner.globalParam.VideoRewardCoins);
						break;
					case CoinRewardType.Worm:
						StartCoroutine("VideoRewarded_Coin", OGTuner.globalParam.WormRewardCoins);
						break;
				}
				break;
		}
		TechMgr.Datastore.GameDb.todayVideoShowCount++;
		if (TechMgr.Datastore.GameDb.todayVideoShowCount == TechMgr.Remote.Config.AdVideoWatchLimitPerDay)
		{
			TechMgr.Datastore.GameDb.videoLimitDateTimeDay = DateTime.UtcNow.Year * 372 + DateTime.UtcNow.Month * 31 + DateTime.UtcNow.Day;
		}
	}
	/// <summary>
	/// Undoes the failure: one knife left, the poke counters back by one and the risky streak
	/// cleared. It restarts the coroutines for the stage's features, restores the normal materials,
	/// removes the later-poked of the two colliding knives and recentres the target. The
	/// second-chance text then fades in and out before the knife counter fades back.
	/// </summary>
	IEnumerator VideoRewarded_Revive()
	{
		Scenes.ScreenLock(true);
		GameStatus.isRevive = true;
		StopCoroutine("ShowRevivePanel");
		LeanTween.cancel(view.revivePanel.clock);
		view.revivePanel.fruit.transform.SetParent(view.revivePanel.clock.transform);
		view.revivePanel.self.SetActive(false);
		InitSticker();
		yield return new WaitForSeconds(0.5f);
		if (TechMgr.Datastore.GameDb.highestStageOrderStay > 0)
		{
			GameScene.view.ActiveStoreUI(true);
		}

		GameStatus.isFail = false;
		GameStatus.canRotate = true;
		GameStatus.nowKnifeLeft = 1;
		GameStatus.nowKnifePoked--;
		GameStatus.missionTotalKnifePoked--;
		riskyCount = 0;
		GameScene.view.ActiveStoreUI(true);
		if (nowParam.reverseTime != 0)
		{
			GameScene.main.StartCoroutine("RotateReverse");
		}
		if (nowParam.speedSwitchTime != 0)
		{
			GameScene.main.StartCoroutine("RotateSpeedSwitch");
		}
		if (nowParam.timer != 0)
		{
			GameScene.main.StartCoroutine("Timer");
		}
		else
		{
			view.timerText.gameObject.SetActive(false);
		}
		if (nowParam.showingTime != 0)
		{
			GameScene.main.StartCoroutine("ShowHide");
		}

		view.attemptGroup.SetActive(true);
		view.leftCount.SetActive(true);
		view.playerKnife.SetActive(true);
		view.playerKnifeStaticShadow.SetActive(true);
		for (int i = 0; i < targetGroup.rotateTransform.childCount; i++)
		{
			targetGroup.rotateTransform.GetChild(i).GetComponent<SpriteRenderer>().material = view.defaultMaterial;
		}
		view.playerKnifeSpriteRenderer.material = view.defaultMaterial;
		view.grayMaterial.SetFloat("_GrayLevel", 1f);
		view.blackBg.SetActive(false);
		touchPlayer[0].GetComponent<SpriteRenderer>().material = view.defaultMaterial;
		touchPlayer[1].GetComponent<SpriteRenderer>().material = view.defaultMaterial;
		touchPlayer[0].GetComponent<SpriteRenderer>().sortingOrder += 1;
		if (touchPlayer[0].GetComponent<Knife>().knifePokeOrder > touchPlayer[1].GetComponent<Knife>().knifePokeOrder)
		{
			Destroy(touchPlayer[0]);
		}
		else
		{
			Destroy(touchPlayer[1]);
		}
		view.targetGroup.self.transform.localScale = Vector2.one;
		targetGroup.self.transform.localPosition = new Vector3(targetGroup.self.transform.localPosition.x, 300f, 0f);
		Scenes.ScreenFlash(1f);
		Scenes.ScreenLock(false);
		GameStatus.isRevive = false;
		GameStatus.stayInScene = StayInScene.Game;
		view.secondChanceObj.SetActive(true);
		view.leftCountText.color = new Color(view.leftCountText.color.r, view.leftCountText.color.g, view.leftCountText.color.b, 0);
		LeanTween.textAlpha(view.secondChanceObj.GetComponent<RectTransform>(), 1f, 2f).setOnComplete(() =>
		{
			LeanTween.textAlpha(view.secondChanceObj.GetComponent<RectTransform>(), 0f, 1.5f).setOnComplete(() =>
			{
				view.secondChanceObj.SetActive(false);
				LeanTween.textAlpha(view.leftCountText.GetComponent<RectTransform>(), 0.75f, 0.5f);
			});
		});
	}
	/// <summary>
	/// Pops the reward coins 0.05s apart. The shared animationOrder makes each completed pop shrink
	/// the next coin in completion order. The coins then fly to the coin icon, and the first to
	/// arrive starts GetCoin unless it is already running. The counter text counts down over 0.5s.
	/// Finally the worm reward is closed, or the latest not-enough-coin session is marked as
	/// rewarded.
	/// </summary>
	IEnumerator VideoRewarded_Coin(int freeCoin)
	{
		Scenes.ScreenLock(true);
		view.videoCoinPanel.self.SetActive(true);
		view.videoCoinPanel.textObj.transform.localScale = Vector3.zero;
		for (int i = 0; i < OGTuner.globalParam.videoRewardCoinObjCount; i++)
		{
			view.videoCoinPanel.coinList[i].GetComponent<Image>().color = Color.white;
			view.videoCoinPanel.coinList[i].transform.position = view.videoCoinPanel.coinPosList[i];
			view.videoCoinPanel.coinList[i].transform.localScale = Vector3.zero;
		}
		int animationOrder = 0;
		for (int i = 0; i < OGTuner.globalParam.videoRewardCoinObjCount; i++)
		{
			LeanTween.scale(view.videoCoinPanel.coinList[i], new Vector3(0.6f, 0.6f, 1f), 0.2f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
			{
				LeanTween.scale(view.videoCoinPanel.coinList[animationOrder++], new Vector3(0.4f, 0.4f, 1f), 0.1f).setEase(LeanTweenType.easeInSine);
				Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.CoinPlace);
			});
			yield return WaitFor.s0_05;
		}
		getCoinWaitCount += freeCoin;
		view.videoCoinPanel.textObj.GetComponent<Text>().text = getCoinWaitCount.ToString();
		LeanTween.scale(view.videoCoinPanel.textObj, new Vector3(1.5f, 1.5f, 1f), 0.2f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
		{
			LeanTween.scale(view.videoCoinPanel.textObj, Vector3.one, 0.1f).setEase(LeanTweenType.easeInSine);
		});
		yield return new WaitForSeconds(0.5f);
		for (int i = 0; i < OGTuner.globalParam.videoRewardCoinObjCount; i++)
		{
			LeanTween.move(view.videoCoinPanel.coinList[i], view.coinImgTrans.position, 0.4f).setEase(LeanTweenType.easeOutCubic);
			LeanTween.scale(view.videoCoinPanel.coinList[i], new Vector3(0.2f, 0.2f, 1f), 0.4f).setEase(LeanTweenType.easeOutCubic);
			LeanTween.alpha(view.videoCoinPanel.coinList[i].GetComponent<RectTransform>(), 0f, 0.4f).setEase(LeanTweenType.easeInExpo).setOnComplete(() =>
			{
				if (!isGettingCoin)
				{
					StopCoroutine("GetCoin");
					StartCoroutine("GetCoin", false);
				}
			});
			yield return WaitFor.s0_01;
		}
		LeanTween.value(view.videoCoinPanel.textObj, (float value) =>
		{
			view.videoCoinPanel.textObj.GetComponent<Text>().text = ((int)value).ToString();
		}, getCoinWaitCount, 0f, 0.5f);
		yield return WaitFor.s1;
		if (view.wormDialogPanel.self.activeSelf)
		{
			GameStatus.canEndWormAnimation = true;
			GameStatus.canShowWorm = false;
			view.wormDialogPanel.self.SetActive(false);
			GameScene.storeView.wormFreeCoinBtn.SetActive(true);
			TechMgr.Datastore.GameDb.wormSession[TechMgr.Datastore.GameDb.wormSession.Count - 1].gotRewarded = true;
		}
		else if (freeCoin == OGTuner.globalParam.VideoRewardCoins)
		{
			try
			{
				TechMgr.Datastore.GameDb.notEnoughCoinSessionList[TechMgr.Datastore.GameDb.notEnoughCoinSessionList.Count - 1].isGotReward = true;
			}
			catch
			{

			}
		}
		view.videoCoinPanel.self.SetActive(false);
		Scenes.ScreenLock(false);
	}
	/// <summary>
	/// A "yes" marks the game as rated. An incentive pays OGRateUsIncentCoins through the coin
	/// video panel.
	/// </summary>
	public void OnRateUsAlertClosedDelegate(bool isYes, bool isIncent)
	{
		if (isYes)
		{
			TechMgr.Datastore.GameDb.isAlreadyRateUs = true;
		}
		if (isIncent)
		{
			StartCoroutine("VideoRewarded_Coin", TechMgr.Remote.Config.OGRateUsIncentCoins);
		}
	}
	/// <summary>
	/// Revive countdown: the clock eats the fruit in ten timed steps, moving it through mask[0] to
	/// mask[8] with a shake and sound each time. The no button appears at the fourth step. The
	/// delays 1, 0.4, 0.4, 1, 0.6, 0.6, 1, 0.8, 0.8 and 1 add up to about 7.6s. Then canRevivePass
	/// is set.
	/// </summary>
	IEnumerator RevivePanel_EatFruitAnimation()
	{
		Vector3 tmpV3 = view.revivePanel.clock.transform.localPosition;
		reviveAnimationOrder = 0;
		LeanTween.delayedCall(view.revivePanel.clock, 1f, () => { reviveAnimationOrder++; });
		yield return new WaitUntil(() => reviveAnimationOrder > 0);
		LeanTween.cancel(view.revivePanel.clock);
		view.revivePanel.fruit.transform.SetParent(view.revivePanel.mask[0].transform);
		view.Shake(view.revivePanel.clock, 8f, 0.2f, false);
		Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.EatFruit);
		LeanTween.delayedCall(view.revivePanel.clock, 0.4f, () => { reviveAnimationOrder++; });
		yield return new WaitUntil(() => reviveAnimationOrder > 1);
		LeanTween.cancel(view.revivePanel.clock);
		view.revivePanel.fruit.transform.SetParent(view.revivePanel.mask[1].transform);
		view.revivePanel.clock.transform.localPosition = tmpV3;
		view.Shake(view.revivePanel.clock, 8f, 0.2f, false);
		Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.EatFruit);
		LeanTween.delayedCall(view.revivePanel.clock, 0.4f, () => { reviveAnimationOrder++; });
		yield return new WaitUntil(() => reviveAnimationOrder > 2);
		LeanTween.cancel(view.revivePanel.clock);
		view.revivePanel.fruit.transform.SetParent(view.revivePanel.mask[2].transform);
		view.revivePanel.clock.transform.localPosition = tmpV3;
		view.Shake(view.revivePanel.clock, 10f, 0.2f, false);
		Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.EatFruit);
		LeanTween.delayedCall(view.revivePanel.clock, 1f, () => { reviveAnimationOrder++; });
		yield return new WaitUntil(() => reviveAnimationOrder > 3);
		LeanTween.cancel(view.revivePanel.clock);
		view.revivePanel.fruit.transform.SetParent(view.revivePanel.mask[3].transform);
		view.revivePanel.clock.transform.localPosition = tmpV3;
		view.Shake(view.revivePanel.clock, 8f, 0.2f, false);
		Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.EatFruit);
		view.revivePanel.noBtnObj.SetActive(true);
		LeanTween.delayedCall(view.revivePanel.clock, 0.6f, () => { reviveAnimationOrder++; });
		yield return new WaitUntil(() => reviveAnimationOrder > 4);
		LeanTween.cancel(view.revivePanel.clock);
		view.revivePanel.fruit.transform.SetParent(view.revivePanel.mask[4].transform);
		view.revivePanel.clock.transform.localPosition = tmpV3;
		view.Shake(view.revivePanel.clock, 8f, 0.2f, false);
		Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.EatFruit);
		LeanTween.delayedCall(view.revivePanel.clock, 0.6f, () => { reviveAnimationOrder++; });
		yield return new WaitUntil(() => reviveAnimationOrder > 5);
		LeanTween.cancel(view.revivePanel.clock);
		view.revivePanel.fruit.transform.SetParent(view.revivePanel.mask[5].transform);
		view.revivePanel.clock.transform.localPosition = tmpV3;
		view.Shake(view.revivePanel.clock, 10f, 0.2f, false);
		Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.EatFruit);
		LeanTween.delayedCall(view.revivePanel.clock, 1f, () => { reviveAnimationOrder++; });
		yield return new WaitUntil(() => reviveAnimationOrder > 6);
		LeanTween.cancel(view.revivePanel.clock);
		view.revivePanel.fruit.transform.SetParent(view.revivePanel.mask[6].transform);
		view.revivePanel.clock.transform.localPosition = tmpV3;
		view.Shake(view.revivePanel.clock, 10f, 0.2f, false);
		Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.EatFruit);
		LeanTween.delayedCall(view.revivePanel.clock, 0.8f, () => { reviveAnimationOrder++; });
		yield return new WaitUntil(() => reviveAnimationOrder > 7);
		LeanTween.cancel(view.revivePanel.clock);
		view.revivePanel.fruit.transform.SetParent(view.revivePanel.mask[7].transform);
		view.revivePanel.clock.transform.localPosition = tmpV3;
		view.Shake(view.revivePanel.clock, 10f, 0.2f, false);
		Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.EatFruit);
		LeanTween.delayedCall(view.revivePanel.clock, 0.8f, () => { reviveAnimationOrder++; });
		yield return new WaitUntil(() => reviveAnimationOrder > 8);
		LeanTween.cancel(view.revivePanel.clock);
		view.revivePanel.fruit.transform.SetParent(view.revivePanel.mask[8].transform);
		view.revivePanel.clock.transform.localPosition = tmpV3;
		view.Shake(view.revivePanel.clock, 10f, 0.2f, false);
		Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.EatFruit);
		LeanTween.delayedCall(view.revivePanel.clock, 1f, () => { reviveAnimationOrder++; });
		yield return new WaitUntil(() => reviveAnimationOrder > 9);
		view.revivePanel.clock.transform.localPosition = tmpV3;
		LeanTween.cancel(view.revivePanel.clock);
		canRevivePass = true;
	}
	/// <summary>
	/// Shows the revive panel, logs a ReviveSession and waits for canRevivePass. It then plays the
	/// remaining mask steps 2 to 8 at 0.1s each. Example: a pass at step 4 plays masks 4 to 8.
	/// VideoRewarded_Revive stops this coroutine when a revive is granted.
	/// </summary>
	IEnumerator ShowRevivePanel()
	{
		view.revivePanel.self.SetActive(true);
		view.revivePanel.fruit.SetActive(true);
		view.revivePanel.yesBtnObj.SetActive(true);
		view.revivePanel.noBtnObj.SetActive(false);
		view.revivePanel.fruit.GetComponent<Image>().sprite = view.targetSetList[TechMgr.Datastore.GameDb.nowFruitOrder].mainObj.GetComponent<SpriteRenderer>().sprite;
		if (!TechMgr.Ad.HasVideo())
		{
			TechMgr.Ad.LoadVideo();
		}
		StartCoroutine("RevivePanel_EatFruitAnimation");
		TechMgr.Datastore.GameDb.reviveSessionList.Add(new ReviveSession
		{
			onAppTime = TechMgr.Stats.AccumAppTimeInSeconds,
			onStageTime = TechMgr.Datastore.GameDb.stageDataList[nowStageOrder].stageTimer,
			onStageOrder = nowStageOrder,
			failCount = TechMgr.Datastore.GameDb.stageDataList[nowStageOrder].failCount,
		});
		GameStatus.stayInScene = StayInScene.Revive;
		yield return new WaitUntil(() => canRevivePass);
		GameStatus.stayInScene = StayInScene.Null;
		view.revivePanel.yesBtnObj.SetActive(false);
		view.revivePanel.noBtnObj.SetActive(false);
		Scenes.ScreenLock(true);
		canRevivePass = false;
		LeanTween.cancel(view.revivePanel.clock);
		for (int i = 2; i < 9; i++)
		{
			if (reviveAnimationOrder < i + 1)
			{
				view.revivePanel.fruit.transform.SetParent(view.revivePanel.mask[i].transform);
				Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.EatFruit);
				yield return WaitFor.s0_1;
			}
		}
		view.revivePanel.fruit.transform.SetParent(view.revivePanel.clock.transform);
		view.revivePanel.fruit.SetActive(false);
		yield return WaitFor.s1;
		LeanTween.cancel(view.revivePanel.clock);
		view.revivePanel.self.SetActive(false);
		Scenes.ScreenLock(false);
		GameStatus.stayInScene = StayInScene.Fail;
	}
	/// <summary>
	/// Finds the boss by matching nowStageOrder to the stage list. itemOrderList maps the boss
	/// index to an item order, and item / 3 − 1 gives the knife set. Example: boss 0 gives 3, so
	/// set 0; boss 1 gives 9, so set 2. After isBossRewardShowing clears, the item flies to the
	/// store button and fades, and the panel is reset.
	/// </summary>
	IEnumerator ShowBossRewardPanel()
	{
		Scenes.ScreenLock(false);
		GameStatus.isBossRewardShowing = true;
		GameScene.view.bossRewardGroup.SetActive(true);
		GameScene.view.bossRewardGroup.GetComponent<Image>().color = new Color(0f, 0f, 0f, 239 / 255f);
		nowBossOrder = -1;
		for (int i = 0; i < OGTuner.globalParam.BossShowInStageNumList.Count; i++)
		{
			if (OGTuner.globalParam.BossShowInStageNumList[i] == nowStageOrder)
			{
				nowBossStage = OGTuner.globalParam.BossShowInStageNumList[i];
				nowBossOrder = i;
				break;
			}
		}
		GameScene.view.bossRewardText.text = "BOSS " + (nowBossOrder + 1).ToString() + " CLEARED";
		List<int> itemOrderList = new List<int> { 3, 9, 12, 21, 27, 6, 24, 18, 15, 30 };
		GameScene.view.bossRewardItem.transform.position = Vector3.zero;
		GameScene.view.bossRewardItem.transform.localScale = new Vector3(2f, 2f, 1f);
		GameScene.view.bossRewardItem.GetComponent<Image>().color = Color.white;
		GameScene.view.bossRewardItem.GetComponent<Image>().sprite = GameScene.view.knifeSetList[itemOrderList[nowBossOrder] / 3 - 1].color[2].GetComponent<SpriteRenderer>().sprite;
		GameScene.view.StartCoroutine("LightRotate", GameScene.view.bossRewardLight.transform);
		GameScene.view.bossRewardItem.transform.localPosition = new Vector3(GameScene.view.bossRewardItem.transform.position.x + 2000, GameScene.view.bossRewardItem.transform.position.y, GameScene.view.bossRewardItem.transform.position.z);
		LeanTween.moveX(GameScene.view.bossRewardItem, 0f, 0.25f).setEase(LeanTweenType.easeOutSine);
		LeanTween.scale(GameScene.view.bossRewardTapToUseTextObj, new Vector3(1.1f, 1.1f, 1f), 0.25f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong();
		LeanTween.scale(GameScene.view.bossRewardItem, new Vector3(1.9f, 1.9f, 1f), 0.25f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong();
		GameScene.storeView.itemBossViewList[itemOrderList[nowBossOrder] / 3 - 1].SetActive(false);
		GameStatus.stayInScene = StayInScene.BossReward;
		yield return new WaitUntil(() => { return !GameStatus.isBossRewardShowing; });
		GameStatus.stayInScene = StayInScene.Null;

		LeanTween.cancel(GameScene.view.bossRewardTapToUseTextObj);
		LeanTween.cancel(GameScene.view.bossRewardItem);
		GameScene.view.bossRewardItem.transform.SetParent(GameScene.view.tempGroup);
		LeanTween.move(GameScene.view.bossRewardItem, GameScene.storeView.enterBtn.transform.position, 0.6f).setEase(LeanTweenType.easeOutSine);
		LeanTween.scale(GameScene.view.bossRewardItem, new Vector3(0.5f, 0.5f, 1f), 0.5f).setEase(LeanTweenType.easeOutSine);
		LeanTween.alpha(GameScene.view.bossRewardItem.GetComponent<RectTransform>(), 0f, 0.5f).setEase(LeanTweenType.easeInSine);
		GameScene.view.bossRewardGroup.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
		GameScene.view.bossRewardGroup.SetActive(false);
		Scenes.ScreenLock(true);
		yield return new WaitForSeconds(0.5f);
		GameScene.view.bossRewardItem.transform.SetParent(GameScene.view.bossRewardGroup.transform);
		LeanTween.cancel(GameScene.view.bossRewardItem);
		GameScene.view.bossRewardTapToUseTextObj.transform.localScale = Vector3.one;
		GameScene.view.bossRewardItem.transform.localScale = new Vector3(2f, 2f, 1f);
		GameScene.view.StopCoroutine("LightRotate");
	}
}
