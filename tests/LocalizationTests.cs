/*
 * Tests the localization manager, the text components that translate their own id, and the
 * serialized data asset, each on a reset host. Localized builds a text by adding the text
 * component first and the localizer second while the object is inactive, so the id is already in
 * place when the localizer wakes. The manager is reached through Singleton, and the first test
 * shows that the first access creates it and names it after its type.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zenrovan;

namespace Tests
{
    public class LocalizationTests : HostTest
    {
        /// <summary>
        /// Text and TextMeshProUGUI both expose a text property, so reflection sets the id on
        /// either one. Turning the object on last is what lets the localizer translate that id when
        /// it is enabled.
        /// </summary>
        private static T Localized<T, TLocalize>(string id) where T : Component where TLocalize : Component
        {
            GameObject go = new GameObject(id);
            go.SetActive(false);
            T text = go.AddComponent<T>();
            typeof(T).GetProperty("text").SetValue(text, id);
            go.AddComponent<TLocalize>();
            go.SetActive(true);
            return text;
        }

        [Fact]
        public void ManagerIsMadeOnFirstUseFallsBackToEnglishAndChangesLanguageOnce()
        {
            // An unknown saved language is expected to fall back to English when the manager is
            // created. Setting it again later is then no change, so OnLanguageChanged stays at 0
            // until a real switch.
            PlayerPrefs.SetString("SelectedLanguage", "Klingon");
            LocalizationManager manager = Singleton<LocalizationManager>.Instance;
            Assert.Equal("LocalizationManager", manager.name);
            Assert.Equal("Come back and play", manager.GetLocalizedString("NOTIFY_TITLE"));
            // A missing key comes back as the key itself, not as null or an empty string.
            Assert.Equal("NO_SUCH_KEY", manager.GetLocalizedString("NO_SUCH_KEY"));

            int changes = 0;
            manager.OnLanguageChanged += () => changes++;
            manager.SetLanguage("Klingon");
            Assert.Equal(0, changes);
            manager.SetLanguage("Testish");
            Assert.Equal(1, changes);
            Assert.Equal("Testish", PlayerPrefs.GetString("SelectedLanguage"));
            Assert.Equal("Tester title", manager.GetLocalizedString("NOTIFY_TITLE"));
        }

        [Fact]
        public void LocalizedTextsTranslateTheirIdAgainAndReLocalizeTakesTheCurrentText()
        {
            Text text = Localized<Text, LocalizeText>("NOTIFY_TITLE");
            TextMeshProUGUI tmp = Localized<TextMeshProUGUI, LocalizeTMPText>("NOTIFY_BODY1");
            // The append text is added after the translation, so the body becomes "Tester body!"
            // once the language switches.
            tmp.GetComponent<LocalizeTMPText>().append = "!";
            Assert.Equal("Come back and play", text.text);

            Singleton<LocalizationManager>.Instance.SetLanguage("Testish");
            Assert.Equal("Tester title", text.text);
            Assert.Equal("Tester body!", tmp.text);

            // ReLocalize takes whatever the text shows now as the new id, so the body key is
            // translated and the earlier title id is dropped.
            text.text = "NOTIFY_BODY1";
            text.GetComponent<LocalizeText>().ReLocalize();
            Assert.Equal("Tester body", text.text);
        }

        [Fact]
        public void DestroyingALocalizedTextAfterTheManagerIsGoneDoesNotThrow()
        {
            Text text = Localized<Text, LocalizeText>("NOTIFY_TITLE");
            TextMeshProUGUI tmp = Localized<TextMeshProUGUI, LocalizeTMPText>("NOTIFY_BODY1");
            List<(LogType type, string message)> logs = Logged(() =>
            {
                // The manager goes first and is gone after a frame. The texts destroyed after it
                // must unhook without a live manager, and nothing may be logged as an exception.
                Object.Destroy(Singleton<LocalizationManager>.Instance.gameObject);
                Host.Frame();
                Object.Destroy(text.gameObject);
                Object.Destroy(tmp.gameObject);
                Host.Frame();
            });
            Assert.True(Singleton<LocalizationManager>.Instance == null);
            Assert.DoesNotContain(logs, l => l.type == LogType.Exception);
            // A fresh manager can still be created after the earlier one was destroyed.
            new GameObject().AddComponent<LocalizationManager>();
        }

        [Fact]
        public void LocalizationDataGoesThroughItsListsAndAnswersTheIdForAMissingKey()
        {
            LocalizationData data = ScriptableObject.CreateInstance<LocalizationData>();
            data.localizedStrings.Add("B", "2");
            data.localizedStrings.Add("A", "1");
            LocalizationData copy = ScriptableObject.CreateInstance<LocalizationData>();
            // The keys were added out of order, and the round trip through JsonUtility has to keep
            // them through the data's serialized lists.
            JsonUtility.FromJsonOverwrite(JsonUtility.ToJson(data), copy);
            Assert.Equal("1", copy.GetLocalizedString("A"));
            Assert.Equal("C", copy.GetLocalizedString("C"));

            LocalizationData english = Resources.Load<LocalizationData>("Localization/English");
            Assert.Equal("Come back and play", english.GetLocalizedString("NOTIFY_TITLE"));
        }
    }
}
