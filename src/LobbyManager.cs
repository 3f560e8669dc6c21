/*
 * Runs the lobby scene. Awake loads the saved profile; Start registers listeners for popup open
 * and close, menu switches and cloud save/load results, then shows the stored last menu. Popups
 * opened through OpenPopup are kept in OpenPopupList as a stack whose last entry is the top, and
 * both Escape and POPUP_CLOSE close only that entry. Music drops to 0.7 while any popup is listed
 * and returns to 1 once the list empties. Update adds to play time and counts reward_time down,
 * and pausing or quitting stamps quitTime and saves.
 */
using UnityEngine;
using System.Collections.Generic;

public class LobbyManager : MonoBehaviour {

	/// <summary>
	/// Event keys for reaching this manager; Start registers handlers for the first three, and
	/// GAME_RESET has no listener in this class.
	/// </summary>
	public enum EVENT
	{
		POPUP_OPEN,
		POPUP_CLOSE,
		MENU_OPEN,
		GAME_RESET
	}

	/// <summary>
	/// Each of these thirteen values has a case in OpenPopup's switch that picks one popup field.
	/// </summary>
	public enum POPUP_LIST
	{
		BLANK,
		OPTION,
		SHOP,
		REPAIR,
		RECOVERY,
		CLOUD_STORAGE,
		LANGUAGE,
		UPGRADE_EQUIPMENT,
		UPGRADE_EQUIPMENT_RESULT,
		EQUIPMENT_GUIDE,
		TREASURE,
		GRADE_GUIDE,
		GRADE_UP
	}

	/// <summary>
	/// OpenMenu shows exactly one menu object per value, and UserData keeps a value of this type as
	/// lastMenu.
	/// </summary>
	public enum MENU_LIST
	{
		LOBBY,
		EQUIPMENT,
		BOSS
	}

	public PopupOption popupOption;
	public PopupShop popupShop;
	public PopupRepair popupRepair;
	public PopupRecovery popupRecovery;
	public PopupLanguage popupLangauge;
	public PopupCloudStorage popupCloudStorage;
	public PopupTreasure popupTreasure;
	public PopupUpgradeEquipment popupUpgradeEquipment;
	public PopupUgradeEquipmentResult popupUpgradeEquipmentResult;
	public PopupEquipmentGuide popupEquipmentGuide;
	public PopupGradeGuide popupGradeGuide;
	public PopupGradeUp popupGradeUp;
    public PopupBlank popupBlank;

	public LobbyMenu menuLobby;
	public MenuEquipment menuEquipment;
	public MenuBoss menuBoss;

	MENU_LIST currentMenu;

	/// <summary>
	/// Open popups in opening order, with the last element on top. A popup appears at most once,
	/// because OpenPopup removes it before adding it again.
	/// </summary>
	List<APopup> OpenPopupList = new List<APopup>();

	/// <summary>
	/// Runs before Start, so the profile is loaded before Start reads isNoBanner, lastMenu and the
	/// grade. The touch thresholds are skipped when no KiwiManager instance exists.
	/// </summary>
	void Awake(){

		if(KiwiManager.Instance != null){
			KiwiManager.Instance.uiCamera.touchClickThreshold = 40f;
			KiwiManager.Instance.uiCamera.touchDragThreshold = 40f;
		}

		UserData.Instance.Load();
	}

	// Use this for initialization
	void Start ()
	{
		if( UserData.Instance.isNoBanner ){
			EventManager.Broadcast(KiwiCommon.EVENT.RemoveBanner);
		}else{				
			EventManager.Broadcast(KiwiCommon.EVENT.RefreshBanner);
		}

		UserData.Instance.SetVolumeMusic(1f);
		Defines.PlayMusic("LOBBY");

		// The generic argument has to match what broadcasters send; for example, LobbyMenu
		// broadcasts POPUP_OPEN with a POPUP_LIST value.
		EventManager.AddListener<POPUP_LIST>(EVENT.POPUP_OPEN, OpenPopup);
		EventManager.AddListener<APopup>(EVENT.POPUP_CLOSE, ClosePopup);
		EventManager.AddListener<MENU_LIST>(EVENT.MENU_OPEN, OpenMenu);
		OpenPopupList.Clear();

		// 안드로이드 로드
		EventManager.AddListener<bool, string>(KiwiAOS_GooglePlay.EVENT.SaveGameResult, SaveGameResult);
		// Both platforms feed the same two handlers, so save and load results are handled the same
		// way whichever service reports them.
		EventManager.AddListener<bool, string, string>(KiwiAOS_GooglePlay.EVENT.LoadGameResult, LoadGameResult);

		// iOS 로드
		EventManager.AddListener<bool, string>(KiwiIOS_GameCenter.EVENT.SaveGameResult, SaveGameResult);
		EventManager.AddListener<bool, string, string>(KiwiIOS_GameCenter.EVENT.LoadGameResult, LoadGameResult);

		// Marked as overlapping, so opening either one leaves other popups open, and opening a
		// non-overlapping popup later does not close them.
		popupLangauge.isOverlap = true;
		popupCloudStorage.isOverlap = true;

        // Interstitial only for non-purchasers whose best score is over 1000, and then one time in
        // ten: Random.Range with int arguments returns 0 to 9.
        if( UserData.Instance.isPurchase == false && UserData.Instance.bestscore > 1000 && Random.Range( 0, 10 ) == 0 ){
            // 광고전면
            EventManager.Broadcast(KiwiCommon.EVENT.ShowInterstisialsBanner);
        }

		// LobbyMenu.Open and MenuBoss.Open write lastMenu, while MenuEquipment.Open leaves it
		// unchanged.
		OpenMenu(UserData.Instance.lastMenu);

		// 티어 변경 팝업
		if( UserData.Instance.lastMenu == MENU_LIST.LOBBY && UserData.Instance.GetGrade() != UserData.Instance.combo_grade ){
			UserData.Instance.combo_grade = UserData.Instance.GetGrade();
			OpenPopup(POPUP_LIST.GRADE_UP);
		}

	}

	void LoadGameResult (bool isSuccess, string json, string description)
	{
		// A failed load keeps the profile as it is. Otherwise the lobby scene is reloaded so every
		// menu rebuilds from the stored data.
		if( !isSuccess )
			return;

		UserData.Instance.Save(json, true);
		
		KiwiManager.Instance.Go(KiwiManager.SceneName.SceneLobby);
	}

	void SaveGameResult (bool isSuccess, string description)
	{
		// On success, the returned description is stored as lastSave and the profile is saved
		// again to keep it. Either outcome ends in a confirm popup.
		if(isSuccess){
			UserData.Instance.lastSave = description;	
			UserData.Instance.Save(true);
			Defines.Popup(NoticePopup.TYPE.Confirm, Defines.CSVFormat(Defines.CSV.Base_CloudSave_Complete));
		}else{						
			Defines.Popup(NoticePopup.TYPE.Confirm, Defines.CSVFormat(Defines.CSV.Base_CloudSave_Fail));
		}
	}

	void OnApplicationQuit(){		
		UserData.Instance.quitTime = Defines.GetTimeNow();
		UserData.Instance.Save(true);
	}

	void OnApplicationPause(bool isPause){
		// Only the pausing transition stamps and saves; resuming does nothing here.
		// LobbyMenu.Start later subtracts the time since quitTime from its timers.
		if(isPause){
			UserData.Instance.quitTime = Defines.GetTimeNow();
			UserData.Instance.Save(true);
		}
	}

	// Update is called once per frame
	void Update ()
	{
		PlayTime();
		CheckQuit();

		// Counts down by Defines.timeScale while positive, with no clamp, so the last step can
		// leave it slightly below zero.
		if( UserData.Instance.reward_time > 0 )
			UserData.Instance.reward_time -= Defines.timeScale;
	}

	/// <summary>
	/// Escape acts only once a manager exists and has finished loading, and is ignored while the
	/// loading UI, an effect or a notice popup is active. It closes the top popup first; only when
	/// no popup is listed does it leave a sub-menu.
	/// </summary>
	void CheckQuit(){

		if( !Defines.HaveManager() )
			return;

		if( KiwiManager.Instance.isLoaded == false )
			return;

		if( Input.GetKeyDown(KeyCode.Escape) ){

            if (LoadingUI.isActive)
                return;

			if( Defines.isEffect )
				return;

			if( KiwiManager.Instance.noticePopup.isActive )
				return;

			if( OpenPopupList.Count > 0 ){
				CloseLastPopup();
				return;
			}

			// OpenMenu sets this flag for the equipment and boss menus and clears it for the
			// lobby. From equipment, Escape returns to lastMenu, matching that menu's main button;
			// from boss, it returns to the lobby.
			if( Defines.backspaceMenu ){
				Defines.backspaceMenu = false;
				
				if( menuEquipment.gameObject.activeInHierarchy ){
					OpenMenu(UserData.Instance.lastMenu);
				}else{
					OpenMenu(MENU_LIST.LOBBY);
				}
			}
		}
	}

	void PlayTime(){
        // Adds Defines.timeUnScale each frame, while reward_time uses Defines.timeScale.
        UserData.Instance.playTime += Defines.timeUnScale;
	}
	
	/// <summary>
	/// The chosen object is activated before its Open is called, so Open runs on an active menu. A
	/// value outside the three leaves all of them inactive and calls no Open.
	/// </summary>
	void OpenMenu( MENU_LIST menu ){

		menuLobby.gameObject.SetActive( menu == MENU_LIST.LOBBY );
		menuEquipment.gameObject.SetActive( menu == MENU_LIST.EQUIPMENT );
		menuBoss.gameObject.SetActive( menu == MENU_LIST.BOSS );

		switch( menu ){
		case MENU_LIST.LOBBY: menuLobby.Open(); Defines.backspaceMenu = false; break;
		case MENU_LIST.EQUIPMENT: menuEquipment.Open(); Defines.backspaceMenu = true; break;
		case MENU_LIST.BOSS: menuBoss.Open(); Defines.backspaceMenu = true; break;
		}
	}

	public void OpenPopup( POPUP_LIST popup ){

		Defines.PlaySFX("Click");

		// If the chosen field is unassigned, the call stops here after only the click sound.
		APopup p = null;

		switch( popup ){
		case POPUP_LIST.OPTION: p = popupOption; break;
		case POPUP_LIST.SHOP: p = popupShop; break;
		case POPUP_LIST.REPAIR: p = popupRepair; break;
		case POPUP_LIST.RECOVERY: p = popupRecovery; break;
		case POPUP_LIST.LANGUAGE: p = popupLangauge; break;
		case POPUP_LIST.CLOUD_STORAGE: p = popupCloudStorage; break;
		case POPUP_LIST.UPGRADE_EQUIPMENT: p = popupUpgradeEquipment; break;
		case POPUP_LIST.UPGRADE_EQUIPMENT_RESULT: p = popupUpgradeEquipmentResult; break;
		case POPUP_LIST.TREASURE: p = popupTreasure; break;
        case POPUP_LIST.BLANK: p = popupBlank; break;
		case POPUP_LIST.EQUIPMENT_GUIDE: p = popupEquipmentGuide; break;
		case POPUP_LIST.GRADE_GUIDE: p = popupGradeGuide; break;
		case POPUP_LIST.GRADE_UP: p = popupGradeUp; break;
		}

		if( p == null )
			return;

		// Removing first keeps a reopened popup from being listed twice, and keeps the FindAll
		// below from closing the popup being opened.
		OpenPopupList.Remove(p);
		Defines.backspacePopup = true;
		p.Open();
		UserData.Instance.SetVolumeMusic(0.7f);

		// A non-overlapping popup closes the other non-overlapping, unlocked ones and takes them off
		// the list; overlapping and locked popups stay open.
		if( p.isOverlap == false ){

			// Example: with a non-overlapping unlocked popup A and LANGUAGE open, opening SHOP
			// closes A and leaves the list as LANGUAGE, SHOP.
			List<APopup> list = OpenPopupList.FindAll(APopup=>
				APopup.isOverlap == false && APopup.isLock == false
			);

			if( System.Object.ReferenceEquals(list, null) == false ){
				for( int i = 0; i < list.Count; i++ ){
					list[i].Close();
					OpenPopupList.Remove(list[i]);
				}
			}
		}

		// A popup opened again moves to the top of the list.
		OpenPopupList.Add(p);
	}

	/// <summary>
	/// A locked top popup is neither closed nor removed, so popups beneath it stay out of reach.
	/// The empty-list check still runs, and it resets volume and backspacePopup only when nothing
	/// remains.
	/// </summary>
	void CloseLastPopup(){

		if( OpenPopupList.Count == 0 )
			return;

		int last = OpenPopupList.Count - 1;		

		if( OpenPopupList[ last ].isLock == false ){
			OpenPopupList[ last ].Close();
			OpenPopupList.RemoveAt(last);
		}

		if( OpenPopupList.Count == 0 ){
			Defines.backspacePopup = false;
			UserData.Instance.SetVolumeMusic(1f);
		}
	}

	/// <summary>
	/// The argument is not used: the event closes whatever popup is on top, subject to the lock
	/// check.
	/// </summary>
	public void ClosePopup(APopup popup){
		CloseLastPopup();
	}
}
