using UnityEngine;

/// <summary>
/// Would serve AppLovin interstitials. This build carries no AppLovin network and no scene holds
/// this component, so IsAvailInterstitial answers false and callers fall back to AdMob.
/// </summary>
public class Kiwi_AppLovin : MonoBehaviour
{
    public enum EVENT
    {
        ShowInterstitial,
    }

    static Kiwi_AppLovin instance = null;

    /// <summary>
    /// Set once an interstitial has been fetched.
    /// </summary>
    public bool isInterstitialLoaded = false;

    void Awake()
    {
        instance = this;
    }

    public static bool IsAvailInterstitial()
    {
        return instance != null && instance.isInterstitialLoaded;
    }
}
