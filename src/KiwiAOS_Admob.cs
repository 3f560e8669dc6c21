/*
 * Shows a single top-centred smart banner and full-screen interstitials in response to
 * EventManager events. Awake initialises the ad SDK, registers the four handlers and preloads one
 * interstitial. Each time an interstitial closes, another is loaded, so a later show request finds
 * one ready. The banner field holds the only banner instance, and each path that makes a new
 * banner first destroys or clears the old one.
 */
using UnityEngine;
using System.Collections;

using GoogleMobileAds;
using GoogleMobileAds.Api;

public class KiwiAOS_Admob : MonoBehaviour
{
    GoogleMobileAdBanner banner = null;

    void Awake()
    {
        GoogleMobileAd.Init();

        EventManager.AddListener(KiwiCommon.EVENT.ShowBanner, ShowBanner);
        EventManager.AddListener(KiwiCommon.EVENT.RemoveBanner, RemoveBanner);
        EventManager.AddListener(KiwiCommon.EVENT.RefreshBanner, RefreshBanner);
        EventManager.AddListener(KiwiCommon.EVENT.ShowInterstisialsBanner, ShowInterstisialsBanner);

        GoogleMobileAd.OnInterstitialClosed += LoadInterstitialAd;


        GoogleMobileAd.LoadInterstitialAd();
    }

    void Start()
    {

    }

    void LoadInterstitialAd()
    {
        GoogleMobileAd.LoadInterstitialAd();
    }

    public void ShowInterstisialsBanner()
    {
        GoogleMobileAd.ShowInterstitialAd();
    }

    void MakeBanner()
    {
        banner = GoogleMobileAd.CreateAdBanner(TextAnchor.UpperCenter, GADBannerSize.SMART_BANNER);
        banner.ShowOnLoad = true;
    }

    void RemoveBanner()
    {
        // Destroying by id and then nulling the field lets the next ShowBanner or RefreshBanner
        // create a fresh banner.
        if (banner != null) GoogleMobileAd.DestroyBanner(banner.id);
        banner = null;
    }

    void RefreshBanner()
    {
        // A refresh with no banner (the first one, or one after RemoveBanner) creates it; later ones
        // reload the existing banner.
        if (banner != null)
        {
            banner.Refresh();
        }
        else
        {
            MakeBanner();
        }
    }

    void ShowBanner()
    {
        StartCoroutine(IE_CheckBanner());
    }

    IEnumerator IE_CheckBanner()
    {
        if (banner == null)
        {
            MakeBanner();
        }
        else if (banner.IsLoaded == false || banner.IsOnScreen == false)
        {
            // A banner that failed to load or is no longer on screen is destroyed and replaced
            // rather than reused.
            GoogleMobileAd.DestroyBanner(banner.id);
            MakeBanner();
        }
        yield return null;
    }
    
}
