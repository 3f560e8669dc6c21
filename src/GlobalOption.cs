using UnityEngine;

/// <summary>
/// Options kept on the device, outside the save data: the language. The enum names are the
/// column names of Resources/Localization.csv.
/// </summary>
public class GlobalOption
{
    public enum Language
    {
        Korean,
        English,
        Japanese,
        ChineseSimplified,
        ChineseTraditional,
        French,
        German,
        Thai,
        Spanish,
        Italian,
        Portuguese,
        Polish,
        Russian,
        Arabic,
        SerboCroatian,
    }

    const string KEY_LANGUAGE = "GlobalOption_Language";

    private static GlobalOption instance = null;

    public static GlobalOption Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GlobalOption();
            }
            return instance;
        }
    }

    Language language = Language.English;

    /// <summary>
    /// The saved choice; English when nothing was chosen yet. KiwiManager applies it on start.
    /// </summary>
    GlobalOption()
    {
        if (!System.Enum.TryParse(PlayerPrefs.GetString(KEY_LANGUAGE), out language))
            language = Language.English;
    }

    public Language selectLanguage
    {
        get { return language; }
        set
        {
            language = value;
            Localization.language = value.ToString();
            PlayerPrefs.SetString(KEY_LANGUAGE, value.ToString());
            PlayerPrefs.Save();
        }
    }
}
