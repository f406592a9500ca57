/*
 * Singleton that owns the active LocalizationData. On Awake and on each language change it loads
 * from Resources the asset named after the saved language, or the system language name when none
 * is saved, with English as the fallback. UI components read strings through it and listen to
 * OnLanguageChanged to refresh.
 */
using System.Collections.Generic;
using System;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine.UI;
using UnityEngine;
using Zenrovan;

public class LocalizationManager : Singleton<LocalizationManager>
{
    private const string PREFS_KEY = "SelectedLanguage";

    public event Action OnLanguageChanged;

    [SerializeField]
    private LocalizationData localizationData;
    private SortedDictionary<string, string> localizedStrings;

    protected override void Awake()
    {
        base.Awake();
        LoadLocalizationData();
    }

    public string GetLocalizedString(string ID)
    {
        if (localizationData != null)
        {
            return localizationData.GetLocalizedString(ID);
        }

        return ID;     
    }

    public void SetLanguage(string language)
    {
        // Comparing first skips both the reload and the event when nothing changes.
        if (GetLanguage() == language)
        {
            //Set the same language as active, no need to refresh
            return;
        }

        PlayerPrefs.SetString(PREFS_KEY, language);

        // Reloading before raising the event lets listeners read the new table.
        LoadLocalizationData();

        if (OnLanguageChanged != null)
        {
            OnLanguageChanged();
        }
    }

    public string GetLanguage()
    {
        return PlayerPrefs.GetString(PREFS_KEY, Application.systemLanguage.ToString());
    }

    private void LoadLocalizationData()
    {
        // For example, a saved language of "French" loads Localization/French.
        localizationData = Resources.Load("Localization/" + PlayerPrefs.GetString(PREFS_KEY, Application.systemLanguage.ToString()), typeof(LocalizationData)) as LocalizationData;

        //Default language is English
        if (localizationData == null)
        {
            localizationData = Resources.Load("Localization/English", typeof(LocalizationData)) as LocalizationData;
        }
    }
}
