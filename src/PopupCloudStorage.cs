/*
 * Shows the cloud-save popup. The label starts with the last save text from UserData and is
 * replaced by the description of every SaveGameResult event from the Google Play or Game Center
 * handler. Upload and download each ask for confirmation in a yes/no NoticePopup first. Only the
 * Yes callback broadcasts the save or load event to both platforms. Opening the popup also
 * broadcasts the request to show the saved-games UI.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class PopupCloudStorage : APopup {
	public GameObject btn_close;
	public GameObject btn_upload;
	public GameObject btn_download;
	public UILabel lb_lastSave;

    private void Start()
    {
        UIEventListener.Get(btn_close).onClick = ClickClose;
		UIEventListener.Get(btn_upload).onClick = ClickUpload;
		UIEventListener.Get(btn_download).onClick = ClickDownload;

        SetLastSave(UserData.Instance.lastSave);

		// Both platforms report to the same handler, so whichever answers last sets the label
		// text.
		EventManager.AddListener<bool, string>(KiwiAOS_GooglePlay.EVENT.SaveGameResult, SaveGameResult);
		EventManager.AddListener<bool, string>(KiwiIOS_GameCenter.EVENT.SaveGameResult, SaveGameResult);
    }	
	
    public override void Open()
    {
        base.Open();
		EventManager.Broadcast(KiwiAOS_GooglePlay.EVENT.ShowSavedGamesUI);
    }

	/// <summary>
	/// The success flag is not used; the description is shown as it is.
	/// </summary>
	void SaveGameResult(bool isSuccess, string description)
	{
		SetLastSave(description);
	}

	void SetLastSave(string text)
	{
		lb_lastSave.text = text;
	}

    void ClickClose(GameObject go)
    {
        Defines.PlaySFX("Click");
        ClosePopup();
    }

    void ClickUpload(GameObject go)
    {
		NoticePopup popup = Defines.Popup(NoticePopup.TYPE.YesOrNo, Defines.CSVFormat(Defines.CSV.Base_CloudSave_SaveConfirm));
		popup.YesFunction = OnUpload;
    }

	void OnUpload()
	{
		EventManager.Broadcast(KiwiAOS_GooglePlay.EVENT.SaveGame);
		EventManager.Broadcast(KiwiIOS_GameCenter.EVENT.SaveGame);
	}

    void ClickDownload(GameObject go)
    {
		NoticePopup popup = Defines.Popup(NoticePopup.TYPE.YesOrNo, Defines.CSVFormat(Defines.CSV.Base_CloudSave_LoadConfirm));
		popup.YesFunction = OnDownload;
    }

	void OnDownload()
	{
		EventManager.Broadcast(KiwiAOS_GooglePlay.EVENT.LoadGame);
		EventManager.Broadcast(KiwiIOS_GameCenter.EVENT.LoadGame);
	}
}
