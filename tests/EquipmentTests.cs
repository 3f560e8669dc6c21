/*
 * Drives the game through GameTest helpers. Each test starts at the lobby and adjusts saved
 * values, then issues commands through Do such as "click name", "key escape" or "wait seconds".
 * Tests check label text, whether objects are active, the saved values, and the output lines that
 * come back, such as "[sfx] …" sound lines and achievement lines. Most tests end by requiring that
 * Engine.Errors is empty, so an exception in game code fails the test even when the screen looks
 * right.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EquipmentTests : GameTest
{
    static string Scene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; } }
    /// <summary>
    /// Builds the exact achievement line expected in the output that Do returns, so a kind of
    /// "RING_1" must appear as "[play-games] achievement YOUR_ACHIEVEMENT_RING_1_ID".
    /// </summary>
    static string Ach(string kind) { return "[play-games] achievement YOUR_ACHIEVEMENT_" + kind + "_ID"; }

    /// <summary>
    /// Power and coin are set after StartToLobby, so they replace whatever the lobby loaded;
    /// bestscore is fixed at 1 for every test that uses this helper.
    /// </summary>
    void Lobby(int power, long coin = 0)
    {
        StartToLobby();
        U.power = power;
        U.coin = coin;
        U.bestscore = 1;
    }

    /// <summary>
    /// Calls Pick up to 30 times and joins the output of each call. The condition is checked before
    /// every call and is given the output so far, so a condition that ignores its argument, such as
    /// U.boss_stage == 2, stops on game state instead. The helper does not fail on its own when the
    /// condition never holds; the caller's next assertion catches that.
    /// </summary>
    string HitUntil(System.Func<string, bool> done)
    {
        string all = "";
        for (int i = 0; i < 30 && !done(all); i++) all += Pick();
        return all;
    }

    [Fact]
    public void BossMenuLockedThenShowsTheStageBoss()
    {
        Lobby(99);
        Do("click btn_boss");
        // At power 99 the boss menu stays shut and the notice text matches the Game_Lock_100
        // entry. Raising power to 100 lets the same click through.
        Assert.Equal(Localization.Get("Game_Lock_100"), Label("noticePopup/lb_text"));
        Assert.False(Active("menuBoss"));
        U.power = 100;
        Do("click noticePopup/btn_ok", "click btn_boss");
        Assert.True(Active("btn_battle"));
        // Stage 1 shows 3,000 boss HP, 5 boss power and a 5,000 reward, and opening the menu
        // records BOSS as the last menu.
        Assert.Equal(new[] { "1", "3,000", "5", "5,000" }, new[] { "lb_stage", "lb_boss_hp", "lb_boss_power", "lb_boss_reward" }.Select(l => Label("menuBoss/" + l)));
        Assert.Equal(LobbyManager.MENU_LIST.BOSS, U.lastMenu);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void NewBossAnimationLocksTheLobbyUntilShowUI()
    {
        Lobby(100);
        U.boss_stage = 2;
        // With boss_stage set to 2, the click plays the boss-change sound while the menu still
        // shows stage 1, and the battle and navigation buttons stay hidden behind popupBlank.
        Assert.Contains("[sfx] Sound/BossChange", Do("click btn_boss"));
        Assert.Equal("1", Label("menuBoss/lb_stage"));
        Assert.True(Active("popupBlank"));
        Assert.False(Active("btn_battle") || Active("menuBoss/btn_main") || Active("menuBoss/btn_equipment"));
        // Escape during the animation leaves both the blank popup and the boss menu open. After
        // one second the labels already show stage 2, but the lobby is still locked.
        Do("key escape");
        Assert.True(Active("popupBlank"), "blank after esc");
        Assert.True(Active("menuBoss"), "menu after esc");
        Do("wait 1");
        Assert.True(Active("popupBlank"), "blank after wait");
        Assert.True(Active("popupBlank") && Active("menuBoss"));
        Assert.Equal(new[] { "2", "10,000", "10", "15,000" }, new[] { "lb_stage", "lb_boss_hp", "lb_boss_power", "lb_boss_reward" }.Select(l => Label("menuBoss/" + l)));
        // A second second ends the lock: the buttons return and boss_stage_old catches up to 2, so
        // a later visit plays no animation. Escape then works again.
        Do("wait 1");
        Assert.False(Active("popupBlank"));
        Assert.True(Active("btn_battle") && Active("menuBoss/btn_main") && Active("menuBoss/btn_equipment"));
        Assert.Equal(2, (int)U.boss_stage_old);
        Do("key escape");
        Assert.True(Active("menuLobby"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BossWinPaysTheRewardAndAdvancesTheStage()
    {
        Lobby(3000, 7);
        Do("click btn_boss", "click btn_battle", "wait 0.5");
        Assert.Equal("SceneBoss", Scene);
        Assert.Equal("Image/Boss/enemy_001", Find<UITexture>("tex_boss").mainTexture.name);
        HitUntil(s => U.boss_stage == 2);
        // The coin total follows from the stage 1 reward of 5,000 shown in the first test plus the
        // starting 7.
        Assert.Equal(5007L, (long)U.coin);
        Assert.Contains("[sfx] Sound/BossClear", Do("wait 1.1"));
        Assert.Equal("1", Label("popupBossWin/lb_stage"));
        Do("click popupBossWin/btn_close", "wait 0.5");
        Assert.Equal("SceneLobby", Scene);
        Assert.True(Active("menuBoss") && Active("popupBlank"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void WinOverTheLastBossLeadsToTheEnding()
    {
        Lobby(200000);
        // Setting boss_stage_old as well skips the boss-change animation, so the battle button can
        // be clicked straight away.
        U.boss_stage = U.boss_stage_old = 5;
        Do("click btn_boss", "click btn_battle", "wait 0.5");
        HitUntil(s => U.boss_stage == 6);
        // Coin starts at 0 here, so 250000 is exactly the stage 5 reward.
        Assert.Equal(250000L, (long)U.coin);
        Do("wait 1.1", "click popupBossWin/btn_close", "wait 0.5");
        Assert.Equal("END", Label("menuBoss/lb_stage"));
        Assert.True(Active("goEnding"));
        // Stage 6 is past the last boss: the stage label reads END, the ending object shows and
        // the boss view is hidden.
        Assert.False(Active("goBoss") || Active("popupBlank"));
    }

    [Fact]
    public void BossLossShowsTheBossHp()
    {
        Lobby(100);
        U.boss_stage = U.boss_stage_old = 5;
        Do("click btn_boss", "click btn_battle", "wait 0.5");
        Assert.Equal("100 / 100", Label("bossWeaponUI/lb_hp"));
        // Setting hitCount to 21 before one Pick is enough to move BossUI to level 2. The boss HP
        // label is read right after that, for comparison with the lose popup.
        Find<BossUI>().hitCount = 21;
        Pick();
        Assert.Equal(2, Find<BossUI>().level);
        string hp = Label("bossUI/lb_hp");
        // At power 100 against stage 5, three seconds drain the armour from 100 to 0. The loss
        // leaves the stage and the coins unchanged.
        Assert.Contains("[sfx] Sound/BossFail", Do("wait 3"));
        Assert.Equal("0 / 100", Label("bossWeaponUI/lb_hp"));
        Assert.Equal(hp, Label("popupBossLose/lb_boss_hp"));
        Assert.Equal(5, (int)U.boss_stage);
        Assert.Equal(0L, (long)U.coin);
    }

    [Fact]
    public void PotionHealsTheArmourByTheBoots()
    {
        Lobby(100);
        // Boots level 3 sets the heal amount: the armour goes from 95 to 98 and the heal label
        // reads +3.
        U.boots = 3;
        Do("click btn_boss", "click btn_battle", "wait 0.5");
        Pick();
        Do("wait 1.1");
        Assert.Equal("95 / 100", Label("bossWeaponUI/lb_hp"));
        Assert.Contains("[sfx] Sound/ItemPosion", HitUntil(s => s.Contains("ItemPosion")));
        Assert.Equal("98 / 100", Label("bossWeaponUI/lb_hp"));
        Assert.Equal("+3", Find<HealItem>().lb_heal.text);
        Do("wait 1.2");
        // HealItem is gone 1.2 seconds after the heal.
        Assert.Null(Find<HealItem>());
    }

    static string[] Labels(string parent, params string[] names) { return names.Select(l => Label(parent + "/" + l)).ToArray(); }

    [Fact]
    public void EquipmentMenuShowsLevelsStatsAndTotalOpensUpgradeHelpAndBack()
    {
        Lobby(120);
        U.helmet = 3; U.shield = 2; U.armor = 4; U.boots = 5;
        Do("click btn_equipment");
        // The total score is the sum of the five levels: 3 + 2 + 4 + 120 + 5 = 134.
        Assert.Equal(new[] { "+3", "+2", "+4", "+120", "+5", "134" }, Labels("menuEquipment", "lb_helmet", "lb_shield", "lb_armor", "lb_weapon", "lb_boots", "lb_score"));
        Assert.Equal(new[] { "120", "3%", "400", "5", "100 / 200" }, Labels("menuEquipment", "lb_weapon_power", "lb_critical_power", "lb_health_power", "lb_lifesteal_power", "lb_durability_power"));
        Assert.Equal("Image/Helmets/hm__003", Find<UITexture>("tex_helmet").mainTexture.name);
        Do("click btn_shield");
        // Shield level 2 costs 20, ten times the level, which is the same rule the price loop
        // below checks.
        Assert.Equal(new[] { "+2", "20", "100%" }, Labels("popupUpgradeEquipment", "lb_level", "lb_price", "lb_chance"));
        Do("click popupUpgradeEquipment/btn_close", "click btn_help");
        Assert.True(Active("popupEquipmentGuide"));
        Do("click popupEquipmentGuide/btn_close", "click btn_main");
        Assert.False(Active("popupEquipmentGuide") || Active("menuEquipment"));
        Assert.True(Active("menuLobby"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void UpgradeSuccessRaisesTheLevelInMenuAndLobby()
    {
        Lobby(100, 100);
        Do("click btn_equipment");
        // Power is changed after the menu opens, so the popup reads level 3 with price 30. After
        // one success the coins are 100 - 30 = 70, and the level 4 price is 40.
        U.power = 3;
        Do("click btn_weapon");
        Assert.Equal(new[] { "+3", "30", "100%", "100" }, Labels("popupUpgradeEquipment", "lb_level", "lb_price", "lb_chance", "lb_coin"));
        Do("click popupUpgradeEquipment/btn_upgrade");
        Assert.True(Active("goSuccess") && !Active("goFail"));
        Assert.Equal(new[] { "Upgrade succeeded!", "+4" }, Labels("popupUpgradeEquipmentResult", "lb_result", "lb_level"));
        Assert.Equal(new[] { "+4", "40", "70" }, Labels("popupUpgradeEquipment", "lb_level", "lb_price", "lb_coin"));
        Assert.Equal(new[] { "+4", "4" }, Labels("menuEquipment", "lb_weapon", "lb_weapon_power"));
        Do("click popupUpgradeEquipmentResult/btn_close");
        Assert.True(Active("popupUpgradeEquipment"));
        Do("click popupUpgradeEquipment/btn_close", "click btn_main");
        Assert.Equal("+4", Label("WeaponInfo/lb_power"));
        Assert.Equal(70L, (long)U.coin);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void UpgradeTenTriesWhileCoinsLastFailureOnlyCostsNoticeWhenShort()
    {
        Lobby(1, 100);
        Do("click menuLobby/btn_upgrade");
        // The speed toggle stays hidden until is10x is set, so the popup has to be closed and
        // opened again for the toggle to appear.
        Assert.False(Active("UpgradeSpeed/button"));
        Do("click popupUpgradeEquipment/btn_close");
        U.is10x = true;
        Do("click menuLobby/btn_upgrade", "click UpgradeSpeed/button");
        Assert.True(Active("speed10x") && !Active("speed1x"));
        Do("click popupUpgradeEquipment/btn_upgrade");
        // In 10x mode with 100 coins, starting at level 1, the tries cost 10, 20, 30 and 40, which
        // is exactly 100. That ends at level 5 with no coins left, so the next click only shows
        // the coin-lack notice.
        Assert.Equal(5, (int)U.power);
        Assert.Equal(0L, (long)U.coin);
        Do("click popupUpgradeEquipmentResult/btn_close", "click popupUpgradeEquipment/btn_upgrade");
        Assert.Equal(Localization.Get("Game_Coin_Lack"), Label("noticePopup/lb_text"));
        Assert.Equal(5, (int)U.power);
        Do("click noticePopup/btn_ok");
        U.power = 30;
        U.coin = 10000;
        Do("click popupUpgradeEquipment/btn_upgrade");
        Assert.True(Active("goSuccess"));
        Assert.Equal(31, (int)U.power);
        // From level 30 with 10,000 coins, seven tries at 300 fail and one at 300 succeeds. The
        // next two tries cost 310 each, giving 10000 - 2100 - 930 = 6970 coins at level 31.
        Assert.Equal(10000 - 7 * 300 - 3 * 310, (long)U.coin);
        Do("click popupUpgradeEquipmentResult/btn_close", "click UpgradeSpeed/button");
        Assert.True(Active("speed1x") && !Active("speed10x"));
        Do("click popupUpgradeEquipment/btn_upgrade");
        Assert.True(Active("goFail") && !Active("goSuccess"));
        Assert.Equal(new[] { "Upgrade failed.", "+31" }, Labels("popupUpgradeEquipmentResult", "lb_result", "lb_level"));
        Assert.Equal(31, (int)U.power);
        // Switching back to 1x makes a single failed try at level 31, which costs its 310 price
        // and keeps the level.
        Assert.Equal(6970L - 310, (long)U.coin);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void UpgradeChanceAndPriceFromTheKindsRowLastRowPastTheEnd()
    {
        Lobby(100);
        Do("click btn_equipment");
        foreach (var (kind, level, chance) in new[] { ("weapon", 6, "95%"), ("weapon", 99, "10%"), ("shield", 4, "80%"), ("shield", 40, "5%"), ("armor", 4, "90%"), ("boots", 12, "10%"), ("helmet", 25, "5%") })
        {
            // Each kind's level is written to the UserData field of the same name by reflection,
            // except the weapon, whose field is power. The int is converted to ObscuredInt before
            // the write.
            typeof(UserData).GetField(kind == "weapon" ? "power" : kind).SetValue(U, (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)level);
            Do("click btn_" + kind);
            // The expected price is always ten times the level; only the chance differs between
            // rows.
            Assert.Equal(new[] { "+" + level, "" + level * 10, chance }, Labels("popupUpgradeEquipment", "lb_level", "lb_price", "lb_chance"));
            Do("click popupUpgradeEquipment/btn_close");
        }
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void WeaponUpgradeAchievementsByTheLevelReached()
    {
        Lobby(100, 1000000);
        U.is10x = U.isUpgrade10 = true;
        Do("click btn_equipment");
        U.helmet = 40;
        Do("click btn_helmet");
        // Upgrading the helmet produces no UPGRADE_ achievement lines.
        Assert.DoesNotContain("UPGRADE_", Do("click popupUpgradeEquipment/btn_upgrade"));
        Do("click popupUpgradeEquipmentResult/btn_close", "click popupUpgradeEquipment/btn_close");
        U.power = 19;
        Do("click btn_weapon");
        string s = Do("click popupUpgradeEquipment/btn_upgrade");
        // Going from 19 to 20 sends only the level 20 achievement. A later jump from 100 sends 40,
        // 60, 80 and 100 but not 20 again.
        Assert.Contains(Ach("UPGRADE_20"), s);
        Assert.DoesNotContain("UPGRADE_40", s);
        U.power = 100;
        s = Do("click popupUpgradeEquipmentResult/btn_close", "click popupUpgradeEquipment/btn_upgrade");
        Assert.DoesNotContain("UPGRADE_20", s);
        foreach (string n in new[] { "40", "60", "80", "100" }) Assert.Contains(Ach("UPGRADE_" + n), s);
    }

    [Fact]
    public void TreasureRingRaisesPayoutNecklaceRaisesPowerNoticeWhenShort()
    {
        Lobby(100, 3500);
        Do("click btn_treasure");
        // With 3,500 coins, the ring at 1,000 and the necklace at 2,000 leave 500. The next ring
        // then costs 3,000, so the third purchase only shows the coin-lack notice.
        Assert.Equal(new[] { "3,500", "Ring", "1,000", "+1%", "0 / 12", "Necklace", "2,000", "+2", "0 / 12" }, Labels("popupTreasure", "lb_coin",
            "lb_ring_title", "lb_ring_price", "lb_ring_rate", "lb_ring_count", "lb_neck_title", "lb_neck_price", "lb_neck_rate", "lb_neck_count"));
        string s = Do("click btn_buy_ring");
        Assert.Contains("[sfx] Sound/Buff", s);
        Assert.Contains(Ach("RING_1"), s);
        Assert.Equal(1, U.GetRingPower());
        // After one ring the ring power is 1, the next ring costs 3,000, and the rate label shows
        // +2%, one more than the ring power.
        Assert.Equal(new[] { "2,500", "3,000", "+2%", "1 / 12" }, Labels("popupTreasure", "lb_coin", "lb_ring_price", "lb_ring_rate", "lb_ring_count"));
        Assert.Contains(Ach("NECKLACES_1"), Do("click btn_buy_neck"));
        Assert.Equal(2, U.power_beyond);
        Assert.Equal(500L, (long)U.coin);
        Do("click btn_buy_ring");
        Assert.Equal(Localization.Get("Game_Coin_Lack"), Label("noticePopup/lb_text"));
        Assert.Equal(new[] { "500", "1 / 12" }, Labels("popupTreasure", "lb_coin", "lb_ring_count"));
        Do("click noticePopup/btn_ok", "click popupTreasure/btn_close", "click btn_equipment");
        // Weapon power 102 is the power of 100 plus the necklace's +2.
        Assert.Equal(new[] { "102", "106" }, Labels("menuEquipment", "lb_weapon_power", "lb_score"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TreasureAchievementsAtCounts1_3_6_9_12ThenAllOwned()
    {
        Lobby(100, 3600000);
        Do("click btn_treasure");
        foreach (var (kind, btn) in new[] { ("RING_", "btn_buy_ring"), ("NECKLACES_", "btn_buy_neck") })
        {
            for (int n = 1; n <= 12; n++)
            {
                // Each click's output is reduced to its achievement lines, so the assertion also
                // checks that no other count sends one.
                string[] sent = Do("click " + btn).Split('\n').Where(l => l.Contains("achievement")).ToArray();
                Assert.Equal(new[] { 1, 3, 6, 9, 12 }.Contains(n) ? new[] { Ach(kind + n) } : new string[0], sent);
            }
            // Once all 12 are bought, that kind's buy button is hidden.
            Assert.False(Active(btn));
        }
        Assert.Equal(new[] { "12 / 12", "All owned.", "12 / 12", "All owned." }, Labels("popupTreasure", "lb_ring_count", "lb_ring_complete", "lb_neck_count", "lb_neck_complete"));
        Assert.False(Active("lb_ring_price") || Active("lb_neck_rate"));
        Assert.Equal(3000L, (long)U.coin);
        // Ring power 78 is 1 + 2 + … + 12. power_beyond is 156, twice that, which matches +2 for
        // the first necklace. The 3,000 coins left mean 3,597,000 were spent.
        Assert.Equal(78, U.GetRingPower());
        Assert.Equal(156, U.power_beyond);
    }

    [Fact]
    public void ShortSavedListsArePaddedFromTheTablesOnLoad()
    {
        // A saved ring list that holds only ID 2 (owned) is padded on load to IDs 1 to 12, with
        // only ID 2 owned. The necklace list is padded to 12 with none owned.
        U.ringList.Add(new RingData(2, true));
        U.Save(true);
        StartToLobby();
        Assert.Equal(Enumerable.Range(1, 12), U.ringList.Select(r => r.ID).OrderBy(i => i));
        Assert.Equal(Enumerable.Range(1, 12), U.neckList.Select(n => n.ID).OrderBy(i => i));
        Assert.Equal(new[] { 2 }, U.ringList.Where(r => r.isOwn).Select(r => r.ID));
        Assert.DoesNotContain(U.neckList, n => n.isOwn);
        // Owning only ring ID 2 gives ring power 2. After one more ring the count is 2 / 12, the
        // next ring costs 6,000 and the rate shows +3%.
        Assert.Equal(2, U.GetRingPower());
        U.coin = 1000000;
        Do("click btn_treasure", "click btn_buy_ring");
        Assert.Equal(new[] { "2 / 12", "6,000", "+3%" }, Labels("popupTreasure", "lb_ring_count", "lb_ring_price", "lb_ring_rate"));
        Assert.Empty(Engine.Errors);
    }
}
