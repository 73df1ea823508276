/*
 * A coin that, on a trigger hit, disables its collider and tweens to the coin icon while growing
 * and fading. It then hides itself, adds to getCoinWaitCount and starts the model's GetCoin unless
 * that is already running. If the run fails during the 0.4 s flight, the same coroutine cancels
 * the tweens and drops the coin as a physics body that fades after 1.5 s.
 */
using UnityEngine;
using System.Collections;

public class Coin : MonoBehaviour
{
    private float volume = 1;

    private void OnTriggerEnter2D (Collider2D other)
    {
        GetComponent<PolygonCollider2D>().enabled = false;
        StartCoroutine("GetCoin");
    }

    private void OnCollisionEnter2D (Collision2D col)
    {
        // Each collision plays CoinFall at the current volume and then scales it, e.g. a reduce of
        // 0.5 gives volumes 1, 0.5 and 0.25.
        Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.CoinFall, "volume", volume);
        volume *= Singleton<GameMgr>.Instance.Audios.coinFallVolumeReduce;
    }

    IEnumerator GetCoin ()
    {
        Transform parentTmp = transform.parent;
        transform.SetParent(GameScene.view.coinTempGroup);

        LeanTween.move(gameObject, GameScene.view.coinImgTrans.position, 0.4f).setEase(LeanTweenType.easeOutCubic);
        LeanTween.scale(gameObject, new Vector3(gameObject.transform.localScale.x * 1.6f, gameObject.transform.localScale.x * 1.6f, 1), 0.4f).setEase(LeanTweenType.easeOutCubic);

        LeanTween.alpha(gameObject, 0, 0.4f).setEase(LeanTweenType.easeInExpo).setOnComplete(delegate ()
        {
            gameObject.SetActive(false);
            GameScene.model.getCoinWaitCount++;
            if (!GameScene.model.isGettingCoin)
            {
                GameScene.model.StartCoroutine("GetCoin", true);
            }
         });

        // Hiding the coin at the end of its flight stops this coroutine, so the code below runs
        // only when the fail comes first.
        yield return new WaitUntil(()=> GameStatus.isFail == true);
        yield return WaitFor.s0_1;

        LeanTween.cancel(gameObject);

        GetComponent<SpriteRenderer>().sortingOrder = 6;
        GetComponent<SpriteRenderer>().color = Color.white;
        transform.eulerAngles = new Vector3(0, 0, Random.Range(20f, 30f));
        GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;

        LeanTween.delayedCall(gameObject, 0.6f, delegate ()
        {
            GetComponent<PolygonCollider2D>().enabled = true;
        });

        LeanTween.delayedCall(gameObject, 1.5f, delegate ()
        {
            LeanTween.alpha(gameObject, 0, 0.5f).setEase(LeanTweenType.easeInSine).setOnComplete(delegate ()
            {
                gameObject.SetActive(false);
            });
        });

        transform.SetParent(parentTmp);
    }
}
