using UnityEngine;

/// <summary>
/// A screen of the game that sits on its own canvas (GameScene, HomeScene). Scenes.CloseScene
/// closes it by its type.
/// </summary>
public class BaseScene : MonoBehaviour
{
}
