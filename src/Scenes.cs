using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sits on the GameMgr object: the full-screen lock that swallows taps during transitions, the
/// white flash, closing a screen, and the game's background colours.
/// </summary>
public class Scenes : MonoBehaviour
{
    public static Scenes instance;

    public Image screenLockImg;
    private Image flashImg;

    /// <summary>
    /// The plain wall's colours, indexed by GameStatus.nowBgColorOrder (0 to 7). All are dark
    /// enough for the white text that the plain wall uses.
    /// </summary>
    public static class NewColor
    {
        public static readonly Color[] Bg = new Color[]
        {
            new Color(0.33f, 0.62f, 0.40f, 1f), // green, the first run's wall
            new Color(0.26f, 0.50f, 0.76f, 1f), // blue
            new Color(0.52f, 0.39f, 0.72f, 1f), // purple
            new Color(0.86f, 0.52f, 0.25f, 1f), // orange
            new Color(0.80f, 0.33f, 0.33f, 1f), // red
            new Color(0.18f, 0.56f, 0.58f, 1f), // teal
            new Color(0.82f, 0.42f, 0.58f, 1f), // pink
            new Color(0.36f, 0.40f, 0.46f, 1f), // slate
        };
    }

    public static class BgColor
    {
        // The home screen's plain wall matches the game's first background.
        public static readonly Color green = NewColor.Bg[0];
    }

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// A locked screen catches every tap on the lock image; the image stays active and only its
    /// raycastTarget changes, which ShotStaticKnifeWhenEnterStage reads back.
    /// </summary>
    public static void ScreenLock(bool isLock)
    {
        if (!instance.screenLockImg.gameObject.activeSelf)
        {
            instance.screenLockImg.gameObject.SetActive(true);
        }
        instance.screenLockImg.raycastTarget = isLock;
    }

    // The photo of the share panel: a short flash with the camera's shutter.
    public static void ScreenFlash()
    {
        ScreenFlash(0.3f, true, false);
    }

    public static void ScreenFlash(float time)
    {
        ScreenFlash(time, false, false);
    }

    /// <summary>
    /// White over the whole screen that fades out in time seconds. withSound plays the shutter
    /// (PhotoShot); fadeIn makes a soft flash that rises to white and falls again, as at the home
    /// screen's hand-over, instead of starting at full white. The flash never catches taps.
    /// </summary>
    public static void ScreenFlash(float time, bool withSound, bool fadeIn)
    {
        Image img = instance.FlashImg();
        LeanTween.cancel(img.gameObject);
        img.gameObject.SetActive(true);
        img.transform.SetAsLastSibling();
        if (withSound)
        {
            Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.PhotoShot);
        }
        LeanTween.value(img.gameObject, (float v) =>
        {
            img.color = new Color(1f, 1f, 1f, fadeIn ? 1f - Mathf.Abs(2f * v - 1f) : 1f - v);
        }, 0f, 1f, time).setOnComplete(() =>
        {
            img.gameObject.SetActive(false);
        });
    }

    // Made once, beside the lock image so that it covers the same screen.
    private Image FlashImg()
    {
        if (flashImg == null)
        {
            GameObject obj = new GameObject();
            obj.name = "Scenes.flashImg";
            obj.transform.SetParent(screenLockImg.transform.parent, false);
            flashImg = obj.AddComponent<Image>();
            flashImg.raycastTarget = false;
            flashImg.color = new Color(1f, 1f, 1f, 0f);
        }
        return flashImg;
    }

    /// <summary>
    /// Closes the canvas that holds the live screen of type T (the screen's own object when no
    /// canvas holds it). Its coroutines end with it.
    /// </summary>
    public void CloseScene<T>() where T : BaseScene
    {
        T scene = FindObjectOfType<T>();
        if (scene == null)
        {
            return;
        }
        Transform t = scene.transform;
        while (t != null && t.GetComponent<Canvas>() == null)
        {
            t = t.parent;
        }
        (t != null ? t.gameObject : scene.gameObject).SetActive(false);
    }
}
