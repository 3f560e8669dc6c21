/*
 * Shows the player's armour bar. SetHP clamps HP to 0..hpMax, updates the label and invokes
 * DieAction at zero. AddDamage and AddHP store the previous HP and reset slide_progress to 0.
 * Update then moves the slider from the old fraction to the new one, and SetHP writes the slider
 * directly only while no slide is running. Both changes are ignored once GameBase.isPlaying is
 * false.
 */
using UnityEngine;


public class BossWeaponUI : MonoBehaviour
{
    public System.Action DieAction = null;
    public TweenColor tweenColor;
    public UISlider slider_hp;
    public UILabel lb_hp;

    int hp = 0;
    int hpMax = 0;
    int hpOld = 0;
    /// <summary>
    /// Starts at 1 so the SetHP inside SetHPMax fills the slider directly.
    /// </summary>
    float slide_progress = 1.0f;

    public void Init()
    {
    }

    public void SetHP(int value)
    {
        hp = value;
        if (hp < 0)
            hp = 0;
        else if (hp > hpMax)
            hp = hpMax;

        if (slide_progress == 1.0f)
            slider_hp.value = (float)hp / (float)hpMax;

        lb_hp.text = string.Format("{0} / {1}", hp, hpMax);

        if (hp <= 0)
        {
            if (DieAction != null)
                DieAction();
        }
    }

    void Update()
    {
        if (slide_progress >= 1.0f)
            return;

        // At a timeScale of 0.02 the progress grows 0.04 per frame, so a slide takes 25 frames.
        slide_progress += Defines.timeScale * 2.0f;
        if (slide_progress >= 1.0f)
            slide_progress = 1.0f;

        float a = (float)hpOld / (float)hpMax;
        float b = (float)hp / (float)hpMax;
        slider_hp.value = Mathf.Lerp(a, b, slide_progress);
    }

    public void SetHPMax(int value)
    {
        hpMax = value;
        SetHP(hpMax);
    }


    public void AddDamage(int power)
    {
        if (!GameBase.isPlaying)
            return;

        // Captured before SetHP so Update can slide from the previous value.
        hpOld = hp;
        slide_progress = 0;
        SetHP(hp - power);
        TimerColorEffect();
    }

    public void AddHP(int power)
    {
        if (!GameBase.isPlaying)
            return;

        hpOld = hp;
        slide_progress = 0;
        SetHP(hp + power);
        TimerColorEffect();
    }

    public void TimerColorEffect()
    {
        tweenColor.ResetToBeginning();
        tweenColor.PlayForward();
    }
}
