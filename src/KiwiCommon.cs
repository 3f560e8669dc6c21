using UnityEngine;

/// <summary>
/// Platform-independent services on the kept manager: the shared platform events, achievements,
/// sharing, mail and rewarded videos.
/// </summary>
public class KiwiCommon : MonoBehaviour
{
    public enum EVENT
    {
        LOGIN_SUCCESS,
        LOGIN_FAIL,
        UpdateAchievements,
        ShowBanner,
        RemoveBanner,
        RefreshBanner,
        ShowInterstisialsBanner,
        PurchaseItem,
        PurchaseItemResult,
        RestoreItem,
    }

    public enum ACHIEVEMENT_KIND
    {
        COMBO_100,
        COMBO_200,
        COMBO_300,
        COMBO_400,
        COMBO_500,
        POWER_1000,
        POWER_5000,
        POWER_10000,
        POWER_50000,
        POWER_100000,
        UPGRADE_20,
        UPGRADE_40,
        UPGRADE_60,
        UPGRADE_80,
        UPGRADE_100,
        RING_1,
        RING_3,
        RING_6,
        RING_9,
        RING_12,
        NECKLACES_1,
        NECKLACES_3,
        NECKLACES_6,
        NECKLACES_9,
        NECKLACES_12,
    }

    public static KiwiCommon Instance { get; private set; }

    /// <summary>
    /// The request that asked for a login; it runs once the player is connected.
    /// </summary>
    public static System.Action LoginAction = null;

    const string STORE_URL = "https://play.google.com/store/apps/details?id=com.example.game";
    const string MAIL_ADDRESS = "support@example.com";

    System.Action<bool> videoCallback = null;

    void Awake()
    {
        Instance = this;
        GoogleMobileAd.OnRewardedVideoFinished += OnRewardedVideoFinished;
    }

    void Start()
    {
        GoogleMobileAd.LoadRewardedVideo();
    }

    void OnDestroy()
    {
        GoogleMobileAd.OnRewardedVideoFinished -= OnRewardedVideoFinished;
    }

    public void SharePhoto()
    {
        string title = Defines.GetLocalization(Defines.CSV.Game_Title);
        Texture2D image = Resources.Load<Texture2D>("Image/1024x500");
        AndroidSocialGate.StartShareIntent(title, string.Format("{0} {1}", title, STORE_URL), image);
    }

    /// <summary>
    /// The mail carries the player id and version so support can find the account.
    /// </summary>
    public void SendMail()
    {
        string title = Defines.GetLocalization(Defines.CSV.Game_Title);
        string version = Kiwi_WWW.Instance != null ? Kiwi_WWW.Instance.clientVersion.ToString() : string.Empty;
        string message = string.Format("ID : {0}\nver {1}\n\n", UserData.Instance.userID, version);
        AndroidSocialGate.SendMail(title, message, title, MAIL_ADDRESS);
    }

    public bool IsAVailVideo()
    {
        if (GoogleMobileAd.IsRewardedVideoReady)
            return true;

        GoogleMobileAd.LoadRewardedVideo();
        return false;
    }

    /// <summary>
    /// callback gets whether the video was watched to the end; it may be null.
    /// </summary>
    public void PlayVideo(System.Action<bool> callback)
    {
        videoCallback = callback;
        GoogleMobileAd.ShowRewardedVideo();
    }

    void OnRewardedVideoFinished(bool isFinish)
    {
        System.Action<bool> callback = videoCallback;
        videoCallback = null;

        if (callback != null)
            callback(isFinish);
    }
}
