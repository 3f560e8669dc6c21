/*
 * Plays whole games through host commands and checks scoring, combo, sleep after a wrong pick,
 * timeout, fever, poison, pause, the first-game guide, and the result's payout and save. Each game
 * starts with btn_play and a one-second wait. A good pick presses the lane that GetSuccessControl
 * names. Waiting about seven seconds ends a game, and btn_close on the result popup returns to the
 * lobby. UserData fields set between Do calls take effect in the next game or in the running one.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests : GameTest
{
    static GameTopUI Top { get { return Find<GameTopUI>(); } }

    /// <summary>
    /// Plays a game of PICKS good presses and returns only what was printed from the timeout
    /// through the return to the lobby, where BestScore shows up.
    /// </summary>
    string Game(int picks)
    {
        Do("click btn_play", "wait 1");
        for (int i = 0; i < picks; i++) Pick();
        return Do("wait 7", "click popupResult/btn_close", "wait 0.1");
    }

    /// <summary>
    /// Types of the game items now active, used to tell fever gems from ordinary items.
    /// </summary>
    static ItemSeed.TYPE[] Items()
    {
        return Engine.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<GameItem>()).Where(i => i != null).Select(i => i.type).ToArray();
    }

    [Fact]
    public void AGameScoresSleepsTimesOutPaysAndSaves()
    {
        StartToLobby();
        U.helmet = 100;
        Do("click btn_play", "wait 1", "click popupGuide/btn_close");
        // Three good picks give score 6 and hit count 6 here, so each pick adds 2 to both.
        Assert.Contains("[sfx] Sound/ItemSuccess", Pick() + Pick() + Pick());
        Assert.Equal(6L, (long)Top.score);
        Assert.Equal(6, Top.hitCount);
        Assert.Equal(3, Find<ComboUI>().combo);
        Assert.Contains("[sfx] Sound/SleepBlock", Pick(false));
        Assert.Equal(0, Find<ComboUI>().combo);
        // Picks during the first 0.3 seconds of sleep leave the score at 6; after 0.2 more seconds
        // a pick scores again: 6 + 2 = 8.
        Pick();
        Do("wait 0.3");
        Pick();
        Assert.Equal(6L, (long)Top.score);
        Do("wait 0.2");
        Pick();
        Assert.Equal(8L, (long)Top.score);
        Assert.Contains("[sfx] Sound/ItemFail", Do("wait 7"));
        Assert.True(Active("popupResult/goTimeOut"));
        Assert.Equal("8", Label("popupResult/scoreN/lb_number"));
        Assert.Equal("8", Label("popupResult/coinN/lb_number"));
        Do("click popupResult/btn_close", "wait 1");
        Assert.Equal("SceneLobby", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal(8L, (long)U.coin);
        Assert.Equal(8L, (long)U.bestscore);
        // The best combo keeps the 3 reached before the sleep, not the later 0.
        Assert.Equal(3, (int)U.bestcombo);
        Assert.Equal(92, (int)U.durability);
        Do("click btn_play", "wait 1");
        // Starting hitCount at 49 lets a single pick reach level 2.
        Top.hitCount = 49;
        Pick();
        Assert.Equal(2, Top.level);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PayoutRingAndRateWhileRewardTimeRepairAtZeroBestKept()
    {
        StartToLobby();
        U.power = 50;
        U.helmet = 0;
        U.ringList.Add(new RingData(10, true));
        U.reward_rate = 3;
        U.reward_time = 100;
        Do("click btn_play", "wait 1");
        Pick();
        Pick();
        Do("wait 7", "key escape", "wait 1");
        Assert.Equal("SceneLobby", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        // The coins fit 55 per pick: two picks tripled by reward_rate while reward_time runs give
        // 330, and one later pick without the rate adds 55 to reach 385.
        Assert.Equal(330L, (long)U.coin);
        U.reward_time = 0;
        Do("click btn_play", "wait 1");
        // Durability 1, set during the game, reaches 0 at its end; the repair timer starts near
        // 120 seconds and the lobby offers repair instead of play.
        U.durability = 1;
        Pick();
        Do("wait 7", "click popupResult/btn_close", "wait 1");
        Assert.Equal(385L, (long)U.coin);
        Assert.Equal(100L, (long)U.bestscore);
        Assert.Equal(0, (int)U.durability);
        Assert.InRange((float)U.repairTime, 118f, 120f);
        Assert.True(Active("menuLobby/btn_repair"));
        Assert.False(Active("menuLobby/btn_play"));
    }

    [Fact]
    public void FeverAfter100HitsGemsHoldsTimerThenEnds()
    {
        StartToLobby();
        U.helmet = 0;
        // A best score above 0 skips the first-game guide, so presses reach the lanes at once.
        U.bestscore = 1;
        Do("click btn_play", "wait 1");
        string s = "";
        for (int i = 0; i < 99; i++) s += Pick();
        Assert.DoesNotContain("FEVER_START", s);
        // The 100th good pick starts fever, not the 99th; fever brings 20 gems and holds the
        // timer, and a gem pick adds 1.
        Assert.Contains("[sfx] Sound/FEVER_START", Pick());
        Do("wait 0.5");
        Assert.Equal(20, Items().Count(t => t == ItemSeed.TYPE.GEM));
        float time = Top.time;
        Do("wait 1.5");
        Assert.Equal(time, Top.time);
        long score = Top.score;
        Pick();
        Assert.Equal(score + 1, (long)Top.score);
        // Fever ends between 4.8 and 5.1 seconds of waiting, after which the timer runs and two
        // ordinary items return.
        Assert.DoesNotContain("FEVER_END", Do("wait 2.8"));
        Assert.Contains("[sfx] Sound/FEVER_END", Do("wait 0.3"));
        Assert.True(Top.isTimer);
        Pick();
        Do("wait 0.5");
        Assert.Equal(2, Items().Count(t => t != ItemSeed.TYPE.GEM));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PoisonEndsGameWithRecoveryTime()
    {
        StartToLobby();
        U.isVibration = true;
        U.bestscore = 1;
        // Reseeding replaces the seed 1 set by Fresh, so this game draws a different item
        // sequence.
        UnityEngine.Random.InitState(35);
        Do("click btn_play", "wait 1");
        U.durability = 0;
        Assert.Contains("[vibrate]", Pick(false));
        Assert.Equal(120f, (float)U.recoveryTime);
        Pick();
        Assert.Equal(0L, (long)Top.score);
        Do("wait 1.1");
        Assert.True(Active("popupResult/goPoison"));
        Assert.False(Active("popupResult/goTimeOut"));
        Do("click popupResult/btn_close", "wait 1");
        // Recovery outranks repair: durability is 0, yet the lobby shows only btn_recovery.
        Assert.True(Active("menuLobby/btn_recovery"));
        Assert.False(Active("menuLobby/btn_repair"));
        Assert.False(Active("menuLobby/btn_play"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PauseHoldsTimersCloseResumesQuitEnds()
    {
        StartToLobby();
        Do("click btn_play", "wait 1");
        Assert.True(Active("popupGuide"));
        Do("click popupGuide/btn_close");
        Pick();
        Pick(false);
        float time = Top.time;
        // While paused, timeScale is 0 and the game time holds, and a press must leave the score
        // at 1.
        Do("click btn_pause", "wait 2");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(time, Top.time);
        Pick();
        Assert.Equal(1L, (long)Top.score);
        Do("click popupPause/btn_close", "wait 1");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Top.time < time);
        // Quitting from pause stops play at once, and the game-over result appears about a second
        // later.
        Do("click btn_pause", "click popupPause/btn_quit");
        Assert.False(GameBase.isPlaying);
        Do("wait 1.1");
        Assert.True(Active("popupResult/goGameOver"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void GuideOnlyFirstGameBackKeyAndAppPause()
    {
        StartToLobby();
        U.bestscore = 5;
        Do("click btn_play", "wait 1");
        Assert.False(Active("popupGuide"));
        Do("click btn_guide");
        Assert.True(Active("popupGuide"));
        Do("key escape");
        Assert.False(Active("popupGuide"));
        Pick();
        Do("click btn_pause", "key escape");
        Assert.False(Active("popupPause"));
        Assert.Equal(1f, Time.timeScale);
        // An app pause and resume mid-game keep play going, and the next pick still counts.
        Do("pause", "wait 1", "resume");
        Pick();
        Assert.Equal(2, Top.hitCount);
        Assert.True(GameBase.isPlaying);
        Do("wait 7", "click btn_pause");
        Assert.False(Active("popupPause"));
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void WeaponInfoNewBestReviewAndDurability()
    {
        StartToLobby();
        U.power = 1000;
        U.helmet = 100;
        Do("click btn_play", "wait 1");
        for (int i = 0; i < 5; i++) Pick();
        string s = Do("wait 7", "click popupResult/btn_close", "wait 0.1");
        Assert.Contains("[sfx] Sound/BestScore", s);
        // At 0.1 seconds the weapon info is still counting, so it shows neither 0 nor the final
        // 10,000.
        Assert.DoesNotContain(Label("WeaponInfo/scoreN/lb_number"), new[] { "0", "10,000" });
        Assert.True(Find<UISlider>("slider_durability").value > 0.9f);
        Assert.True(Active("noticePopup/btn_yes"));
        Assert.Contains("[url] market://details?id=", Do("click noticePopup/btn_yes"));
        Do("wait 1");
        Assert.Equal("10,000", Label("WeaponInfo/scoreN/lb_number"));
        Assert.Equal("90%", Label("WeaponInfo/lb_durability"));
        Assert.Equal(0.9f, Find<UISlider>("slider_durability").value, 3);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void WeaponInfoQuietWithoutRecordReviewOnceFrom1000()
    {
        StartToLobby();
        // The review notice comes only once the score reaches 1000 (the name says so), and only
        // once: after a no, a new best at power 1000 no longer brings it.
        U.power = 100;
        U.helmet = 0;
        Assert.Contains("BestScore", Game(1));
        Assert.False(Active("noticePopup"));
        U.power = 100;
        Assert.DoesNotContain("BestScore", Game(1));
        U.power = 1000;
        Game(1);
        Assert.DoesNotContain("[url]", Do("click noticePopup/btn_no"));
        U.power = 1000;
        Assert.Contains("BestScore", Game(2));
        Assert.False(Active("noticePopup"));
    }
}
