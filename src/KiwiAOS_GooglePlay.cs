/*
 * Connects the game to Google Play Games for login, achievements, leaderboards and cloud saves,
 * all driven by EventManager events registered in Start. A request that needs a connection while
 * disconnected stores itself in KiwiCommon.LoginAction through Login(action) and starts a connect.
 * When the player connects, SendConnect runs that stored action once, records the player ID and
 * broadcasts LOGIN_SUCCESS; a failed connect drops the action and broadcasts LOGIN_FAIL. Cloud
 * saves write the local save first and then a snapshot named "SaveSlot", and they report through
 * SaveGameResult; loads report through LoadGameResult.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;

public class KiwiAOS_GooglePlay : MonoBehaviour
{
    /// <summary>
    /// Login, the UI, load, save and reset entries are listened for in Start, while
    /// LoadAchievementsComplete, SaveGameResult and LoadGameResult are broadcast from the result
    /// callbacks.
    /// </summary>
    public enum EVENT
    {
        Login = 0,
        ShowAchievementsUI,
        ShowLeaderBoardsUI,
        ShowSavedGamesUI,
        LoadAchievements,
        LoadAchievementsComplete,
        ResetAchievements,
        ResetScore,
        UpdateScore,
        SaveGame,
        LoadGame,
        SaveGameResult,
        LoadGameResult,
    }

    /// <summary>
    /// Maps each achievement kind to its Google Play achievement ID; SetAchievementList fills it in
    /// Start, and it is null before then.
    /// </summary>
    Dictionary<KiwiCommon.ACHIEVEMENT_KIND, string> achievementDic;

    /// <summary>
    /// Timestamp text of the most recent cloud save; it is set when the snapshot is created and
    /// sent out with SaveGameResult.
    /// </summary>
    string save_description = string.Empty;

    /// <summary>
    /// Kinds already unlocked by this instance, so repeated UpdateAchievements events send each
    /// unlock at most once; it starts empty with every new instance.
    /// </summary>
    List<KiwiCommon.ACHIEVEMENT_KIND> completeAchievementList = new List<KiwiCommon.ACHIEVEMENT_KIND>();

    

    /// <summary>
    /// Leaderboard IDs used for score submission in ShowLeaderBoardsUI and for ResetScore.
    /// </summary>
    string leaderboard_score = "YOUR_LEADERBOARD_SCORE_ID"; 
    string leaderboard_combo = "YOUR_LEADERBOARD_COMBO_ID";
    string leaderboard_power = "YOUR_LEADERBOARD_POWER_ID";
    string leaderboard_stage = "YOUR_LEADERBOARD_STAGE_ID";
    string leaderboard_equipment = "YOUR_LEADERBOARD_EQUIPMENT_ID";
    string leaderboard_dps = "YOUR_LEADERBOARD_DPS_ID";



    void SetAchievementList()
    {
        // Each call builds a fresh dictionary and discards any earlier entries; only the kinds
        // listed here can be looked up.
        achievementDic = new Dictionary<KiwiCommon.ACHIEVEMENT_KIND, string>();
        achievementDic[KiwiCommon.ACHIEVEMENT_KIND.COMBO_100] = "YOUR_ACHIEVEMENT_COMBO_100_ID";
        achievementDic[KiwiCommon.ACHIEVEMENT_KIND.COMBO_200] = "YOUR_ACHIEVEMENT_COMBO_200_ID";
        achievementDic[KiwiCommon.ACHIEVEMENT_KIND.COMBO_300] = "YOUR_ACHIEVEMENT_COMBO_300_ID";
        achievementDic[KiwiCommon.ACHIEVEMENT_KIND.COMBO_400] = "YOUR_ACHIEVEMENT_COMBO_400_ID";
        achievementDic[KiwiCommon.ACHIEVEMENT_KIND.COMBO_500] = "YOUR_ACHIEVEMENT_COMBO_500_ID";
        achievementDic[KiwiCommon.ACHIEVEMENT_KIND.POWER_1000] = "YOUR_ACHIEVEMENT_POWER_1000_ID";
        achievementDic[KiwiCommon.ACHIEVEMENT_KIND.POWER_5000] = "YOUR_ACHIEVEMENT_POWER_5000_ID";
        achievementDic[KiwiCommon.ACHIEVEMENT_KIND.POWER_10000] = "YOUR_ACHIEVEMENT_POWER_10000_ID";
        achievementDic[KiwiCommon.ACHIEVEMENT_KIND.POWER_50000] = "YOUR_ACHIEVEMENT_POWER_50000_ID";
        achievementDic[KiwiCommon.ACHIEVEMENT_KIND.POWER_100000] = "YOUR_ACHIEVEMENT_POWER_100000_ID";
        achievementDic[KiwiCommon.ACHIEVEMENT_KIND.UPGRADE_20] = "YOUR_ACHIEVEMENT_UPGRADE_20_ID";
        achievementDic[KiwiCommon.ACHIEVEMENT_KIND.UPGRADE_40] = "YOUR_ACHIEVEMENT_UPGRADE_40_ID";
        achievementDic[KiwiCommon.ACHIEVEMENT_KIND.UPGRADE_60] = "YOUR_ACHIEVEMENT_UPGRADE_60_ID";
        achievementDic[KiwiCommon.ACHIEVEMENT_KIND.UPGRADE_80] = "YOUR_ACHIEVEMENT_UPGRADE_80_ID";
        achievementDic[KiwiCommon.ACHIEVEMENT_KIND.UPGRADE_100] = "YOUR_ACHIEVEMENT_UPGRADE_100_ID";

        achievementDic[KiwiCommon.ACHIEVEMENT_KIND.RING_1] = "YOUR_ACHIEVEMENT_RING_1_ID";
        achievementDic[KiwiCommon.ACHIEVEMENT_KIND.RING_3] = "YOUR_ACHIEVEMENT_RING_3_ID";
        achievementDic[KiwiCommon.ACHIEVEMENT_KIND.RING_6] = "YOUR_ACHIEVEMENT_RING_6_ID";
        achievementDic[KiwiCommon.ACHIEVEMENT_KIND.RING_9] = "YOUR_ACHIEVEMENT_RING_9_ID";
        achievementDic[KiwiCommon.ACHIEVEMENT_KIND.RING_12] = "YOUR_ACHIEVEMENT_RING_12_ID";

        achievementDic[KiwiCommon.ACHIEVEMENT_KIND.NECKLACES_1] = "YOUR_ACHIEVEMENT_NECKLACES_1_ID";
        achievementDic[KiwiCommon.ACHIEVEMENT_KIND.NECKLACES_3] = "YOUR_ACHIEVEMENT_NECKLACES_3_ID";
        achievementDic[KiwiCommon.ACHIEVEMENT_KIND.NECKLACES_6] = "YOUR_ACHIEVEMENT_NECKLACES_6_ID";
        achievementDic[KiwiCommon.ACHIEVEMENT_KIND.NECKLACES_9] = "YOUR_ACHIEVEMENT_NECKLACES_9_ID";
        achievementDic[KiwiCommon.ACHIEVEMENT_KIND.NECKLACES_12] = "YOUR_ACHIEVEMENT_NECKLACES_12_ID";

        

    }

    string GetAchievementValue(KiwiCommon.ACHIEVEMENT_KIND kind)
    {
        // The indexer throws KeyNotFoundException for a kind that SetAchievementList did not map.
        return achievementDic[kind];
    }

    KiwiCommon.ACHIEVEMENT_KIND GetAchievementValue(string id)
    {
        // The reverse lookup is a linear scan over the values; when no entry matches, POWER_1000
        // is returned.
        foreach(KeyValuePair<KiwiCommon.ACHIEVEMENT_KIND, string> data in achievementDic)
        {
            if(data.Value == id) return data.Key;
        }

        return KiwiCommon.ACHIEVEMENT_KIND.POWER_1000;
    }


   


    void UpdateAchievements(KiwiCommon.ACHIEVEMENT_KIND kind)
    {
        // The duplicate check runs before the connection check, and a kind is recorded only after
        // the connection check passes. An event that arrives while disconnected is therefore
        // dropped without being recorded, and a later event for the same kind still unlocks it.
        if(completeAchievementList.Contains(kind)) return;       
        if (SA_Singleton<GooglePlayConnection>.Instance.IsConnected == false) return;

        completeAchievementList.Add(kind);
        SA_Singleton<GooglePlayManager>.instance.UnlockAchievementById(GetAchievementValue(kind));
    }
	


    void Start()
    {
        // These are argument-free events, so the parameterless Login overload is the one bound
        // here.
        EventManager.AddListener(KiwiAOS_GooglePlay.EVENT.Login, Login);
        EventManager.AddListener(KiwiAOS_GooglePlay.EVENT.LoadGame, LoadGame);
        EventManager.AddListener(KiwiAOS_GooglePlay.EVENT.SaveGame, SaveGame);

        // This is the only registration whose listener takes an argument, the achievement kind.
        EventManager.AddListener<KiwiCommon.ACHIEVEMENT_KIND>(KiwiCommon.EVENT.UpdateAchievements, UpdateAchievements);
        EventManager.AddListener(KiwiAOS_GooglePlay.EVENT.ShowLeaderBoardsUI, ShowLeaderBoardsUI);
        EventManager.AddListener(KiwiAOS_GooglePlay.EVENT.ShowAchievementsUI, ShowAchievementsUI);
        EventManager.AddListener(KiwiAOS_GooglePlay.EVENT.LoadAchievements, LoadAchievements);
        EventManager.AddListener(KiwiAOS_GooglePlay.EVENT.ResetAchievements, ResetAchievements);
        EventManager.AddListener(KiwiAOS_GooglePlay.EVENT.ResetScore, ResetScore);
        EventManager.AddListener(KiwiAOS_GooglePlay.EVENT.ShowSavedGamesUI, ShowSavedGamesUI);


        // Connection success is handled by OnPlayerConnected; ActionConnectionResultReceived acts
        // only on failures.
        GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;
        GooglePlayConnection.ActionPlayerConnected += OnPlayerConnected;
        GooglePlayConnection.ActionPlayerDisconnected += OnPlayerDisconnected;
        GooglePlayManager.ActionAchievementsLoaded +=  ActionAchievementsLoaded;
        GooglePlaySavedGamesManager.ActionGameSaveLoaded += ActionGameSaveLoaded;


		SA_Singleton<GoogleCloudMessageService>.instance.RgisterDevice();

        SetAchievementList();
    }

    

    void OnPlayerConnected()
    {
        SendConnect();
    }

    /// <summary>
    /// Runs and then clears any pending LoginAction, so an action queued by a disconnected request
    /// fires once after connecting. The player ID then becomes the user ID for both UserData and
    /// Kiwi_WWW before LOGIN_SUCCESS goes out.
    /// </summary>
    void SendConnect()
    {

        if (KiwiCommon.LoginAction != null)
        {
            KiwiCommon.LoginAction();
        }
        KiwiCommon.LoginAction = null;

        UserData.Instance.userID = SA_Singleton<GooglePlayManager>.Instance.player.playerId;
        Kiwi_WWW.Instance.userId = UserData.Instance.userID;

        EventManager.Broadcast(KiwiCommon.EVENT.LOGIN_SUCCESS);
    }

    void OnPlayerDisconnected()
    {
    }

    

    void ActionConnectionResultReceived(GooglePlayConnectionResult result)
    {
        // Success is left to OnPlayerConnected, which does the login bookkeeping.
        if (result.IsSuccess) {

            
        } else {

            // A failed login clears the user ID so no stale account stays in use, and drops the
            // action that was waiting for it so a later login doesn't run it.
            UserData.Instance.userID = string.Empty;
            KiwiCommon.LoginAction = null;
            EventManager.Broadcast(KiwiCommon.EVENT.LOGIN_FAIL);
        }
    }

    void Login()
    {
        // When already connected, the login bookkeeping runs at once instead of reconnecting.
        if (SA_Singleton<GooglePlayConnection>.Instance.IsConnected) SendConnect();
        else SA_Singleton<GooglePlayConnection>.Instance.Connect();
    }

    void Login(System.Action action)
    {
        // Only one pending action is kept; a second disconnected request made before the connect
        // finishes replaces the first.
        KiwiCommon.LoginAction = action;
        if (SA_Singleton<GooglePlayConnection>.Instance.IsConnected) SendConnect();
        else SA_Singleton<GooglePlayConnection>.Instance.Connect();
    }


    void ShowSavedGamesUI()
    {
        // While disconnected, this method queues itself through Login(action) so it runs again
        // once the player connects. LoadGame, SaveGame, ShowLeaderBoardsUI, ShowAchievementsUI and
        // LoadAchievements use the same pattern.
        if (SA_Singleton<GooglePlayConnection>.Instance.IsConnected == false)
        {
            Login(ShowSavedGamesUI);
            return;
        }

        // Opens the saved-games list titled with the localised game title.
        SA_Singleton<GooglePlaySavedGamesManager>.Instance.ShowSavedGamesUI(Defines.GetLocalization(Defines.CSV.Game_Title), 1, false, false);

    }

    void LoadGame()
    {
        if (SA_Singleton<GooglePlayConnection>.Instance.IsConnected == false)
        {
            Login(LoadGame);
            return;
        }


        // The load result arrives through ActionGameSaveLoaded, which is subscribed in Start.
        SA_Singleton<GooglePlaySavedGamesManager>.Instance.LoadSpanshotByName("SaveSlot");
    }

    void ActionGameSaveLoaded(GP_SpanshotLoadResult result)
    {
        if (result.IsSucceeded) {


            // A successful load with no stored string broadcasts nothing, so listeners get no
            // LoadGameResult for an empty slot.
            if (string.IsNullOrEmpty(result.Snapshot.stringData)) {
                return;
            }

            // LoadGameResult carries the success flag, the saved data string and the description
            // stored with the snapshot.
            EventManager.Broadcast<bool, string, string>(EVENT.LoadGameResult, result.IsSucceeded , result.Snapshot.stringData, result.Snapshot.meta.Description);
        } else {
            // On failure, the data and description are sent as empty strings.
            EventManager.Broadcast<bool, string, string>(EVENT.LoadGameResult, result.IsSucceeded, string.Empty, string.Empty);
        }
    }
    
    void SaveGame()
    {
        // The local save always happens first, even in the editor or while disconnected, so a
        // failed cloud step does not lose it.
        UserData.Instance.Save(true);

		// In the Windows editor, only the local save is made.
		if (Application.platform == RuntimePlatform.WindowsEditor) return;
        if (SA_Singleton<GooglePlayConnection>.Instance.IsConnected == false)
        {
            Login(SaveGame);
            return;
        }

		StartCoroutine (IE_SaveGame ());
    }

	IEnumerator IE_SaveGame()
	{
		 // Yields one frame before showing the wait notification.
		 yield return null;


		SA_Singleton<UM_NotificationController>.Instance.ShowNotificationPoup( Localization.Get(Defines.CSVFormat(Defines.CSV.Base_Notification)), Localization.Get(Defines.CSVFormat(Defines.CSV.Base_CloudSave_Wait)));
		// Waits for the end of the frame after the notification is requested, then builds the
		// snapshot.
		yield return new WaitForEndOfFrame ();


        // The snapshot image is a fixed resource, not a capture of the screen.
        Texture2D Screenshot = Resources.Load("Image/1024x500") as Texture2D;


        // The description is the current local time as month/day/year with 24-hour time; it is
        // kept in save_description so the result handler can report it.
        save_description = System.DateTime.Now.ToString ("MM/dd/yyyy H:mm:ss");
        // These handlers are added on every save and removed by its result or its conflict.
        GooglePlaySavedGamesManager.ActionGameSaveResult += ActionGameSaveResult;

        GooglePlaySavedGamesManager.ActionConflict += ActionConflict;
        // Writes snapshot "SaveSlot" with the user save data and the play time cast to long.
        SA_Singleton<GooglePlaySavedGamesManager>.Instance.CreateNewSnapshot("SaveSlot", save_description, Screenshot, UserData.Instance.GetSaveData(), (long)UserData.Instance.playTime);
	}

    void ActionGameSaveResult(GP_SpanshotLoadResult result)
    {
        // Both handlers were added for this save only, so they are removed here; leaving them
        // attached would stack another copy onto the event with each later save.
        GooglePlaySavedGamesManager.ActionGameSaveResult -= ActionGameSaveResult;
        GooglePlaySavedGamesManager.ActionConflict -= ActionConflict;
        EventManager.Broadcast<bool, string>(EVENT.SaveGameResult, result.IsSucceeded, save_description);
    }



    void ActionConflict(GP_SnapshotConflict result)
    {
        // On a conflict both handlers are removed, so this component broadcasts no SaveGameResult
        // for that save.
        GooglePlaySavedGamesManager.ActionConflict -= ActionConflict;
        GooglePlaySavedGamesManager.ActionGameSaveResult -= ActionGameSaveResult;


        GP_Snapshot localSnapshot = result.Snapshot;         // Local copy of the data, which caused conflict
        GP_Snapshot remoteSnapshot = result.ConflictingSnapshot;   // remote snapshot, which is the part of the conflict 


        // Resolving conflict by resolving timestamp comparison
        GP_Snapshot finalSnapshot = localSnapshot;

        // The snapshot modified later wins, and equal timestamps keep the local one; for example,
        // local at 100 and remote at 200 resolves to remote.
        if (localSnapshot.meta.LastModifiedTimestamp < remoteSnapshot.meta.LastModifiedTimestamp)
        {
            finalSnapshot = remoteSnapshot;
        }

        result.Resolve(finalSnapshot);
    }


    void ResetScore()
    {
        // When disconnected, the reset is skipped rather than queued for after login.
        if(SA_Singleton<GooglePlayConnection>.Instance.IsConnected == false) return;
       

        SA_Singleton<GooglePlayManager>.Instance.ResetLeaderBoard(leaderboard_score);
        SA_Singleton<GooglePlayManager>.Instance.ResetLeaderBoard(leaderboard_combo);
        SA_Singleton<GooglePlayManager>.Instance.ResetLeaderBoard(leaderboard_power);
        SA_Singleton<GooglePlayManager>.Instance.ResetLeaderBoard(leaderboard_stage);
        SA_Singleton<GooglePlayManager>.Instance.ResetLeaderBoard(leaderboard_equipment);
        SA_Singleton<GooglePlayManager>.Instance.ResetLeaderBoard(leaderboard_dps);

    }

    void ShowLeaderBoardsUI()
    {
		if(Application.platform == RuntimePlatform.WindowsEditor) return;

        if (SA_Singleton<GooglePlayConnection>.Instance.IsConnected == false)
        {
            Login(ShowLeaderBoardsUI);
            return;
        }

        // Current best values are submitted right before the leaderboards open, so the boards show
        // this device's latest scores.
        UpdateScore(leaderboard_score, UserData.Instance.bestscore);
        UpdateScore(leaderboard_combo, UserData.Instance.bestcombo);
        // The power board receives power plus power_beyond.
        UpdateScore(leaderboard_power, UserData.Instance.power + UserData.Instance.power_beyond);
        UpdateScore(leaderboard_stage, UserData.Instance.boss_stage);
        UpdateScore(leaderboard_dps, UserData.Instance.bestdps);

        // The equipment score sums power, power_beyond and the four armour pieces; for example, 10
        // + 0 + 5 + 3 + 2 + 1 gives 21. The int sum is widened to long when passed on.
        int equipment = UserData.Instance.power + UserData.Instance.power_beyond + UserData.Instance.armor + UserData.Instance.helmet + UserData.Instance.shield + UserData.Instance.boots;
        UpdateScore(leaderboard_equipment, equipment);


        SA_Singleton<GooglePlayManager>.Instance.ShowLeaderBoardsUI();
    }


    void UpdateScore(string id, long score)
    {
		// Each submission checks the connection itself, so scores are dropped rather than queued
		// when disconnected.
		if(SA_Singleton<GooglePlayConnection>.Instance.IsConnected == false) return;

		// No score is submitted while UserData reports isHacking.
		if(UserData.Instance.isHacking == true) return;
        SA_Singleton<GooglePlayManager>.Instance.SubmitScoreById(id, score);
    }

 

    void ShowAchievementsUI()
    {
		if(Application.platform == RuntimePlatform.WindowsEditor) return;

        if (SA_Singleton<GooglePlayConnection>.Instance.IsConnected == false)
        {
            Login(ShowAchievementsUI);
            return;
        }

        SA_Singleton<GooglePlayManager>.Instance.ShowAchievementsUI();
    }
    
    void LoadAchievements()
    {
		if(Application.platform == RuntimePlatform.WindowsEditor) return;

        if (SA_Singleton<GooglePlayConnection>.Instance.IsConnected == false)
        {
            Login(LoadAchievements);
            return;
        }

        SA_Singleton<GooglePlayManager>.instance.LoadAchievements();
    }

    void ResetAchievements()
    {
        // Like ResetScore, this does nothing when disconnected and is not queued.
        if (SA_Singleton<GooglePlayConnection>.Instance.IsConnected == false)
        {
            return;
        }
        SA_Singleton<GooglePlayManager>.Instance.ResetAllAchievements();
    }

    /// <summary>
    /// Only success broadcasts LoadAchievementsComplete; a failure raises no event.
    /// </summary>
    void ActionAchievementsLoaded(GooglePlayResult result)
    {
        if (result.IsSucceeded)
        {
            EventManager.Broadcast(EVENT.LoadAchievementsComplete);

            
        }
        else
        {
            
        }
    }

    

}
