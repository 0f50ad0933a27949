/*
 * Looks up display text by key from the localization XML resource, which is loaded on the first
 * GetText call. Init reads, for each text entry, the child element named by a language code taken
 * from the device's Android locale, falling back to English when the language is unknown or has no
 * code here.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using UnityEngine;

public static class Localization
{
    private const string ConfigPath = "localization";

    private static bool _inittialized;
    private static Dictionary<string, string> _strings;

    public static string GetText(string key)
    {
        // Only the first call pays for parsing the whole resource.
        if (!_inittialized)
            Init();
        string val;
        _strings.TryGetValue(key, out val);
        // A missing key gives "UNKNOWN"; a literal backslash followed by n in the text becomes a
        // carriage-return line-feed break.
        return val != null ? val.Replace("\\n", "\r\n") : "UNKNOWN";
    }

    private static void Init()
    {
        _strings = new Dictionary<string, string>();

        string assetPath = ConfigPath;
        TextAsset textAsset = (TextAsset)Resources.Load(assetPath);
        XDocument doc = XDocument.Parse(textAsset.text);

        var key = GetLanguageKey();

        foreach (var item in doc.Root.Elements("text"))
        {
            var textKey = item.Attribute("key").Value;
            // Each text element needs a key attribute and a child for the chosen language code, or
            // this throws NullReferenceException; a repeated key makes Add throw
            // ArgumentException.
            var textVal = item.Element(key).Value;
            _strings.Add(textKey, textVal);
        }
        // Set only after every entry has loaded, so a failed Init is tried again on the next
        // GetText call.
        _inittialized = true;
    }

    /// <summary>
    /// Returns the current language of the app - string
    /// based on device's language. Defaults to "en"
    /// </summary>
    private static string GetLanguageKey()
    {
        // Logs Unity's own reading of the language, while the switch below uses the Android
        // locale.
        Debug.Log(Application.systemLanguage.ToString());
        var language = GetApplicationSystemLanguage();
        // Languages not listed here, and locale names that fail to parse, fall back to "en".
        switch (language)
        {
            case SystemLanguage.English:
                return "en";
            case SystemLanguage.Russian:
                return "ru";
            case SystemLanguage.German:
                return "de";
            case SystemLanguage.French:
                return "fr";
            case SystemLanguage.Italian:
                return "it";
            case SystemLanguage.Spanish:
                return "es";
            case SystemLanguage.Dutch:
                return "ne";
            case SystemLanguage.Hungarian:
                return "hu";
            case SystemLanguage.Portuguese:
                return "po";
            case SystemLanguage.Turkish:
                return "tu";
            case SystemLanguage.Korean:
                return "kr";
            case SystemLanguage.Japanese:
                return "jp";
            case SystemLanguage.Chinese:
                return "ch";
            case SystemLanguage.Indonesian:
                return "in";
            default:
                return "en";
        }
    }

    private static SystemLanguage GetApplicationSystemLanguage()
    {
        // Asks java.util.Locale for the default locale's language name rendered in US English,
        // such as "Russian", so it can match a SystemLanguage member name.
        AndroidJavaClass javaLocaleClass = new AndroidJavaClass("java/util/Locale");
        AndroidJavaObject localeObject = javaLocaleClass.CallStatic<AndroidJavaObject>("getDefault");
        AndroidJavaObject usLocaleField = javaLocaleClass.GetStatic<AndroidJavaObject>("US");
        string systemLanguage = localeObject.Call<string>("getDisplayLanguage", usLocaleField);
        SystemLanguage activeOption;

        // A name with no matching enum member makes Enum.Parse throw, and English is chosen.
        try { activeOption = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), systemLanguage); }
        catch { activeOption = SystemLanguage.English; }
        return activeOption;
    }
}
