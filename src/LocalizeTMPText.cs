/*
 * Keeps a TextMeshPro label translated. The label's authored text is taken as its string ID and
 * replaced by the translation plus the append suffix. It is resolved again whenever the manager
 * reports a language change.
 */
using UnityEngine;
using TMPro;

[RequireComponent(typeof(TextMeshProUGUI))]
public class LocalizeTMPText : MonoBehaviour
{
    private string originalStringID = string.Empty;
    [Multiline]
    public string append;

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
        TextMeshProUGUI text = GetComponent<TextMeshProUGUI>();

        // The ID is captured only once, because after the first call the text holds a translation,
        // not the ID.
        if (string.IsNullOrEmpty(originalStringID))
        {
            originalStringID = text.text;
        }

        text.text = Zenrovan.Singleton<LocalizationManager>.Instance.GetLocalizedString(originalStringID) + append;
    }

    public void ReLocalize()
    {
        TextMeshProUGUI text = GetComponent<TextMeshProUGUI>();

        // Takes whatever text was just set as the new ID.
        originalStringID = text.text;

        text.text = Zenrovan.Singleton<LocalizationManager>.Instance.GetLocalizedString(originalStringID) + append;
    }
}
