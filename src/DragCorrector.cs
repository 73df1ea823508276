/*
 * Sets the EventSystem drag threshold to baseTH scaled by dpi/basePPI in integer maths, e.g. 6 ×
 * 420 / 210 = 12 pixels.
 */
using UnityEngine;

public class DragCorrector : MonoBehaviour
{
    public int dragTH;
    public int baseTH = 6;
    public int basePPI = 210;

	void Start ()
    {
        dragTH = baseTH * (int)Screen.dpi / basePPI;
        var e = this.GetComponent<UnityEngine.EventSystems.EventSystem>();
        if (e)
            e.pixelDragThreshold = dragTH;
	}
}
