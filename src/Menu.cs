using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The in-game menu: pauses the game while open, replays a reached stage, starts a mission, goes
/// home, shows the credits and turns music and sound on or off.
/// </summary>
public class Menu : MonoBehaviour
{
    public static Menu instance;

    public GameObject panel;
    public GameObject musicBtn, soundBtn, homeBtn, creditsBtn, closeBtn;
    public Text musicText, soundText;
    public GameObject stageBtnTemplate;
    public Transform stageListContent;
    public GameObject missionBtnTemplate;
    public Transform missionListContent;

    List<GameObject> stageBtnList = new List<GameObject>();
    List<GameObject> missionBtnList = new List<GameObject>();
    List<(Transform t, Vector3 pos, Quaternion rot, Vector3 scale)> homeLayout = new List<(Transform, Vector3, Quaternion, Vector3)>();

    GameView view { get { return GameScene.view; } }
    Audios audios { get { return Singleton<GameMgr>.Instance.Audios; } }

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        // The home screen as the scene holds it: its titles move away only 0.25 s after it opens.
        SaveLayout(GameScene.instance.HomeCanvas.transform);
        panel.SetActive(false);
        ShowAudioTexts();
    }

    void SaveLayout(Transform t)
    {
        homeLayout.Add((t, t.localPosition, t.localRotation, t.localScale));
        foreach (Transform child in t)
        {
            SaveLayout(child);
        }
    }

    /// <summary>
    /// The menu button opens the menu in play and closes it when open. The game pauses as the
    /// shop panel pauses it.
    /// </summary>
    public void OnMenuBtnDown()
    {
        if (GameStatus.isMenuShowing)
        {
            OnCancel(true);
            return;
        }
        if (GameStatus.stayInScene != StayInScene.Game || GameStatus.isSuccess || GameStatus.isFail
            || GameStatus.isStoreShowing || GameStatus.isHomeShowing)
        {
            return;
        }
        audios.PlaySfx(audios.Button);
        GameStatus.isMenuShowing = true;
        GameScene.model.PauseAll();
        GameStatus.stayInSceneLast = GameStatus.stayInScene;
        GameStatus.stayInScene = StayInScene.Menu;
        GameScene.ctrl.HideMenuNotice();
        view.menuGroup.enterImg.enabled = false;
        view.menuGroup.closeImg.enabled = true;
        FillLists();
        ShowAudioTexts();
        panel.SetActive(true);
    }

    /// <summary>
    /// Closes the menu. isResume false leaves the game paused for what the menu starts (a stage,
    /// a mission, home), which resumes it when ready.
    /// </summary>
    public void OnCancel(bool isResume)
    {
        if (!GameStatus.isMenuShowing)
        {
            return;
        }
        audios.PlaySfx(audios.Button);
        view.creditsPanel.SetActive(false);
        panel.SetActive(false);
        view.menuGroup.enterImg.enabled = true;
        view.menuGroup.closeImg.enabled = false;
        GameStatus.isMenuShowing = false;
        GameStatus.stayInScene = isResume ? GameStatus.stayInSceneLast : StayInScene.Null;
        if (isResume)
        {
            GameScene.model.ResumeAll();
        }
    }

    public void OnCreditsBtnClick()
    {
        if (!GameStatus.isMenuShowing)
        {
            return;
        }
        audios.PlaySfx(audios.Button);
        bool isOpen = !view.creditsPanel.activeSelf;
        view.creditsPanel.SetActive(isOpen);
        GameStatus.stayInScene = isOpen ? StayInScene.Credits : StayInScene.Menu;
    }

    // Replays a reached main-run stage (for its coins left); the highest stage stays as it is.
    public void OnStageBtnDown(int stageOrder)
    {
        if (!GameStatus.isMenuShowing || stageOrder < 0 || stageOrder > TechMgr.Datastore.GameDb.highestStageOrderStay)
        {
            return;
        }
        OnCancel(false);
        GameStatus.isMenuSwitchStage = true;
        StopStage();
        GameScene.ctrl.EndMission();
        GameScene.model.nowStageOrder = stageOrder;
        GameScene.model.StartCoroutine("StageChangeIE", false);
    }

    /// <summary>
    /// Starts mission 1 to 15 from its first stage, with the store off. StageChangeIE counts the
    /// attempt when a mission starts from its first stage.
    /// </summary>
    public void OnMissionBtnDown(int mission)
    {
        if (!GameStatus.isMenuShowing || mission < 1 || mission >= OGTuner.globalParam.missionParamList.Count
            || OGTuner.globalParam.missionParamList[mission].stageParamList == null)
        {
            return;
        }
        OnCancel(false);
        StopStage();
        GameScene.ctrl.EndMission();
        GameStatus.nowMission = mission;
        GameStatus.missionStageOrder = 0;
        GameStatus.enableStore = false;
        view.ActiveStoreUI(false);
        GameScene.model.StartCoroutine("StageChangeIE", false);
    }

    /// <summary>
    /// Opens the home screen over the paused game; it waits for a tap (isMenuCallHome) and then
    /// starts the game again as at the app's start. Inside a mission HomeScene.Start ends it and
    /// builds the main-run stage.
    /// </summary>
    public void OnHomeBtnDown()
    {
        if (!GameStatus.isMenuShowing)
        {
            return;
        }
        OnCancel(false);
        GameStatus.isMenuCallHome = true;
        // As at the app's start, taps wait until home unlocks the screen for its own tap.
        Scenes.ScreenLock(true);
        // The titles and the fruit go back where the scene had them, and nothing still tweens.
        foreach (var item in homeLayout)
        {
            LeanTween.cancel(item.t.gameObject);
            item.t.localPosition = item.pos;
            item.t.localRotation = item.rot;
            item.t.localScale = item.scale;
        }
        GameScene.instance.HomeCanvas.gameObject.SetActive(true);
        HomeScene.instance.gameObject.SetActive(true);
        // Unity runs Start once in a component's life; home opens anew as a scene load would open
        // it, so its Start runs again.
        typeof(HomeScene).GetMethod("Start", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(HomeScene.instance, null);
    }

    public void OnMusicBtnDown()
    {
        bool isOn = TechMgr.Datastore.GameDb.enableBgm = !TechMgr.Datastore.GameDb.enableBgm;
        // GameMgr.Init mutes a channel that starts off by its volume.
        audios.SetBGMVolume(isOn ? 0.6f : 0f);
        audios.EnabledBgm(isOn);
        AudioToggled();
    }

    public void OnSoundBtnDown()
    {
        bool isOn = TechMgr.Datastore.GameDb.enableSfx = !TechMgr.Datastore.GameDb.enableSfx;
        audios.SetSFXVolume(isOn ? 1f : 0f);
        audios.EnabledSfx(isOn);
        AudioToggled();
    }

    void AudioToggled()
    {
        audios.PlaySfx(audios.Button);
        ShowAudioTexts();
        TechMgr.Datastore.SaveGameDbToDisk();
    }

    void ShowAudioTexts()
    {
        musicText.text = "Music: " + (TechMgr.Datastore.GameDb.enableBgm ? "On" : "Off");
        soundText.text = "Sound: " + (TechMgr.Datastore.GameDb.enableSfx ? "On" : "Off");
    }

    // What is running of the stage left behind stops; the next StageChangeIE builds anew.
    void StopStage()
    {
        GameScene.model.StopGame();
        GameScene.model.StopCoroutine("StageChangeIE");
    }

    /// <summary>
    /// One button a reached stage ("Stage N" for order N-1, up to the run's 1000) and one a
    /// mission that has stages ("Mission 1" to "Mission 15"), made from the templates.
    /// </summary>
    void FillLists()
    {
        int highest = Mathf.Min(TechMgr.Datastore.GameDb.highestStageOrderStay, 999);
        for (int i = stageBtnList.Count; i <= highest; i++)
        {
            int stageOrder = i;
            GameObject btn = MakeBtn(stageBtnTemplate, stageListContent, "Stage " + (i + 1));
            btn.GetComponent<Button>().onClick.AddListener(() => OnStageBtnDown(stageOrder));
            stageBtnList.Add(btn);
        }
        for (int i = 0; i < stageBtnList.Count; i++)
        {
            stageBtnList[i].SetActive(i <= highest);
        }
        if (missionBtnList.Count == 0)
        {
            for (int i = 1; i < OGTuner.globalParam.missionParamList.Count; i++)
            {
                if (OGTuner.globalParam.missionParamList[i].stageParamList == null)
                {
                    continue;
                }
                int mission = i;
                GameObject btn = MakeBtn(missionBtnTemplate, missionListContent, "Mission " + i);
                btn.GetComponent<Button>().onClick.AddListener(() => OnMissionBtnDown(mission));
                missionBtnList.Add(btn);
            }
        }
    }

    GameObject MakeBtn(GameObject template, Transform content, string label)
    {
        GameObject btn = Instantiate(template, content);
        btn.name = label;
        btn.transform.GetChild(0).GetComponent<Text>().text = label;
        btn.GetComponent<Button>().onClick.RemoveAllListeners();
        btn.SetActive(true);
        return btn;
    }
}
