/*
 * Settings popup. Open copies the stored music, sound, vibration, notification and effect settings
 * from UserData into the toggles, and ClickButton writes a toggle's value back when it is clicked.
 * Music and sound are stored as 1 or 0 and passed on to the volume setters; the other three
 * toggles are stored as bools. The other buttons open external pages, start a mail, open the
 * language popup through the lobby event, share, or confirm and then reset all user data.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class PopupOption : APopup {
	public GameObject btn_close;
	public UIToggle btn_music;
	public UIToggle btn_sfx;
	public UIToggle btn_notification;
	public UIToggle btn_effect;
	public UIToggle btn_vibration;
	public GameObject btn_official;
	public GameObject btn_contact;
	public GameObject btn_language;
	public GameObject btn_moregame;
	public GameObject btn_reset;
	public GameObject btn_Share;
	public GameObject btn_facebookShare;
	public UILabel lb_version;

    public override void Open()
    {
        base.Open();
		// Music and sound are stored as ints, so only the value 1 turns the toggle on; any other
		// number shows it off.
		btn_music.value = UserData.Instance.isBGM == 1;
		btn_sfx.value = UserData.Instance.isSFX == 1;
		btn_vibration.value = UserData.Instance.isVibration;
		btn_notification.value = UserData.Instance.isNotification;
		btn_effect.value = UserData.Instance.isEffect;
    }

    void ClickClose(GameObject go)
    {
        Defines.PlaySFX("Click");
        ClosePopup();
    }

    void Start()
    {
		// Without a Kiwi_WWW instance the version label keeps the text it already had.
		if (Kiwi_WWW.Instance != null)
		{
			lb_version.text = string.Format("ver {0}", Kiwi_WWW.Instance.clientVersion);
		}
        UIEventListener.Get(btn_close).onClick = ClickClose;
		UIEventListener.Get(btn_music.gameObject).onClick = ClickButton;
		UIEventListener.Get(btn_sfx.gameObject).onClick = ClickButton;
		UIEventListener.Get(btn_vibration.gameObject).onClick = ClickButton;
		UIEventListener.Get(btn_notification.gameObject).onClick = ClickButton;
		UIEventListener.Get(btn_effect.gameObject).onClick = ClickButton;
		UIEventListener.Get(btn_official.gameObject).onClick = ClickButton;
		UIEventListener.Get(btn_language.gameObject).onClick = ClickButton;
		UIEventListener.Get(btn_moregame.gameObject).onClick = ClickButton;
		UIEventListener.Get(btn_reset.gameObject).onClick = ClickButton;
		UIEventListener.Get(btn_contact.gameObject).onClick = ClickButton;
		UIEventListener.Get(btn_Share.gameObject).onClick = ClickButton;
		UIEventListener.Get(btn_facebookShare.gameObject).onClick = ClickButton;

    }

	/// <summary>
	/// Toggles and plain buttons share this handler. It stores the toggle's value as read at the
	/// click: a music toggle reading false stores 0, and 0 is passed to SetVolumeMusic.
	/// </summary>
	void ClickButton(GameObject go)
	{
		Defines.PlaySFX("Click");
		if (go == btn_music.gameObject)
		{
			UserData.Instance.isBGM = btn_music.value ? 1 : 0;
            UserData.Instance.SetVolumeMusic(UserData.Instance.isBGM);
		}
		else if (go == btn_sfx.gameObject)
		{
			UserData.Instance.isSFX = btn_sfx.value ? 1 : 0;
            UserData.Instance.SetVolumeSFX(UserData.Instance.isSFX);
		}
		else if (go == btn_vibration.gameObject)
		{
			UserData.Instance.isVibration = btn_vibration.value;
		}
		else if (go == btn_notification.gameObject)
		{
			UserData.Instance.isNotification = btn_notification.value;
		}
		else if (go == btn_effect.gameObject)
		{
			UserData.Instance.isEffect = btn_effect.value;
		}
		else if (go == btn_official)
		{
            Application.OpenURL("https://www.facebook.com/sample.gamepage/");
		}
		else if (go == btn_moregame)
		{
			Application.OpenURL("https://play.google.com/store/apps/dev?id=0000000000000000000");
		}
		else if (go == btn_reset)
		{
			// The reset only runs from the Yes callback of the confirmation popup.
			NoticePopup popup = Defines.Popup(NoticePopup.TYPE.YesOrNo, Defines.CSVFormat(Defines.CSV.Game_ResetPopup));
			popup.YesFunction = GoReset;
		}
		else if (go == btn_contact)
		{
            KiwiCommon.Instance.SendMail();
		}
		else if (go == btn_language)
		{
			EventManager.Broadcast(LobbyManager.EVENT.POPUP_OPEN, LobbyManager.POPUP_LIST.LANGUAGE);
		}
		else if (go == btn_facebookShare)
		{
			GoFacebookShare();
		}
		else if (go == btn_Share)
		{
			GoShare();
		}
	}

	/// <summary>
	/// Clears the user data first, then loads the lobby scene, so the lobby starts from the reset
	/// state.
	/// </summary>
	void GoReset()
	{
		UserData.Instance.Reset();	
		KiwiManager.Instance.Go(KiwiManager.SceneName.SceneLobby);	
	}

	void GoFacebookShare()
	{
		Application.OpenURL("http://www.facebook.com/sharer/sharer.php?u=https://play.google.com/store/apps/details?id=com.example.game");
	}

	/// <summary>
	/// Closes this popup before the photo share starts.
	/// </summary>
	void GoShare()
	{
		ClosePopup();
		KiwiCommon.Instance.SharePhoto();
	}
}
