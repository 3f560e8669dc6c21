/*
 * Help popup with one close button that plays a click and closes through ClosePopup, staying in
 * the scene.
 */
using UnityEngine;

public class PopupGuide : APopup
{
    public GameObject btn_close;

    ///////////////////////////////////////////////////////
    // UI
    public void Start()
    {
        UIEventListener.Get(this.btn_close).onClick = ClickClose;
    }

    void ClickClose(GameObject go)
    {
        Defines.PlaySFX("Click");
        ClosePopup();
    }
}
