/*
 * Lets the player pick one of fifteen display languages. Every language button uses the
 * ChangeLanguage handler. That handler compares the clicked object with each button field in turn,
 * writes the matching GlobalOption.Language value to GlobalOption.Instance.selectLanguage, and
 * closes the popup. To add a language, add a field, register its click in Start and add a branch
 * to the chain.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class PopupLanguage : APopup
{
	public GameObject btn_close;
    public GameObject btn_korean;
    public GameObject btn_english;
    public GameObject btn_japanese;
	public GameObject btn_ChineseSimplified;
	public GameObject btn_ChineseTraditional;
	public GameObject btn_French;
	public GameObject btn_German;
	public GameObject btn_thai;
	public GameObject btn_Spanish;
	public GameObject btn_Italian;
	public GameObject btn_Portuguese;
	public GameObject btn_Polish;
	public GameObject btn_Russian;
	public GameObject btn_Arabic;
	public GameObject btn_SerboCroatian;


    /// <summary>
    /// Each of the fifteen language buttons is wired to the same handler. A button left out here
    /// never changes the language, even if ChangeLanguage has a branch for it.
    /// </summary>
    void Start()
    {
        UIEventListener.Get(btn_close).onClick = ClickClose;
        UIEventListener.Get(btn_korean).onClick = ChangeLanguage;
        UIEventListener.Get(btn_english).onClick = ChangeLanguage;
        UIEventListener.Get(btn_japanese).onClick = ChangeLanguage;
		UIEventListener.Get(btn_ChineseSimplified).onClick = ChangeLanguage;
		UIEventListener.Get(btn_ChineseTraditional).onClick = ChangeLanguage;
		UIEventListener.Get(btn_French).onClick = ChangeLanguage;
		UIEventListener.Get(btn_German).onClick = ChangeLanguage;
		UIEventListener.Get(btn_thai).onClick = ChangeLanguage;
		UIEventListener.Get(btn_Spanish).onClick = ChangeLanguage;
		UIEventListener.Get(btn_Italian).onClick = ChangeLanguage;
		UIEventListener.Get(btn_Portuguese).onClick = ChangeLanguage;
		UIEventListener.Get(btn_Polish).onClick = ChangeLanguage;
		UIEventListener.Get(btn_Russian).onClick = ChangeLanguage;
		UIEventListener.Get(btn_Arabic).onClick = ChangeLanguage;
		UIEventListener.Get(btn_SerboCroatian).onClick = ChangeLanguage;
    }

    void ClickClose(GameObject go)
    {
        Defines.PlaySFX("Click");
        ClosePopup();
    }

    /// <summary>
    /// Finds the language by reference equality between the clicked GameObject and each button
    /// field, so each field must point at a different object.
    /// </summary>
    void ChangeLanguage(GameObject go)
    {
        Defines.PlaySFX("Click");

        // The chain stops at the first match. If two fields held the same object, the earlier
        // branch would always win.
        if (go == btn_korean)
        {
            GlobalOption.Instance.selectLanguage = GlobalOption.Language.Korean;
        }
        else if (go == btn_english)
        {
            GlobalOption.Instance.selectLanguage = GlobalOption.Language.English;
        }
        else if (go == btn_japanese)
        {
            GlobalOption.Instance.selectLanguage = GlobalOption.Language.Japanese;
        }
		else if (go == btn_ChineseSimplified)
		{
			GlobalOption.Instance.selectLanguage = GlobalOption.Language.ChineseSimplified;
		}
		else if (go == btn_ChineseTraditional)
		{
			GlobalOption.Instance.selectLanguage = GlobalOption.Language.ChineseTraditional;
		}
		else if (go == btn_French)
		{
			GlobalOption.Instance.selectLanguage = GlobalOption.Language.French;
		}
		else if (go == btn_German)
		{
			GlobalOption.Instance.selectLanguage = GlobalOption.Language.German;
		}
		else if (go == btn_thai)
		{
			GlobalOption.Instance.selectLanguage = GlobalOption.Language.Thai;
		}
		else if (go == btn_Spanish)
		{
			GlobalOption.Instance.selectLanguage = GlobalOption.Language.Spanish;
		}
		else if (go == btn_Italian)
		{
			GlobalOption.Instance.selectLanguage = GlobalOption.Language.Italian;
		}
		else if (go == btn_Portuguese)
		{
			GlobalOption.Instance.selectLanguage = GlobalOption.Language.Portuguese;
		}
		else if (go == btn_Polish)
		{
			GlobalOption.Instance.selectLanguage = GlobalOption.Language.Polish;
		}
		else if (go == btn_Russian)
		{
			GlobalOption.Instance.selectLanguage = GlobalOption.Language.Russian;
		}
		else if (go == btn_Arabic)
		{
			GlobalOption.Instance.selectLanguage = GlobalOption.Language.Arabic;
		}
		else if (go == btn_SerboCroatian)
		{
			GlobalOption.Instance.selectLanguage = GlobalOption.Language.SerboCroatian;
		}

        // The popup closes after any click routed here, even when no branch matched and the
        // language stayed the same.
        ClosePopup();
    }

}
