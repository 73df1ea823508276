using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One stage's tuning, read by MainGame, GameModel, Knife and Target. Zero leaves a mechanic off.
/// </summary>
[System.Serializable]
public class StageParameters
{
    // Seconds to clear the stage; 0 shows no clock.
    public int timer;
    // Fruit scale, clamped to 0.5..2 on main stages; the ring holds floor(18 * targetSize) knives.
    public float targetSize;
    // Reverse the rotation on every throw (1) or on every hit (2).
    public int shotReverse;
    // Swap between max and min speed on every throw (1) or on every hit (2).
    public int shotSpeedChange;
    // A knife drops from the top with every throw.
    public bool shotTop;
    // Seconds between periodic reverses.
    public float reverseTime;
    // Seconds between periodic swaps of max and min speed.
    public float speedSwitchTime;
    // Rotation speeds (0.48 degree per second a unit). With no switch of any kind and min != max the
    // speed ramps between max and -min; odd orders start anticlockwise and even ones clockwise, so a
    // ramp's signs follow its order.
    public float rotateSpeedMin;
    public float rotateSpeedMax;
    // Free slots left in a fully-knifed ring (missions only).
    public int space;
    // Knives already stuck when the stage starts; up to six of them carry coins.
    public int staticKnifeCount;
    // Knives dropped from the top every extraKnifeTime seconds; negative drops forever.
    public int extraKnife;
    // Knives to throw (main run); 0 in a mission stage means no limit.
    public int knifeLeft;
    // Seconds the stuck knives show before they hide.
    public float showingTime;
    // Seconds they stay hidden; negative hides them for good (until a lit throw or hit).
    public float hidingTime;
    // Show the hidden knives briefly on every throw (1) or on every hit (2).
    public int shotLight;
    public float extraKnifeTime;
    // Steps in degrees between static knives, one a knife; fewer than two spaces them evenly, and
    // only evenly spaced knives carry coins.
    public List<float> angleList = new List<float>();
}

/// <summary>
/// The component a mission's obj would carry to hook into the game. No mission sets obj, so
/// nothing implements it.
/// </summary>
public abstract class MissionBase : MonoBehaviour
{
    public abstract void InitAfterLoaded();
    public abstract void OnGameEnd();
    public abstract void OnKnifePoke(GameObject knife);
    public abstract void OnKnifeShot(GameObject knife);
    public abstract void ResetWhenMissionEnd();
    public abstract void ResetWhenTargetSwitch();
}
