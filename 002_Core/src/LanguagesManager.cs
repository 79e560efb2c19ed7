/*
 * Keeps one persistent instance that holds the current language, saves it to PlayerPrefs under
 * PrefKeys.Language as a lowercase enum name, and raises static events around each change. Awake
 * claims the static main slot or destroys the duplicate object. Start writes a starting language
 * to PlayerPrefs and then reads it straight back through SetSavedOrDefaultLanguage, so the value
 * applied is the one just written. Every change goes through the ActualLanguage setter.
 */
using System;
using LorlaRo.Common;
using UnityEngine;

public class LanguagesManager : MonoBehaviour
{
    public static LanguagesManager main;

    /// <summary>
    /// Both events start with an empty handler, so Invoke never meets a null delegate when nobody
    /// has subscribed.
    /// </summary>
    public static event Action<Language> LanguageChanged = (Language language) => { };
    public static event Action<Language> LanguageWillChanged = (Language language) => { };

    [Header("LanguagesManager")]
    [SerializeField]
    private Language _language;
    [SerializeField]
    private Language defaultLanguage;
    [SerializeField]
    private bool automaticSelection = true;

    public Language ActualLanguage
    {
        get { return _language; }
        // LanguageWillChanged listeners still see the old value in _language. LanguageChanged runs
        // only after the new value is stored and written to PlayerPrefs, which is not saved to
        // disk here.
        private set
        {
            LanguageWillChanged.Invoke(value);
            _language = value;
            PlayerPrefs.SetString(PrefKeys.Language, _language.ToString().ToLower().Trim());
            LanguageChanged.Invoke(_language);
        }
    }

    protected void Awake()
    {
        if(main == null)
        {
            main = this;
            // DontDestroyOnLoad only works on root objects, so the object is detached first.
            transform.SetParent(null);
            DontDestroyOnLoad(this);
            return;
        }
        Destroy(gameObject);
    }

    protected void OnDestroy()
    {
        if(main == this)
        {
            main = null;
        }
    }

    protected void Start()
    {
        // Android and iOS release builds override the inspector setting, so outside the editor
        // they always use the device language.
        if(SingletonOver<AppSettingManager>.Main.BuildMode == BuildMode.Release)
        {
            if(SingletonOver<AppSettingManager>.Main.PlatformBuild == PlatformBuild.Android || SingletonOver<AppSettingManager>.Main.PlatformBuild == PlatformBuild.iOS)
            {
                automaticSelection = true;
            }
        }
        if(automaticSelection && !Application.isEditor)
        {
            defaultLanguage = RetrieveSystemLanguage();
            PlayerPrefs.SetString(PrefKeys.Language, defaultLanguage.ToString().ToLower().Trim());
            PlayerPrefs.Save();
        }
        else
        {
            // In the editor, or with automatic selection off, the inspector default is stored
            // instead. For example, Language.Fr is stored as "fr".
            PlayerPrefs.SetString(PrefKeys.Language, defaultLanguage.ToString().ToLower().Trim());
            PlayerPrefs.Save();
        }
        SetSavedOrDefaultLanguage();
    }

    public Language RetrieveSystemLanguage()
    {
        switch(Application.systemLanguage)
        {
            case SystemLanguage.Chinese:
            case SystemLanguage.ChineseSimplified:
            case SystemLanguage.ChineseTraditional:
                return Language.Zh;
            case SystemLanguage.Turkish:
                return Language.Tr;
            case SystemLanguage.Italian:
                return Language.It;
            case SystemLanguage.French:
                return Language.Fr;
            case SystemLanguage.Spanish:
                return Language.Es;
            case SystemLanguage.Portuguese:
                return Language.Pt;
            case SystemLanguage.Finnish:
                return Language.Fi;
            default:
                // Any system language not listed above falls back to English.
                return Language.En;
        }
    }

    public void ForceRefreshLanguage()
    {
        Debug.Log("ForceRefreshLanguage");
        // Re-sends the current value so listeners refresh. LanguageWillChanged is not raised and
        // nothing is saved.
        LanguageChanged.Invoke(ActualLanguage);
    }

    private void SetSavedOrDefaultLanguage()
    {
        ActualLanguage = !string.IsNullOrEmpty(PlayerPrefs.GetString(PrefKeys.Language)) ? StringToLanguage(PlayerPrefs.GetString(PrefKeys.Language)) : defaultLanguage;
    }

    public void ChangeLanguage(Language language)
    {
        // Equal values skip the setter, so no events fire and nothing is written.
        if(ActualLanguage != language)
        {
            ActualLanguage = language;
        }
    }

    public static Language StringToLanguage(string _string)
    {
        foreach(Language language in (Language[])Enum.GetValues(typeof(Language)))
        {
            // Matching is case-insensitive and trimmed, so " FR " gives Language.Fr. Unmatched
            // text gives English, and a null argument throws at Trim.
            if(language.ToString().Trim().ToLower() == _string.Trim().ToLower())
            {
                return language;
            }
        }
        return Language.En;
    }

    public string GetActualLanguageUniversalCode()
    {
        // Language.None maps to "en". Every other value gives its lowercase name, so Language.Zh
        // gives "zh".
        if(ActualLanguage == Language.None)
        {
            return "en";
        }
        return ActualLanguage.ToString().Trim().ToLower();
    }
}
