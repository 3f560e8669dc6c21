/*
 * Tests the shop, billing, ads, recovery and repair timers, cloud save and Play Games scores end
 * to end. They do this by matching tagged output lines such as "[ad]", "[billing]" and
 * "[play-games]" and by reading profile fields on U. The static properties and helper methods wrap
 * repeated steps: Saved changes the profile before a start, Game plays one round, and Upload and
 * Download drive the cloud popup. Every test ends by requiring Engine.Errors to be empty.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ServiceTests : GameTest
{
    static AndroidInAppPurchaseManager Billing { get { return AndroidInAppPurchaseManager.Instance; } }
    /// <summary>
    /// Looked up again on each access, so it reflects the latest upload.
    /// </summary>
    static GP_Snapshot Cloud { get { return GooglePlaySavedGamesManager.Instance.Snapshots["SaveSlot"]; } }

    /// <summary>
    /// Applies the change to U and saves it, so the next start or lobby reload sees it; test eight
    /// calls this before StartToLobby.
    /// </summary>
    static void Saved(System.Action<UserData> set)
    {
        set(U);
        U.Save(true);
    }

    /// <summary>
    /// Only output from the waits and the result-popup close is returned, so achievement lines
    /// printed as the round ends are included.
    /// </summary>
    string Game()
    {
        Do("click btn_play", "wait 1");
        Pick();
        return Do("wait 7", "click popupResult/btn_close", "wait 1");
    }

    string Upload() { return Do("click popupCloudStorage/btn_upload", "click btn_yes", "wait 0.1"); }

    /// <summary>Downloads from the cloud, which reloads the lobby, with the random numbers seeded first.</summary>
    string Download(int seed = 1)
    {
        // The seed is set after the popup opens and before confirming, so the draws made while the
        // lobby reloads repeat for a given seed.
        Do("click popupCloudStorage/btn_download");
        Random.InitState(seed);
        return Do("click btn_yes", "wait 1");
    }

    [Fact]
    public void ShopShowsItemsGivesTheVideoRewardAndThePageRewardOnce()
    {
        StartToLobby();
        Do("click btn_shop");
        // Item nine's 180 minutes matches the 10800 seconds granted in the verified-purchase test.
        Assert.Equal(new[] { "x2", "(10min)", "x2", "(5min)", "x20", "(180min)" },
            new[] { "item0/lb_rate", "item0/lb_time", "item1/lb_rate", "item1/lb_time", "item9/lb_rate", "item9/lb_time" }.Select(l => Label("popupShop/" + l)));
        Assert.Contains("[url] https://www.facebook.com/sample.gamepage/", Do("click item0/btn_buy"));
        // The reward is not granted on the click itself, only after the following wait.
        Assert.Equal(0f, (float)U.reward_time);
        string printed = Do("wait 1.1");
        Assert.Contains("[sfx] Sound/Buff", printed);
        Assert.Contains("[play-games] saved SaveSlot", printed);
        Assert.Equal(2, (int)U.reward_rate);
        // Ten minutes is 600 seconds; the range allows for the timer counting down during the
        // wait.
        Assert.InRange((float)U.reward_time, 599f, 600f);
        Assert.True(U.isFBLike);
        Assert.True(Active("item0/btn_complete"));
        Assert.False(Active("item0/btn_buy") || Active("item1/btn_buy") || Active("item2/btn_buy"));
        // Clearing the timer shows the page reward is once only, because its buy button stays
        // hidden.
        U.reward_time = 0;
        Do("wait 0.1");
        Assert.False(Active("item0/btn_buy"));
        printed = Do("click item1/btn_buy");
        Assert.Contains("[ad] rewarded video", printed);
        Assert.Contains("[sfx] Sound/Buff", printed);
        // Five minutes gives 300 seconds.
        Assert.InRange((float)U.reward_time, 299f, 300f);
        Assert.True(Active("item1/btn_wait"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PurchaseGrantsNothingWhenRefusedOrUnverifiedAndRestoreFindsNone()
    {
        StartToLobby();
        Do("click btn_shop");
        // With no hook set, the purchase is refused, and the later restore leaves the rate at 1
        // and the time at 0.
        Assert.Contains("[billing] purchase boost_2 refused", Do("click item2/btn_buy"));
        Do("click btn_restore");
        Assert.False(LoadingUI.isActive);
        Assert.Equal(0f, (float)U.reward_time);
        Assert.Equal(1, (int)U.reward_rate);

        // The hooked purchase succeeds at billing level, yet the test expects no grant, no consume
        // and no banner removal.
        Billing.PurchaseHook = sku => new GooglePurchaseTemplate { SKU = sku, originalJson = "{\"productId\":\"" + sku + "\"}", signature = "c2lnbg==" };
        string printed = Do("click item6/btn_buy", "click btn_restore", "wait 0.5");
        Assert.Contains("[billing] purchased no_banner", printed);
        Assert.DoesNotContain("consumed", printed);
        Assert.DoesNotContain("[ad] banner", printed);
        Assert.False(U.isNoBanner);
        Assert.True(Active("item6/btn_buy"));
        Assert.False(LoadingUI.isActive);
        // Restore adds no second copy of the purchase.
        Assert.Single(Billing.Inventory.Purchases);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void VerifiedPurchasesGrantByItemAndSurviveRestart()
    {
        StartToLobby();
        Assert.Contains("[ad] banner 1 shown", Printed);
        Do("click btn_shop");
        // Broadcasting the result directly skips billing and grants items 6, 7 and 9.
        foreach (int id in new[] { 6, 7, 9 })
            EventManager.Broadcast(KiwiCommon.EVENT.PurchaseItemResult, U.storeBaseList.Find(s => s.ID == id));
        string printed = Do("wait 0.1");
        Assert.Contains("[ad] banner 1 removed", Printed);
        Assert.Contains("[sfx] Sound/Buff", Printed);
        Assert.Contains("[play-games] saved SaveSlot", printed);
        Assert.True(U.isNoBanner && U.is10x);
        Assert.Equal(20, (int)U.reward_rate);
        Assert.InRange((float)U.reward_time, 10799f, 10800f);
        Assert.True(Active("item6/btn_wait") && Active("item7/btn_wait") && Active("item9/btn_wait"));
        Assert.False(Active("item6/btn_buy") || Active("item7/btn_buy"));
        // Only output after this point is checked, so the banner shown at the first start is not
        // counted.
        int before = Printed.Length;
        Restart();
        Assert.DoesNotContain("[ad] banner", Printed.Substring(before));
        Assert.True(U.isNoBanner && U.is10x);
        Assert.Equal(20, (int)U.reward_rate);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void RecoveryAndRepairShowTheTimeLeftAndTheVideoClearsIt()
    {
        StartToLobby();
        // 125.5 seconds shows as 02:05, with the fraction dropped.
        U.recoveryTime = 125.5f;
        Do("wait 0.1", "click btn_recovery");
        Assert.Equal("02:05", Label("popupRecovery/lb_time"));
        Assert.Contains("[ad] rewarded video", Do("click popupRecovery/btn_video"));
        Assert.Equal(0f, (float)U.recoveryTime);
        Assert.False(Active("popupRecovery"));

        // Zero durability makes repair needed; the video clears the timer and restores 100.
        U.durability = 0;
        U.repairTime = 64.5f;
        Do("wait 0.1", "click btn_repair");
        Assert.Equal("01:04", Label("popupRepair/lb_time"));
        Assert.Contains("[ad] rewarded video", Do("click popupRepair/btn_video"));
        Assert.Equal(0f, (float)U.repairTime);
        Assert.Equal(100, (int)U.durability);
        Assert.False(Active("popupRepair"));
        Assert.True(Active("btn_play"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void CloudUploadAfterYesShowsTheTimeAndDownloadRestores()
    {
        StartToLobby();
        U.coin = 5;
        Assert.Contains("[play-games] saved games UI", Do("click btn_shop", "click btn_cloudload"));
        // Empty before any upload.
        Assert.Equal("", Label("popupCloudStorage/lb_lastSave"));
        string printed = Upload();
        Assert.Contains("[notification] Notice: Saving to the cloud. Please wait.", printed);
        Assert.Contains("[play-games] saved SaveSlot", printed);
        // Expects a two-digit day and month, a four-digit year and an H:MM:SS time.
        Assert.Matches(@"^\d\d/\d\d/\d{4} \d+:\d\d:\d\d$", U.lastSave);
        Assert.Equal(U.lastSave, Label("popupCloudStorage/lb_lastSave"));
        Assert.Equal("Cloud save complete.", Label("noticePopup/lb_text"));
        Do("click btn_ok");
        // Changing coin after the upload shows that the download brings back the uploaded 5.
        U.coin = 99;
        Assert.Contains("[play-games] loaded SaveSlot", Download());
        Assert.Equal(5L, (long)U.coin);
        Assert.True(Active("menuLobby"));
        Assert.False(Active("popupShop") || Active("popupCloudStorage"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void CloudNoDoesNothingConflictKeepsTheNewerAndNoSaveKeepsTheProfile()
    {
        StartToLobby();
        U.coin = 5;
        Do("click btn_shop", "click btn_cloudload");
        // Answering no to either prompt sends nothing to Play Games.
        Assert.DoesNotContain("[play-games]", Do("click popupCloudStorage/btn_upload", "click btn_no", "wait 0.1"));
        Assert.DoesNotContain("[play-games]", Do("click popupCloudStorage/btn_download", "click btn_no", "wait 1"));
        Upload();
        Do("click btn_ok");
        string last = U.lastSave;
        // Making the remote snapshot newer makes the next upload conflict and resolve to the
        // remote copy, so the cloud keeps coin 5 and lastSave stays unchanged.
        Cloud.meta.LastModifiedTimestamp += 60000;
        U.coin = 7;
        string printed = Upload();
        Assert.Contains("[play-games] conflict SaveSlot", printed);
        Assert.Contains("[play-games] resolved SaveSlot remote", printed);
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(printed, "resolved SaveSlot"));
        Assert.Contains("\"coin\":5", Cloud.stringData);
        Assert.Equal(last, U.lastSave);

        // With no snapshot, the download reports no save, keeps the popup open and leaves the
        // local coin at 7.
        GooglePlaySavedGamesManager.Instance.Snapshots.Clear();
        Assert.Contains("[play-games] no save SaveSlot", Download());
        Assert.True(Active("popupCloudStorage"));
        Assert.Equal(7L, (long)U.coin);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ScoresSentAfterAGameNotWhileHackingAndAnAchievementOnce()
    {
        StartToLobby();
        // Power 1000 earns the achievement, and the scores submitted with the leaderboard click
        // are 1000.
        U.power = 1000;
        U.helmet = 0;
        U.bestscore = 1;
        Assert.Contains("[play-games] achievement YOUR_ACHIEVEMENT_POWER_1000_ID", Game());
        string printed = Do("click btn_leaderboard");
        Assert.Contains("[play-games] score YOUR_LEADERBOARD_SCORE_ID 1000", printed);
        Assert.Contains("[play-games] score YOUR_LEADERBOARD_POWER_ID 1000", printed);
        Assert.Contains("[play-games] leaderboards UI", printed);
        Assert.Equal(1000L, GooglePlayManager.Instance.Scores["YOUR_LEADERBOARD_SCORE_ID"]);
        // The achievement is reported once, not again after a second round.
        Assert.DoesNotContain("achievement", Game());
        // While hacking, scores are not sent, but the leaderboard UI still opens.
        U.isHacking = true;
        printed = Do("click btn_leaderboard");
        Assert.DoesNotContain("score", printed);
        Assert.Contains("[play-games] leaderboards UI", printed);
        Assert.Contains("[play-games] achievements UI", Do("click btn_achievement"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void LobbyAsksForAnInterstitialOnlyFromNonPayersAbove1000()
    {
        Saved(u => { u.isPurchase = false; u.bestscore = 1001; });
        // The same seed is used here and for each download, so every lobby load makes the same
        // random draws.
        Random.InitState(14);
        StartToLobby();
        Assert.Contains("[ad] interstitial", Printed);
        Do("click btn_shop", "click btn_cloudload");
        Upload();
        string printed = Download(14);
        Assert.Contains("[ad] banner 1 refreshed", printed);
        Assert.Contains("[ad] interstitial", printed);
        // A payer, and a non-payer at exactly 1000, both get no interstitial, so the threshold is
        // strictly above 1000.
        foreach (System.Action<UserData> set in new System.Action<UserData>[] { u => u.isPurchase = true, u => { u.isPurchase = false; u.bestscore = 1000; } })
        {
            Saved(set);
            Do("click btn_shop", "click btn_cloudload");
            Upload();
            Assert.DoesNotContain("[ad] interstitial", Download(14));
        }
        Assert.Empty(Engine.Errors);
    }
}
