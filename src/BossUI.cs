/*
 * Shows the boss's HP bar, score and hit statistics. SetHP clamps HP to 0..hpMax, redraws the bar
 * and label, and invokes DieAction at zero. AddDamage adds the hit to the score and lowers HP. It
 * also raises level by hitCount range and derives speed from the number of hits stamped within the
 * last second. AddHitCount adds those time stamps, and GetTimeSecondCount prunes the ones older
 * than one second.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;


public class BossUI : MonoBehaviour
{
    public System.Action DieAction = null;
    public UITexture tex_boss;
    public NumberLongUI scoreN;
    public TweenColor tweenColor;
    public UISlider slider_hp;
    public UILabel lb_hp;


    public int level
    {
        get; set;
    }

    public int hitCount
    {
        get; set;
    }

    public int speed
    {
        get; set;
    }

    public ObscuredLong score
    {
        get; set;
    }

    public float time
    {
        get; set;
    }

    /// <summary>
    /// One Time.time stamp per AddHitCount call, so a critical's two hits add a single stamp.
    /// </summary>
    List<float> timeHistory = new List<float>();

    public int hp
    {
        get; set;
    }

    public int hpMax
    {
        get; set;
    }


    public void Init()
    {
        scoreN.gameObject.SetActive(false);
        SetScore(0);
        SetSpeed(0);
        SetHitCount(0);

        level = 1;

        // Stage 7 loads "Image/Boss/enemy_007"; the number is padded to three digits.
        tex_boss.mainTexture = Resources.Load<Texture2D>(string.Format("Image/Boss/enemy_{0:D3}", UserData.Instance.boss_stage));
        tex_boss.MakePixelPerfect();
    }

    public void SetHP(int value)
    {
        hp = value;
        if (hp < 0)
            hp = 0;
        else if (hp > hpMax)
            hp = hpMax;

        slider_hp.value = (float)hp / (float)hpMax;

        lb_hp.text = string.Format("{0} / {1}", hp, hpMax);

        // DieAction fires on every SetHP call that leaves hp at 0, not only the first one, so
        // callers must stop sending damage once it fires.
        if(hp <= 0)
        {
            if (DieAction != null)
                DieAction();
        }
    }

    public void SetHPMax(int value)
    {
        hpMax = value;
        SetHP(hpMax);
    }


    public void AddDamage(int power)
    {
        scoreN.gameObject.SetActive(true);
        SetScore(score + power);
        SetHP(hp - power);

        // Finishes any running punch first, so quick hits restart from the normal scale instead of
        // stacking.
        scoreN.transform.DOComplete();
        scoreN.transform.DOPunchScale(VectorUtil.scale2D(1.0f), 0.2f, 1, 1.0f);

        // The level follows the range that hitCount is in, so a critical's two hits can't skip a
        // step. It reads the count from before the current hit.
        if (hitCount >= 20 && hitCount < 40) level = 2;
        else if (hitCount >= 40 && hitCount < 60) level = 3;
        else if (hitCount >= 60 && hitCount < 80) level = 4;
        else if (hitCount >= 80) level = 5;

        // BossManager calls this before AddHitCount, so the current hit is not yet counted. With 4
        // stamps in the last second and power 15, speed is 60, and bestspeed rises to it if lower.
        int speed = GetTimeSecondCount() * power;
        SetSpeed(speed);

        if (UserData.Instance.bestspeed < speed)
            UserData.Instance.bestspeed = speed;
    }

    public void SetScore(long value)
    {
        this.score = value;
        scoreN.value = this.score;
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
        speed += value;
        SetSpeed(speed);
    }

    public void SetHitCount(int value)
    {
        hitCount = value;
    }

    public void AddHitCount(int value)
    {
        hitCount += value;
        SetHitCount(hitCount);
        timeHistory.Add(Time.time);
    }

    /// <summary>
    /// Counts stamps younger than 1.0 second and removes the older ones in a second pass, because
    /// the list can't be changed while it is being walked.
    /// </summary>
    int GetTimeSecondCount()
    {
        int count = 0;
        List<float> remove = new List<float>();
        for (int i = 0; i < timeHistory.Count; ++i)
        {
            if ((Time.time - timeHistory[i]) < 1.0f)
                ++count;
            else
                remove.Add(timeHistory[i]);
        }

        for (int i = 0; i < remove.Count; ++i)
            timeHistory.Remove(remove[i]);

        return count;
    }
}
