/*
 * Runs the title screen. Awake loads all CSV data and applies the saved music and effect volumes.
 * Start wires the button, broadcasts the Game Center login event and clicks the button itself
 * after one second. On Android, a click connects to Google Play and moves to the lobby once the
 * player connects or after the third failed try; other platforms go straight to the lobby.
 */
using UnityEngine;
using System.Collections;


public class SceneTitle : SceneBase
{
    public GameObject btn_go;

	/// <summary>
	/// Set while a connect attempt is pending so that extra clicks are ignored; it is reset after
	/// the first and second failures to allow another try.
	/// </summary>
	bool tryConnecting = false;
	int tryCount = 0;


    void Awake()
    {
        CSVData.LoadDataAll();
        UserData.Instance.SetVolumeMusic (UserData.Instance.isBGM);
        UserData.Instance.SetVolumeSFX (UserData.Instance.isSFX);
    }


    void Start()
    {
        UIEventListener.Get (btn_go).onClick = ClickButton;

         EventManager.Broadcast (KiwiIOS_GameCenter.EVENT.Login);

        StartCoroutine (IE_Start ());
    }

    IEnumerator IE_Start()
    {
        yield return new WaitForSeconds (1f);
        ClickButton (null);
    }

	void ClickButton(GameObject go)
	{
	   if(tryConnecting == true) return;

		Login_GooglePlay ();
	}


	void GoNextScene()
	{
        // Removing the handlers here stops later connection events from calling back into this
        // scene.
        GooglePlayConnection.ActionConnectionResultReceived -= ActionConnectionResultReceived;
        GooglePlayConnection.ActionPlayerConnected -= OnPlayerConnected;


        // The user ID is taken only when a Google Play player exists, so a skipped or failed login
        // keeps the previous value.
        if(SA_Singleton<GooglePlayManager>.Instance.player != null)
        {
            UserData.Instance.userID = SA_Singleton<GooglePlayManager>.Instance.player.playerId;
        }

        if(KiwiManager.Instance == null) return;
        KiwiManager.Instance.Go (KiwiManager.SceneName.SceneLobby);
	}


	void Login_GooglePlay()
	{
		EventManager.Broadcast (LoadingUI.EVENT.SHOW);
        if (Application.platform == RuntimePlatform.Android) 
		{
			tryConnecting = true;
			if (!SA_Singleton<GooglePlayConnection>.Instance.IsConnected)
			{
				GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;
				GooglePlayConnection.ActionPlayerConnected += OnPlayerConnected;
				SA_Singleton<GooglePlayConnection>.Instance.Connect();
			}
			else
			{
				OnPlayerConnected();
			}

		} 
		else 
		{
			GoNextScene();
		}
	}

	void OnPlayerConnected()
	{
		EventManager.Broadcast (LoadingUI.EVENT.HIDE);
        GoNextScene();
    }

	void ActionConnectionResultReceived(GooglePlayConnectionResult result)
	{
        EventManager.Broadcast (LoadingUI.EVENT.HIDE);
        if (result.IsSuccess) 
		{
           
        }
        else
        {
			tryCount ++;
			// tryCount counts failures: the first and second reopen the button, and the third
			// gives up and continues to the lobby.
			if(tryCount > 2)
			{
				GoNextScene();
			}
			else
			{
				tryConnecting = false;
			}
        }
    }
}
