using UnityEngine;

/// <summary>
/// A particle effect: shown while emitting, hidden once stopped. With liveTime above zero it stops
/// by itself after that many seconds of scaled time.
/// </summary>
public class EffectObject : MonoBehaviour
{
    public float liveTime = 0;

    public EffectManager.NAME kind;

    public bool isEmit
    {
        get; private set;
    }

    public void PlayEmit()
    {
        isEmit = true;
        gameObject.SetActive(true);
    }

    public void StopEmit()
    {
        isEmit = false;
        liveTime = 0;
        gameObject.SetActive(false);
    }

    void Update()
    {
        if (liveTime <= 0)
            return;

        liveTime -= Defines.timeScale;
        if (liveTime <= 0)
            StopEmit();
    }
}
