/*
 * Shows the remaining recovery time every frame as minutes and seconds, and lets the player skip
 * the wait. The video button plays a rewarded video if one is available, otherwise an AppLovin
 * interstitial, otherwise the common interstitial banner event. Whichever path runs, recoveryTime
 * is then set to zero and saved, and the popup closes.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class PopupRecovery : APopup {
	public GameObject btn_close;
	public GameObject btn_video;
    public UILabel lb_time;


    public void Start()
    {
        UIEventListener.Get(btn_close).onClick = ClickClose;
		UIEventListener.Get(btn_video).onClick = ClickVideo;
    }

	void ClickVideo(GameObject go)
	{
		if (KiwiCommon.Instance.IsAVailVideo())
		{
			KiwiCommon.Instance.PlayVideo(null);
		}
		else
		{
			if (Kiwi_AppLovin.IsAvailInterstitial())
			{
				EventManager.Broadcast(Kiwi_AppLovin.EVENT.ShowInterstitial);
	
			}
			else
			{
    		    EventManager.Broadcast(KiwiCommon.EVENT.ShowInterstisialsBanner);
			}
		}
		UserData.Instance.recoveryTime = 0f;
		UserData.Instance.Save(true);
		ClosePopup();
	}

    void ClickClose(GameObject go)
    {
        Defines.PlaySFX("Click");
        ClosePopup();
    }

    private void Update()
    {
		UpdateUI();
    }

	void UpdateUI()
	{
        System.TimeSpan remain = Defines.GetRemainTime(UserData.Instance.recoveryTime);

        // Only the Minutes and Seconds parts are shown, so any hours in the remaining time do not
        // appear.
        lb_time.text = string.Format(Defines.TimeFormat[0], remain.Minutes, remain.Seconds);
	}
}
