/*
 * Celebrates a grade increase. Open shows the player's grade icon, best combo and a tier name
 * followed by a countdown number, then plays a sound. It keeps the popup locked and the close and
 * share buttons hidden. The coroutine it starts unlocks the popup and shows both buttons after
 * three seconds, so the player cannot dismiss it at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class PopupGradeUp : APopup {
	public GameObject btn_close;
	public GameObject btn_share;
	public UILabel lb_grade;
	public UILabel lb_combo;
	public UISprite icon_grade;

	void Start()
	{
		UIEventListener.Get(btn_close).onClick = ClickClose;
		UIEventListener.Get(btn_share).onClick = ClickShare;
	}

	void ClickShare(GameObject go)
	{
		KiwiCommon.Instance.SharePhoto();
	}

    void ClickClose(GameObject go)
    {
        Defines.PlaySFX("Click");
        ClosePopup();
    }

	public override void Open ()
	{
		base.Open ();
        isLock = true;
		btn_share.SetActive(false);
		btn_close.SetActive(false);

		int grade = UserData.Instance.GetGrade();
		// The sprite name is built from the raw grade number, so every grade value needs a
		// matching icon sprite.
		icon_grade.spriteName = string.Format("ico_grade_{0}", grade);
		lb_combo.text = Defines.ReplacePrice(UserData.Instance.bestcombo);
		
		string gradeText = string.Empty;
		int count = 1;
		// Grades fall into three tiers: below 6, 6 to 10, and 11 and up. The number counts down
		// inside a tier: grade 2 gives 6 - 2 = 4, grade 10 gives 11 - 10 = 1, and grade 13 gives
		// 16 - 13 = 3.
		if (grade < 6)
		{
			gradeText = Localization.Get(Defines.CSVFormat(Defines.CSV.Game_Grade_Bronze));
			count = 6 - grade;
			lb_grade.text = string.Format("{0}{1}", gradeText, count);
			// Each tier sets the grade and combo labels to the same tier colour.
			Defines.ColorLabel(lb_grade, "FFA300");
			Defines.ColorLabel(lb_combo, "FFA300");
		}
		else if (grade < 11)
		{
			gradeText = Localization.Get(Defines.CSVFormat(Defines.CSV.Game_Grade_Silver));
			count = 11 - grade;
			lb_grade.text = string.Format("{0}{1}", gradeText, count);
			Defines.ColorLabel(lb_grade, "C8C8C8");
			Defines.ColorLabel(lb_combo, "C8C8C8");
		}
		else
		{
			gradeText = Localization.Get(Defines.CSVFormat(Defines.CSV.Game_Grade_Gold));
			count = 16 - grade;
			lb_grade.text = string.Format("{0}{1}", gradeText, count);
			Defines.ColorLabel(lb_grade, "FFE300");
			Defines.ColorLabel(lb_combo, "FFE300");
		}

		Defines.PlaySFX("GRADE_UP");
		StartCoroutine(IE_Button());
	}

	/// <summary>
	/// Undoes the lock and the hidden buttons that Open set, once three seconds have passed.
	/// </summary>
	IEnumerator IE_Button()
	{
		yield return new WaitForSeconds(3f);
        isLock = false;
		btn_share.SetActive(true);
		btn_close.SetActive(true);
	}
}
