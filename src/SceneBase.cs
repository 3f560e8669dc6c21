using UnityEngine;

/// <summary>
/// Base of the scene roots. root holds the scene's UI.
/// </summary>
public class SceneBase : MonoBehaviour
{
    public GameObject root;

    /// <summary>
    /// A scene starts with no popup or sub menu open, so the back-key flags left by the last scene
    /// are cleared.
    /// </summary>
    public virtual void OnEnable()
    {
        Defines.backspacePopup = false;
        Defines.backspaceMenu = false;
        Defines.isEffect = false;
    }

    public virtual void OnDisable()
    {
    }
}
