// The start: does the engine's part for a small scene of the project's components.
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds a small test scene in code, lets it run for a few frames, and prints the localized title
/// and body before and after language switches.
/// </summary>
public static class Program
{
    public static void Main()
    {
        // Camera.main finds a camera only by the MainCamera tag, so this tag is what makes this
        // camera the one code such as CameraManager.Current returns.
        new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera";

        GameObject title = new GameObject("Title");
        // The object stays inactive while components are added, so the localization component's
        // Awake and OnEnable run only at activation, after the key text below is in place.
        title.SetActive(false);
        Text text = title.AddComponent<Text>();
        text.text = "NOTIFY_TITLE";
        title.AddComponent<LocalizeText>();
        title.SetActive(true);

        GameObject body = new GameObject("Body");
        body.SetActive(false);
        TextMeshProUGUI tmpText = body.AddComponent<TextMeshProUGUI>();
        tmpText.text = "NOTIFY_BODY1";
        // append is set while the object is still inactive for the same reason, so the component
        // sees it when it first runs.
        body.AddComponent<LocalizeTMPText>().append = " (1/3)";
        body.SetActive(true);

        Host.Frames(3);
        Console.WriteLine("Title: " + text.text);
        Console.WriteLine("Body:  " + tmpText.text);

        LocalizationManager manager = Zenrovan.Singleton<LocalizationManager>.Instance;
        manager.SetLanguage("Klingon");
        Console.WriteLine("Language Klingon (no data), title: " + text.text);
        manager.SetLanguage("English");
        Host.Frame();
        Console.WriteLine("Language English, title: " + text.text);
        Console.WriteLine("Language English, body:  " + tmpText.text);
    }
}
