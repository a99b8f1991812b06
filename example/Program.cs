// The start: a console program that does Unity's part for the game's scripts and no more. It
// registers the scene builders (the scene data Unity would load) made of the project's own
// components, steps frames, acts as a player would, and prints what the scripts did.
using System;
using System.IO;
using System.Linq;
using Obdeto;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.Timeline;
using UnityEngine.UI;

static class Program
{
    static void Main()
    {
        // Each run gets its own PlayerPrefs folder under the temp path, named by process id, so
        // values such as "language" and "Music" that the scripts save cannot carry over between
        // runs; it is set before any scene is registered or loaded.
        Environment.SetEnvironmentVariable(PlayerPrefs.FolderVariable, Path.Combine(Path.GetTempPath(), "example-prefs-" + Environment.ProcessId));
        // Builders are registered under the names that scene loads use, and a name must match
        // exactly: the play menu's Training button calls OpenScene("Training"), which reaches the
        // Training builder only through this name.
        Host.RegisterScene("MainMenu", MainMenu);
        Host.RegisterScene("Training", Training);
        Host.RegisterScene("Tests", Tests);

        Host.LoadScene("MainMenu");
        // After every load, and after every click that may change scene ("Training", "Start test",
        // "Menu"), one Host.Step is taken before the new scene is read.
        Host.Step();
        // VersionNumber sits on the same object as the version Text in the MainMenu builder, so
        // GetComponent reaches that Text; Labels() with no root lists every active Button in the
        // scene.
        Say($"Scene {Scene()}; version {Find<VersionNumber>().GetComponent<Text>().text}; buttons: {Labels()}");

        // The "En" button is found by its object name. The Fi and En buttons sit directly on the
        // canvas, so they can be clicked while the settings container is closed; only their
        // highlight images live inside it.
        Click("En");
        Say($"English chosen: highlight on Fi {Named("FiHighlight").GetComponent<Image>().enabled}, on En {Named("EnHighlight").GetComponent<Image>().enabled}; " +
            $"language {LocalizationManager.Instance.CurrentLanguage}, pref language = {PlayerPrefs.GetString("language")}");

        Click("Settings");
        Say($"Settings open: {Active("SettingsContainer")}, play menu open: {Active("PlayMenuContainer")}");
        // FindObjectsOfType skips inactive objects, so the Music slider is found only because
        // clicking Settings opened its container; before that click, First would throw for lack of
        // a match.
        var music = GameObject.FindObjectsOfType<Slider>().First(s => s.name == "Music");
        // Setting value is expected to raise onValueChanged. The listener added in MainMenu
        // ignores the float and hands the slider itself to AudioSettings.SetMusicVolume, whose
        // effect is then read back from the mixer and from PlayerPrefs.
        music.value = 0.5f;
        ((AudioMixer)Resources.Load("AudioMixer")).GetFloat("Music", out float db);
        Say($"Music slider at {music.value}: mixer Music = {db:F2} dB, saved {PlayerPrefs.GetFloat("Music")}");

        Click("Play");
        // Named searches inactive objects too, but Labels with a root uses GetComponentsInChildren
        // without includeInactive. A closed play menu would therefore list no buttons.
        Say($"Play menu: {Labels(Named("PlayMenuContainer"))}");
        // This button's label carries a LocalizedText key, so its text may change with the
        // language; the click still finds it because Click also matches the object name
        // "Training".
        Click("Training");
        Host.Step();
        Say($"Scene {Scene()}; task {GameManager.Instance.GetCurrentTaskName()}");

        // The subtitle is captured while it is still active. FindObjectsOfType would miss it once
        // the end fade hides it through gameEndHideObjects, yet the held reference can still be
        // read then.
        var subtitle = GameObject.FindObjectsOfType<Text>().First(t => t.name == "Subtitle");
        // After 1.5 s the English subtitle clip (0.5 s to 3.0 s) is playing and the notebook
        // marker at 1.0 s has fired. Last then picks the note Text that the marker activated.
        Host.Run(1.5f);
        Say($"Subtitle: \"{subtitle.text}\"; notebook: \"{Find<Notes>().GetComponentsInChildren<Text>().Last(t => t.gameObject.activeSelf).text}\"");
        // The second run brings the total to 3.5 s, past the ActionMarker at 3.2 s whose ShowPanel
        // opens the choice panel; the director time shows where the timeline stopped.
        Host.Run(2f);
        Say($"Timeline paused at {TimelineManager.Instance.CurrentDirector.time:F2}s ({TimelineManager.Instance.CurrentDirector.state}); choices: {Labels(Find<DialogueActionPanel>().gameObject)}");

        Click("Continue");
        // The search includes inactive objects (true) because choosing an action may have closed
        // the panel, and a plain Find would then return null.
        Say($"Chose Continue: panel open {Find<DialogueActionPanel>(true).gameObject.activeSelf}, timeline {TimelineManager.Instance.CurrentDirector.state}");
        // Two more seconds after resuming from about 3.2 s passes the EndFade marker at 4.5 s.
        // That marker should open the end menu and hide the subtitle.
        Host.Run(2f);
        Say($"End fade: end menu open {Active("EndMenu")}, subtitle shown {subtitle.gameObject.activeInHierarchy}");

        Click("Start test");
        Host.Step();
        Say($"Exam \"{GameObject.FindObjectsOfType<Text>().First(t => t.name == "Header").text}\": {GameObject.FindObjectsOfType<Text>().First(t => t.name == "Question").text}");
        // "Helmet" is a Text object that also carries a Button, whose listener calls
        // SelectAnswer(0); option 0 is the right answer.
        Click("Helmet");
        Click("Check");
        // After a right answer only "Correct" should show; Incorrect2 and Incorrect3 are the
        // markers for the two wrong options.
        Say($"Checked: correct marker {Active("Correct")}, wrong markers {Active("Incorrect2")}/{Active("Incorrect3")}, check button shown {Active("Check")}");

        Click("Menu");
        Host.Step();
        Click("Play");
        Click("Drilling test");
        // A Run of 3/60 s, about three frames at 60 fps, is taken instead of a single Step so the
        // exam scene's start-up code has frames to finish in.
        Host.Run(3 / 60f);
        // _lockMovement is read directly as a field. Inactive objects are included so the player
        // is found even if it has been switched off.
        Say($"Scene {Scene()}; exam of {ExamControl.Instance.SelectedExam}: \"{GameObject.FindObjectsOfType<Text>().First(t => t.name == "Header").text}\", movement locked {Find<PlayerMovement>(true)._lockMovement}");
    }

    // ---- acting and printing ----

    static void Say(string line) => Console.WriteLine("> " + line);
    static string Scene() => SceneManager.GetActiveScene().name;
    static T Find<T>(bool inactive = false) where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>(inactive);
    /// <summary>
    /// Inactive objects are included, so a hidden object can be fetched; if no object has the name,
    /// First throws.
    /// </summary>
    static GameObject Named(string name) => GameObject.FindObjectsOfType<Transform>(true).First(t => t.name == name).gameObject;
    /// <summary>
    /// Only active objects count, so a missing name and a hidden object both give false.
    /// </summary>
    static bool Active(string name) => GameObject.FindObjectsOfType<Transform>(true).Any(t => t.name == name && t.gameObject.activeInHierarchy);

    /// <summary>
    /// A button with no active Text below it is listed by its object name instead. Example: a
    /// button named "Choice" whose Label child is inactive prints as "Choice".
    /// </summary>
    static string Labels(GameObject under = null) => string.Join(", ",
        (under != null ? under.GetComponentsInChildren<Button>() : GameObject.FindObjectsOfType<Button>())
        .Select(b => b.GetComponentInChildren<Text>()?.text ?? b.name));

    /// <summary>Clicks the shown button whose label or name is the given one.</summary>
    static void Click(string label)
    {
        // Only active buttons are searched, and the name is tried before the label text. If
        // nothing matches, First throws InvalidOperationException; if several match, the first
        // that FindObjectsOfType returns wins.
        var button = GameObject.FindObjectsOfType<Button>().First(b => b.name == label || b.GetComponentInChildren<Text>()?.text == label);
        Console.WriteLine($"  (click {label})");
        // The listeners run directly through onClick, with no pointer events in between.
        button.onClick.Invoke();
    }

    // ---- scene data ----

    static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        var go = new GameObject(name);
        // worldPositionStays is false so the new object keeps its zero local position under the
        // parent.
        if (parent != null) go.transform.SetParent(parent.transform, false);
        // Parenting happens before SetActive, so activating a child under an inactive parent
        // leaves it inactive in the hierarchy and runs none of its Awake or OnEnable yet.
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Fields are given as name/value pairs, e.g. ("currentTask", task); an odd count would read
    /// past the end of the array. They are set only after AddComponent, and AddComponent wakes the
    /// component at once on an active object. Builders therefore add to inactive objects, so Awake
    /// and OnEnable see the fields.
    /// </summary>
    static T Add<T>(GameObject go, params object[] fields) where T : Component
    {
        T c = go.AddComponent<T>();
        for (int i = 0; i < fields.Length; i += 2) Host.SetField(c, (string)fields[i], fields[i + 1]);
        return c;
    }

    static Button Button(GameObject parent, string name, UnityAction onClick, string key = null)
    {
        var go = Obj(name, parent);
        var button = go.AddComponent<Button>();
        var label = Obj("Label", go);
        label.AddComponent<Text>().text = name;
        if (key != null) Add<LocalizedText>(label, "key", key);
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }

    static AudioSource Source(GameObject go, string clip)
    {
        var source = go.AddComponent<AudioSource>();
        // The clip holds 22050 samples at 44100 Hz on one channel, which is half a second.
        source.clip = AudioClip.Create(clip, 22050, 1, 44100, false);
        // playOnAwake is turned off so enabling the source does not play the clip on its own.
        source.playOnAwake = false;
        return source;
    }

    /// <summary>What every scene holds: the sound manager, localization, exam control and game manager.</summary>
    static GameObject Common(Task task)
    {
        // The scene root starts inactive. Every component under it is set up first, and each
        // builder ends by activating it, which runs Awake and OnEnable over the whole tree.
        var scene = Obj("Scene", active: false);
        var sounds = Obj("UISoundManager", active: false);
        Add<UISoundManager>(sounds, "commonUISource", Source(sounds, "click"), "sliderAndScrollSource", Source(sounds, "slider"),
            "highlightSource", Source(sounds, "highlight"), "dialogueActionSource", Source(sounds, "options"), "answerSource", Source(sounds, "answer"),
            "buttonClick", AudioClip.Create("click", 22050, 1, 44100, false), "menuOpen", AudioClip.Create("open", 22050, 1, 44100, false),
            "menuClose", AudioClip.Create("close", 22050, 1, 44100, false));
        // The sound manager's object is activated only after all of its fields and sources are in
        // place, so its Awake and OnEnable see them.
        sounds.SetActive(true);
        // These two are root objects outside the scene root, so their Awake runs here in Common,
        // before any scene component wakes.
        foreach (Type t in new[] { typeof(LocalizationManager), typeof(ExamControl) })
            Obj(t.Name, active: false).AddComponent(t).gameObject.SetActive(true);
        Add<GameManager>(Obj("GameManager", scene), "currentTask", task);
        return scene;
    }

    static void MainMenu()
    {
        var scene = Common(Task.Drilling);
        var canvas = Obj("Canvas", scene);
        canvas.AddComponent<Canvas>();
        GameObject playMenu = Obj("PlayMenuContainer", canvas, false), settings = Obj("SettingsContainer", canvas, false);
        var menu = Add<MenuUI>(canvas, "playMenuContainer", playMenu, "settingsContainer", settings, "_canvas", canvas.GetComponent<Canvas>(), "vrTransform", scene.transform);
        Button(canvas, "Play", menu.PlayButtonOnClicked);
        Button(canvas, "Settings", menu.SettingsButtonOnClicked);
        Button(canvas, "Exit", menu.ExitButtonOnClicked);
        var version = Obj("Version", canvas);
        version.AddComponent<Text>();
        version.AddComponent<VersionNumber>();

        var play = playMenu.AddComponent<PlayMenu>();
        Button(playMenu, "Training", () => play.OpenScene("Training"), "_drilling");
        Button(playMenu, "Drilling test", () => play.TestButtonOnClicked((int)Task.Drilling));

        // The highlights live inside the settings container and start inactive with it.
        Image fi = Obj("FiHighlight", settings).AddComponent<Image>(), en = Obj("EnHighlight", settings).AddComponent<Image>();
        var language = Add<LanguageSettings>(canvas, "fiButtonHighlightImage", fi, "enButtonHighlightImage", en);
        Button(canvas, "Fi", language.FiButtonOnClicked);
        Button(canvas, "En", language.EnButtonOnClicked);
        Slider master = Obj("Master", settings).AddComponent<Slider>(), music = Obj("Music", settings).AddComponent<Slider>(),
            sfx = Obj("Sfx", settings).AddComponent<Slider>(), voice = Obj("Dialogue", settings).AddComponent<Slider>();
        var audio = Add<AudioSettings>(canvas, "_masterSlider", master, "_musicSlider", music, "_sfxSlider", sfx, "_dialogueSlider", voice);
        // Each listener ignores the float it receives and passes the slider, which is the argument
        // the AudioSettings methods take.
        master.onValueChanged.AddListener(_ => audio.SetMasterVolume(master));
        music.onValueChanged.AddListener(_ => audio.SetMusicVolume(music));
        sfx.onValueChanged.AddListener(_ => audio.SetSfxVolume(sfx));
        voice.onValueChanged.AddListener(_ => audio.SetDialogueVolume(voice));
        scene.SetActive(true);
    }

    static GameObject Player(GameObject scene)
    {
        var player = Obj("Player", scene);
        var cam = Obj("Camera", player);
        // The camera child is tagged MainCamera; Training later reaches it as
        // player.transform.GetChild(0), which relies on it being the player's first child.
        cam.tag = "MainCamera";
        Add<PlayerMovement>(player, "_camera", cam.AddComponent<Camera>());
        Add<PlayerController>(player, "_camera", cam.GetComponent<Camera>());
        return player;
    }

    static ExamUI Exam(GameObject canvas, GameObject scene, bool active)
    {
        var examUI = Obj("ExamUI", canvas, false);
        var exam = Obj("DrillingExam", examUI, false).AddComponent<Exam>();
        var q = Obj("QuestionCard", exam.gameObject);
        // Label creates option texts under the card; Marker creates the selection and result
        // markers inactive under the same card.
        Text Label(string name, string text) { var t = Obj(name, q).AddComponent<Text>(); t.text = text; return t; }
        var question = Obj("Question", q).AddComponent<Text>();
        question.text = "What do you wear at the drift face?";
        GameObject Marker(string name) => Obj(name, q, false);
        var options = new[] { Label("Helmet", "Helmet"), Label("Cap", "Cap"), Label("Nothing", "Nothing") };
        var tq = q.AddComponent<TextExamQuestion>();
        // Option i selects index i; the first option is the right one.
        var buttons = options.Select((o, i) => { var b = o.gameObject.AddComponent<Button>(); b.onClick.AddListener(() => tq.SelectAnswer(i)); return b; }).ToArray();
        Host.SetField(tq, "question", question);
        // The fields are named option1..3, button1..3 and select1..3, so index i fills the fields
        // numbered i + 1.
        for (int i = 0; i < 3; i++)
        {
            Host.SetField(tq, "option" + (i + 1), options[i]);
            Host.SetField(tq, "button" + (i + 1), buttons[i]);
            Host.SetField(tq, "select" + (i + 1), Marker("Select" + (i + 1)));
        }
        // Each entry holds "field:object name", e.g. "incorrect2:Incorrect2" sets the incorrect2
        // field to a new inactive object named Incorrect2.
        foreach (string m in new[] { "correct1:Correct", "incorrect2:Incorrect2", "incorrect3:Incorrect3", "textAnswers:TextAnswers" })
            Host.SetField(tq, m.Split(':')[0], Marker(m.Split(':')[1]));
        exam.ExamQuestions.Add(tq);
        var header = Obj("Header", examUI).AddComponent<Text>();
        // drillingExam and currentExam start as the same Exam.
        var ui = Add<ExamUI>(examUI, "headerText", header, "drillingExam", exam, "currentExam", exam);
        var check = Button(examUI, "Check", ui.CheckAnswers);
        // buttonCheck is set only after the button exists, because creating the button needs
        // ui.CheckAnswers, and ui exists only once it has been added.
        Host.SetField(ui, "buttonCheck", check.gameObject);
        Button(examUI, "Menu", ui.ReturnToMenu);
        // The exam's own flag is set last, but the "ExamUI" object above it stays inactive, so
        // nothing in the exam wakes until ExamUI is shown.
        exam.gameObject.SetActive(active);
        return ui;
    }

    static void Training()
    {
        var scene = Common(Task.Drilling);
        Obj("InteractionManager", scene).AddComponent<InteractionManager>();
        var player = Player(scene);
        var canvas = Obj("PlayerCanvas", scene);
        Add<ScreenFade2D>(Obj("Fade", canvas)).gameObject.AddComponent<Image>();
        var subtitle = Obj("Subtitle", canvas).AddComponent<Text>();
        // includeInactive is needed because the scene root is still inactive at this point.
        Host.SetField(GameManager.FindObjectOfType<GameManager>(true), "gameEndHideObjects", new[] { subtitle.gameObject });

        var panel = Obj("DialoguePanel", canvas, false);
        // The choice template starts inactive under the panel, and each offered action is expected
        // to be built from it.
        var template = Obj("Choice", panel, false);
        template.AddComponent<Button>();
        Add<ActionButton>(template, "titleText", Obj("Label", template).AddComponent<Text>());
        var dialogue = Add<DialogueActionPanel>(panel, "_actionButtonTemplate", template, "_panelParentObject", panel);

        var notes = Obj("Notes", canvas);
        var noteCanvas = notes.AddComponent<Canvas>();
        // The notes canvas starts disabled, so the notebook stays hidden until PlayerUI shows it.
        noteCanvas.enabled = false;
        Add<Notes>(notes, "bookMarkLeftObjects", new[] { Obj("Left0", notes) }, "bookMarkRightObjects", new[] { Obj("Right0", notes), Obj("Right1", notes) },
            "mainTitle", Obj("Title", notes).AddComponent<Text>(), "noteTextList", new[] { Obj("Note0", notes, false).AddComponent<Text>(), Obj("Note1", notes, false).AddComponent<Text>() });

        var endMenu = Obj("EndMenu", canvas, false);
        var examUI = Exam(canvas, scene, true);
        var end = Add<EndMenu>(endMenu, "examUI", examUI.gameObject);
        Button(endMenu, "Start test", end.StartTest);
        Button(endMenu, "Main menu", end.ReturnToMenu);
        Add<PlayerUI>(canvas, "_canvas", canvas.AddComponent<Canvas>(), "_ingameMenuContainer", Obj("InGameMenu", canvas, false), "_endGameContainer", endMenu,
            "_noteCanvas", noteCanvas, "_cameraTransform", player.transform.GetChild(0), "_dialogueActionPanel", dialogue);

        // The timeline: subtitles in both languages, a note, a dialogue choice and the end fade.
        var timeline = ScriptableObject.CreateInstance<TimelineAsset>();
        var director = Obj("Timeline", scene);
        var playable = director.AddComponent<PlayableDirector>();
        playable.playableAsset = timeline;
        // Both language tracks cover 0.5 s to 3.0 s and are bound to the same subtitle Text.
        foreach (var (language, line) in new[] { ("Fi", "Tervetuloa porauspaikalle."), ("En", "Welcome to the drilling site.") })
        {
            var track = timeline.CreateTrack<SubtitleTrack>(language);
            var clip = track.CreateClip<SubtitleClip>();
            clip.start = 0.5; clip.duration = 2.5;
            ((SubtitleClip)clip.asset)._subtitleText = line;
            playable.SetGenericBinding(track, subtitle);
        }
        var talk = timeline.CreateTrack<TimeMachineTrack>("Dialogue").CreateClip<TimeMachineClip>();
        talk.start = 0.5; talk.duration = 2.5;
        var noteTrack = timeline.CreateTrack<NotebookTrack>("Notebook");
        noteTrack.CreateMarker<NotebookMarker>(1.0).NotebookMark = "_noteHelmet";
        var actions = timeline.CreateTrack<ActionTrack>("Actions");
        var choice = actions.CreateMarker<ActionMarker>(3.2);
        choice.ShowPanel = true;
        // Two commands are offered in this order, repeat and then continue. Each gets its own
        // ActionCommandSO, with Line "_repeat" or "_continue".
        choice.ActionCommand = new[] { ActionCommandType.RepeatClip, ActionCommandType.ContinueTimeline }.Select(type =>
        {
            var so = ScriptableObject.CreateInstance<ActionCommandSO>();
            so.Line = type == ActionCommandType.RepeatClip ? "_repeat" : "_continue";
            return new ActionCommand { ActionType = type, ActionCommandSO = so };
        }).ToList();
        timeline.CreateTrack<TimelineFadeTrack>("Fade").CreateMarker<TimelineFadeMarker>(4.5).fadeType = TimelineFadeMarker.FadeType.EndFade;
        playable.SetGenericBinding(actions, Obj("ActionReceiver", scene).AddComponent<ActionReceiver>());
        playable.SetGenericBinding(noteTrack, Add<NotebookReceiver>(Obj("NotebookReceiver", scene), "notebook", notes.GetComponent<Notes>()));
        // Last() is the Fade track only because it was created last; adding a root track after it
        // would bind the fade receiver to the wrong track.
        playable.SetGenericBinding(timeline.GetRootTracks().Last(), Obj("FadeReceiver", scene).AddComponent<TimelineFadeReceiver>());
        var teleports = Obj("TeleportManager", scene).AddComponent<TeleportManager>();
        // currentDirector and the single entry of directorList are the same director.
        Add<TimelineManager>(director, "currentDirector", playable, "directorList", new[] { playable }, "teleportManager", teleports);
        director.AddComponent<LocalizationMute>();
        scene.SetActive(true);
    }

    static void Tests()
    {
        // Tests passes Task.Measurement, and its exam starts inactive (false); ExamHandler is
        // given the ExamUI to open it.
        var scene = Common(Task.Measurement);
        Player(scene);
        var canvas = Obj("Canvas", scene);
        var ui = Exam(canvas, scene, false);
        Add<ExamHandler>(Obj("ExamHandler", scene), "examUI", ui);
        scene.SetActive(true);
    }
}
