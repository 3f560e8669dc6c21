/*
 * Holds the run's score, hit count, level and speed, plus a timer bar from 0 to 1. The bar drains
 * every frame while play is on and isTimer is set, and TimeOut is called when it hits 0.
 * GameManager feeds results in through AddTime, AddHitCount and AddScore. AddScore raises the
 * level from hitCount, and the level sets how fast the bar drains. The hits made in the last
 * second give speed and bestdps.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using UnityEngine;

public class GameTopUI : MonoBehaviour
{
    public System.Action TimeOut;

    public NumberLongUI scoreN;

    public TweenColor tweenColor;

    public int level { get; set; }
    public int hitCount { get; set; }
    public int speed { get; set; }
    public ObscuredLong score { get; set; }
    public float time { get; set; }
    public bool isTimer { get; set; }

    public UISlider slider_timer;
    ////////////////////////////////////////////////////////////
    List<float> timeHistory = new List<float>();
    void Start()
    {
        scoreN.gameObject.SetActive(false);
        isTimer = false;
        SetScore(0);
        SetSpeed(0);
        SetHitCount(0);
        SetTimer(1);
        level = 1;
    }
    void Update()
    {
        if (GameBase.isPlaying == false)
            return;
        if (isTimer == false)
            return;

        AddTime(-GetTimerSpeed());

        // Hits in the last second times power: 6 hits at power 10 give 60.
        int speed = GetTimeSecondCount() * UserData.Instance.power;
        SetSpeed(speed);

        int count = GetTimeSecondCount();
        // bestdps keeps the best hit count per second, not the speed value.
        if (UserData.Instance.bestdps < count)
        {
            UserData.Instance.bestdps = GetTimeSecondCount();
        }
    }

    /// <summary>
    /// Drain per frame: level 1 gives 0.3 × timeScale, rising 0.05 per level to 0.75 at level 10.
    /// Any other level returns a flat 0.7 that ignores timeScale.
    /// </summary>
    public float GetTimerSpeed()
    {
        switch (level)
        {
            case 1:
                return 0.3f * Defines.timeScale;
            case 2:
                return 0.35f * Defines.timeScale;
            case 3:
                return 0.4f * Defines.timeScale;
            case 4:
                return 0.45f * Defines.timeScale;
            case 5:
                return 0.5f * Defines.timeScale;
            case 6:
                return 0.55f * Defines.timeScale;
            case 7:
                return 0.6f * Defines.timeScale;
            case 8:
                return 0.65f * Defines.timeScale;
            case 9:
                return 0.7f * Defines.timeScale;
            case 10:
                return 0.75f * Defines.timeScale;
            default:
                return 0.7f;
        }
    }
    public void AddScore(int power)
    {
        scoreN.gameObject.SetActive(true);
        SetScore(score + power);
        scoreN.transform.DOComplete();
        scoreN.transform.DOPunchScale(VectorUtil.scale2D(1), 0.2f, 1, 1);

        // The level follows the range that hitCount is in, so a CRITICAL that adds two hits and
        // goes from 49 to 51 still sets level 2.
        if (hitCount >= 50 && hitCount < 100)
        {
            level = 2;
        }
        else if (hitCount >= 100 && hitCount < 200)
        {
            level = 3;
        }
        else if (hitCount >= 200 && hitCount < 300)
        {
            level = 4;
        }
        else if (hitCount >= 300 && hitCount < 400)
        {
            level = 5;
        }
        else if (hitCount >= 400 && hitCount < 500)
        {
            level = 6;
        }
        else if (hitCount >= 500 && hitCount < 600)
        {
            level = 7;
        }
        else if (hitCount >= 600 && hitCount < 700)
        {
            level = 8;
        }
        else if (hitCount >= 700 && hitCount < 1000)
        {
            level = 9;
        }
        else if (hitCount >= 1000)
        {
            level = 10;
        }
    }
    public void SetScore(long value)
    {
        score = value;
        scoreN.value = value;
    }
    void SetTimer(float value)
    {
        // Clamps to 0..1, so AddTime(0.1) at 0.95 lands on 1. TimeOut fires on every call that
        // ends at 0, not only the first.
        if (value > 1)
            value = 1;
        else if (value < 0)
            value = 0;
        slider_timer.value = value;
        time = value;
        if (time <= 0)
        {
            if (TimeOut != null)
                TimeOut();
        }
    }
    public void AddTime(float value)
    {
        SetTimer(time + value);
    }
    public void TimerColorEffect()
    {
        tweenColor.ResetToBeginning();
        tweenColor.PlayForward();
    }
    void SetSpeed(int value)
    {
        speed = value;
    }
    void AddSpeed(int value)
    {
        speed = speed + value;
        SetSpeed(speed);
    }
    public void SetHitCount(int value)
    {
        this.hitCount = value;
    }
    public void AddHitCount(int value)
    {
        this.hitCount = this.hitCount + value;
        SetHitCount(this.hitCount);
        timeHistory.Add(Time.time);
    }

    /// <summary>
    /// Counts entries younger than one second and removes the rest by value.
    /// </summary>
    int GetTimeSecondCount()
    {
        int count = 0;
        List<float> delete = new List<float>();
        for (int i = 0; i < timeHistory.Count; ++i)
        {
            if (Time.time - timeHistory[i] < 1)
            {
                ++count;
            }
            else
            {
                delete.Add(timeHistory[i]);
            }
        }
        for (int i = 0; i < delete.Count; ++i)
        {
            timeHistory.Remove(delete[i]);
        }
        return count;
    }
}
