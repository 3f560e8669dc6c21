using System.Linq;
using UnityEngine;
using Xunit;

public class EquipmentTests : GameTest
{
    static UserData U { get { return UserData.Instance; } }
    static bool Active(string path) { return Engine.Objects.Any(o => o.activeInHierarchy && ("/" + Engine.Path(o)).EndsWith("/" + path)); }
    static string Scene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; } }
    static string Ach(string kind) { return "[play-games] achievement YOUR_ACHIEVEMENT_" + kind + "_ID"; }

    void Lobby(int power, long coin = 0)
    {
        StartToLobby();
        U.power = power;
        U.coin = coin;
        U.bestscore = 1;
    }

    string Hit()
    {
        bool left = Find<GameItemManagerBase>().GetSuccessControl() == GameController.CONTROL.LEFT;
        return Do(left ? "press btn_left" : "press btn_right");
    }

    string HitUntil(System.Func<string, bool> done)
    {
        string all = "";
        for (int i = 0; i < 30 && !done(all); i++) all += Hit();
        return all;
    }

    [Fact]
    public void BossMenuLockedThenShowsTheStageBoss()
    {
        Lobby(99);
        Do("click btn_boss");
        Assert.Equal(Localization.Get("Game_Lock_100"), Label("noticePopup/lb_text"));
        Assert.False(Active("menuBoss"));
        U.power = 100;
        Do("click noticePopup/btn_ok", "click btn_boss");
        Assert.True(Active("btn_battle"));
        Assert.Equal(new[] { "1", "3,000", "5", "5,000" }, new[] { "lb_stage", "lb_boss_hp", "lb_boss_power", "lb_boss_reward" }.Select(l => Label("menuBoss/" + l)));
        Assert.Equal(LobbyManager.MENU_LIST.BOSS, U.lastMenu);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void NewBossAnimationLocksTheLobbyUntilShowUIAndEndingFollowsTheLastBoss()
    {
        Lobby(100);
        U.boss_stage = 2;
        Assert.Contains("[sfx] Sound/BossChange", Do("click btn_boss"));
        Assert.Equal("1", Label("menuBoss/lb_stage"));
        Assert.True(Active("popupBlank"));
        Assert.False(Active("btn_battle") || Active("menuBoss/btn_main") || Active("menuBoss/btn_equipment"));
        Do("key escape");
        Assert.True(Active("popupBlank"), "blank after esc");
        Assert.True(Active("menuBoss"), "menu after esc");
        Do("wait 1");
        Assert.True(Active("popupBlank"), "blank after wait");
        Assert.True(Active("popupBlank") && Active("menuBoss"));
        Assert.Equal(new[] { "2", "10,000", "10", "15,000" }, new[] { "lb_stage", "lb_boss_hp", "lb_boss_power", "lb_boss_reward" }.Select(l => Label("menuBoss/" + l)));
        Do("wait 1");
        Assert.False(Active("popupBlank"));
        Assert.True(Active("btn_battle") && Active("menuBoss/btn_main") && Active("menuBoss/btn_equipment"));
        Assert.Equal(2, (int)U.boss_stage_old);
        Do("key escape");
        Assert.True(Active("menuLobby"));

        U.boss_stage = CSVData.GetListCount(CSVData.KEY.Boss) + 1;
        Do("click btn_boss");
        Assert.Equal("END", Label("menuBoss/lb_stage"));
        Assert.True(Active("goEnding"));
        Assert.False(Active("goBoss") || Active("popupBlank"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BossWinPaysTheRewardAndAdvancesTheStage()
    {
        Lobby(3000, 7);
        Do("click btn_boss", "click btn_battle", "wait 0.5");
        Assert.Equal("SceneBoss", Scene);
        HitUntil(s => U.boss_stage == 2);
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
        U.boss_stage = U.boss_stage_old = 5;
        Do("click btn_boss", "click btn_battle", "wait 0.5");
        HitUntil(s => U.boss_stage == 6);
        Assert.Equal(250000L, (long)U.coin);
        Do("wait 1.1", "click popupBossWin/btn_close", "wait 0.5");
        Assert.Equal("END", Label("menuBoss/lb_stage"));
        Assert.True(Active("goEnding"));
    }

    [Fact]
    public void BossLossShowsTheBossHp()
    {
        Lobby(100);
        U.boss_stage = U.boss_stage_old = 5;
        Do("click btn_boss", "click btn_battle", "wait 0.5");
        Assert.Equal("100 / 100", Label("bossWeaponUI/lb_hp"));
        Hit();
        string hp = Label("bossUI/lb_hp");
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
        U.boots = 3;
        Do("click btn_boss", "click btn_battle", "wait 0.5");
        Hit();
        Do("wait 1.1");
        Assert.Equal("95 / 100", Label("bossWeaponUI/lb_hp"));
        Assert.Contains("[sfx] Sound/ItemPosion", HitUntil(s => s.Contains("ItemPosion")));
        Assert.Equal("98 / 100", Label("bossWeaponUI/lb_hp"));
        Assert.Equal("+3", Find<HealItem>().lb_heal.text);
        Do("wait 1.2");
        Assert.Null(Find<HealItem>());
    }
}
