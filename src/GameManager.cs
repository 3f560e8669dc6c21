/*
 * Runs one play session on top of GameBase. Each item result becomes time, hits and score on
 * GameTopUI, and the top timer is switched off and on around fever. The game ends when the timer
 * runs out. On game over, SaveGame writes best score, total attacks, durability, coins and best
 * combo to UserData and broadcasts achievement events for combo and score thresholds; a second
 * later it opens the result popup with the coins earned. Closing that popup returns to the lobby,
 * and OpenPopup keeps OpenPopupList so that only overlapping or locked popups stay open beside a
 * new one.
 */
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class GameManager : GameBase
{
    public GameTopUI topUI;
    public PopupResult popupResult;

    /// <summary>
    /// Multiplies the coin payout in SaveGame. It is read from reward_rate at Start and stays 1
    /// until then.
    /// </summary>
    private int gem_rate = 1;
    ///////////////////////////////////////////////////////
    public override void Start()
    {
        base.Start();
        Defines.PlayMusic("GAME");
        gem_rate = UserData.Instance.reward_rate;
        if (topUI != null)
        {
            // GameTopUI calls this when its timer bar reaches 0, which ends the game with
            // TIME_OUT.
            topUI.TimeOut = TimeOut;
        }
        EventManager.AddListener<APopup>(GameBase.EVENT.POPUP_CLOSED, ClosedPopup);
    }

    public override void Update()
    {
        base.Update();
        // Counts down once per frame by Defines.timeScale, so it stands still while PopupPause
        // holds timeScale at 0.
        if (UserData.Instance.reward_time > 0)
        {
            UserData.Instance.reward_time = UserData.Instance.reward_time - Defines.timeScale;
        }
    }
    private void ClosedPopup(APopup popup)
    {
        // Only closing the result popup leaves the scene; closing the guide or pause popup keeps
        // play going.
        if (popup == popupResult)
        {
            KiwiManager.Instance.Go(KiwiManager.SceneName.SceneLobby);
        }
    }
    void TimeOut()
    {
        OverKind = PopupResult.KIND.TIME_OUT;
        GameOver();
    }
    /////////////////////////////////////////////
    protected override void StartFever()
    {
        // Stops the timer draining during fever. The isPlaying guard keeps fever changes after
        // game over from restarting it.
        if (GameBase.isPlaying == false)
        {
            return;
        }
        base.StartFever();
        topUI.isTimer = false;
    }
    protected override void StopFever()
    {
        if (GameBase.isPlaying == false)
        {
            return;
        }
        base.StopFever();
        topUI.isTimer = true;
    }
    protected override void TouchAction(GameController.CONTROL control)
    {
        // A touch made while isStart is false starts the timer. After the base handling, the timer
        // is also switched back on whenever comboUI.feverTime is zero or less.
        if (isStart == false)
        {
            topUI.isTimer = true;
        }
        base.TouchAction(control);
        if (comboUI.feverTime <= 0)
        {
            topUI.isTimer = true;
        }
    }
    protected override void ResultItem(ItemSeed.TYPE type)
    {
        if (GameBase.isPlaying == false)
        {
            return;
        }
        // NORMAL and GEM add 0.1 time, 1 hit and power + power_beyond to the score; CRITICAL adds
        // the same time, 2 hits and twice that score. With power 10 and power_beyond 5, a normal
        // hit scores 15 and a critical scores 30.
        int power = 0;
        base.ResultItem(type);
        switch (type)
        {
            case ItemSeed.TYPE.NORMAL:
            case ItemSeed.TYPE.GEM:
                {
                    topUI.AddTime(0.1f);
                    topUI.AddHitCount(1);
                    topUI.TimerColorEffect();
                    power = UserData.Instance.power + power_beyond;
                    topUI.AddScore(power);
                }
                break;
            case ItemSeed.TYPE.CRITICAL:
                {
                    topUI.AddTime(0.1f);
                    topUI.AddHitCount(2);
                    topUI.TimerColorEffect();
                    power = (UserData.Instance.power + power_beyond) * 2;
                    topUI.AddScore(power);
                }
                break;
            case ItemSeed.TYPE.SLEEP:
                {

                }
                break;
            case ItemSeed.TYPE.POISON:
                {
                }
                break;
        }
    }

    protected override void GameOver()
    {
        // Clears isPlaying first, so timers driven from Update stop before the save runs.
        isPlaying = false;
        Defines.StopMusic();
        Defines.PlaySFX("ItemFail");

        SaveGame();
    }
    /////////////////////////////////////////////
    void SaveGame()
    {
        if (topUI.score > UserData.Instance.bestscore)
        {
            UserData.Instance.bestscore = topUI.score;
        }
        UserData.Instance.totalAttack = UserData.Instance.totalAttack + topUI.hitCount;
        // Durability drops by one per hit. Below zero it is clamped further down, and a 120 repair
        // timer starts if none is running.
        UserData.Instance.durability = UserData.Instance.durability - topUI.hitCount;
        // Payout is score plus ring power percent of score, times gem_rate. Score 1000, ring 20
        // and rate 2 give (1000 + 200) * 2 = 2400.
        long get_gem = topUI.score;
        float ringPower = UserData.Instance.GetRingPower();
        float percent = ringPower / 100f;
        double add_power = percent * topUI.score;
        // The cast drops the fraction: ring 12.5 on score 1001 gives 125.125, so 125 is added.
        get_gem += (long)add_power;
        get_gem = get_gem * gem_rate;

        // Coins are added only while below 9e18, a cap just under the long maximum, and are then
        // clamped to it.
        if (UserData.Instance.coin < 9000000000000000000L)
        {
            UserData.Instance.coin += get_gem;
        }
        if (UserData.Instance.coin > 9000000000000000000L)
        {
            UserData.Instance.coin = 9000000000000000000L;
        }
        if (UserData.Instance.durability <= 0)
        {
            UserData.Instance.durability = 0;
            if (UserData.Instance.repairTime <= 0)
            {
                UserData.Instance.repairTime = 120f;
            }
        }
        if (comboUI.comboTop > UserData.Instance.bestcombo)
        {
            UserData.Instance.bestcombo = comboUI.comboTop;
        }
        UserData.Instance.Save(true);
        // Each threshold is checked on its own, so a top combo of 350 sends COMBO_100, COMBO_200
        // and COMBO_300.
        if (comboUI.comboTop >= 100)
        {
            EventManager.Broadcast(KiwiCommon.EVENT.UpdateAchievements, KiwiCommon.ACHIEVEMENT_KIND.COMBO_100);
        }
        if (comboUI.comboTop >= 200)
        {
            EventManager.Broadcast(KiwiCommon.EVENT.UpdateAchievements, KiwiCommon.ACHIEVEMENT_KIND.COMBO_200);
        }
        if (comboUI.comboTop >= 300)
        {
            EventManager.Broadcast(KiwiCommon.EVENT.UpdateAchievements, KiwiCommon.ACHIEVEMENT_KIND.COMBO_300);
        }
        if (comboUI.comboTop >= 400)
        {
            EventManager.Broadcast(KiwiCommon.EVENT.UpdateAchievements, KiwiCommon.ACHIEVEMENT_KIND.COMBO_400);
        }
        if (comboUI.comboTop >= 500)
        {
            EventManager.Broadcast(KiwiCommon.EVENT.UpdateAchievements, KiwiCommon.ACHIEVEMENT_KIND.COMBO_500);
        }
        if (topUI.score >= 1000)
        {
            EventManager.Broadcast(KiwiCommon.EVENT.UpdateAchievements, KiwiCommon.ACHIEVEMENT_KIND.POWER_1000);
        }
        if (topUI.score >= 5000)
        {
            EventManager.Broadcast(KiwiCommon.EVENT.UpdateAchievements, KiwiCommon.ACHIEVEMENT_KIND.POWER_5000);
        }
        if (topUI.score >= 10000)
        {
            EventManager.Broadcast(KiwiCommon.EVENT.UpdateAchievements, KiwiCommon.ACHIEVEMENT_KIND.POWER_10000);
        }
        if (topUI.score >= 50000)
        {
            EventManager.Broadcast(KiwiCommon.EVENT.UpdateAchievements, KiwiCommon.ACHIEVEMENT_KIND.POWER_50000);
        }
        if (topUI.score >= 100000)
        {
            EventManager.Broadcast(KiwiCommon.EVENT.UpdateAchievements, KiwiCommon.ACHIEVEMENT_KIND.POWER_100000);
        }

        StartCoroutine(IE_Result(get_gem));
    }
    /// <summary>
    /// Waits one second after game over, then opens the result popup and passes it the end kind,
    /// score and coins.
    /// </summary>
    IEnumerator IE_Result(long coin)
    {
        yield return new WaitForSeconds(1);
        OpenPopup(GameBase.POPUP_LIST.RESULT);
        popupResult.SetType(OverKind, topUI.score, coin);
    }
    /////////////////////////////////////////////
    public override void OpenPopup(POPUP_LIST popup)
    {
        Defines.PlaySFX("Click");
        APopup p = null;
        // A popup value not listed here leaves p null, so only the click sound plays.
        switch (popup)
        {
            case POPUP_LIST.GUIDE:
                {
                    p = popupGuide;
                }
                break;
            case POPUP_LIST.RESULT:
                {
                    p = popupResult;
                }
                break;
            case POPUP_LIST.PAUSE:
                {
                    p = popupPause;
                }
                break;
        }
        if (p == null)
            return;
        // Taking p out first keeps it from being listed twice and keeps the loop below from
        // closing the popup that was just opened.
        OpenPopupList.Remove(p);
        Defines.backspacePopup = true;
        p.Open();
        // Music is turned down to 0.7 whenever a popup opens.
        UserData.Instance.SetVolumeMusic(0.7f);
        // A non-overlapping popup closes every open popup that is neither overlapping nor locked
        // and takes it off the list. It is then added to OpenPopupList.
        if (p.isOverlap == false)
        {
            List<APopup> openPopups = OpenPopupList.FindAll((APopup) =>
            {
                return APopup.isOverlap == false && APopup.isLock == false;
            });
            if (openPopups != null)
            {
                for (int i = 0; i < openPopups.Count; ++i)
                {
                    openPopups[i].Close();
                    OpenPopupList.Remove(openPopups[i]);
                }
            }
        }
        OpenPopupList.Add(p);
    }
}
