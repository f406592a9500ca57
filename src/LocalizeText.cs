/*
 * Translates a legacy UI Text label. Its authored text becomes the string ID, the label shows the
 * manager's translation, and it translates again on each language change until destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class LocalizeText : MonoBehaviour
{
    private string originalStringID = string.Empty;
    
    private void Awake()
    {
        Zenrovan.Singleton<LocalizationManager>.Instance.OnLanguageChanged += OnLanguageChanged;
        OnLanguageChanged();
    }

    void OnDestroy()
    {
        if (Zenrovan.Singleton<LocalizationManager>.Instance == null)
        {
            return;
        }

        Zenrovan.Singleton<LocalizationManager>.Instance.OnLanguageChanged -= OnLanguageChanged;
    }

    public void OnLanguageChanged()
    {
        Text text = GetComponent<Text>();

        // Captured once, since later calls would otherwise read back translated text.
        if (string.IsNullOrEmpty(originalStringID))
        {
            originalStringID = text.text;
        }

        text.text = Zenrovan.Singleton<LocalizationManager>.Instance.GetLocalizedString(originalStringID);
    }

    public void ReLocalize()
    {
        Text text = GetComponent<Text>();

        // Call after putting a new ID into the text, to translate it.
        originalStringID = text.text;

        text.text = Zenrovan.Singleton<LocalizationManager>.Instance.GetLocalizedString(originalStringID);
    }
}
