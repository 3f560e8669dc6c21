using UnityEngine;

/// <summary>
/// The manager's message box. Confirm shows OK only; YesOrNo shows Yes and No, and Yes runs
/// YesFunction after closing. It is not in any manager's popup list and closes itself.
/// </summary>
public class NoticePopup : APopup
{
    public enum TYPE
    {
        Confirm,
        YesOrNo,
    }

    public UILabel lb_text;
    public GameObject btn_ok;
    public GameObject btn_yes;
    public GameObject btn_no;

    public System.Action YesFunction;

    /// <summary>
    /// True while the popup is shown; the managers ignore the back key then.
    /// </summary>
    public bool isActive
    {
        get { return gameObject.activeSelf; }
    }

    public void SetPopup(TYPE type, string text)
    {
        // Set on every show, so the buttons answer even before Start has run.
        UIEventListener.Get(btn_ok).onClick = ClickClose;
        UIEventListener.Get(btn_no).onClick = ClickClose;
        UIEventListener.Get(btn_yes).onClick = ClickYes;

        YesFunction = null;
        lb_text.text = text;

        btn_ok.SetActive(type == TYPE.Confirm);
        btn_yes.SetActive(type == TYPE.YesOrNo);
        btn_no.SetActive(type == TYPE.YesOrNo);

        Open();
    }

    void ClickClose(GameObject go)
    {
        Defines.PlaySFX("Click");
        YesFunction = null;
        Close();
    }

    void ClickYes(GameObject go)
    {
        Defines.PlaySFX("Click");
        System.Action action = YesFunction;
        YesFunction = null;
        Close();

        if (action != null)
            action();
    }
}
