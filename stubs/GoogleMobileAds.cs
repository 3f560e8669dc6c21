// Stand-in for the AdMob plug-in (GoogleMobileAd: banners, interstitials, rewarded videos) and
// the namespaces the game imports from it. Ads load at once and showing one prints an [ad] line.
// Static fields start at their default values so tests can reset them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds { internal static class NamespacePlaceholder { } }
namespace GoogleMobileAds.Api { internal static class NamespacePlaceholder { } }
namespace UnionAssets.FLE { internal static class NamespacePlaceholder { } }

public enum GADBannerSize { SMART_BANNER }

public class GoogleMobileAdBanner
{
	public int id { get; private set; }
	public bool ShowOnLoad = true;
	public bool IsLoaded { get; private set; }
	public bool IsOnScreen { get; private set; }
	internal bool destroyed;

	internal GoogleMobileAdBanner(int id) { this.id = id; }

	internal void Load()
	{
		IsLoaded = true;
		if (ShowOnLoad && !IsOnScreen)
		{
			IsOnScreen = true;
			Console.WriteLine("[ad] banner " + id + " shown");
		}
	}

	public void Refresh()
	{
		if (destroyed) return;
		Console.WriteLine("[ad] banner " + id + " refreshed");
		Load();
	}

	internal void Remove()
	{
		destroyed = true;
		IsLoaded = IsOnScreen = false;
		Console.WriteLine("[ad] banner " + id + " removed");
	}
}

public static class GoogleMobileAd
{
	static int lastBannerId;
	static Dictionary<int, GoogleMobileAdBanner> banners;
	static bool interstitialLoaded;
	static bool rewardedLoaded;

	public static event Action OnInterstitialClosed;
	public static event Action<bool> OnRewardedVideoFinished;

	public static void Init() { LoadRewardedVideo(); }

	public static GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size)
	{
		if (banners == null) banners = new Dictionary<int, GoogleMobileAdBanner>();
		GoogleMobileAdBanner banner = new GoogleMobileAdBanner(++lastBannerId);
		banners[banner.id] = banner;
		banner.Load();
		return banner;
	}

	public static void DestroyBanner(int id)
	{
		GoogleMobileAdBanner banner;
		if (banners == null || !banners.TryGetValue(id, out banner)) return;
		banners.Remove(id);
		banner.Remove();
	}

	public static void LoadInterstitialAd() { interstitialLoaded = true; }

	public static void ShowInterstitialAd()
	{
		if (!interstitialLoaded) return;
		interstitialLoaded = false;
		Console.WriteLine("[ad] interstitial");
		OnInterstitialClosed?.Invoke();
	}

	public static bool IsRewardedVideoReady { get { return rewardedLoaded; } }

	public static void LoadRewardedVideo() { rewardedLoaded = true; }

	/// <summary>
	/// Here the video always reports that it was watched to the end, and a new one is ready at
	/// once. A real rewarded ad can be closed early or fail to load.
	/// </summary>
	public static void ShowRewardedVideo()
	{
		if (!rewardedLoaded) return;
		rewardedLoaded = false;
		Console.WriteLine("[ad] rewarded video");
		OnRewardedVideoFinished?.Invoke(true);
		LoadRewardedVideo();
	}
}
