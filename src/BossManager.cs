/*
 * Runs one boss fight. Start loads the boss row for the user's boss_stage and sizes two bars: the
 * boss HP bar from that row and the player's armour bar from ARMOR power. Both bars' DieAction
 * callbacks are wired to end the fight. After the first touch, Update counts down a timer and hits
 * the armour with the boss's Attack. Item results from GameBase either damage the boss or heal the
 * armour. Whichever bar reaches zero first sets battle_result. GameOver then saves stats, rewards
 * and achievements, and one second later opens the win or lose popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class BossManager : GameBase
{
    public BossUI bossUI;
    public BossWeaponUI bossWeaponUI;
    public PopupBossWin popupBossWin;
    public PopupBossLose popupBossLose;

    private BossBase boss_base = null;
    /// <summary>
    /// Countdown to the next boss strike, reduced by Defines.timeScale per frame and reset to 1
    /// after each strike.
    /// </summary>
    private float boss_attack_time = 1;

    /// <summary>
    /// A POISON item ends the fight through base.ResultItem and GameOver without either die
    /// callback, so this default is what gets reported then.
    /// </summary>
    private BATTLE_RESULT battle_result = BATTLE_RESULT.LOSE;

    public enum BATTLE_RESULT
    {
        WIN,
        LOSE,
    }

    public override void Start()
    {
        base.Start();

        Defines.PlayMusic("BOSS");

        boss_attack_time = 1;
        // Must be loaded before the HP bars are sized, and Update and IE_Result read it
        // afterwards.
        boss_base = CSVData.GetBossData(UserData.Instance.boss_stage);

        bossUI.Init();
        // Assigned before SetHPMax because SetHPMax calls SetHP, which invokes DieAction when hp
        // is 0 or less; a boss HP of 0 would end the fight here as a win.
        bossUI.DieAction = DieBoss;
        bossUI.SetHPMax(boss_base.HP);

        bossWeaponUI.Init();
        bossWeaponUI.DieAction = DieWeapon;
        // Armour HP is the player's ARMOR power.
        bossWeaponUI.SetHPMax(UserData.Instance.GetPower(Defines.EQUIP_KIND.ARMOR));

        EventManager.AddListener<APopup>(EVENT.POPUP_CLOSED, this.ClosedPopup);
    }

    void ClosedPopup(APopup popup)
    {
    }

    public override void Update()
    {
        // isPlaying turns false once a side dies, and isStart turns true only on the player's
        // first press. Play time and the back-key check in base.Update therefore wait for that
        // press too, and stop after the fight.
        if (!isPlaying)
            return;

        if (!isStart)
            return;

        base.Update();

        if(boss_base != null)
        {
            // If Defines.timeScale is 0.02, the timer reaches zero after 50 frames, so the armour
            // takes one hit every 50 frames.
            boss_attack_time -= Defines.timeScale;
            if(boss_attack_time <= 0)
            {
                boss_attack_time = 1.0f;
                // BossWeaponUI.AddDamage returns at once when isPlaying is false, so no strike
                // lands after the fight ends.
                bossWeaponUI.AddDamage(boss_base.Attack);
            }
        }
    }

    void DieWeapon()
    {
        // Cleared before GameOver so Update and ResultItem stop applying damage while results are
        // saved.
        isPlaying = false;
        battle_result = BATTLE_RESULT.LOSE;
        GameOver();
    }

    void DieBoss()
    {
        isPlaying = false;
        battle_result = BATTLE_RESULT.WIN;
        GameOver();
    }

    protected override void TouchAction(GameController.CONTROL control)
    {
        base.TouchAction(control);
    }

    protected override void ResultItem(ItemSeed.TYPE type)
    {
        if (!isPlaying)
            return;

        // The base call plays the sound and advances the combo. It also starts sleep on SLEEP and
        // ends the game on POISON, which is why those cases need no damage here.
        base.ResultItem(type);

        switch (type)
        {
            case ItemSeed.TYPE.NORMAL:
            case ItemSeed.TYPE.GEM:
                // With power 10 and power_beyond 5, a normal or gem item deals 15 and counts one
                // hit.
                bossUI.AddDamage(UserData.Instance.power + power_beyond);
                bossUI.AddHitCount(1);
                bossUI.TimerColorEffect();
                break;
            case ItemSeed.TYPE.CRITICAL:
                // Same example doubled: 30 damage and two hits.
                int critical_power = (UserData.Instance.power + power_beyond) * 2;
                bossUI.AddDamage(critical_power);
                bossUI.AddHitCount(2);
                bossUI.TimerColorEffect();
                break;
            case ItemSeed.TYPE.SLEEP:
                break;
            case ItemSeed.TYPE.POSION:
                // POSION heals the armour by the boots value and broadcasts the same amount for
                // the heal display.
                EventManager.Broadcast<int>(HealUI.EVENT.MAKE_HEAL, UserData.Instance.boots);
                bossWeaponUI.AddHP(UserData.Instance.boots);
                break;
        }
    }

    protected override void GameOver()
    {
        isPlaying = false;
        Defines.StopMusic();
        SaveGame();
    }

    /// <summary>
    /// Reached through the QUICK_QUIT event that GameBase subscribes to; leaving early always
    /// counts as a loss.
    /// </summary>
    protected override void QuickQuit()
    {
        battle_result = BATTLE_RESULT.LOSE;
        GameOver();
    }

    void SaveGame()
    {
        // Stats are written before Save so they are stored in that same save.
        if (bossUI.score > UserData.Instance.bestscore)
            UserData.Instance.bestscore = bossUI.score;

        UserData.Instance.totalAttack += bossUI.hitCount;

        // Each hit wears the equipment. With durability 30 and 45 hits it would go to -15, so it
        // is clamped to 0. The 120 repair countdown starts only if one isn't already running.
        UserData.Instance.durability -= bossUI.hitCount;
        if (UserData.Instance.durability <= 0)
        {
            UserData.Instance.durability = 0;
            if (UserData.Instance.repairTime <= 0)
            {
                UserData.Instance.repairTime = 120;
            }
        }

        if (comboUI.comboTop > UserData.Instance.bestcombo)
            UserData.Instance.bestcombo = comboUI.comboTop;

        if (battle_result == BATTLE_RESULT.WIN)
        {
            // Below the cap the reward is added, and the next check pulls any result above
            // 9000000000000000000 back to the cap.
            if (UserData.Instance.coin < 9000000000000000000)
                UserData.Instance.coin += boss_base.Reward;

            //최대치에 도달한 flag였을 경우 입력
            if (UserData.Instance.coin > 9000000000000000000)
                UserData.Instance.coin = 9000000000000000000;

            // The stage advances up to one past the boss table's last row, where the boss menu
            // shows the ending.
            if (UserData.Instance.boss_stage <= CSVData.GetListCount(CSVData.KEY.Boss))
            {
                UserData.Instance.boss_stage++;
            }
        }

        UserData.Instance.Save(true);

        // The thresholds are cumulative, so a comboTop of 250 broadcasts both COMBO_100 and
        // COMBO_200.
        if (comboUI.comboTop >= 100)
            EventManager.Broadcast<KiwiCommon.ACHIEVEMENT_KIND>(KiwiCommon.EVENT.UpdateAchievements, KiwiCommon.ACHIEVEMENT_KIND.COMBO_100);
        if (comboUI.comboTop >= 200)
            EventManager.Broadcast<KiwiCommon.ACHIEVEMENT_KIND>(KiwiCommon.EVENT.UpdateAchievements, KiwiCommon.ACHIEVEMENT_KIND.COMBO_200);
        if (comboUI.comboTop >= 300)
            EventManager.Broadcast<KiwiCommon.ACHIEVEMENT_KIND>(KiwiCommon.EVENT.UpdateAchievements, KiwiCommon.ACHIEVEMENT_KIND.COMBO_300);
        if (comboUI.comboTop >= 400)
            EventManager.Broadcast<KiwiCommon.ACHIEVEMENT_KIND>(KiwiCommon.EVENT.UpdateAchievements, KiwiCommon.ACHIEVEMENT_KIND.COMBO_400);
        if (comboUI.comboTop >= 500)
            EventManager.Broadcast<KiwiCommon.ACHIEVEMENT_KIND>(KiwiCommon.EVENT.UpdateAchievements, KiwiCommon.ACHIEVEMENT_KIND.COMBO_500);

        // A score of 6000 likewise broadcasts POWER_1000 and POWER_5000.
        if (bossUI.score >= 1000)
            EventManager.Broadcast<KiwiCommon.ACHIEVEMENT_KIND>(KiwiCommon.EVENT.UpdateAchievements, KiwiCommon.ACHIEVEMENT_KIND.POWER_1000);
        if (bossUI.score >= 5000)
            EventManager.Broadcast<KiwiCommon.ACHIEVEMENT_KIND>(KiwiCommon.EVENT.UpdateAchievements, KiwiCommon.ACHIEVEMENT_KIND.POWER_5000);
        if (bossUI.score >= 10000)
            EventManager.Broadcast<KiwiCommon.ACHIEVEMENT_KIND>(KiwiCommon.EVENT.UpdateAchievements, KiwiCommon.ACHIEVEMENT_KIND.POWER_10000);
        if (bossUI.score >= 50000)
            EventManager.Broadcast<KiwiCommon.ACHIEVEMENT_KIND>(KiwiCommon.EVENT.UpdateAchievements, KiwiCommon.ACHIEVEMENT_KIND.POWER_50000);
        if (bossUI.score >= 100000)
            EventManager.Broadcast<KiwiCommon.ACHIEVEMENT_KIND>(KiwiCommon.EVENT.UpdateAchievements, KiwiCommon.ACHIEVEMENT_KIND.POWER_100000);

        // Runs as a coroutine so the result popup appears one second after the save.
        StartCoroutine(IE_Result());
    }

    IEnumerator IE_Result()
    {
        yield return new WaitForSeconds(1);

        if (battle_result == BATTLE_RESULT.WIN)
        {
            Defines.PlaySFX("BossClear");
            OpenPopup(POPUP_LIST.BOSS_WIN);
            // Win data is the boss ID and its reward. Lose data adds the boss's remaining and max
            // HP, for example 40 of 200.
            popupBossWin.SetData(boss_base.ID, boss_base.Reward);
        }
        else
        {
            Defines.PlaySFX("BossFail");
            OpenPopup(POPUP_LIST.BOSS_LOSE);
            popupBossLose.SetData(boss_base.ID, bossUI.hp, bossUI.hpMax);
        }
    }

    public override void OpenPopup(POPUP_LIST popup)
    {
        Defines.PlaySFX("Click");

        // RESULT and any other value without a case leave this null, and the method returns
        // without opening anything.
        APopup popupBase = null;
        switch (popup)
        {
            case POPUP_LIST.GUIDE:
                popupBase = popupGuide;
                break;
            case POPUP_LIST.PAUSE:
                popupBase = popupPause;
                break;
            case POPUP_LIST.BOSS_WIN:
                popupBase = popupBossWin;
                break;
            case POPUP_LIST.BOSS_LOSE:
                popupBase = popupBossLose;
                break;

        }
        if (popupBase == null)
            return;

        // Removing first keeps a popup that is already listed from appearing twice after the Add
        // at the end.
        OpenPopupList.Remove(popupBase);

        //BACK으로 종료를 막음
        Defines.backspacePopup = true;

        popupBase.Open();

        // Music drops to 0.7 while a popup is open; CloseLastPopup restores 1.0 once the list is
        // empty.
        UserData.Instance.SetVolumeMusic(0.7f);


        // A popup that is not overlapping closes every open popup that is neither overlapping nor
        // locked and takes it off the list. The new popup is taken off first and added only
        // afterwards, so it is never closed by its own call.
        if (!popupBase.isOverlap)
        {
            List<APopup> list = OpenPopupList.FindAll(x => x.isOverlap == false && x.isLock == false);
            if (list != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    list[i].Close();
                    OpenPopupList.Remove(list[i]);
                }
            }
        }

        OpenPopupList.Add(popupBase);
    }

}
