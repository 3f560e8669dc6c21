using UnityEngine;

/// <summary>
/// A number on a label that counts to each new value over a short time. holdvalue sets where the
/// count starts.
/// </summary>
public class NumberUI : MonoBehaviour
{
    public UILabel lb_number;

    /// <summary>
    /// Seconds one count takes.
    /// </summary>
    public float countTime = 0.5f;

    long startValue = 0;
    long targetValue = 0;
    long shownValue = 0;
    float progress = 1.0f;

    public long value
    {
        get { return targetValue; }
        set
        {
            startValue = shownValue;
            targetValue = value;
            progress = startValue == targetValue ? 1.0f : 0;
        }
    }

    public long holdvalue
    {
        get { return shownValue; }
        set
        {
            progress = 1.0f;
            targetValue = value;
            Show(value);
        }
    }

    public void Initialize()
    {
        startValue = 0;
        targetValue = 0;
        progress = 1.0f;
        Show(0);
    }

    void Update()
    {
        if (progress >= 1.0f)
            return;

        // Unscaled, so the count also runs while the game is paused.
        progress += countTime > 0 ? Defines.timeUnScale / countTime : 1.0f;
        if (progress >= 1.0f)
        {
            progress = 1.0f;
            Show(targetValue);
            return;
        }

        Show(startValue + (long)((double)(targetValue - startValue) * progress));
    }

    void Show(long number)
    {
        shownValue = number;
        lb_number.text = Defines.ReplacePrice(number);
    }
}
