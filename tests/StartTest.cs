/*
 * Cold start through splash, title and lobby, checking scene timing, loaded boss data, a Play
 * Games player ID shared with Kiwi_WWW, and no engine errors.
 */
using UnityEngine;
using Xunit;

public class StartTest : GameTest
{
    [Fact]
    public void SplashTitleLobby()
    {
        host.Start();
        // The splash is still showing at 2.9 seconds and gives way to the title by 3.1.
        Assert.Contains("SceneSplash", Do("wait 2.9", "show"));
        Do("wait 0.2");
        Assert.Equal("SceneTitle", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.True(CSVData.GetListCount(CSVData.KEY.Boss) > 0);
        Assert.Contains("[play-games] connected player-", Do("wait 2"));
        Assert.Equal("SceneLobby", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.StartsWith("player-", UserData.Instance.userID);
        Assert.Equal(UserData.Instance.userID, Kiwi_WWW.Instance.userId);
        Assert.Contains("menuLobby/btn_play", Do("show"));
        Assert.Empty(Engine.Errors);
    }
}
