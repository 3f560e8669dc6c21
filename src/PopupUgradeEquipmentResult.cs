using UnityEngine;

/// <summary>
/// Shows the outcome the upgrade popup stored with SetResult just before opening this one.
/// </summary>
public class PopupUgradeEquipmentResult : APopup {
	public GameObject btn_close;
	public GameObject goSuccess;
	public GameObject goFail;
	public UILabel lb_result;
	public UILabel lb_level;

	static bool isSuccess;
	static int resultLevel;

	public static void SetResult(bool success, int level)
	{
		isSuccess = success;
		resultLevel = level;
	}

	void Start()
	{
		UIEventListener.Get(btn_close).onClick = ClickClose;
	}

	public override void Open()
	{
		// Opens over the upgrade popup, so closing this returns to it for another try.
		isOverlap = true;
		base.Open();

		goSuccess.SetActive(isSuccess);
		goFail.SetActive(!isSuccess);
		lb_result.text = Defines.GetLocalization(isSuccess ? Defines.CSV.Game_Upgrade_Success : Defines.CSV.Game_Upgrade_Fail);
		lb_level.text = string.Format("+{0}", resultLevel);
	}

	void ClickClose(GameObject go)
	{
		Defines.PlaySFX("Click");
		ClosePopup();
	}
}
