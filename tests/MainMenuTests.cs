// J1–J6: main menu, play menu, language, audio settings, version number, localization.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MainMenuTests : UnityTest
{

    /// <summary>
    /// Returns a MenuUI wired to the play and settings containers, a canvas and an anchor at (1, 2,
    /// 3). IsInVR is set after activation and before the step, so the state the menu reads during
    /// that step is already in place.
    /// </summary>
    MenuUI MainMenu(out GameObject play, out GameObject settings, out Canvas canvas, bool vr = false)
    {
        var root = Obj("MainMenu");
        var gm = Obj("GameManager", root).AddComponent<GameManager>();
        play = Obj("Play", root, false);
        settings = Obj("Settings", root);
        var anchor = Obj("Anchor", root);
        anchor.transform.position = new Vector3(1, 2, 3);
        var menu = Obj("MenuUI", root).AddComponent<MenuUI>().Set("playMenuContainer", play).Set("settingsContainer", settings)
            .Set("_canvas", canvas = Obj("Canvas", root).AddComponent<Canvas>()).Set("vrTransform", anchor.transform);
        root.SetActive(true);
        gm.IsInVR = vr;
        Host.Step();
        return menu;
    }

    [Fact]
    public void J1_MainMenuSwapsContainersWithSoundsAndExitQuits()
    {
        Sounds();
        var menu = MainMenu(out var play, out var settings, out var canvas);
        // Play shows the play container, hides settings and plays the click sound. Settings
        // reverses this and plays the menu-open sound, and outside VR the canvas stays as a screen
        // overlay.
        Wire(menu.gameObject, menu.PlayButtonOnClicked).onClick.Invoke();
        Assert.True(play.activeSelf && !settings.activeSelf);
        Assert.Equal("buttonClick", Heard);

        Wire(menu.gameObject, menu.SettingsButtonOnClicked).onClick.Invoke();
        Assert.True(!play.activeSelf && settings.activeSelf);
        Assert.Equal("menuOpen", Heard);
        Assert.Equal(RenderMode.ScreenSpaceOverlay, canvas.renderMode);

        // Quit is checked as false first, so that the exit button is shown to be what requests it.
        Assert.False(Host.QuitRequested);
        Wire(menu.gameObject, menu.ExitButtonOnClicked).onClick.Invoke();
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void MainMenuCanvasGoesWorldSpaceAtTheAnchorInVR()
    {
        Sounds();
        MainMenu(out _, out _, out var canvas, vr: true);
        // In VR the canvas becomes world space at the anchor's position and is scaled by 1/500 =
        // 0.002.
        Assert.Equal(RenderMode.WorldSpace, canvas.renderMode);
        Assert.Equal(new Vector3(1, 2, 3), canvas.transform.position);
        Assert.Equal(Vector3.one / 500, canvas.transform.localScale);
    }

    /// <summary>
    /// The ExamControl gets its own object and is activated before the menu root, so that each load
    /// of this scene brings a fresh copy.
    /// </summary>
    GameObject MainMenuWithPlayMenu(out PlayMenu menu)
    {
        var exam = Obj("ExamControl");
        exam.AddComponent<ExamControl>();
        exam.SetActive(true);
        var root = Obj("Menu");
        menu = Obj("PlayMenu", root).AddComponent<PlayMenu>();
        root.SetActive(true);
        return root;
    }

    [Fact]
    public void J2_PlayMenuLoadsTrainingSceneAndExamKeepsTask()
    {
        Sounds();
        Host.RegisterScene("MainMenu", () => MainMenuWithPlayMenu(out _));
        Host.RegisterScene("Drilling", () => Obj("DrillingRoot").SetActive(true));
        Host.RegisterScene("Tests", () => Obj("TestsRoot").SetActive(true));
        Host.LoadScene("MainMenu");
        var menu = UnityEngine.Object.FindObjectOfType<PlayMenu>();
        var exam = ExamControl.Instance;

        // Charging is passed as an int. The scene change only happens on the next step, and after
        // it the menu is destroyed while the first ExamControl survives with the selected exam
        // kept.
        Wire(menu.gameObject, () => menu.TestButtonOnClicked((int)Task.Charging)).onClick.Invoke();
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Host.Step();
        Assert.Equal("Tests", SceneManager.GetActiveScene().name);
        Assert.True(menu == null && exam != null);
        Assert.Equal(Task.Charging, ExamControl.Instance.SelectedExam);

        // Back in the menu, its own ExamControl is the duplicate that goes.
        Host.LoadScene("MainMenu");
        Host.Step();
        Assert.Same(exam, UnityEngine.Object.FindObjectsOfType<ExamControl>().Single());
        menu = UnityEngine.Object.FindObjectOfType<PlayMenu>();
        // OpenScene also switches scenes only after a step.
        Wire(menu.gameObject, () => menu.OpenScene("Drilling")).onClick.Invoke();
        Host.Step();
        Assert.Equal("Drilling", SceneManager.GetActiveScene().name);
    }

    LanguageSettings LanguageScene(out Image fi, out Image en, out Text text, TextTransformType transform = TextTransformType.Normal)
    {
        var root = Obj("Settings");
        Obj("LocalizationManager", root).AddComponent<LocalizationManager>();
        fi = Obj("Fi", root).AddComponent<Image>();
        en = Obj("En", root).AddComponent<Image>();
        var label = Obj("Label", root);
        text = label.AddComponent<Text>();
        // The label's key "_drilling" is resolved through the LocalizationManager under the same
        // root.
        label.AddComponent<LocalizedText>().Set("key", "_drilling").Set("transformType", transform);
        var settings = Obj("LanguageSettings", root).AddComponent<LanguageSettings>().Set("fiButtonHighlightImage", fi).Set("enButtonHighlightImage", en);
        root.SetActive(true);
        return settings;
    }

    [Fact]
    public void J3_LanguageButtonsSwitchHighlightSaveAndRefreshTexts()
    {
        Sounds();
        Host.RegisterScene("start_scene", () => LanguageScene(out _, out _, out _));
        Host.LoadScene("start_scene");
        var settings = UnityEngine.Object.FindObjectOfType<LanguageSettings>();
        Host.Step();
        var fi = settings.Get<Image>("fiButtonHighlightImage");
        var en = settings.Get<Image>("enButtonHighlightImage");
        var text = UnityEngine.Object.FindObjectOfType<Text>();
        // Finnish is the default: the label reads "Poraus" and only the Finnish highlight is
        // enabled.
        Assert.Equal("Poraus", text.text);
        Assert.True(fi.enabled);
        Assert.False(en.enabled);

        // The English button retranslates existing texts at once, moves the highlight and stores
        // "en" under the "language" key.
        Wire(settings.gameObject, settings.EnButtonOnClicked).onClick.Invoke();
        Assert.Equal("Drilling", text.text);
        Assert.Equal(Language.en, LocalizationManager.Instance.SelectedLanguage);
        Assert.False(fi.enabled);
        Assert.True(en.enabled);
        Assert.Equal("en", PlayerPrefs.GetString("language"));
    }

    [Fact]
    public void StoredEnglishPrefIsAppliedAtStart()
    {
        Sounds();
        // A stored "en" preference is applied at start, and the uppercase transform turns
        // "Drilling" into "DRILLING".
        PlayerPrefs.SetString("language", "en");
        LanguageScene(out var fi, out var en, out var text, TextTransformType.Uppercase);
        Host.Step();
        Assert.Equal("DRILLING", text.text);
        Assert.True(en.enabled);
        Assert.False(fi.enabled);
    }

    [Fact]
    public void J4_AudioSettingsFillSlidersAndMixerInDecibelsAndSaveOnMove()
    {
        // Only Music has a stored value, so its slider loads 0.5 and the others default to 1.
        PlayerPrefs.SetFloat("Music", 0.5f);
        var root = Obj("Audio");
        var settings = Obj("AudioSettings", root).AddComponent<AudioSettings>();
        var sliders = new Slider[4];
        string[] names = { "Master", "Music", "Sfx", "Dialogue" };
        for (int i = 0; i < 4; i++)
            settings.Set("_" + names[i].ToLower() + "Slider", sliders[i] = Obj(names[i], root).AddComponent<Slider>());
        root.SetActive(true);
        Host.Step();
        var mixer = settings.Get<AudioMixer>("_audioMixer");
        Assert.Equal(new[] { 1f, 0.5f, 1f, 1f }, Array.ConvertAll(sliders, s => s.value));
        mixer.GetFloat("Master", out float master);
        mixer.GetFloat("Music", out float music);
        // The mixer values fit 20·log10(v): 1 gives 0 dB, 0.5 gives −6.0206 dB, and 0.1 gives −20
        // dB.
        Assert.Equal(0f, master, 3);
        Assert.Equal(-6.0206f, music, 3);

        sliders[2].onValueChanged.AddListener(_ => settings.SetSfxVolume(sliders[2]));
        sliders[2].value = 0.1f;
        mixer.GetFloat("Sfx", out float sfx);
        Assert.Equal(-20f, sfx, 3);
        // Moving one slider saves every level, including the untouched Dialogue at 1, to
        // playerprefs.json in the folder named by the environment variable.
        Assert.Equal(0.1f, PlayerPrefs.GetFloat("Sfx"));
        Assert.Equal(1f, PlayerPrefs.GetFloat("Dialogue"));
        Assert.True(File.Exists(Path.Combine(Environment.GetEnvironmentVariable(PlayerPrefs.FolderVariable), "playerprefs.json")));
    }

    [Fact]
    public void J5_VersionNumberShowsApplicationVersion()
    {
        var go = Obj("Version");
        var text = go.AddComponent<Text>();
        go.AddComponent<VersionNumber>();
        go.SetActive(true);
        Host.Step();
        // The shown text must equal Application.version, which is "1.0" here.
        Assert.Equal("1.0", text.text);
        Assert.Equal(Application.version, text.text);
    }

    [Fact]
    public void J6_InstanceCreatesManagerLoadsFinnishAndTranslatesAssetsOnRead()
    {
        // No LocalizationManager exists yet. The first read of an asset's text creates one, logs
        // an error about needing one active manager, and loads Finnish.
        var dialogue = ScriptableObject.CreateInstance<DialogueSO>();
        dialogue.Line = "_blasting";
        var command = ScriptableObject.CreateInstance<ActionCommandSO>();
        command.Line = "_scaling";
        var marker = ScriptableObject.CreateInstance<NotebookMarker>();
        marker.NotebookMark = "_charging";

        Assert.Equal("Räjäytys", dialogue.Line);
        Assert.Contains(Logs, l => l.type == LogType.Error && l.message.Contains("one active LocalizationManager"));
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<LocalizationManager>());
        Assert.Equal("fi", LocalizationManager.Instance.CurrentLanguage);
        Assert.Equal("Rusnaus", command.Line);

        // After switching to English, the same assets return English text, so the translation
        // happens on each read rather than once when set.
        LocalizationManager.Instance.ChangeLanguage(Language.en);
        Assert.Equal("Blasting", dialogue.Line);
        Assert.Equal("Charging", marker.NotebookMark);
        // A missing key comes back unchanged, and the format arguments are filled into the result,
        // so "Task {0}" with 3 gives "Task 3".
        Assert.Equal("_missing", LocalizationManager.Instance.GetLocalization("_missing"));
        Assert.Equal("Task 3", LocalizationManager.Instance.GetLocalization("Task {0}", 3));
    }

    [Fact]
    public void InStartSceneTheManagerWaitsForAnExplicitLanguage()
    {
        Host.RegisterScene("start_scene_menu", () => { });
        Host.LoadScene("start_scene_menu");
        // In the start scene no dictionary is loaded until a language is chosen, so lookups return
        // the key as given.
        Assert.Null(LocalizationManager.Instance.LocalizedTextDictionary);
        Assert.Equal("_drilling", LocalizationManager.Instance.GetLocalization("_drilling"));
    }

    [Fact]
    public void TranslationsFallBackByLanguageAndWarnOnRepeatedKey()
    {
        string path = Path.Combine(AppContext.BaseDirectory, "Resources", "Localization", "translations.json");
        string original = File.ReadAllText(path);
        try
        {
            // The duplicate "onlyFi" entry must be ignored with a warning ending in the key. The
            // first value, "suomi", is kept.
            File.WriteAllText(path, @"{ ""items"": [
                { ""key"": ""onlyFi"", ""fi"": ""suomi"" },
                { ""key"": ""onlyEn"", ""en"": ""english"" },
                { ""key"": ""onlyFi"", ""fi"": ""toinen"" } ] }");
            var manager = LocalizationManager.Instance;
            manager.LoadLocalizedText("fi");
            // A key missing in the requested language falls back to the other language: Finnish
            // falls back to English and English to Finnish. For "sv" both fallbacks apply, yet
            // CurrentLanguage still reports "sv".
            Assert.Equal("english", manager.GetLocalization("onlyEn"));
            Assert.Equal("suomi", manager.GetLocalization("onlyFi"));
            Assert.Contains(Logs, l => l.type == LogType.Warning && l.message.EndsWith("onlyFi"));
            manager.LoadLocalizedText("en");
            Assert.Equal("suomi", manager.GetLocalization("onlyFi"));
            manager.LoadLocalizedText("sv");
            Assert.Equal("english", manager.GetLocalization("onlyEn"));
            Assert.Equal("suomi", manager.GetLocalization("onlyFi"));
            Assert.Equal("sv", manager.CurrentLanguage);
        }
        finally
        {
            // Restores the shared translations file so later tests read the real data.
            File.WriteAllText(path, original);
        }
    }

    [Fact]
    public void LocalizedTextTransformsCase()
    {
        var root = Obj("Texts");
        Obj("LocalizationManager", root).AddComponent<LocalizationManager>();
        var texts = new Text[3];
        var types = new[] { TextTransformType.Uppercase, TextTransformType.Lowercase, TextTransformType.Capitalize };
        for (int i = 0; i < 3; i++)
        {
            var go = Obj("Text" + i, root);
            texts[i] = go.AddComponent<Text>();
            // "mINE" is not a translation key, so the raw key is transformed. Uppercase gives
            // "MINE", lowercase gives "mine", and capitalize only raises the first letter, which
            // also gives "MINE".
            go.AddComponent<LocalizedText>().Set("key", "mINE").Set("transformType", types[i]);
        }
        root.SetActive(true);
        Assert.Equal(new[] { "MINE", "mine", "MINE" }, Array.ConvertAll(texts, t => t.text));
    }
}
