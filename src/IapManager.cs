/*
 * Drives the in-game purchase panel. Init fills in the prices and records the layout once.
 * OnOpenBtnDown slides the panel in and pauses the game, OnCloseBtnDown slides it out and resumes,
 * and OnItemBtnDown sends each button to video rewards, billing or restore by its index in
 * itemBtnList: 0 video, 1 to 3 coin packs, 4 remove ads, 5 restore. Each open appends an
 * IapSession to the saved game data, which the video button later marks. Each
 * Scenes.ScreenLock(true) here is released by a ScreenLock(false), either directly or in a tween
 * or delayed-call callback, and GameStatus.stayInScene is Null while animating, Iap once shown and
 * Game after closing.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class IapManager : MonoBehaviour {
	[HideInInspector] public Vector3 btnLPos;
	public GameObject group;
	public GameObject panel;
	public GameObject btn;
	public List<GameObject> itemBtnList;
	public List<Text> itemTextList;
	public List<GameObject> videoItemList;
	/// <summary>
	/// Resting local positions of videoItemList, filled by Init in the same order; OnOpenBtnDown
	/// restores them by index, so Init must run before the first open.
	/// </summary>
	private List<Vector3> videoItemLPosList = new List<Vector3>();
	/// <summary>
	/// True from the start of an open until the close fade finishes, which blocks a second open
	/// while the panel is animating or shown.
	/// </summary>
	private bool isPanelShowing;
	public bool canOpenPanel = true;
	public void Init () {
		// With ads disabled, the remove-ads button is greyed out and the third child of its parent
		// is hidden; tapping it then only releases the screen lock.
		if (!TechMgr.Datastore.GameDb.enableAds) {
			itemBtnList[4].GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
			itemBtnList[4].transform.GetChild(0).GetComponent<Text>().color = new Color(0.75f, 0.75f, 0.75f, 1.0f);
			itemBtnList[4].transform.parent.GetChild(2).gameObject.SetActive(false);
		}
		btnLPos = btn.transform.localPosition;
		//iOS yes, android no
		if (OGPlatform.IsIOS || OGPlatform.IsEditor) {
			itemBtnList[5].SetActive (true);
		}
		else {
			itemBtnList[5].SetActive (false);
		}
		itemTextList[1].text = OGTuner.globalParam.IapCoinPackCoinsList[0].ToString();
		itemTextList[2].text = OGTuner.globalParam.IapCoinPackCoinsList[1].ToString();
		itemTextList[3].text = OGTuner.globalParam.IapCoinPackCoinsList[2].ToString();
		// Reward coins are split into two digit texts: 25 gives "2" and "5", while 120 would give
		// "12" and "0".
		videoItemList[2].GetComponent<Text>().text = (OGTuner.globalParam.VideoRewardCoins / 10).ToString();
		videoItemList[3].GetComponent<Text>().text = (OGTuner.globalParam.VideoRewardCoins % 10).ToString();
		foreach (GameObject videoItem in videoItemList) {
			videoItemLPosList.Add(videoItem.transform.localPosition);
		}
	}
	//Down listener on open button
	public void OnOpenBtnDown () {
		if (!canOpenPanel) {
			return;
		}
		if (GameStatus.canSkipStoreTutorial && !isPanelShowing) {
			Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Button);
			isPanelShowing = true;
			GameStatus.stayInScene = StayInScene.Null;
			//reset panel local position
			for (int i = 0; i < videoItemList.Count; ++i) {
				// Restores each video item to its stored position so every open starts the bob
				// animation from the same layout.
				videoItemList[i].transform.localPosition = videoItemLPosList[i];
			}
			group.SetActive(true);
			Scenes.ScreenLock(true);
			GameScene.model.PauseAll();
			// Shifts the panel 2000 units right, then tweens it to x = 0 over 0.25 s while the
			// backdrop fades from clear to 0.9 alpha.
			panel.transform.localPosition = new Vector3(panel.transform.localPosition.x + 2000.0f, panel.transform.localPosition.y, panel.transform.localPosition.z);
			group.GetComponent<Image>().color = new Color(0, 0, 0, 0);
			LeanTween.moveLocalX(panel, 0.0f, 0.25f).setEase(LeanTweenType.easeOutSine);
			// The lock is released and the bob animation started only after the fade completes.
			LeanTween.alpha(group.GetComponent<RectTransform>(), 0.9f, 0.25f).setOnComplete(()=>{
				Scenes.ScreenLock(false);
				GameStatus.stayInScene = StayInScene.Iap;
				// Started by name so OnCloseBtnDown can stop it with StopCoroutine(string).
				StartCoroutine("FreeCoinAnimation");
			});
			// One session per open; the four purchase flags start false, and case 0 of
			// OnItemBtnDown marks the last entry of this list.
			TechMgr.Datastore.GameDb.iapSessionList.Add(new IapSession {openOnStageNum = GameScene.model.nowStageOrder,
										openOnHoldCoin = GameScene.model.coinHoldCount,
										itemPurchaseList = new List<bool>{false, false, false, false}});
			GameScene.view.coinText.color = Color.white;
		}
	}
	/// <summary>
	/// Loops until stopped: each video item in turn rises 10 units and returns over 0.1 s each way,
	/// with the next one starting 0.09 s later.
	/// </summary>
	System.Collections.IEnumerator FreeCoinAnimation () {
		while (true) {
			foreach (GameObject obj in GameScene.iapManager.videoItemList) {
				LeanTween.moveLocalY(obj, obj.transform.localPosition.y + 10.0f, 0.1f).setLoopPingPong(1);
				yield return new WaitForSeconds(0.09f);
			}
		}
	}
	//Down listener on close button
	public void OnCloseBtnDown () {
		Scenes.ScreenLock(true);
		GameStatus.stayInScene = StayInScene.Null;
		StopCoroutine("FreeCoinAnimation");
		GameScene.view.coinText.color = GameScene.view.UITextColor;
		// Slides the panel 2000 units right; the completion snaps x back to 0 and hides the group,
		// so the next open starts from the same place.
		LeanTween.moveLocalX(panel, panel.transform.localPosition.x + 2000.0f, 0.25f).setEase(LeanTweenType.easeInSine);
		LeanTween.alpha(group.GetComponent<RectTransform>(), 0.0f, 0.25f).setOnComplete(()=>{
			panel.transform.localPosition = new Vector3(0, panel.transform.localPosition.y, panel.transform.localPosition.z);
			Scenes.ScreenLock(false);
			GameStatus.stayInScene = StayInScene.Game;
			group.SetActive(false);
			// Resumes play only when neither the menu nor the store is also showing.
			if (!GameStatus.isMenuShowing && !GameStatus.isStoreShowing) {
				GameScene.model.ResumeAll();
			}
			isPanelShowing = false;
		});
		Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Button);
	}
	//Down listener on coin pack button
	public void OnItemBtnDown (int itemOrder) {
		Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Button);
		Scenes.ScreenLock(true);
		//animation, 0.1s move y, 10
		float fixY = itemBtnList[itemOrder].transform.localPosition.y;
		switch (itemOrder) {
		case 0:
			// Relies on OnOpenBtnDown having added a session; with an empty list this index would
			// be -1.
			TechMgr.Datastore.GameDb.iapSessionList[TechMgr.Datastore.GameDb.iapSessionList.Count - 1].isVideoBtnTapped = true;
			LeanTween.delayedCall(0.1f, ()=>{
				GameStatus.coinRewardType = CoinRewardType.Normal;
				GameStatus.videoRewardType = "Coin";
				// In the editor the reward coroutine runs directly; on devices the daily count is
				// checked against the remote limit before a video is shown or a reload is
				// requested.
				if (OGPlatform.IsEditor) {
					GameScene.model.StartCoroutine("VideoRewarded_Coin", OGTuner.globalParam.VideoRewardCoins);
				}
				else if (TechMgr.Datastore.GameDb.todayVideoShowCount < TechMgr.Remote.Config.AdVideoWatchLimitPerDay) {
					if (TechMgr.Ad.HasVideo()) {
						TechMgr.Ad.ShowVideo();
					}
					else {
						TechMgr.NativeHelper.ShowAlert("Video Unavailable", "Video is unavailable for now.\nPlease try again later.", "Okay", null);
						TechMgr.Ad.LoadVideo();
					}
				}
				else {
					TechMgr.NativeHelper.ShowAlert("Video Unavailable", "No video is available for today.\nPlease check again later.", "Okay", null);
				}
				Scenes.ScreenLock(false);
			});
			break;
		case 1:
		case 2:
		case 3:
			itemBtnList[itemOrder].transform.localPosition = new Vector3(itemBtnList[itemOrder].transform.localPosition.x, itemBtnList[itemOrder].transform.localPosition.y - 10.0f, itemBtnList[itemOrder].transform.localPosition.z);
			LeanTween.moveLocalY(itemBtnList[itemOrder], fixY, 0.1f);
			LeanTween.delayedCall(0.1f, ()=>{
				// Product ids: on Android they are "coin_pack_1" to "coin_pack_3"; other platforms
				// prefix OGKey.Sku and an underscore.
				TechMgr.Billing.PurchaseProduct((OGPlatform.IsAndroid ? "" : OGKey.Sku + "_") + "coin_pack_" + itemOrder);
				Scenes.ScreenLock(false);
			});
			break;
		case 4:
			if (TechMgr.Datastore.GameDb.enableAds) {
				itemBtnList[4].transform.localPosition = new Vector3(itemBtnList[4].transform.localPosition.x, itemBtnList[4].transform.localPosition.y - 10.0f, itemBtnList[4].transform.localPosition.z);
				LeanTween.moveLocalY(itemBtnList[4], fixY, 0.1f);
				LeanTween.delayedCall(0.1f, ()=>{
					TechMgr.Billing.PurchaseProduct((OGPlatform.IsAndroid ? "" : OGKey.Sku + "_") + "remove_ads");
					Scenes.ScreenLock(false);
				});
			}
			else {
				Scenes.ScreenLock(false);
			}
			break;
		case 5:
			// Restore is also gated on enableAds, so with ads disabled the tap only releases the
			// lock.
			if (TechMgr.Datastore.GameDb.enableAds) {
				itemBtnList[5].transform.localPosition = new Vector3(itemBtnList[5].transform.localPosition.x, itemBtnList[5].transform.localPosition.y - 10.0f, itemBtnList[5].transform.localPosition.z);
				LeanTween.moveLocalY(itemBtnList[5], fixY, 0.1f);
				LeanTween.delayedCall(0.1f, ()=>{
					TechMgr.Billing.RestorePurchases();
					Scenes.ScreenLock(false);
				});
			}
			else {
				Scenes.ScreenLock(false);
			}
			break;
		}
	}
}
