/*
 * Restarts ShowRiskyText on GameScene.model when a collider with a parent on layer 10 enters, the
 * run hasn't failed, and the stage's knife count has dropped below its start.
 */
using UnityEngine;

public class CloseColiderScript : MonoBehaviour
{
    private void OnTriggerEnter2D (Collider2D obj)
    {
        if (GameStatus.nowKnifeLeft < OGTuner.stageParam[TechMgr.Datastore.GameDb.nowStageOrder].knifeLeft && !GameStatus.isFail && obj.transform.parent.gameObject.layer == 10)
        {
            GameScene.model.StopCoroutine("ShowRiskyText");
            GameScene.model.StartCoroutine("ShowRiskyText");
        }
    }

}
