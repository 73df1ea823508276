/*
 * Handles the player's taps in the store, its reminder banner and the worm coin offer, turning
 * each tap into changes on the shared store model and view and into records in the persistent game
 * database. A store-button or reminder tap opens the store. Tab taps swap the visible panel. Frame
 * taps either select an owned item, offer a purchase, or explain a boss-locked knife. The buy
 * handler either deducts coins, marks the frame sold, logs analytics and saves to disk, or shakes
 * the coin display and offers a reward video when coins fall short. Several handlers write into
 * the last entry of storeSessionList, so an entry must exist before the store is used.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using _CSM = Singleton<GameMgr>;

/// <summary>
/// Keeps no store state of its own apart from xTmp: View and Model forward to static fields on
/// GameScene, so every instance of this component reads and writes the same store view and model.
/// </summary>
public class StoreController : MonoBehaviour {

	/// <summary>
	/// Setting View replaces GameScene.storeView for all code that reads it, not just for this
	/// component.
	/// </summary>
	StoreView View
	{
		get{return GameScene.storeView;}
		set{GameScene.storeView = value;}
	}
	/// <summary>
	/// Like View, Model is only a pass-through to the static GameScene.storeModel.
	/// </summary>
	StoreModel Model
	{
		get{return GameScene.storeModel;}
		set{GameScene.storeModel = value;}
	}
	/// <summary>
	/// Picks the sold-flag list for the tab in Model.nowTag. The getter falls back to the wall list
	/// for any tag other than Fruit or Knife, while the setter writes only for the three named
	/// tags. Because a List is returned by reference, element writes through the getter change the
	/// database list itself.
	/// </summary>
	List<bool> isSoldNowFrame
	{
		get
		{
			switch(Model.nowTag)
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
			switch(Model.nowTag)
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
	/// Holds the banner's bounce target (its current x plus 40) computed in OnReminderPointerDown;
	/// it is read only within that call.
	/// </summary>
	float xTmp;



	/// <summary>
	/// 點擊商店圖標事件
	/// </summary>
	public void OnStoreBtnDown()
	{
		// All three conditions must hold, otherwise the tap is ignored entirely, without even the
		// click sound.
		if(!GameStatus.isIntroShowing && GameStatus.canOpenStore && Model.canOpenStore)
		{
			_CSM.Instance.Audios.PlaySfx(_CSM.Instance.Audios.Button);
			// The screen is locked here and not unlocked anywhere in this method.
			Scenes.ScreenLock(true);
			View.btnNotice.SetActive(false);
			// Cancelling first stops a running tween on the button from moving it again after its
			// offsets are set to the fixed values below.
			LeanTween.cancel(View.enterBtn);
			View.enterBtn.GetComponent<RectTransform>().offsetMax = new Vector2(229f, 222f);
			View.enterBtn.GetComponent<RectTransform>().offsetMin = new Vector2(-5f, 0f);

			// Entry 0: the store button. The reminder opens with entry 1.
			Model.OpenStore(0);
			// Set only after OpenStore has been called, so code reading isStoreShowing sees it
			// once opening has begun.
			GameStatus.isStoreShowing = true;
		}
	}

	/// <summary>
	/// 點擊提示文字事件
	/// </summary>
	public void OnNewItemPointerDown()
	{
		// Only raises the model flag; nothing is hidden in this handler.
		Model.canHideNewItem = true;
	}

	/// <summary>
	/// 點擊類別鍵事件
	/// </summary>
	/// <param name="selectTag">Select tag.</param>
	public void OnTagDown(int selectTag)
	{
		_CSM.Instance.Audios.PlaySfx(_CSM.Instance.Audios.Button);
		// selectTag is used both as a storeTab index and, cast below, as a NowStoreTag value, so
		// the tab order must match the enum order. A value matching no tab leaves every tab
		// unhighlighted.
		for(int i = 0; i < View.storeTab.Length; i++)
		{
			View.storeTab[i].baseObj.SetActive((i == selectTag));
			View.storeTab[i].tagText.color = (i == selectTag) ? View.selectTabColor : Color.white;
		}
		Model.nowTag = (NowStoreTag)selectTag;

		// All three panels are hidden first and the switch re-enables one, pointing the ScrollRect
		// at its RectTransform, so at most one panel is visible; a tag outside Fruit, Knife and
		// Wall leaves none shown.
		View.fruitPanel.SetActive(false);
		View.knifePanel.SetActive(false);
		View.wallPanel.SetActive(false);
		switch(Model.nowTag)
		{
			case NowStoreTag.Fruit:
				View.fruitPanel.SetActive(true);
				View.scrollView.content = View.fruitPanelRT;
				break;
			case NowStoreTag.Knife:
				View.knifePanel.SetActive(true);
				View.scrollView.content = View.knifePanelRT;
				break;
			case NowStoreTag.Wall:
				View.wallPanel.SetActive(true);
				View.scrollView.content = View.wallPanelRT;
				break;
		}
		// selectedNowFrame is used as an index into nowFrameList, so it must be in range for the
		// list the model now holds.
		Model.SelectFrameSwitch(Model.nowFrameList[Model.selectedNowFrame].self.transform);
		Model.HideBtn();

		// On tab 1 the new marker and its shadow are placed at x = 3 with their stored y and shown
		// until isStoreTagActived[1] is set; after that they are destroyed and the model's
		// TabTutorial coroutine is stopped.
		if(selectTag == 1)
		{
			if(!Model.isStoreTagActived[1])
			{
				View.newTag.transform.position = new Vector3(3f, Model.newTagPos.y, 0.0f);
				View.newTagShadow.transform.position = new Vector3(3f, Model.newTagShadowPos.y, 0.0f);
				View.newTag.SetActive(true);
				View.newTagShadow.SetActive(true);
			}
			else
			{
				// Unity objects compare equal to null once destroyed, so later visits to tab 1
				// skip the stop and destroy calls.
				if(View.newTag != null)
				{
					Model.StopCoroutine("TabTutorial");
					Object.Destroy(View.newTag);
					Object.Destroy(View.newTagShadow);
				}
			}
			if(!Model.isStoreTagActived[0])
			{
				Model.isStoreTagActived[0] = true;
			}
		}
		else if(selectTag == 2)
		{
			if(!Model.isStoreTagActived[1])
			{
				Model.isStoreTagActived[1] = true;
			}
			if(Model.isStoreTagActived[0])
			{
				StopCoroutine("TabTutorial");
				Object.Destroy(View.newTag);
				Object.Destroy(View.newTagShadow);
			}
		}

		// Marks the latest store session as having changed tab; this indexes Count - 1 and so
		// throws if storeSessionList is empty.
		TechMgr.Datastore.GameDb.storeSessionList[TechMgr.Datastore.GameDb.storeSessionList.Count-1].isChangedTag = true;
		// Syncing the clicked frame to the selected one makes a following tap on the selected
		// frame count as a second tap in OnFrameDown.
		Model.clickedNowFrameOrder = Model.selectedNowFrame;
		Model.SwitchTick();
	}

	/// <summary>
	/// 道具拍事件
	/// </summary>
	/// <param name="clickedFrameOrder">Clicked frame order.</param>
	public void OnFrameDown(int clickedFrameOrder)
	{
		// Frames whose sku is the text "Null" are ignored, with no sound and no state change.
		if(Model.nowFrameList[clickedFrameOrder].sku != "Null")
		{
			if(Model.nowFrameList[clickedFrameOrder].isSold || !Model.nowFrameList[clickedFrameOrder].isSold)
			{
				// The highlight moves only to a frame other than the last clicked one, and to
				// frame 0 only when its sold flag is set; for example, tapping frame 0 while
				// isSoldNowFrame[0] is false leaves the highlight where it was.
				if(clickedFrameOrder > 0 || isSoldNowFrame[0])
				{
					if(clickedFrameOrder != Model.clickedNowFrameOrder)
					{
						Model.SelectFrameSwitch(Model.nowFrameList[clickedFrameOrder].self.transform);
					}
				}
			}

			_CSM.Instance.Audios.PlaySfx(_CSM.Instance.Audios.Button);
			// For an owned item, a second tap on the same frame locks the screen and closes the
			// store, while a first tap shows the select button.
			if(Model.nowFrameList[clickedFrameOrder].isSold)
			{
				if(clickedFrameOrder == Model.clickedNowFrameOrder)
				{
					Scenes.ScreenLock(true);
					Model.StartCoroutine("CloseStore");
					Model.SwitchTick();
				}
				else
				{
					Model.ShowSelectBtn();
				}
				// Both the clicked and the selected order are updated, so a further tap on this
				// frame takes the close branch above.
				Model.clickedNowFrameOrder = clickedFrameOrder;

				Model.selectedNowFrame = clickedFrameOrder;
				Model.SelectAnimation(Model.nowFrameList[clickedFrameOrder].self.transform);
				// Records the chosen order and sku in the latest store session under the current
				// tab's fields.
				switch(Model.nowTag)
				{
					case NowStoreTag.Fruit:
						TechMgr.Datastore.GameDb.storeSessionList[TechMgr.Datastore.GameDb.storeSessionList.Count-1].fruitFrame_ChangeOrder = Model.selectedNowFrame;
						TechMgr.Datastore.GameDb.storeSessionList[TechMgr.Datastore.GameDb.storeSessionList.Count-1].fruitFrame_ChangeSku = Model.nowFrameList[clickedFrameOrder].sku;
						break;
					case NowStoreTag.Knife:
						TechMgr.Datastore.GameDb.storeSessionList[TechMgr.Datastore.GameDb.storeSessionList.Count-1].knifeFrame_ChangeOrder = Model.selectedNowFrame;
						TechMgr.Datastore.GameDb.storeSessionList[TechMgr.Datastore.GameDb.storeSessionList.Count-1].knifeFrame_ChangeSku = Model.nowFrameList[clickedFrameOrder].sku;
						break;
					case NowStoreTag.Wall:
						TechMgr.Datastore.GameDb.storeSessionList[TechMgr.Datastore.GameDb.storeSessionList.Count-1].wallFrame_ChangeOrder = Model.selectedNowFrame;
						TechMgr.Datastore.GameDb.storeSessionList[TechMgr.Datastore.GameDb.storeSessionList.Count-1].wallFrame_ChangeSku = Model.nowFrameList[clickedFrameOrder].sku;
						break;
				}
			}
			else
			{
				// Unsold frame 0 never reacts beyond the click sound.
				if(clickedFrameOrder > 0)
				{
					// Knife frames at multiples of 3 show an unlock alert whose stage number comes
					// from BossShowInStageNumList. The frame-to-boss mapping is not in order: for
					// example, frame 6 reads index 5 (Boss 6) and frame 24 reads index 6. A
					// multiple of 3 that is not listed shows nothing. This branch does not update
					// clickedNowFrameOrder, so tapping again repeats the alert instead of buying.
					if(Model.nowTag == NowStoreTag.Knife && clickedFrameOrder % 3 == 0)
					{
						switch(clickedFrameOrder)
						{
							case 3:
								TechMgr.NativeHelper.ShowAlert("Locked", "Clear level " + OGTuner.globalParam.BossShowInStageNumList[0] + " (Boss 1) to unlock this knife for free!", "Okay");
								break;
							case 9:
								TechMgr.NativeHelper.ShowAlert("Locked", "Clear level " + OGTuner.globalParam.BossShowInStageNumList[1] + " (Boss 2) to unlock this knife for free!", "Okay");
								break;
							case 12:
								TechMgr.NativeHelper.ShowAlert("Locked", "Clear level " + OGTuner.globalParam.BossShowInStageNumList[2] + " (Boss 3) to unlock this knife for free!", "Okay");
								break;
							case 21:
								TechMgr.NativeHelper.ShowAlert("Locked", "Clear level " + OGTuner.globalParam.BossShowInStageNumList[3] + " (Boss 4) to unlock this knife for free!", "Okay");
								break;
							case 27:
								TechMgr.NativeHelper.ShowAlert("Locked", "Clear level " + OGTuner.globalParam.BossShowInStageNumList[4] + " (Boss 5) to unlock this knife for free!", "Okay");
								break;
							case 6:
								TechMgr.NativeHelper.ShowAlert("Locked", "Clear level " + OGTuner.globalParam.BossShowInStageNumList[5] + " (Boss 6) to unlock this knife for free!", "Okay");
								break;
							case 24:
								TechMgr.NativeHelper.ShowAlert("Locked", "Clear level " + OGTuner.globalParam.BossShowInStageNumList[6] + " (Boss 7) to unlock this knife for free!", "Okay");
								break;
							case 18:
								TechMgr.NativeHelper.ShowAlert("Locked", "Clear level " + OGTuner.globalParam.BossShowInStageNumList[7] + " (Boss 8) to unlock this knife for free!", "Okay");
								break;
							case 15:
								TechMgr.NativeHelper.ShowAlert("Locked", "Clear level " + OGTuner.globalParam.BossShowInStageNumList[8] + " (Boss 9) to unlock this knife for free!", "Okay");
								break;
							case 30:
								TechMgr.NativeHelper.ShowAlert("Locked", "Clear level " + OGTuner.globalParam.BossShowInStageNumList[9] + " (Boss 10) to unlock this knife for free!", "Okay");
								break;
							case 28:
								break;
							case 29:
								break;
						}
					}
					else
					{
						// A second tap on the same unsold frame buys it directly, with no separate
						// buy-button press.
						if(clickedFrameOrder == Model.clickedNowFrameOrder)
						{
							OnBuyBtnDown();
						}
						else if(clickedFrameOrder > 0)
						{
							// The hint box is placed 1.2 world units above the tapped frame.
							View.dialogBox.transform.position = new Vector3(Model.nowFrameList[clickedFrameOrder].self.transform.position.x,
																				Model.nowFrameList[clickedFrameOrder].self.transform.position.y + 1.2f,
																				0);
							// The hint fades in to 0.8 alpha only while the player holds 3 or
							// fewer items in total across all three categories. The same threshold
							// is used in OnBuyBtnDown and OnScrollValueChange.
							if(TechMgr.Datastore.GameDb.holdFruitCount + TechMgr.Datastore.GameDb.holdKnifeCount + TechMgr.Datastore.GameDb.holdWallCount <= 3)
							{
								LeanTween.alpha(View.dialogBox.GetComponent<RectTransform>(), 0.8f, 0.5f);
							    LeanTween.textAlpha(View.dialogText.GetComponent<RectTransform>(), 0.8f, 0.5f);
							}
							Model.ShowBuyBtn();
						}
						else
						{
							Model.HideBtn();
						}

						// Stored so that the next tap on this frame is treated as a second tap and
						// buys.
						Model.clickedNowFrameOrder = clickedFrameOrder;
					}
				}
			}
		}
	}

	/// <summary>
	/// 點擊購買按鈕事件
	/// </summary>
	public void OnBuyBtnDown()
	{
		// Locked at entry; on the short-of-coins path the last tween callback below releases it.
		Scenes.ScreenLock(true);
		// Fades the hint out under the same 3-item threshold used to show it.
		if(TechMgr.Datastore.GameDb.holdFruitCount + TechMgr.Datastore.GameDb.holdKnifeCount + TechMgr.Datastore.GameDb.holdWallCount <= 3)
		{
			LeanTween.alpha(View.dialogBox.GetComponent<RectTransform>(), 0, 0.5f);
		    LeanTween.textAlpha(View.dialogText.GetComponent<RectTransform>(), 0, 0.5f);
		}
		// The price of the last clicked frame is compared with the coin balance; an equal balance
		// is enough to buy.
		if(GameScene.model.coinHoldCount < Model.nowFrameList[Model.clickedNowFrameOrder].price)
        {
			// 播音效
            _CSM.Instance.Audios.PlaySfx(_CSM.Instance.Audios.Fail);
            // 彈跳動畫
            LeanTween.scale(View.BuyBtnGroupObj, new Vector3(1.4f, 1.4f, 1f), 0.05f).setEase(LeanTweenType.easeOutSine).setOnComplete(() => {
                // The button group bumps to 1.4 scale and settles at 1.3.
                LeanTween.scale(View.BuyBtnGroupObj, new Vector3(1.3f, 1.3f, 1f), 0.1f).setEase(LeanTweenType.easeInSine);
            });

            // The coin text group bounces on Y by +12, -12, +6 and -6, each step reading the
            // position at the moment it starts; the screen unlock waits for the last step.
            LeanTween.moveLocalY(GameScene.view.coinTextGroup, GameScene.view.coinTextGroup.transform.localPosition.y + 12.0f, 0.04f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(1).setOnComplete(() =>
            {
                LeanTween.moveLocalY(GameScene.view.coinTextGroup, GameScene.view.coinTextGroup.transform.localPosition.y - 12.0f, 0.04f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(1).setOnComplete(() =>
                {
                    LeanTween.moveLocalY(GameScene.view.coinTextGroup, GameScene.view.coinTextGroup.transform.localPosition.y + 6.0f, 0.02f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(1).setOnComplete(() =>
                    {
                        LeanTween.moveLocalY(GameScene.view.coinTextGroup, GameScene.view.coinTextGroup.transform.localPosition.y - 6.0f, 0.02f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(1).setOnComplete(() =>
                        {
                            Scenes.ScreenLock(false);
                        });
                    });
                });
            });

            // A parallel shake on X uses the same offsets but does not touch the screen lock.
            LeanTween.moveLocalX(GameScene.view.coinTextGroup, GameScene.view.coinTextGroup.transform.localPosition.x + 12.0f, 0.02f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(1).setOnComplete(() =>
            {
                LeanTween.moveLocalX(GameScene.view.coinTextGroup, GameScene.view.coinTextGroup.transform.localPosition.x - 12.0f, 0.04f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(1).setOnComplete(() =>
                {
                    LeanTween.moveLocalX(GameScene.view.coinTextGroup, GameScene.view.coinTextGroup.transform.localPosition.x + 6.0f, 0.02f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(1).setOnComplete(() =>
                    {
                        LeanTween.moveLocalX(GameScene.view.coinTextGroup, GameScene.view.coinTextGroup.transform.localPosition.x - 6.0f, 0.02f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(1);
                    });
                });
            });

            // The coin base shakes in the opposite direction to the coin text group on both axes.
            LeanTween.moveLocalY(View.coinBase, View.coinBase.transform.localPosition.y - 12.0f, 0.04f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(1).setOnComplete(() =>
            {
                LeanTween.moveLocalY(View.coinBase, View.coinBase.transform.localPosition.y + 12.0f, 0.04f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(1).setOnComplete(() =>
                {
                    LeanTween.moveLocalY(View.coinBase, View.coinBase.transform.localPosition.y - 6.0f, 0.02f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(1).setOnComplete(() =>
                    {
                        LeanTween.moveLocalY(View.coinBase, View.coinBase.transform.localPosition.y + 6.0f, 0.02f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(1);
                    });
                });
            });
            LeanTween.moveLocalX(View.coinBase, View.coinBase.transform.localPosition.x - 12.0f, 0.02f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(1).setOnComplete(() =>
            {
                LeanTween.moveLocalX(View.coinBase, View.coinBase.transform.localPosition.x + 12.0f, 0.04f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(1).setOnComplete(() =>
                {
                    LeanTween.moveLocalX(View.coinBase, View.coinBase.transform.localPosition.x - 6.0f, 0.02f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(1).setOnComplete(() =>
                    {
                        LeanTween.moveLocalX(View.coinBase, View.coinBase.transform.localPosition.x + 6.0f, 0.02f).setEase(LeanTweenType.easeOutSine).setLoopPingPong(1);
                    });
                });
            });

            // The screen is locked again before the alert, which is raised 0.2 s later from the
            // delayed call below.
            Scenes.ScreenLock(true);
            LeanTween.delayedCall(0.2f, (() =>
            {
                // A not-enough-coin record is appended with app time, stage timer and stage order;
                // the dismiss callback then updates that same last entry.
                TechMgr.Datastore.GameDb.notEnoughCoinSessionList.Add(new NotEnoughCoinSession() { onAppTime = TechMgr.Stats.AccumAppTimeInSeconds, onStageTime = TechMgr.Datastore.GameDb.stageDataList[GameScene.model.nowStageOrder].stageTimer, onStageOrder = GameScene.model.nowStageOrder });
                // The reward type is set before the alert is shown, so the model's dismiss handler
                // sees "Coin".
                GameStatus.videoRewardType = "Coin";
                TechMgr.NativeHelper.ShowAlert("No enough coins!", "Uh-oh, you don’t have enough coins to buy this item.\nWatch a video to get " + OGTuner.globalParam.VideoRewardCoins.ToString() + " free coins!", "Not Now", "Sure!",
                new OnAlertDismissedDelegate((int value) =>
                {
                    // A button value of 1 is recorded as a yes before the value is handed on to
                    // the store model.
                    TechMgr.Datastore.GameDb.notEnoughCoinSessionList[TechMgr.Datastore.GameDb.notEnoughCoinSessionList.Count - 1].isSelectYes = (value == 1);
                    GameScene.storeModel.OnAlertDismissedDelegate(value);
                }));
            }));
        }
		else
		{
			// Removes only the first locked price equal to this item's price; nothing is removed
			// if none matches, and other items with the same price stay in the list.
			for(int i = 0; i < Model.lockedItemPriceList.Count; i++)
			{
				if(Model.lockedItemPriceList[i] == Model.nowFrameList[Model.clickedNowFrameOrder].price)
				{
					Model.lockedItemPriceList.RemoveAt(i);
					break;
				}
			}

			// Each tab runs the same steps on its own lists. Fruit and knife clear the material on
			// child 1 of the item object, whereas wall clears it on the item object itself.
			switch(Model.nowTag)
			{
				case NowStoreTag.Fruit:
					TechMgr.Datastore.GameDb.holdFruitCount += 1;
					View.fruitFrameList[Model.clickedNowFrameOrder].itemObj.transform.GetChild(1).GetComponent<Image>().material = null;
					View.fruitFrameList[Model.clickedNowFrameOrder].isSold = true;
					TechMgr.Datastore.GameDb.fruitUnlockCount += 1;
					// The analytics entry is added before coins are deducted, so
					// unlockOnCoinBalanceBefore holds the balance from before the purchase.
					TechMgr.Datastore.GameDb.itemAnalyticsList.Add(new ItemAnalytics(){
						itemType = "Fruit",
						sku = Model.nowFrameList[Model.clickedNowFrameOrder].sku,
						price = View.fruitFrameList[Model.clickedNowFrameOrder].price,
						unlockOnAppTime = (int)TechMgr.Stats.AppTimeInSeconds,
						unlockOnStageOrder = TechMgr.Datastore.GameDb.nowStageOrder,
						unlockOnCoinBalanceBefore = GameScene.model.coinHoldCount,
						unlockOnStoreSessionNum = TechMgr.Datastore.GameDb.storeSessionList.Count-1
					});
					// itemAnalyticsOrder is the index of the entry just appended, and the usage
					// counters start from zero for the new item.
					TechMgr.Datastore.GameDb.fruitFrameDataList[Model.clickedNowFrameOrder].itemAnalyticsOrder = TechMgr.Datastore.GameDb.itemAnalyticsList.Count-1;
					TechMgr.Datastore.GameDb.fruitFrameDataList[Model.clickedNowFrameOrder].itemUsageDuration = 0;
					TechMgr.Datastore.GameDb.fruitFrameDataList[Model.clickedNowFrameOrder].itemUsageNumOfStages = 0;
					Model.SetSoldFrame(View.fruitFrameList[Model.clickedNowFrameOrder]);
					
					Model.selectedNowFrame = Model.clickedNowFrameOrder;
					
					// Only at this point is the coin balance reduced, using the price stored on
					// the view's frame.
					GameScene.model.coinHoldCount -= View.fruitFrameList[Model.clickedNowFrameOrder].price;
					TechMgr.Datastore.GameDb.isSoldFruitFrame[Model.clickedNowFrameOrder] = true;

					// Renaming the item object to its sku keeps the object name equal to the
					// item's sku once it is owned.
					View.fruitFrameList[Model.clickedNowFrameOrder].itemObj.name = View.fruitFrameList[Model.clickedNowFrameOrder].sku;

					// Starts the model's ShowNewItem coroutine by name, passing the bought frame.
					Model.StartCoroutine("ShowNewItem", View.fruitFrameList[Model.clickedNowFrameOrder]);
					// The bought order and sku are appended to the latest store session for this
					// tab.
					TechMgr.Datastore.GameDb.storeSessionList[TechMgr.Datastore.GameDb.storeSessionList.Count-1].fruitFrame_BuyOrderList.Add(Model.clickedNowFrameOrder);
					TechMgr.Datastore.GameDb.storeSessionList[TechMgr.Datastore.GameDb.storeSessionList.Count-1].fruitFrame_BuySkuList.Add(Model.nowFrameList[Model.clickedNowFrameOrder].sku);
					break;
				case NowStoreTag.Knife:
					TechMgr.Datastore.GameDb.holdKnifeCount += 1;
					View.knifeFrameList[Model.clickedNowFrameOrder].itemObj.transform.GetChild(1).GetComponent<Image>().material = null;
					View.knifeFrameList[Model.clickedNowFrameOrder].isSold = true;
					TechMgr.Datastore.GameDb.knifeUnlockCount += 1;
					TechMgr.Datastore.GameDb.itemAnalyticsList.Add(new ItemAnalytics(){
						itemType = "Knife",
						sku = Model.nowFrameList[Model.clickedNowFrameOrder].sku,
						price = View.knifeFrameList[Model.clickedNowFrameOrder].price,
						unlockOnAppTime = (int)TechMgr.Stats.AppTimeInSeconds,
						unlockOnStageOrder = TechMgr.Datastore.GameDb.nowStageOrder,
						unlockOnCoinBalanceBefore = GameScene.model.coinHoldCount,
						unlockOnStoreSessionNum = TechMgr.Datastore.GameDb.storeSessionList.Count-1
					});
					TechMgr.Datastore.GameDb.knifeFrameDataList[Model.clickedNowFrameOrder].itemAnalyticsOrder = TechMgr.Datastore.GameDb.itemAnalyticsList.Count-1;
					TechMgr.Datastore.GameDb.knifeFrameDataList[Model.clickedNowFrameOrder].itemUsageDuration = 0;
					TechMgr.Datastore.GameDb.knifeFrameDataList[Model.clickedNowFrameOrder].itemUsageNumOfStages = 0;
					Model.SetSoldFrame(View.knifeFrameList[Model.clickedNowFrameOrder]);
					
					Model.selectedNowFrame = Model.clickedNowFrameOrder;
					
					GameScene.model.coinHoldCount -= View.knifeFrameList[Model.clickedNowFrameOrder].price;
					TechMgr.Datastore.GameDb.isSoldKnifeFrame[Model.clickedNowFrameOrder] = true;

					View.knifeFrameList[Model.clickedNowFrameOrder].itemObj.name = View.knifeFrameList[Model.clickedNowFrameOrder].sku;

					Model.StartCoroutine("ShowNewItem", View.knifeFrameList[Model.clickedNowFrameOrder]);
					TechMgr.Datastore.GameDb.storeSessionList[TechMgr.Datastore.GameDb.storeSessionList.Count-1].knifeFrame_BuyOrderList.Add(Model.clickedNowFrameOrder);
					TechMgr.Datastore.GameDb.storeSessionList[TechMgr.Datastore.GameDb.storeSessionList.Count-1].knifeFrame_BuySkuList.Add(Model.nowFrameList[Model.clickedNowFrameOrder].sku);
					break;
				case NowStoreTag.Wall:
					TechMgr.Datastore.GameDb.holdWallCount += 1;
					View.wallFrameList[Model.clickedNowFrameOrder].itemObj.GetComponent<Image>().material = null;
					View.wallFrameList[Model.clickedNowFrameOrder].isSold = true;
					TechMgr.Datastore.GameDb.wallUnlockCount += 1;
					TechMgr.Datastore.GameDb.itemAnalyticsList.Add(new ItemAnalytics(){
						itemType = "Wall",
						sku = Model.nowFrameList[Model.clickedNowFrameOrder].sku,
						price = View.wallFrameList[Model.clickedNowFrameOrder].price,
						unlockOnAppTime = (int)TechMgr.Stats.AppTimeInSeconds,
						unlockOnStageOrder = TechMgr.Datastore.GameDb.nowStageOrder,
						unlockOnCoinBalanceBefore = GameScene.model.coinHoldCount,
						unlockOnStoreSessionNum = TechMgr.Datastore.GameDb.storeSessionList.Count-1
					});
					TechMgr.Datastore.GameDb.wallFrameDataList[Model.clickedNowFrameOrder].itemAnalyticsOrder = TechMgr.Datastore.GameDb.itemAnalyticsList.Count-1;
					TechMgr.Datastore.GameDb.wallFrameDataList[Model.clickedNowFrameOrder].itemUsageDuration = 0;
					TechMgr.Datastore.GameDb.wallFrameDataList[Model.clickedNowFrameOrder].itemUsageNumOfStages = 0;
					Model.SetSoldFrame(View.wallFrameList[Model.clickedNowFrameOrder]);
					
					Model.selectedNowFrame = Model.clickedNowFrameOrder;
					
					GameScene.model.coinHoldCount -= View.wallFrameList[Model.clickedNowFrameOrder].price;
					TechMgr.Datastore.GameDb.isSoldWallFrame[Model.clickedNowFrameOrder] = true;

					View.wallFrameList[Model.clickedNowFrameOrder].itemObj.name = View.wallFrameList[Model.clickedNowFrameOrder].sku;

					Model.StartCoroutine("ShowNewItem", View.wallFrameList[Model.clickedNowFrameOrder]);
					TechMgr.Datastore.GameDb.storeSessionList[TechMgr.Datastore.GameDb.storeSessionList.Count-1].wallFrame_BuyOrderList.Add(Model.clickedNowFrameOrder);
					TechMgr.Datastore.GameDb.storeSessionList[TechMgr.Datastore.GameDb.storeSessionList.Count-1].wallFrame_BuySkuList.Add(Model.nowFrameList[Model.clickedNowFrameOrder].sku);
					break;
			}

			// If the holdings total is still 3 or fewer after this purchase, the scroll listener
			// that hides the hint is removed.
			if(TechMgr.Datastore.GameDb.holdFruitCount + TechMgr.Datastore.GameDb.holdKnifeCount + TechMgr.Datastore.GameDb.holdWallCount <= 3)
			{
				View.scrollView.onValueChanged.RemoveListener(OnScrollValueChange);
			}

			_CSM.Instance.Audios.PlaySfx(_CSM.Instance.Audios.Unlock);
			// The name shown comes from Model.selectedItem, not from the frame just bought.
			View.itemNameText.text = Model.selectedItem.name;
			// Saves the database after the sold flags, counts, analytics and session records above
			// have been updated.
			TechMgr.Datastore.SaveGameDbToDisk();
			Model.HideBtn();
		}
	}

	/// <summary>
	/// 點擊選擇按鈕事件
	/// </summary>
	public void OnSelectBtnDown()
	{
		// Records are written after the close starts. The order comes from selectedNowFrame and
		// the sku from clickedNowFrameOrder, which OnFrameDown sets to the same frame before the
		// select button is shown.
		Model.StartCoroutine("CloseStore");
		Model.SwitchTick();
		switch(Model.nowTag)
		{
			case NowStoreTag.Fruit:
				TechMgr.Datastore.GameDb.storeSessionList[TechMgr.Datastore.GameDb.storeSessionList.Count-1].fruitFrame_ChangeOrder = Model.selectedNowFrame;
				TechMgr.Datastore.GameDb.storeSessionList[TechMgr.Datastore.GameDb.storeSessionList.Count-1].fruitFrame_ChangeSku = Model.nowFrameList[Model.clickedNowFrameOrder].sku;
				break;
			case NowStoreTag.Knife:
				TechMgr.Datastore.GameDb.storeSessionList[TechMgr.Datastore.GameDb.storeSessionList.Count-1].knifeFrame_ChangeOrder = Model.selectedNowFrame;
				TechMgr.Datastore.GameDb.storeSessionList[TechMgr.Datastore.GameDb.storeSessionList.Count-1].knifeFrame_ChangeSku = Model.nowFrameList[Model.clickedNowFrameOrder].sku;
				break;
			case NowStoreTag.Wall:
				TechMgr.Datastore.GameDb.storeSessionList[TechMgr.Datastore.GameDb.storeSessionList.Count-1].wallFrame_ChangeOrder = Model.selectedNowFrame;
				TechMgr.Datastore.GameDb.storeSessionList[TechMgr.Datastore.GameDb.storeSessionList.Count-1].wallFrame_ChangeSku = Model.nowFrameList[Model.clickedNowFrameOrder].sku;
				break;
		}
	}

	/// <summary>
	/// 點擊放棄按鈕事件
	/// </summary>
	public void OnReminderPointerDown(bool isOpenStore)
	{
		_CSM.Instance.Audios.PlaySfx(_CSM.Instance.Audios.Button);
		Scenes.ScreenLock(true);
		// The player's choice is appended to reminderSelectedList before any animation runs.
		TechMgr.Datastore.GameDb.reminderSelectedList.Add(isOpenStore);
		LeanTween.cancel(View.reminderItem);
		// The banner first nudges 40 units right over 0.15 s, then slides to Model.bannerObjX over
		// 0.4 s, and the group is hidden when the slide ends; for example, x = 100 goes to 140 and
		// then to bannerObjX.
		xTmp = View.reminder.bannerObj.transform.localPosition.x + 40.0f;
		LeanTween.moveLocalX(View.reminder.bannerObj, xTmp, 0.15f).setEase(LeanTweenType.easeOutSine).setOnComplete(()=>
        {
        	LeanTween.moveLocalX(View.reminder.bannerObj, Model.bannerObjX, 0.4f).setEase(LeanTweenType.easeInSine).setOnComplete(()=>
	        {
	        	View.reminder.groupObj.SetActive(false);
	            Model.isReminderShowing = false;
	        });
	        // The store opens 0.3 s into the return slide, using entry 1, and then tab 1 is
	        // selected. On decline, the screen is unlocked as soon as the nudge ends.
	        if(isOpenStore)
	        {
	        	LeanTween.delayedCall(0.3f, () =>
		        {
		            Model.OpenStore(1);
		            OnTagDown(1);
		        });
			}
			else
			{
				Scenes.ScreenLock(false);
			}
        });
		// The shadow fades over 1 s, independently of the banner chain.
		LeanTween.alpha(View.reminder.shadowRT, 0, 1);

		// Stops a coroutine named LightRotate on this component.
		StopCoroutine("LightRotate");
	}

	/// <summary>
	/// 點擊退出按鈕事件
	/// </summary>
	public void OnExitBtnDown()
	{
		// Unlike OnSelectBtnDown, no SwitchTick call and no session change record are made here.
		Model.StartCoroutine("CloseStore");
		// Store state is cleared at once; on the select paths CloseStore clears it.
		GameStatus.isStoreShowing = false;
	}

	/// <summary>
	/// 滾動條移動事件
	/// </summary>
	/// <param name="value">Value.</param>
	public void OnScrollValueChange(Vector2 value)
	{
		// isDialogBoxHiding stops repeated scroll events from starting new fades during the 0.1 s
		// fade; it is cleared when the text fade completes.
		if(TechMgr.Datastore.GameDb.holdFruitCount + TechMgr.Datastore.GameDb.holdKnifeCount + TechMgr.Datastore.GameDb.holdWallCount <= 3 && !Model.isDialogBoxHiding)
		{
			Model.isDialogBoxHiding = true;
			LeanTween.alpha(View.dialogBox.GetComponent<RectTransform>(), 0, 0.1f);
			LeanTween.textAlpha(View.dialogText.GetComponent<RectTransform>(), 0, 0.1f).setOnComplete(() => { Model.isDialogBoxHiding = false; });
		}
	}


	/// <summary>
	/// 點擊彈窗按鈕事件
	/// </summary>
	public void OnWormBtnDown()
	{
		// stayInScene stays Null, and the screen stays locked, until both buttons have scaled in;
		// only then is it set to Worm.
		Scenes.ScreenLock(true);
		GameStatus.stayInScene = StayInScene.Null;

		// 出現蟲子
		GameScene.view.wormDialogPanel.coinText.text = OGTuner.globalParam.WormRewardCoins.ToString();
		// Clearing old tweens and the rotation lets a repeat tap start from an upright worm with
		// no leftover timers.
		LeanTween.cancel(GameScene.view.wormDialogPanel.worm);
		GameScene.view.wormDialogPanel.worm.transform.eulerAngles = Vector3.zero;
		_CSM.Instance.Audios.PlaySfx(_CSM.Instance.Audios.Poke_Kiwi);
		GameScene.view.wormDialogPanel.self.SetActive(true);
		View.wormFreeCoinBtn.SetActive(false);

		// The window grows from zero over 0.5 s, while both buttons stay at zero scale until
		// later.
		GameScene.view.wormDialogPanel.window.transform.localScale = Vector2.zero;
		LeanTween.scale(GameScene.view.wormDialogPanel.window, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutSine);
		GameScene.view.wormDialogPanel.yesBtn.transform.localScale = Vector2.zero;
		GameScene.view.wormDialogPanel.noBtn.transform.localScale = Vector2.zero;

		Vector3 tmpV3 = GameScene.view.wormDialogPanel.worm.transform.localPosition;
		// The worm starts at x = 1500. After 0.25 s it slides to 50 left of its rest x and then
		// back; for example, a rest x of 0 goes 1500, -50, 0.
		GameScene.view.wormDialogPanel.worm.transform.localPosition = new Vector3(1500, tmpV3.y, tmpV3.z);
		GameScene.view.wormDialogPanel.worm_Face0.SetActive(true);
		GameScene.view.wormDialogPanel.worm_Face1.SetActive(false);
		LeanTween.delayedCall(GameScene.view.wormDialogPanel.worm, 0.25f, (() =>
		{
			LeanTween.moveLocal(GameScene.view.wormDialogPanel.worm, new Vector3(tmpV3.x - 50f, tmpV3.y, tmpV3.z), 0.25f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
			{
				LeanTween.moveLocal(GameScene.view.wormDialogPanel.worm, tmpV3, 0.2f).setEase(LeanTweenType.easeInOutSine);
			});
			// The buttons start growing 0.25 s after the slide begins, which is 0.5 s after the
			// tap.
			LeanTween.delayedCall(GameScene.view.wormDialogPanel.worm, 0.25f, (() =>
			{
				LeanTween.scale(GameScene.view.wormDialogPanel.yesBtn, Vector3.one, 0.25f).setEase(LeanTweenType.easeOutSine);
				LeanTween.scale(GameScene.view.wormDialogPanel.noBtn, Vector3.one, 0.25f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
				{
					Scenes.ScreenLock(false);
					GameStatus.stayInScene = StayInScene.Worm;
				});
			}));
			// The worm then sways endlessly between its reset angle of 0 and 3 degrees on Z.
			LeanTween.rotateZ(GameScene.view.wormDialogPanel.worm, 3.0f, 1.0f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong(-1);
		}));

		// 無限眨眼
		LeanTween.delayedCall(GameScene.view.wormDialogPanel.worm, 4f, (() =>
		{
			GameScene.view.wormDialogPanel.worm_Eye0.SetActive(false);
			GameScene.view.wormDialogPanel.worm_Eye1.SetActive(true);
			LeanTween.delayedCall(GameScene.view.wormDialogPanel.worm, 0.1f, (() =>
			{
			GameScene.view.wormDialogPanel.worm_Eye0.SetActive(true);
			GameScene.view.wormDialogPanel.worm_Eye1.SetActive(false);
			LeanTween.delayedCall(GameScene.view.wormDialogPanel.worm, 0.05f, (() =>
			{
				GameScene.view.wormDialogPanel.worm_Eye0.SetActive(false);
				GameScene.view.wormDialogPanel.worm_Eye1.SetActive(true);
				LeanTween.delayedCall(GameScene.view.wormDialogPanel.worm, 0.1f, (() =>
				{
					GameScene.view.wormDialogPanel.worm_Eye0.SetActive(true);
					GameScene.view.wormDialogPanel.worm_Eye1.SetActive(false);
				}));
			}));
		}));
		}
		)).setLoopPingPong(-1);
		// Marks the latest worm session as tapped; like the store-session writes, this needs a
		// non-empty list.
		TechMgr.Datastore.GameDb.wormSession[TechMgr.Datastore.GameDb.wormSession.Count-1].isTapped = true;
	}
}
