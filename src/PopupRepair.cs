/*
 * Shows the remaining repair time every frame and lets the player skip the wait. The video button
 * falls back from a rewarded video to an AppLovin interstitial to the common interstitial banner.
 * Whichever path runs, repairTime is then set to zero, durability is restored to its maximum and
 * saved, and the popup closes.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class PopupRepair : APopup {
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
		UserData.Instance.repairTime = 0f;
		// Durability is set to the current maximum, not raised by a fixed amount.
		UserData.Instance.durability = UserData.Instance.GetDurabilityMax();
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
        // Runs from Update, so the label counts down while the popup is open.
        System.TimeSpan remain = Defines.GetRemainTime(UserData.Instance.repairTime);
        lb_time.text = string.Format(Defines.TimeFormat[0], remain.Minutes, remain.Seconds);
	}
}
