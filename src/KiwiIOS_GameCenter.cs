using UnityEngine;

/// <summary>
/// Game Center events. The scripts raise and listen to them next to the Google Play ones; on
/// Android nothing answers them.
/// </summary>
public class KiwiIOS_GameCenter : MonoBehaviour
{
    public enum EVENT
    {
        Login = 0,
        ShowAchievementsUI,
        ShowLeaderBoardsUI,
        SaveGame,
        LoadGame,
        SaveGameResult,
        LoadGameResult,
    }
}
