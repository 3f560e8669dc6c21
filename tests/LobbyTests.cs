/*
 * Checks the lobby: buttons driven by the saved timers, the grade-up popup, back-key order, locked
 * menus, options, reset, language, what survives a relaunch, and how EventManager matches
 * broadcasts to listeners. Most tests write a profile with SaveState before StartToLobby, so the
 * game loads it as a returning player's save. Restart quits and starts again on the same save
 * folder.
 */
using UnityEngine;
using Xunit;

public class LobbyTests : GameTest
{
    /// <summary>
    /// Applies SET to the current profile and saves it, so a later start loads those values.
    /// </summary>
    static void SaveState(System.Action<UserData> set)
    {
        set(UserData.Instance);
        UserData.Instance.Save(true);
    }

    [Fact]
    public void PlayButtonFollowsTimersAndRepairRefills()
    {
        // With both timers running only btn_recovery shows; after recovery's 2 seconds btn_repair
        // appears, and when the 64-second repair ends, durability refills to 100 and play returns.
        SaveState(u => { u.recoveryTime = 2f; u.repairTime = 64f; u.durability = 0; });
        StartToLobby();
        Assert.True(Active("btn_recovery"));
        Assert.False(Active("btn_play") || Active("btn_repair"));
        Assert.Contains("[sfx] Sound/Click", Do("click btn_recovery"));
        Assert.True(Active("popupRecovery"));
        Do("click popupRecovery/btn_close", "wait 1.2");
        Assert.True(Active("btn_repair"));
        Do("click btn_repair");
        Assert.True(Active("popupRepair"));
        Do("click popupRepair/btn_close", "wait 62");
        Assert.True(Active("btn_play"));
        Assert.False(Active("btn_recovery") || Active("btn_repair"));
        Assert.Equal(100, (int)UserData.Instance.durability);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TimeAwayComesOffBothTimers()
    {
        // The 300 seconds away come off both timers at start: recovery 1000 drops to about 700,
        // and repair 200 ends and refills durability. The 695 bound allows for the lobby waits.
        SaveState(u => { u.quitTime = Defines.GetTimeNow() - 300; u.recoveryTime = 1000f; u.repairTime = 200f; u.durability = 0; });
        StartToLobby();
        Assert.InRange((float)UserData.Instance.recoveryTime, 695f, 700f);
        Assert.Equal(0f, (float)UserData.Instance.repairTime);
        Assert.Equal(100, (int)UserData.Instance.durability);
        Assert.Equal(0.0, (double)UserData.Instance.quitTime);
        Assert.True(Active("btn_recovery"));
    }

    [Fact]
    public void GradeUpPopupAfterBetterBestCombo()
    {
        // A best combo of 300 above the saved grade opens the grade-up popup at start.
        SaveState(u => u.bestcombo = 300);
        host.Start();
        string printed = Do("wait 5");
        Assert.True(Active("popupGradeUp"));
        Assert.Contains("[sfx] Sound/GRADE_UP", printed);
        Assert.Equal("Silver4", Label("popupGradeUp/lb_grade"));
        Assert.Equal("300", Label("popupGradeUp/lb_combo"));
        Assert.Equal(7, (int)UserData.Instance.combo_grade);
        // For its first seconds the popup hides its close button and ignores the back key.
        Do("wait 1", "key escape");
        Assert.True(Active("popupGradeUp"));
        Assert.False(Active("popupGradeUp/btn_close"));
        Do("wait 2");
        Assert.Contains("[share] Upgrade Battle", Do("click popupGradeUp/btn_share"));
        Do("key escape");
        Assert.False(Active("popupGradeUp"));
        // The raised grade is saved, so a relaunch shows no popup.
        Restart();
        Assert.False(Active("popupGradeUp"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void GradeNamesByGrade()
    {
        StartToLobby();
        LobbyManager lobby = Find<LobbyManager>();
        // Bands by best combo: 0–249 bronze, 250–499 silver, 500 and above gold, each starting at
        // grade 5; the combo label uses thousands separators.
        foreach (var (combo, grade, text) in new[] { (0, "Bronze5", "0"), (249, "Bronze1", "249"),
            (250, "Silver5", "250"), (499, "Silver1", "499"), (500, "Gold5", "500"), (12345, "Gold1", "12,345") })
        {
            UserData.Instance.bestcombo = combo;
            lobby.OpenPopup(LobbyManager.POPUP_LIST.GRADE_UP);
            Assert.Equal(grade, Label("popupGradeUp/lb_grade"));
            Assert.Equal(text, Label("popupGradeUp/lb_combo"));
        }
    }

    [Fact]
    public void BackKeyClosesPopupsThenLeavesMenus()
    {
        // Power 100 unlocks the equipment and boss menus used below.
        SaveState(u => u.power = 100);
        StartToLobby();
        // The back key closes only the topmost popup: language first, then options.
        Do("click btn_option", "click btn_language");
        Assert.True(Active("popupLangauge") && Active("popupOption"));
        Do("key escape");
        Assert.False(Active("popupLangauge"));
        Assert.True(Active("popupOption"));
        Do("key escape");
        Assert.False(Active("popupOption"));
        // Opening options from the shop replaces the shop, and a second btn_option click leaves
        // options open.
        Do("click btn_shop", "click btn_option", "click btn_option");
        Assert.True(Active("popupOption"));
        Assert.False(Active("popupShop"));
        Do("key escape");
        Assert.False(Active("popupOption"));

        // In menus the back key returns to whichever menu opened the current one; in the lobby it
        // does nothing.
        Do("click btn_equipment");
        Assert.True(Active("menuEquipment"));
        Do("key escape");
        Assert.True(Active("menuLobby"));
        Do("click btn_boss", "click menuBoss/btn_equipment");
        Assert.True(Active("menuEquipment"));
        Do("key escape");
        Assert.True(Active("menuBoss"));
        Do("key escape");
        Assert.True(Active("menuLobby"));
        Do("key escape");
        Assert.True(Active("menuLobby"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void MenusLockedBelowPower100AndNoticeBlocksBackKey()
    {
        // At the default power both menus answer with a notice over the shop, and the back key is
        // ignored until btn_ok closes the notice.
        StartToLobby();
        foreach (string button in new[] { "btn_equipment", "btn_boss" })
        {
            Do("click btn_shop", "click " + button);
            Assert.Equal("Unlocks at power 100.", Label("noticePopup/lb_text"));
            Do("key escape");
            Assert.True(Active("noticePopup") && Active("popupShop") && Active("menuLobby"));
            Do("click noticePopup/btn_ok", "key escape");
            Assert.False(Active("noticePopup") || Active("popupShop"));
        }
    }

    [Fact]
    public void OptionTogglesLinksAndShare()
    {
        StartToLobby();
        Do("click btn_option", "click btn_music", "click btn_vibration", "click btn_notification", "click btn_effect");
        UserData u = UserData.Instance;
        Assert.Equal(0, u.isBGM);
        Assert.Equal(0f, KiwiManager.Instance.audioMusic.volume);
        Assert.True(u.isVibration);
        Assert.False(u.isNotification || u.isEffect);
        // The click sound follows the sfx setting from before the toggle: turning sfx off still
        // plays it, and turning it back on is silent.
        Assert.Contains("[sfx] Sound/Click", Do("click btn_sfx"));
        Assert.Equal(0, u.isSFX);
        Assert.DoesNotContain("[sfx]", Do("click btn_sfx"));
        Assert.Equal(1, u.isSFX);
        Assert.Contains("[sfx]", Do("click btn_music"));
        Assert.Equal(1, u.isBGM);
        Assert.Equal(1f, KiwiManager.Instance.audioMusic.volume);

        Assert.Contains("[url] https://www.facebook.com/", Do("click btn_official"));
        Assert.Contains("[url] https://play.google.com/store/apps/dev", Do("click btn_moregame"));
        Assert.Contains("[url] http://www.facebook.com/sharer/", Do("click btn_facebookShare"));
        Assert.Contains("[share] mail support@example.com Upgrade Battle: ID : player-", Do("click btn_contact"));
        Assert.Contains("[share] Upgrade Battle: Upgrade Battle https://play.google.com/", Do("click btn_Share"));
        // Sharing closes options; reopening them shows the saved toggles.
        Assert.False(Active("popupOption"));
        Do("click btn_option");
        Assert.False(Find<UIToggle>("btn_effect").value);
        Assert.True(Find<UIToggle>("btn_vibration").value);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ResetOnlyAfterYes()
    {
        SaveState(u => { u.coin = 500; u.power = 120; });
        StartToLobby();
        Do("click btn_shop");
        EventManager.Broadcast(KiwiCommon.EVENT.PurchaseItemResult, UserData.Instance.storeBaseList.Find(s => s.ID == 6));
        Do("click btn_option", "click btn_reset");
        Assert.Equal("Reset all game data?", Label("noticePopup/lb_text"));
        // No leaves the coins untouched; yes clears the profile to 0 coins and power 1 and reloads
        // the lobby.
        Do("click btn_no", "wait 1");
        Assert.Equal(500L, (long)UserData.Instance.coin);
        Assert.Contains("[ad] banner 2 shown", Do("click btn_reset", "click btn_yes", "wait 1"));
        Assert.Equal(0L, (long)UserData.Instance.coin);
        Assert.Equal(1, (int)UserData.Instance.power);
        Assert.Equal("SceneLobby", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.False(Active("popupOption"));
        // A single Click line on btn_option after the reload shows that the click sound plays
        // once, not once per load.
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(Do("click btn_option"), "Click"));
        Restart();
        Assert.Equal(0L, (long)UserData.Instance.coin);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void LanguageChoiceChangesTextsAndSurvivesRestart()
    {
        StartToLobby();
        // Korean applies at once to notice and shop texts and is saved, so it survives a relaunch.
        Do("click btn_option", "click btn_language", "click btn_korean");
        Assert.False(Active("popupLangauge"));
        Do("click btn_boss");
        Assert.Equal("파워 100에 열립니다.", Label("noticePopup/lb_text"));
        Do("click btn_ok", "click btn_shop");
        Assert.Equal("(10분)", Label("popupShop/item0/lb_time"));
        Restart();
        Do("click btn_shop");
        Assert.Equal("(60분)", Label("popupShop/item2/lb_time"));
        Assert.Equal(GlobalOption.Language.Korean, GlobalOption.Instance.selectLanguage);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ProfileSurvivesQuitAndRestart()
    {
        StartToLobby();
        UserData u = UserData.Instance;
        // Values set in the running lobby, plus the option toggles, must come back after a
        // relaunch; the recovery time may lose up to 10 seconds to the waits.
        u.coin = 1234; u.bestcombo = 40; u.power = 7; u.shield = 2; u.recoveryTime = 500f; u.reward_time = 60f; u.reward_rate = 3;
        u.lastSave = "saved"; u.ringList.Add(new RingData(1, true)); u.neckList.Add(new NeckData(1, true));
        Do("click btn_option", "click btn_vibration", "click btn_sfx");
        Restart();
        u = UserData.Instance;
        Assert.Equal(1234L, (long)u.coin);
        Assert.Equal(40, (int)u.bestcombo);
        Assert.Equal(7, (int)u.power);
        Assert.Equal(200, u.GetDurabilityMax());
        Assert.InRange((float)u.recoveryTime, 490f, 500f);
        Assert.Equal(3, (int)u.reward_rate);
        Assert.Equal("saved", u.lastSave);
        Assert.True(u.ringList.Exists(r => r.ID == 1 && r.isOwn));
        Assert.True(u.neckList.Exists(n => n.ID == 1 && n.isOwn));
        // power_beyond is not set here; it must come back equal to the owned necklace's rate.
        Assert.Equal(CSVData.GetNeckData(1).rate, u.power_beyond);
        Assert.True(u.isVibration);
        Assert.Equal(0, u.isSFX);
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// An enum with one member of value 0, for checking that events match by enum type and not only
    /// by number.
    /// </summary>
    enum Other { Zero }

    [Fact]
    public void EventsByEnumTypeAndArgumentCount()
    {
        StartToLobby();
        // None of these four opens the popup: wrong enum type, another event, wrong argument type,
        // and a missing argument. Engine.Frame lets anything deferred run before the check.
        EventManager.Broadcast(Other.Zero, LobbyManager.POPUP_LIST.OPTION);
        EventManager.Broadcast(KiwiCommon.EVENT.LOGIN_SUCCESS, LobbyManager.POPUP_LIST.OPTION);
        EventManager.Broadcast(LobbyManager.EVENT.POPUP_OPEN, 1);
        EventManager.Broadcast(LobbyManager.EVENT.POPUP_OPEN);
        Engine.Frame();
        Assert.False(Active("popupOption"));
        EventManager.Broadcast(LobbyManager.EVENT.POPUP_OPEN, LobbyManager.POPUP_LIST.OPTION);
        Assert.True(Active("popupOption"));

        Assert.Contains("[ad] interstitial", CaptureBroadcast(() => EventManager.Broadcast(KiwiCommon.EVENT.ShowInterstisialsBanner)));
        // A save result stores its second argument in lastSave.
        EventManager.Broadcast(KiwiAOS_GooglePlay.EVENT.SaveGameResult, true, "when");
        Assert.Equal("when", UserData.Instance.lastSave);
        Do("click btn_ok");
        // The replace changes the JSON only while coin is 0, as it is in this profile; loading it
        // sets the coins to 77.
        string json = UserData.Instance.GetSaveData().Replace("\"coin\":0", "\"coin\":77");
        EventManager.Broadcast(KiwiAOS_GooglePlay.EVENT.LoadGameResult, true, json, "");
        Assert.Equal(77L, (long)UserData.Instance.coin);
        Do("wait 1");
        Assert.True(Active("menuLobby"));
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// Returns what BROADCAST printed, for calls made outside host commands.
    /// </summary>
    string CaptureBroadcast(System.Action broadcast)
    {
        int start = Printed.Length;
        broadcast();
        return Printed.Substring(start);
    }

    [Fact]
    public void DestroyedListenersDropAfterSceneChangeKeptOnesStay()
    {
        StartToLobby();
        Do("click btn_play", "wait 1");
        Assert.Equal("SceneGame", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        // In the game scene the lobby's listeners are gone with their objects, so lobby events
        // print no Click and raise no error, while the interstitial listener still answers.
        string printed = CaptureBroadcast(() =>
        {
            EventManager.Broadcast(LobbyManager.EVENT.POPUP_OPEN, LobbyManager.POPUP_LIST.OPTION);
            EventManager.Broadcast(MenuEquipment.EVENT.UPDATE_EQUIPMENT);
            EventManager.Broadcast(KiwiCommon.EVENT.ShowInterstisialsBanner);
        });
        Assert.DoesNotContain("Click", printed);
        Assert.Contains("[ad] interstitial", printed);
        Assert.Empty(Engine.Errors);
    }
}
