using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Shared constants and helpers: equipment kinds, localization keys, sound, time and number
/// formatting.
/// </summary>
public static class Defines
{
    public enum EQUIP_KIND
    {
        HELMET,
        SHIELD,
        ARMOR,
        WEAPON,
        BOOTS,
    }

    /// <summary>
    /// Localization keys. The member name is the key in Resources/Localization.csv.
    /// </summary>
    public enum CSV
    {
        Game_Title,
        Base_Notification,
        Base_CloudSave_Wait,
        Base_CloudSave_SaveConfirm,
        Base_CloudSave_LoadConfirm,
        Base_CloudSave_Complete,
        Base_CloudSave_Fail,
        Base_Purchase_Already,
        Game_Lock_100,
        Game_ResetPopup,
        Game_ReviewPopup,
        Game_Shop_Min,
        Game_Shop_NoVideo,
        Game_Grade_Bronze,
        Game_Grade_Silver,
        Game_Grade_Gold,
        Game_Coin_Lack,
        Game_Upgrade_Success,
        Game_Upgrade_Fail,
        Game_Treasure_Complete,
        Game_Treasure_Ring,
        Game_Treasure_Neck,
    }

    /// <summary>
    /// The kind the upgrade popup works on.
    /// </summary>
    public static EQUIP_KIND select_equipment_kind = EQUIP_KIND.WEAPON;

    /// <summary>
    /// While set, the back key is ignored.
    /// </summary>
    public static bool isEffect = false;
    public static bool backspacePopup = false;
    public static bool backspaceMenu = false;

    /// <summary>
    /// [0] takes minutes and seconds.
    /// </summary>
    public static string[] TimeFormat = { "{0:00}:{1:00}" };

    /// <summary>
    /// Reads the scaled time of this frame; setting it changes the time scale.
    /// </summary>
    public static float timeScale
    {
        get { return Time.deltaTime; }
        set { Time.timeScale = value; }
    }

    public static float timeUnScale
    {
        get { return Time.unscaledDeltaTime; }
    }

    public static string CSVFormat(CSV key)
    {
        return key.ToString();
    }

    public static string GetLocalization(CSV key)
    {
        return GetLocalization(CSVFormat(key));
    }

    public static string GetLocalization(string key)
    {
        return Localization.Get(key);
    }

    /// <summary>
    /// Shows the manager's notice popup with the localized text. A text that is not a key shows
    /// as it is.
    /// </summary>
    public static NoticePopup Popup(NoticePopup.TYPE type, string text)
    {
        NoticePopup popup = KiwiManager.Instance.noticePopup;
        popup.SetPopup(type, Localization.Get(text));
        return popup;
    }

    public static bool HaveManager()
    {
        return KiwiManager.Instance != null;
    }

    public static void PlayMusic(string name)
    {
        if (HaveManager())
            KiwiManager.Instance.PlayMusic(name);
    }

    public static void StopMusic()
    {
        if (HaveManager())
            KiwiManager.Instance.StopMusic();
    }

    public static void PlaySFX(string name)
    {
        if (HaveManager() && UserData.Instance.isSFX == 1)
            KiwiManager.Instance.PlaySFX(name);
    }

    /// <summary>
    /// Seconds since 1970 (UTC), wall-clock time.
    /// </summary>
    public static double GetTimeNow()
    {
        return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() / 1000.0;
    }

    public static TimeSpan GetRemainTime(float seconds)
    {
        if (seconds < 0)
            seconds = 0;
        return TimeSpan.FromSeconds(seconds);
    }

    /// <summary>
    /// 1234567 gives "1,234,567".
    /// </summary>
    public static string ReplacePrice(long value)
    {
        return value.ToString("#,0", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// hex is RRGGBB, e.g. "FFA300".
    /// </summary>
    public static void ColorLabel(UILabel label, string hex)
    {
        int rgb = int.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        label.color = new Color(((rgb >> 16) & 0xFF) / 255f, ((rgb >> 8) & 0xFF) / 255f, (rgb & 0xFF) / 255f);
    }
}
