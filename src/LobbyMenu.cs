/*
 * Runs the main lobby screen. Start applies the time spent away to the recovery and repair timers
 * once, clamps them at zero and wires every button to one click handler. Each frame the timers
 * count down and exactly one of the play, recovery or repair buttons shows. Most clicks become
 * broadcasts that LobbyManager turns into popups or menu switches, and the boss and equipment
 * menus stay locked below 100 power.
 */
using UnityEngine;
using System;
using DG.Tweening;

public class LobbyMenu : MonoBehaviour {

	public GameObject btn_treasure;
	public GameObject btn_achievement;
	public GameObject btn_leaderboard;
	public GameObject btn_option;
	public GameObject btn_upgrade;
	public GameObject btn_shop;

	public GameObject btn_equipment;
	public GameObject btn_boss;
	public GameObject btn_play;
	public GameObject btn_recovery;
	public GameObject btn_repair;

	
	public UILabel lb_recoveryTime;
	public UILabel lb_repairTime;

	/// <summary>
	/// Called from LobbyManager.OpenMenu; recording lastMenu lets LobbyManager.Start restore the
	/// lobby after a scene load.
	/// </summary>
	public void Open(){
		UserData.Instance.lastMenu = LobbyManager.MENU_LIST.LOBBY;
	}

	// Use this for initialization
	void Start ()
	{
		// quitTime is reset to 0 and isPassTime is set, so the same gap is not subtracted twice.
		// Example: quitTime 1000 and now 1300 give pass 300, so a recoveryTime of 200 becomes -100
		// and is clamped to 0 below.
		if( !UserData.Instance.isPassTime && UserData.Instance.quitTime != 0  ){
			double pass = Defines.GetTimeNow() - UserData.Instance.quitTime;

			UserData.Instance.quitTime = 0;
            UserData.Instance.recoveryTime -= (float)pass;
            UserData.Instance.repairTime -= (float)pass;
		}

		UserData.Instance.isPassTime = true;

		// 리커버리 & 신사 시간을 계산했는데 시간이 음수일 경우 귀속 처리
		if( UserData.Instance.recoveryTime < 0 ){
			UserData.Instance.recoveryTime = 0;
		}

		if( UserData.Instance.repairTime < 0 ){
			// A repair that finished while away refills durability, but only when durability is
			// exactly 0.
			UserData.Instance.repairTime = 0;

			// 수리중 장비 내구도 강제 회복
			if( UserData.Instance.durability == 0 )
				UserData.Instance.durability = UserData.Instance.GetDurabilityMax();
		}
		
		// Called before the first Update, so the right button is visible from the first frame.
		UpdatePlayButton();

		UIEventListener.Get(btn_treasure).onClick = ClickButton;
		UIEventListener.Get(btn_achievement).onClick = ClickButton;
		UIEventListener.Get(btn_leaderboard).onClick = ClickButton;
		UIEventListener.Get(btn_option).onClick = ClickButton;
		UIEventListener.Get(btn_upgrade).onClick = ClickButton;
		UIEventListener.Get(btn_shop).onClick = ClickButton;
		UIEventListener.Get(btn_equipment).onClick = ClickButton;
		UIEventListener.Get(btn_boss).onClick = ClickButton;
		UIEventListener.Get(btn_play).onClick = ClickButton;
		UIEventListener.Get(btn_recovery).onClick = ClickButton;
		UIEventListener.Get(btn_repair).onClick = ClickButton;
	}

	void ClickButton(GameObject go){
		
		// Both the Android and iOS events are broadcast for achievements and for leaderboards,
		// whatever the device.
		if( go == btn_achievement ){
			EventManager.Broadcast(KiwiAOS_GooglePlay.EVENT.ShowAchievementsUI);
			EventManager.Broadcast(KiwiIOS_GameCenter.EVENT.ShowAchievementsUI);
		}else
		if( go == btn_leaderboard ){
			EventManager.Broadcast(KiwiAOS_GooglePlay.EVENT.ShowLeaderBoardsUI);
			EventManager.Broadcast(KiwiIOS_GameCenter.EVENT.ShowLeaderBoardsUI);
		}else
		if( go == btn_treasure ){
			EventManager.Broadcast<LobbyManager.POPUP_LIST>(LobbyManager.EVENT.POPUP_OPEN, LobbyManager.POPUP_LIST.TREASURE);
		}else
		if( go == btn_play ){			
			KiwiManager.Instance.Go(KiwiManager.SceneName.SceneGame);
		}else
		if( go == btn_option ){			
			EventManager.Broadcast<LobbyManager.POPUP_LIST>(LobbyManager.EVENT.POPUP_OPEN, LobbyManager.POPUP_LIST.OPTION);
		}else
		if( go == btn_shop ){			
			EventManager.Broadcast<LobbyManager.POPUP_LIST>(LobbyManager.EVENT.POPUP_OPEN, LobbyManager.POPUP_LIST.SHOP);
		}else
		if( go == btn_recovery ){
			EventManager.Broadcast<LobbyManager.POPUP_LIST>(LobbyManager.EVENT.POPUP_OPEN, LobbyManager.POPUP_LIST.RECOVERY);
		}else
		if( go == btn_repair ){
			EventManager.Broadcast<LobbyManager.POPUP_LIST>(LobbyManager.EVENT.POPUP_OPEN, LobbyManager.POPUP_LIST.REPAIR);
		}else
		if( go == btn_upgrade ){
			// Upgrade always opens on the weapon, since the kind is set before the popup opens.
			Defines.select_equipment_kind = Defines.EQUIP_KIND.WEAPON;			
			EventManager.Broadcast<LobbyManager.POPUP_LIST>(LobbyManager.EVENT.POPUP_OPEN, LobbyManager.POPUP_LIST.UPGRADE_EQUIPMENT);
		}else
		if( go == btn_boss ){
			Defines.PlaySFX("Click");

			// Power below 100 shows a lock notice instead of switching menus: 99 is refused, 100
			// opens. The equipment button applies the same rule.
			if( UserData.Instance.power < 100 ){
				Defines.Popup(NoticePopup.TYPE.Confirm, Defines.CSVFormat(Defines.CSV.Game_Lock_100));
			}else
				EventManager.Broadcast<LobbyManager.MENU_LIST>(LobbyManager.EVENT.MENU_OPEN, LobbyManager.MENU_LIST.BOSS);
		}else
		if( go == btn_equipment ){
			Defines.PlaySFX("Click");
			
			if( UserData.Instance.power < 100 ){
				Defines.Popup(NoticePopup.TYPE.Confirm, Defines.CSVFormat(Defines.CSV.Game_Lock_100));
			}else
				EventManager.Broadcast<LobbyManager.MENU_LIST>(LobbyManager.EVENT.MENU_OPEN, LobbyManager.MENU_LIST.EQUIPMENT);
		}
	}
	
	/// <summary>
	/// Recovery is checked first, so while both timers run only recovery shows. Example: recovery 0
	/// and repair 30 shows repair; play shows only when both are at or below 0.
	/// </summary>
	void UpdatePlayButton(){
		int ButtonCase = 0;

		if( UserData.Instance.recoveryTime > 0 ){			
			ButtonCase = 1;
		}else{
			if( UserData.Instance.repairTime > 0 ){
				 ButtonCase = 2;
			}
		}

		btn_recovery.SetActive(ButtonCase == 1);
		btn_repair.SetActive(ButtonCase == 2);
		btn_play.SetActive(ButtonCase == 0);
	}

	// Update is called once per frame
	void Update ()
	{
		UpdateTimer();
		UpdatePlayButton();
	}

	/// <summary>
	/// Recovery counts down while positive. Repair counts down only while durability is at or below
	/// 0, and dropping below zero resets it to 0 and refills durability. TimeSpan.Minutes is only
	/// the minutes component, 0 to 59, so whole hours do not appear in the labels.
	/// </summary>
	void UpdateTimer(){

		if( UserData.Instance.recoveryTime > 0 ){			
			// The label updates only while the timer is positive, so it keeps its last text at
			// zero, when the recovery button is hidden.
			UserData.Instance.recoveryTime -= Defines.timeUnScale;

			TimeSpan span = Defines.GetRemainTime(UserData.Instance.recoveryTime);

			lb_recoveryTime.text = string.Format(Defines.TimeFormat[0], span.Minutes, span.Seconds);
		}

		if( UserData.Instance.durability <= 0 ){
			UserData.Instance.repairTime -= Defines.timeUnScale;

			if( UserData.Instance.repairTime < 0 ){
				UserData.Instance.repairTime = 0;
				UserData.Instance.durability = UserData.Instance.GetDurabilityMax();
			}

			if( UserData.Instance.repairTime < 0 ){
				UserData.Instance.repairTime = 0;
			}

			TimeSpan span = Defines.GetRemainTime(UserData.Instance.repairTime);
			
			lb_repairTime.text = string.Format(Defines.TimeFormat[0], span.Minutes, span.Seconds);
		}
	}
}
