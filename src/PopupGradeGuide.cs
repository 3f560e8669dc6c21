/*
 * A guide popup whose only behaviour is closing when its close button is clicked.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class PopupGradeGuide : APopup
{
    public GameObject btn_close;
    public void Start()
    {
        UIEventListener.Get(btn_close).onClick = ClickClose;
    }

    void ClickClose(GameObject go)
    {
        ClosePopup();
    }
}
