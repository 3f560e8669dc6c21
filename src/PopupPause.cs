/*
 * Pause popup: opening sets Defines.timeScale to 0, which halts reward_time, SleepUI and the level
 * 1–10 timer drain, since each of these multiplies by or subtracts it; closing sets it back to 1.
 * Quit closes the popup and then broadcasts QUICK_QUIT.
 */
using UnityEngine;

public class PopupPause : APopup
{
    public GameObject btn_close;
    public GameObject btn_quit;

    ///////////////////////////////////////////////////////
    // UI
    public void Start()
    {
        UIEventListener.Get(this.btn_close).onClick = ClickClose;
        UIEventListener.Get(this.btn_quit).onClick = ClickQuit;
    }
    public override void Open()
    {
        base.Open();
        Defines.timeScale = 0;
    }
    void ClickClose(GameObject go)
    {
        ClosePopup();
    }
    /// <summary>
    /// The click and the timeScale reset sit in Close, not ClickClose, so they also happen when
    /// GameManager.OpenPopup closes this popup to open another.
    /// </summary>
    public override void Close()
    {
        Defines.PlaySFX("Click");
        Defines.timeScale = 1;
        base.Close();
    }
    void ClickQuit(GameObject go)
    {
        ClosePopup();
        // Sent after closing, so timeScale is already back to 1 when it goes out.
        EventManager.Broadcast(GameBase.EVENT.QUICK_QUIT);
    }
}
