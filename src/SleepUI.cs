/*
 * A short countdown bar. PlayTimer fills it and shows goUI; Update then drains it by
 * Defines.timeScale each frame from 0.5, calls FinishAction when it reaches zero, and hides the
 * UI.
 */
using UnityEngine;

public class SleepUI : MonoBehaviour
{
    public System.Action FinishAction;
    public GameObject goUI;
    public UISlider slider_timer;
    float time = 0;
    float sleepTime = 0.5f;
    public void PlayTimer()
    {
        slider_timer.value = 1;
        time = sleepTime;
        goUI.SetActive(true);
    }

    void Update()
    {
        // Once play stops, the UI is hidden every frame.
        if (GameBase.isPlaying == false)
        {
            StopTimer();
            return;
        }
        time -= Defines.timeScale;
        if (time <= 0)
        {
            time = 0;
            FinishTimer();
        }
        // Shows the fraction left: time 0.25 of 0.5 gives 0.5.
        slider_timer.value = time / sleepTime;
    }
    void FinishTimer()
    {
        if (FinishAction != null)
        {
            FinishAction();
        }
        StopTimer();
    }
    void StopTimer()
    {
        goUI.SetActive(false);
    }
}
