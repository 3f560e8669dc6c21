using UnityEngine;

/// <summary>
/// Base of the popups that the lobby and game managers stack. isOverlap opens on top of the others
/// without closing them; isLock keeps the popup open against the back key and other popups.
/// </summary>
public class APopup : MonoBehaviour
{
    public bool isLock = false;
    public bool isOverlap = false;

    public virtual void Open()
    {
        gameObject.SetActive(true);
    }

    public virtual void Close()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Asks the scene's manager to close its top popup. Only the manager of the current scene is
    /// listening, so both close events are sent.
    /// </summary>
    public void ClosePopup()
    {
        EventManager.Broadcast<APopup>(LobbyManager.EVENT.POPUP_CLOSE, this);
        EventManager.Broadcast<APopup>(GameBase.EVENT.POPUP_CLOSE, this);
    }
}
