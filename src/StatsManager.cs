/*
 * Sends analytics events to a fixed HTTP endpoint. Each public log method first checks
 * Utils.CanCollectPlayerData, builds a WWWForm with its own fields and calls sendLogData, which
 * appends user id, platform, version and country and posts to a path named by the handle. The user
 * id, A/B test group and highest reported conversion step live in PlayerPrefs, so they persist
 * between sessions and are shared by every instance. Requests are started without waiting for or
 * reading a response.
 */
using System.Collections.Generic;
using System;
using UnityEngine.Networking;
using UnityEngine;
using System.Globalization;

public class StatsManager
{
    /// <summary>
    /// Host and port only; sendLogData adds the scheme and the handle path.
    /// </summary>
    private const string SERVER_NAME = "stats.example:60000";
    public static NetworkReachability internetReachability;
    private string myUID = string.Empty;

    public enum StatsConversions
    {
        FINISH_COMICS = 1,
        START_LEVEL_1 = 2,
        FINISH_LEVEL_1 = 3,
        TAP_LEVEL_2 = 4,
        FINISH_LEVEL_2 = 5,
        START_LEVEL_3 = 6,
        FOX_TAP_LEVEL_3 = 7,
        FOX_USE_LEVEL_3 = 8,
        FINISH_LEVEL_3 = 9,
        START_LEVEL_4 = 10,
        FINISH_LEVEL_4 = 11,
        START_LEVEL_5 = 12,
        FINISH_LEVEL_5 = 13,
        START_LEVEL_6 = 14,
        FINISH_LEVEL_6 = 15,
    }

    /// <summary>
    /// Creates and stores a GUID on first run so an id exists before any event; getUserId repeats
    /// the same check.
    /// </summary>
    public StatsManager()
    {
        myUID = PlayerPrefs.GetString("myUID", string.Empty);
        if (myUID == string.Empty)
        {
            var guid = System.Guid.NewGuid().ToString();
            PlayerPrefs.SetString("myUID", guid);
            myUID = guid;
        }
    }

    public void logLogin()
    {
        if (!Utils.CanCollectPlayerData())
        {
            return;
        }
        // The culture values are only written to the Unity console, not added to the form.
        var cultureName = System.Globalization.CultureInfo.CurrentCulture.EnglishName;
        Debug.Log(cultureName);

        var isNeutral = System.Globalization.CultureInfo.CurrentCulture.IsNeutralCulture;
        Debug.Log(isNeutral);

        var form = new WWWForm();
        // With no stored group, one is chosen and saved here, so the first login fixes the
        // device's group.
        var abt = getABT();
        if (string.IsNullOrEmpty(abt))
        {
            abt = "NON";
        }
        form.AddField("ABT", abt);
        
        // Strips spaces and slashes, cuts at the first "(" and caps the length at 20: "Foo OS 1 /
        // Bar (Baz)" becomes "FooOS1Bar". A "(" at index 0 is left in place.
        var os = SystemInfo.operatingSystem.ToString();
        os = os.Replace(" ", string.Empty);
        os = os.Replace("/", string.Empty);
        var parenIndex = os.IndexOf("(");
        if (parenIndex > 0)
        {
            os = os.Substring(0, parenIndex);
        }
        if (os.Length > 20)
        {
            os = os.Substring(0, 20);
        }
        form.AddField("OS", os);

        sendLogData(form, "iaslogin");
    }

    public void logConversion()
    {
    }

    public void logLevelStart(int level)
    {
        if (!Utils.CanCollectPlayerData())
        {
            return;
        }
        var form = new WWWForm();
        form.AddField("Level", level.ToString());

        sendLogData(form, "iasattemptsbyuser");
    }

    public void logWinLevel(int level)
    {
        if (!Utils.CanCollectPlayerData())
        {
            return;
        }
        var form = new WWWForm();
        form.AddField("Level", level.ToString());

        sendLogData(form, "iasdata");
    }

    public void logLevelScores(int level, int stars, int scores)
    {
        if (!Utils.CanCollectPlayerData())
        {
            return;
        }
        var form = new WWWForm();
        form.AddField("Level", level.ToString());
        form.AddField("Stars", stars.ToString());
        form.AddField("Scores", scores.ToString());

        sendLogData(form, "iasavgstars");
    }

    /// <summary>
    /// Forwards all seven values as text fields without checking them; win is sent as a number.
    /// </summary>
    public void logLevelDataLeft(int win, int level, int moves, int obj1, int obj2, int obj3, int obj4)
    {
        if (!Utils.CanCollectPlayerData())
        {
            return;
        }
        var form = new WWWForm();
        form.AddField("Win", win.ToString());
        form.AddField("Level", level.ToString());
        form.AddField("Moves", moves.ToString());
        form.AddField("Obj1", obj1.ToString());
        form.AddField("Obj2", obj2.ToString());
        form.AddField("Obj3", obj3.ToString());
        form.AddField("Obj4", obj4.ToString());

        sendLogData(form, "iasmlbyuser");
    }

    public void logPurchaseCoins(int level, string itemName, int amount, int price)
    {
        if (!Utils.CanCollectPlayerData())
        {
            return;
        }
        var form = new WWWForm();
        form.AddField("Name", itemName);
        form.AddField("Amount", amount.ToString());
        form.AddField("Price", price.ToString());
        form.AddField("Level", level.ToString());
        form.AddField("MaxLevel", level.ToString());

        sendLogData(form, "iaspurchasev");
    }

    /// <summary>
    /// Shared by the booster and move purchase loggers, which build the item name; it checks
    /// consent again itself.
    /// </summary>
    private void logPurchaseItem(int level, string name, int price)
    {
        if (!Utils.CanCollectPlayerData())
        {
            return;
        }
        var form = new WWWForm();
        form.AddField("Name", name);
        form.AddField("Level", level.ToString());
        form.AddField("MaxLevel", level.ToString());
        form.AddField("Value", price.ToString());

        sendLogData(form, "iasitem");
    }

    public void logPurchaseBoosters(int level, BoosterType type, int amount, int price)
    {
        if (!Utils.CanCollectPlayerData())
        {
            return;
        }
        // An amount of 3 gives the booster type's name followed by "_3".
        string name = type.ToString() + "_" + amount.ToString();
        logPurchaseItem(level, name, price);
    }

    public void logPurchaseMoves(int level, int amount, int price)
    {
        if (!Utils.CanCollectPlayerData())
        {
            return;
        }
        // An amount of 5 gives "Post_move_5".
        string name = "Post_move_" + amount.ToString();
        logPurchaseItem(level, name, price);
    }

    public void logUseBooster(int level, BoosterType type)
    {
        if (!Utils.CanCollectPlayerData())
        {
            return;
        }
        var form = new WWWForm();
        form.AddField("Name", type.ToString());
        form.AddField("Level", level.ToString());
        form.AddField("MaxLevel", level.ToString());

        sendLogData(form, "iasitemuse");
    }

    public void logAddFreeItem(int level, BoosterType type)
    {
    }

    public void logAddCoins()
    {
    }

    public void logSpendCoins()
    {
    }

    public void logConversion(StatsConversions step)
    {
        if (!Utils.CanCollectPlayerData())
        {
            return;
        }
        // Reports each step at most once per device and only in rising order: with 5 stored, step
        // 9 is sent and stored, and a later step 6 is skipped. The stored value is raised as soon
        // as the request is started, whatever its outcome.
        if (PlayerPrefs.GetInt("StatsConversionStep", 0) < (int)step)
        {
            var form = new WWWForm();
            form.AddField("Step", ((int)step).ToString());
            sendLogData(form, "iasconversion");
            PlayerPrefs.SetInt("StatsConversionStep", (int)step);
        }
    }

    /// <summary>
    /// Null parts are replaced by fixed placeholder names, so every form carries all four common
    /// fields.
    /// </summary>
    private void sendLogData(WWWForm form, string handle)
    {
        var userId = getUserId();
        var platform = getPlatform();
        var statsVersion = getStatsVersion();
        var countryName = getCountryName();

        if (userId == null)
        {
            userId = "ID";
        }
        if (platform == null)
        {
            platform = "platform";
        }
        if (statsVersion == null)
        {
            statsVersion = "version";
        }
        if (countryName == null)
        {
            countryName = "country";
        }

        form.AddField("ID", userId);
        form.AddField("Platform", platform);
        form.AddField("Version", statsVersion);
        form.AddField("Country", countryName);
        // Built as scheme, host, then the handle between slashes: handle "iasdata" gives the path
        // "/iasdata/".
        var url = "http://" + SERVER_NAME + "/" + handle + "/";
        // The request object is not kept, so callers cannot see completion or errors.
        var www = UnityWebRequest.Post(url, form);
        www.Send();
    }

    /// <summary>
    /// Reads PlayerPrefs on every call instead of the myUID field, so an id stored through
    /// setUserId is used by the next event.
    /// </summary>
    public string getUserId()
    {
        var myUID = PlayerPrefs.GetString("myUID", string.Empty);

        if (myUID == string.Empty)
        {
            var guid = System.Guid.NewGuid().ToString();
            PlayerPrefs.SetString("myUID", guid);
            myUID = guid;
        }
        return myUID;
    }

    /// <summary>
    /// The value is stored as given; getUIDView falls back to a fixed string when it is shorter
    /// than 8 characters.
    /// </summary>
    public void setUserId(string strGUI)
    {
        PlayerPrefs.SetString("myUID", strGUI);
    }

    private string getPlatform()
    {
        // Players other than Android and iPhone send the literal "Platform".
        string platform = "Platform";
        if (Application.platform == RuntimePlatform.Android)
        {
            platform = "GOOGLEPLAY";
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            platform = "iOS";
        }
        return platform;
    }

    private string getStatsVersion()
    {
        return "1.7.0";
    }

    private string ToCountryCode()
    {
        string result = "zz-US"; 
        if(CountryCodes.TryGetValue(Application.systemLanguage, out result))
        {
            return result;
        }
        return result;
    }

    private string getCountryName()
    {
        return ToCountryCode();
    }

    /// <summary>
    /// Maps the device language Unity reports to a language-region tag that is sent as the Country
    /// field, so it reflects language, not location.
    /// </summary>
    private static readonly Dictionary<SystemLanguage, string> CountryCodes = new Dictionary<SystemLanguage, string>()
    {
        {SystemLanguage.Afrikaans, "af-ZA" },
        {SystemLanguage.Arabic, "ar-SA" },
        {SystemLanguage.Basque, "eu-ES" },
        {SystemLanguage.Belarusian, "be-BY" },
        {SystemLanguage.Bulgarian, "bg-BG" },
        {SystemLanguage.Catalan, "ca-ES" },
        {SystemLanguage.Chinese, "zh-CN" },
        {SystemLanguage.Czech, "cs-CZ" },
        {SystemLanguage.Danish, "da-DK" },
        {SystemLanguage.Dutch, "nl-NL" },
        {SystemLanguage.English, "en-US" },
        {SystemLanguage.Estonian, "et-EE" },
        {SystemLanguage.Faroese, "fo-FO" },
        {SystemLanguage.Finnish, "fi-FI" },
        {SystemLanguage.French, "fr-FR" },
        {SystemLanguage.German, "de-DE" },
        {SystemLanguage.Greek, "el-GR" },
        {SystemLanguage.Hebrew, "he-IL" },
        {SystemLanguage.Hungarian, "hu-HU" },
        {SystemLanguage.Icelandic, "is-IS" },
        {SystemLanguage.Indonesian, "id-ID" },
        {SystemLanguage.Italian, "it-IT" },
        {SystemLanguage.Japanese, "ja-JP" },
        {SystemLanguage.Korean, "ko-KR" },
        {SystemLanguage.Latvian, "lv-LV" },
        {SystemLanguage.Lithuanian, "lt-LT" },
        {SystemLanguage.Norwegian, "no-NO" },
        {SystemLanguage.Polish, "pl-PL" },
        {SystemLanguage.Portuguese, "pt-PT" },
        {SystemLanguage.Romanian, "ro-RO" },
        {SystemLanguage.Russian, "ru-RU" },
        {SystemLanguage.SerboCroatian, "sr-RS" },
        {SystemLanguage.Slovak, "sk-SK" },
        {SystemLanguage.Slovenian, "sl-SI" },
        {SystemLanguage.Spanish, "es-ES" },
        {SystemLanguage.Swedish, "sv-SE" },
        {SystemLanguage.Thai, "th-TH" },
        {SystemLanguage.Turkish, "tr-TR" },
        {SystemLanguage.Ukrainian, "uk-UA" },
        {SystemLanguage.Vietnamese, "vi-VN" },
        {SystemLanguage.Unknown, "zz-US" }
    };

    /// <summary>
    /// The group is chosen once with Random.Range(0, 2), which returns 0 or 1, giving each new
    /// device an even chance of "A" or "B"; later calls return the stored value.
    /// </summary>
    private string getABT()
    {
        string group = string.Empty;
        if (PlayerPrefs.HasKey("ABTestGroup"))
        {
            group = PlayerPrefs.GetString("ABTestGroup");
        }
        else
        {

            group = "A";
            if (UnityEngine.Random.Range(0, 2) == 1)
            {
                group = "B";
            }
            PlayerPrefs.SetString("ABTestGroup", group);
        }
        return group;
    }

    /// <summary>
    /// Shows the first 8 characters of the user id; a generated GUID string has 36 characters, so
    /// the fallback appears only for a shorter id stored through setUserId.
    /// </summary>
    public string getUIDView()
    {
        string UIDView = "12345678";
        string UID = getUserId();
        if (UID.Length >= 8)
        {
            UIDView = UID.Substring(0, 8);
        }
        return UIDView;
    }
}
