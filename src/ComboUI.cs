/*
 * Tracks consecutive successful items and a fever gauge. OnCombo(true) raises combo, comboTop and
 * comboFever, with comboFever capped at feverCount. When the gauge is full and no fever is
 * running, it broadcasts FEVER. StartFever answers FEVER by setting a 5-unit timer that Update
 * counts down by Defines.timeScale. At zero the timer broadcasts FEVER_STOP, and StopFever answers
 * by emptying the gauge. GameBase listens to the same two events for sound, effects and item
 * changes.
 */
using UnityEngine;
using DG.Tweening;


public class ComboUI : MonoBehaviour
{
    public enum EVENT
    {
        FEVER,
        FEVER_STOP,
    }

    public GameObject root;
    public UILabel lb_combo;
    public UISlider slder_fever;
    int feverCount = 100;

    float feverTimeFull = 5.0f;

    public int combo
    {
        get; set;
    }

    public int comboTop
    {
        get; set;
    }

    public int comboFever
    {
        get; set;
    }

    public float feverTime
    {
        get; set;
    }

    void Start()
    {
        root.SetActive(false);

        combo = 0;

        EventManager.AddListener(EVENT.FEVER, StartFever);
        EventManager.AddListener(EVENT.FEVER_STOP, StopFever);

        slder_fever.foregroundWidget.color = new Color(0.8f, 0.8f, 0.8f);
    }

    void Update()
    {
        if (!GameBase.isPlaying)
            return;

        CheckFeverTime();
    }


    void CheckFeverTime()
    {
        if(feverTime > 0)
        {
            // Shows the remaining fever fraction, for example 2.5 of 5 as 0.5.
            slder_fever.value = feverTime / feverTimeFull;

            feverTime -= Defines.timeScale;
            if(feverTime <= 0)
            {
                EventManager.Broadcast(EVENT.FEVER_STOP);
            }
        }
    }

    public void OnCombo(bool success)
    {
        if (!GameBase.isPlaying)
            return;

        root.transform.DOComplete();

        if (success)
        {
            combo++;
            if (comboFever < feverCount)
                comboFever++;

            if (comboTop < combo)
                comboTop = combo;

            // comboFever stays at the cap during fever, so the feverTime check keeps a second
            // FEVER broadcast from firing until StopFever has emptied the gauge.
            if(comboFever == feverCount && feverTime <= 0)
            {
                EventManager.Broadcast(EVENT.FEVER);
            }

            if (combo >= 1)
            {
                lb_combo.text = combo.ToString();
                root.SetActive(true);
            }
        }
        else
        {
            // Any failure clears the current combo and the gauge, but comboTop keeps its best
            // value.
            root.SetActive(false);
            combo = 0;
            comboFever = 0;
        }

        // 37 successes give 0.37 of the bar.
        slder_fever.value = (float)comboFever / (float)feverCount;
    }

    void StartFever()
    {
        if (!GameBase.isPlaying)
            return;

        slder_fever.foregroundWidget.color = Color.cyan;

        feverTime = feverTimeFull;
    }

    void StopFever()
    {
        if (!GameBase.isPlaying)
            return;

        slder_fever.foregroundWidget.color = new Color(0.8f, 0.8f, 0.8f);
        comboFever = 0;
    }
}
