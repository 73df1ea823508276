/*
 * Base class for knives that gives each one a slash effect: InitEffect clones the effect group
 * under the knife and records its line objects, and PlayEffect animates those lines once and then
 * hides the group.
 */
using UnityEngine;

public class KnifeBase : MonoBehaviour {
	public Effect effect = new Effect();
	private Vector3 knifeEffectLocalEulerAngles = new Vector3(0, 0, 180);
	public GhostSprites ghostSprites;

	#region Effect
	public void InitEffect () {
		ghostSprites = gameObject.GetComponent<GhostSprites>();
		// lineObjArray order: [0] and [1] are the first children of the up and down lines, and [2]
		// and [3] are the line containers themselves.
		effect.groupObj = Instantiate (GameScene.view.effectGroup, transform);
		Transform upLineTrans = effect.groupObj.transform.GetChild (0);
		Transform downLineTrans = effect.groupObj.transform.GetChild (1);
		effect.lineObjArray = new GameObject[] {upLineTrans.GetChild(0).gameObject,
												downLineTrans.GetChild(0).gameObject,
												upLineTrans.gameObject,
												downLineTrans.gameObject};
	}

	/// <summary>
	/// Grows both inner lines to full height in 0.1 s, turns the containers to 180 degrees on Z,
	/// shrinks the lines back in 0.1 s, then deactivates the group. The parameter hides the field,
	/// so any Effect can be passed.
	/// </summary>
	public void PlayEffect (Effect effect) {
		LeanTween.scaleY (effect.lineObjArray [0], 1.0f, 0.1f).setEase (LeanTweenType.easeInSine);
		LeanTween.scaleY(effect.lineObjArray [1], 1.0f, 0.1f).setEase (LeanTweenType.easeInSine).setOnComplete (() => {
			effect.lineObjArray[2].transform.localEulerAngles = knifeEffectLocalEulerAngles;
			effect.lineObjArray[3].transform.localEulerAngles = knifeEffectLocalEulerAngles;
			LeanTween.scaleY (effect.lineObjArray [0], 0.0f, 0.1f).setEase (LeanTweenType.easeOutSine);
			LeanTween.scaleY(effect.lineObjArray [1], 0.0f, 0.1f).setEase (LeanTweenType.easeInSine).setOnComplete (() => {
				effect.groupObj.SetActive(false);
			});
			});
	}

	/// <summary>
	/// Holds one effect instance, filled in by InitEffect.
	/// </summary>
	public class Effect {
		public GameObject groupObj;
		public GameObject[] lineObjArray;
	}
	#endregion
}
