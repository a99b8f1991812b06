// Training-scene timeline jobs (J7–J19): timelines built from the project's tracks, clips and
// markers, bound to its receivers in a scene loaded the Unity way, played by stepping frames.
using System;
using System.Collections.Generic;
using System.Linq;
using CrazyMinnow.SALSA;
using CrazyMinnow.SALSA.Timeline;
using Obdeto;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.Playables;
using UnityEngine.Rendering.HighDefinition;
using UnityEngine.Timeline;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Tests the training scene's timeline features from start to end. Each test calls Scene first,
/// since every helper writes into the fields it sets. It then adds tracks and markers to the shared
/// timeline, each track bound to its receiver. It activates the scene root, advances time with
/// Host.Run or Host.Step, and checks the director state, the UI objects, the text, the audio
/// sources or the materials that the receivers change. The action track is created once per test
/// and then reused, while Fades and MoveMarker add a new track on each call.
/// </summary>
public class TimelineTests : UnityTest
{
    /// <summary>
    /// buttons is the parent that the dialogue panel fills with action buttons, and endMenu is the
    /// end-game container; both are created hidden so the tests can see when something shows them.
    /// </summary>
    GameObject scene, buttons, endMenu;
    PlayableDirector director;
    TimelineAsset timeline;
    TimelineManager manager;
    UISoundManager sounds;
    GameManager game;
    /// <summary>
    /// This stays null until the first Action call, so every action marker in a test lands on one
    /// track with one ActionReceiver.
    /// </summary>
    ActionTrack actions;

    /// <summary>A training scene, not yet active: the managers kept from the menu (localization in
    /// the language, sounds), GameManager, PlayerUI with its dialogue panel and a director whose new
    /// timeline TimelineManager plays.</summary>
    void Scene(Language language = Language.fi)
    {
        // The language is written before SetActive(true), so any code that runs when the manager
        // is activated already sees it.
        Obj("LocalizationManager").AddComponent<LocalizationManager>().Set("selectedLanguage", language).gameObject.SetActive(true);
        sounds = Sounds();
        // Each source is given a clip named after itself, so a Play on it shows up as isPlaying in
        // the asserts.
        foreach (string source in new[] { "highlightSource", "dialogueActionSource" }) Source(sounds, source).clip = Clip(source);
        // Everything the scene owns goes under this root, and the tests activate it only after
        // their tracks and markers are built.
        scene = Obj("Scene");
        game = Add<GameManager>("GameManager");
        var ui = Obj("PlayerUI", scene);
        // The panel starts inactive, and StateAndPanel reads buttons.activeInHierarchy, so a shown
        // panel shows up as true.
        var panel = Obj("Panel", ui, active: false);
        buttons = Obj("Buttons", panel);
        // The template has a child Text for its title, which is why Titles can read button labels
        // with GetComponentInChildren.
        var template = Obj("ActionButton");
        template.AddComponent<Button>();
        template.AddComponent<ActionButton>().Set("titleText", Obj("Title", template).AddComponent<Text>());
        endMenu = Obj("EndMenu", ui, active: false);
        // The note canvas is disabled at the start.
        var notes = Obj("Notes", ui).AddComponent<Canvas>();
        notes.enabled = false;
        ui.AddComponent<PlayerUI>().Set("_canvas", ui.AddComponent<Canvas>()).Set("_noteCanvas", notes)
            .Set("_endGameContainer", endMenu).Set("_cameraTransform", Obj("Camera", scene).transform)
            .Set("_dialogueActionPanel", panel.AddComponent<DialogueActionPanel>()
                .Set("_actionButtonTemplate", template).Set("_panelParentObject", buttons));
        // The director gets a new empty TimelineAsset that every Track call fills, and the manager
        // is given it as both the current director and the only one in its list.
        director = Add<PlayableDirector>("Timeline");
        director.playableAsset = timeline = ScriptableObject.CreateInstance<TimelineAsset>();
        manager = Add<TimelineManager>("TimelineManager").Set("currentDirector", director).Set("directorList", new[] { director });
    }

    /// <summary>A scene object of the given name with a T.</summary>
    T Add<T>(string name) where T : Component => Obj(name, scene).AddComponent<T>();

    /// <summary>
    /// Binding null leaves the track unbound, which J10 and J19 use to check the unbound case.
    /// </summary>
    T Track<T>(string name, UnityEngine.Object binding = null) where T : TrackAsset, new()
    {
        var track = timeline.CreateTrack<T>(name);
        director.SetGenericBinding(track, binding);
        return track;
    }

    /// <summary>
    /// Each command gets its own ActionCommandSO holding the line key, and x sets only
    /// TargetPosition.x, which J8 records through the movement events to check their order.
    /// </summary>
    static ActionCommand Cmd(ActionCommandType type, string line = "", float x = 0) => new ActionCommand
        { ActionType = type, ActionCommandSO = ScriptableObject.CreateInstance<ActionCommandSO>().Set("line", line), TargetPosition = new Vector3(x, 0, 0) };

    void Action(double time, bool panel, params ActionCommand[] commands)
    {
        // The track and its receiver are created on first use only, so later Action calls add
        // markers to the same track.
        actions ??= Track<ActionTrack>("Actions", director.gameObject.AddComponent<ActionReceiver>());
        actions.CreateMarker<ActionMarker>(time).Set("showPanel", panel).Set("actionCommand", commands);
    }

    /// <summary>A voice clip that keeps the timeline going for the given seconds.</summary>
    void Voice(float seconds) => Track<AudioTrack>("Voice").CreateClip(Clip("voice", seconds));

    Button Btn(int i) => buttons.transform.GetChild(i).GetComponent<Button>();
    /// <summary>
    /// childCount also counts inactive children, so Titles lists reused buttons even after they
    /// have been hidden.
    /// </summary>
    string[] Titles() => Enumerable.Range(0, buttons.transform.childCount)
        .Select(i => Btn(i).GetComponentInChildren<Text>().text).ToArray();
    (PlayState, bool) StateAndPanel() => (director.state, buttons.activeInHierarchy);

    static TimelineClip Say(SubtitleTrack track, string line)
    {
        var clip = track.CreateClip<SubtitleClip>();
        // The line goes into the asset's private text field; J10 expects the clip's displayName to
        // match it.
        clip.asset.Set("_subtitleText", line);
        return clip;
    }

    /// <summary>Notes with three bookmarks a side, a title and hidden note lines, and their track.</summary>
    (NotebookTrack, Notes, Text[]) Notebook(int lines)
    {
        var go = Obj("Notebook", scene);
        GameObject[] Marks(string side) => Enumerable.Range(0, 3).Select(i => Obj(side + i, go)).ToArray();
        // The note lines start inactive, so J14 can check that writing a line also activates it.
        var texts = Enumerable.Range(0, lines).Select(i => Obj("Line" + i, go, active: false).AddComponent<Text>()).ToArray();
        var book = go.AddComponent<Notes>().Set("bookMarkLeftObjects", Marks("Left")).Set("bookMarkRightObjects", Marks("Right"))
            .Set("mainTitle", Obj("Title", go).AddComponent<Text>()).Set("noteTextList", texts);
        // The notebook track is bound to a separate receiver object that holds the Notes, not to
        // the Notes itself.
        return (Track<NotebookTrack>("Notebook", Add<NotebookReceiver>("NotebookReceiver").Set("notebook", book)), book, texts);
    }

    /// <summary>
    /// This is the flat-screen fade: an Image with ScreenFade2D on it, whose color alpha the fade
    /// tests read.
    /// </summary>
    Image FlatFade()
    {
        var image = Add<Image>("Fade");
        image.gameObject.AddComponent<ScreenFade2D>();
        return image;
    }

    /// <summary>A fade track on the director with a marker for each fade.</summary>
    void Fades(params (double time, TimelineFadeMarker.FadeType type, float seconds)[] fades)
    {
        // The track is new on every call, so a test that needs several fades passes them all in
        // one call.
        var track = Track<TimelineFadeTrack>("Fades", director.gameObject.AddComponent<TimelineFadeReceiver>());
        foreach (var f in fades) track.CreateMarker<TimelineFadeMarker>(f.time).Set("fadeType", f.type).Set("fadeTime", f.seconds);
    }

    /// <summary>A movement marker to (4, 0, 2) facing 90°.</summary>
    void MoveMarker(double time) =>
        Track<TimelineMovementTrack>("Moves", director.gameObject.AddComponent<TimelineMovementReceiver>())
            .CreateMarker<TimelineMovementMarker>(time).Set("targetPos", new Vector3(4, 0, 2)).Set("targetRot", Quaternion.Euler(0, 90, 0));

    /// <summary>
    /// Checks that the position is within 1e-3 of (4, 0, 2) and that the head yaw is 90 to two
    /// decimals; in VR the rig is passed as both arguments.
    /// </summary>
    static void Moved(Transform body, Transform head)
    {
        Assert.True((new Vector3(4, 0, 2) - body.position).magnitude < 1e-3f, $"{body.position}");
        Assert.Equal(90f, head.eulerAngles.y, 2);
    }

    [Fact]
    public void J7_TimelineManagerPlaysPausesAndStartsNextTimeline()
    {
        Scene();
        var next = ScriptableObject.CreateInstance<TimelineAsset>();
        next.CreateTrack<AudioTrack>("Fi");
        // Only the En track has a clip, and the last assert expects LocalizationMute in Finnish to
        // mute En and leave Fi unmuted on this next timeline.
        next.CreateTrack<AudioTrack>("En").CreateClip(Clip("en", 3));
        var second = Add<PlayableDirector>("Timeline2");
        second.playableAsset = next;
        manager.Set("directorList", new[] { director, second });
        Add<LocalizationMute>("LocalizationMute");
        // The 2 s voice clip makes the timeline longer than the marker at 1 s, so playback reaches
        // it.
        Voice(2);
        Action(1, false, Cmd(ActionCommandType.NextTimeline));
        scene.SetActive(true);

        Host.Run(0.5f);
        manager.PauseTimeline();
        // While paused, 0.2 s passes, yet the time must stay within 0.45–0.5, which shows the
        // pause froze it; the lower bound allows for frame stepping.
        Host.Run(0.2f);
        Assert.Equal(PlayState.Paused, director.state);
        Assert.InRange(director.time, 0.45, 0.5);
        manager.ResumeTimeline();
        // Time goes from about 0.5 to 1.1, past the NextTimeline marker at 1.
        Host.Run(0.6f);

        // The first director is paused rather than stopped, and the manager's current director is
        // now the second.
        Assert.Equal((PlayState.Paused, PlayState.Playing), (director.state, second.state));
        Assert.Same(second, manager.CurrentDirector);
        Assert.Equal(new[] { false, true }, next.GetRootTracks().Select(t => t.muted));
    }

    [Fact]
    public void J8_ActionMarkerShowsPanelAndClickRuns()
    {
        Scene();
        // The dialogue clip from 0.5 to 2.5 covers the marker at 1.5, so it is the current
        // dialogue when RepeatClip runs.
        var dialogue = Track<TimeMachineTrack>("Dialogue").CreateClip<TimeMachineClip>();
        dialogue.start = 0.5;
        dialogue.duration = 2;
        Action(1.5, true, Cmd(ActionCommandType.ContinueTimeline, "_drilling"), Cmd(ActionCommandType.RepeatClip, "_charging"));
        scene.SetActive(true);
        Host.Run(1.6f);

        Assert.Equal((PlayState.Paused, true), StateAndPanel());
        Assert.True(Source(sounds, "dialogueActionSource").isPlaying);
        // The button titles follow the command order and show each command's line key localized
        // into the scene language.
        Assert.Equal(new[] { "Poraus", "Panostus" }, Titles());

        Btn(1).onClick.Invoke();
        // RepeatClip jumps back to the dialogue clip start at 0.5 and resumes play.
        Assert.Equal(0.5, director.time);
        Assert.Equal((PlayState.Playing, false), StateAndPanel());

        // From 0.5, 1.1 s later the time is 1.6, past the marker at 1.5 again, so the panel shows
        // a second time.
        Host.Run(1.1f);
        Assert.Equal((PlayState.Paused, true), StateAndPanel());
        Btn(0).onClick.Invoke();
        Assert.Equal((PlayState.Playing, false), StateAndPanel());
    }

    [Fact]
    public void J8_WithoutPanelEveryCommandRunsInOrder()
    {
        Scene();
        var point = Obj("TeleportPoint", scene, active: false);
        manager.Set("teleportManager", Add<TeleportManager>("Teleports").Set("teleportList", new[] { point }));
        var guide = new List<string>();
        // Each handler logs the x of its target, so the log shows which event fired and in what
        // order.
        UnityAction<Vector3, Quaternion> move = (p, r) => guide.Add("move " + p.x), warp = (p, r) => guide.Add("warp " + p.x);
        TimelineManager.moveWorkerEvent += move;
        TimelineManager.teleportWorkerEvent += warp;
        Voice(2);
        Action(0.2, false, Cmd(ActionCommandType.Teleport, x: 1), Cmd(ActionCommandType.Move, x: 2), Cmd(ActionCommandType.EndGame),
            Cmd(ActionCommandType.ContinueTimeline), Cmd(ActionCommandType.Minigame));
        scene.SetActive(true);
        Host.Run(0.3f);
        TimelineManager.moveWorkerEvent -= move;
        // These events are static, so the handlers are removed here to keep them from running in
        // other tests.
        TimelineManager.teleportWorkerEvent -= warp;

        // Teleport runs before Move, as in the marker's command list.
        Assert.Equal(new[] { "warp 1", "move 2" }, guide);
        Assert.Equal((true, true, true), (point.activeSelf, Source(sounds, "highlightSource").isPlaying, endMenu.activeSelf));
        // With the panel off, ContinueTimeline does not undo the pause that the other commands
        // leave, and no buttons are made.
        Assert.Equal((PlayState.Paused, 0), (director.state, buttons.transform.childCount));
    }

    [Fact]
    public void J8_PanelReusesItsButtonsAndInstantiatesMore()
    {
        Scene();
        Action(0.2, true, Cmd(ActionCommandType.ContinueTimeline, "_drilling"));
        Action(0.4, true, Cmd(ActionCommandType.ContinueTimeline, "_scaling"), Cmd(ActionCommandType.Minigame, "_blasting"));
        scene.SetActive(true);
        Host.Run(0.3f);
        Button first = Btn(0);
        Assert.Equal(new[] { "Poraus" }, Titles());
        first.onClick.Invoke();

        Host.Run(0.3f);
        // The second panel keeps the first Button object at index 0 and creates one more for the
        // second command.
        Assert.Same(first, Btn(0));
        Assert.Equal(new[] { "Rusnaus", "Räjäytys" }, Titles());
        Btn(1).onClick.Invoke();
        // Clicking the Minigame button leaves the director paused, hides the panel and deactivates
        // every button.
        Assert.Equal((PlayState.Paused, false), StateAndPanel());
        Assert.False(first.gameObject.activeSelf || Btn(1).gameObject.activeSelf);
    }

    (Text fi, Text en) LanguageSubtitles()
    {
        // Each track is bound to its own Text, and its name, Fi or En, is what the language muting
        // checks below go by.
        Text Line(string track, string text)
        {
            var t = Add<Text>(track + "Text");
            Say(Track<SubtitleTrack>(track, t), text);
            return t;
        }
        return (Line("Fi", "Hei"), Line("En", "Hello"));
    }

    [Fact]
    public void J9_FinnishMutesEnglishTracksAndLinesFitTheirAudio()
    {
        Scene();
        var (fi, en) = LanguageSubtitles();
        var lines = Track<LineTrack>("Lines");
        var line = lines.CreateClip<LineClip>();
        ((LineClip)line.asset).LineBehaviour.LineAudio = Clip("line", 2.5f);
        lines.CreateClip<LineClip>();
        var mute = Add<MuteTrack>("MuteTrack");
        Assert.False(lines.muted);
        scene.SetActive(true);
        Host.Run(1f);

        // The root tracks come in creation order, Fi, En, Lines, so in Finnish only the En
        // subtitle track is muted.
        Assert.Equal(new[] { false, true, false }, timeline.GetRootTracks().Select(t => t.muted));
        Assert.Equal(("Hei", ""), (fi.text, en.text));
        Assert.Equal(2.5, line.duration, 3);
        double time = director.time;
        // MuteGroup must leave the director's time and playing state unchanged.
        mute.MuteGroup();
        Assert.Equal((time, PlayState.Playing), (director.time, director.state));
    }

    [Fact]
    public void J9_EnglishMutesFinnishTracksAndFinnishLines()
    {
        Scene(Language.en);
        var (fi, en) = LanguageSubtitles();
        // In English the line track is muted as soon as it is created, before the scene is active.
        Assert.True(Track<LineTrack>("Lines").muted);
        Add<LocalizationMute>("LocalizationMute");
        scene.SetActive(true);
        Host.Run(0.5f);

        Assert.Equal(new[] { true, false, false }, timeline.GetRootTracks().Select(t => t.muted));
        Assert.Equal(("", "Hello"), (fi.text, en.text));
    }

    [Fact]
    public void J10_SubtitleClipsWriteTextWithClipWeightAsAlpha()
    {
        Scene();
        var text = Add<Text>("Subtitle");
        text.color = new Color(1, 0, 0);
        var track = Track<SubtitleTrack>("Subtitles", text);
        var clips = new[] { Say(track, "Hei"), Say(track, "Moi") };
        // The first clip covers 0–1 and the second 1.5–2.5, which leaves a gap between them.
        clips[0].duration = clips[1].duration = 1;
        clips[1].start = 1.5;
        scene.SetActive(true);
        Host.Run(0.5f);
        // Inside the clip the red color is replaced by white at full weight.
        Assert.Equal(("Hei", Color.white), (text.text, text.color));
        Assert.Equal(new[] { "Hei", "Moi" }, clips.Select(c => c.displayName));

        // At 1.2 s the time falls in the gap: the text keeps "Hei" but its alpha drops to 0.
        Host.Run(0.7f);
        Assert.Equal(("Hei", 0f), (text.text, text.color.a));
        // At 1.7 s the time is inside the second clip, at full alpha.
        Host.Run(0.5f);
        Assert.Equal(("Moi", 1f), (text.text, text.color.a));
    }

    [Fact]
    public void J10_SubtitleTrackWithoutTextPlaysOn()
    {
        Scene();
        Say(Track<SubtitleTrack>("Subtitles"), "Hei");
        scene.SetActive(true);
        Host.Run(0.5f);

        Assert.Equal(PlayState.Playing, director.state);
        // Play goes on even though the subtitle track has no Text bound.
        Assert.True(director.time > 0.4);
    }

    [Fact]
    public void J11_TimeMachineClipBecomesCurrentDialogueAndRepeatJumpsBack()
    {
        Scene();
        var track = Track<TimeMachineTrack>("TimeMachine");
        track.CreateClip<TimeMachineClip>().duration = 1;
        var second = track.CreateClip<TimeMachineClip>();
        second.duration = 2;
        var repeat = director.gameObject.AddComponent<RepeatClip>();
        scene.SetActive(true);
        Host.Run(1.2f);

        TimeMachineBehaviour current = manager.CurrentDialogue;
        // At 1.2 s the second clip, which starts at 1 and lasts 2, is the current dialogue; the
        // manager holds a different object from the clip asset's behaviour.
        Assert.Equal((1.0, 2.0), (current.CustomClipStart, current.Duration));
        Assert.NotSame(((TimeMachineClip)second.asset).TimeMachineBehaviour, current);
        // The start time is saved here, and Repeat must jump back to it and resume, even from a
        // pause.
        repeat.SetStartTime();
        double start = director.time;
        Host.Run(0.5f);
        manager.PauseTimeline();
        repeat.Repeat();
        Assert.Equal((start, PlayState.Playing), (director.time, director.state));
    }

    [Fact]
    public void J12_SkipJumpsToEndOfAudioClipUnderPlayhead()
    {
        Scene();
        var voice = Track<AudioTrack>("Voice");
        // Clip a covers 0–2 and clip b covers 2–5.
        voice.CreateClip(Clip("a", 2));
        voice.CreateClip(Clip("b", 3));
        var skip = Add<SkipToNextPart>("Skip");
        scene.SetActive(true);
        Host.Run(0.5f);

        // A Canceled phase does nothing; only Performed skips.
        skip.Skip(Host.Context(InputActionPhase.Canceled));
        Assert.InRange(director.time, 0.4, 0.5);
        skip.Skip(Host.Context(InputActionPhase.Performed));
        Assert.Equal(2, director.time);
        // A frame is stepped after each jump before the next skip reads the clip under the
        // playhead.
        Host.Step();
        skip.Skip(Host.Context(InputActionPhase.Performed));
        Assert.Equal(5, director.time);
        Host.Step();
        // At 5 s the timeline is past its end, so the director has released its graph.
        Assert.False(director.playableGraph.IsValid());
    }

    [Fact]
    public void J13_EquipmentMarkerShowsGearUntilContinue()
    {
        Scene();
        var task = Obj("EquipmentTask", scene);
        GameObject Gear(string name)
        {
            var g = Obj(name, task, active: false);
            g.layer = 7;
            return g.AddComponent<InteractableObject>().gameObject;
        }
        GameObject helmet = Gear("Helmet"), harness = Gear("Harness");
        var equipment = task.AddComponent<EquipmentTask>().Set("_helmet", helmet).Set("_fallprotection", harness);
        var track = Track<EquipmentTrack>("Equipment", equipment);
        // Markers at 0.2 and 0.4; Voice(1) keeps the timeline running past both.
        track.CreateMarker<EquipmentMarker>(0.2).equipment = Equipment.Helmet;
        track.CreateMarker<EquipmentMarker>(0.4).equipment = Equipment.FallProtection;
        Voice(1);
        scene.SetActive(true);
        Host.Run(0.3f);

        Assert.Equal((PlayState.Paused, true, false), (director.state, helmet.activeSelf, harness.activeSelf));
        Assert.True(Source(sounds, "highlightSource").isPlaying);
        // ContinueTimeline hides the current gear and resumes play; the next marker at 0.4 shows
        // the harness.
        equipment.ContinueTimeline();
        Assert.Equal((PlayState.Playing, false), (director.state, helmet.activeSelf));

        Host.Run(0.2f);
        Assert.Equal((PlayState.Paused, false, true), (director.state, helmet.activeSelf, harness.activeSelf));
    }

    [Fact]
    public void J14_NotebookMarkerWritesNextLineAndNotesShowTask()
    {
        Scene();
        // The current task decides the main title and which bookmarks are lit.
        game.Set("currentTask", Task.Charging);
        var (track, book, lines) = Notebook(3);
        track.CreateMarker<NotebookMarker>(0.2).NotebookMark = "_drilling";
        track.CreateMarker<NotebookMarker>(0.4).NotebookMark = "_scaling";
        scene.SetActive(true);
        Host.Run(0.5f);

        bool[] Shown(string side) => book.Get<List<GameObject>>($"bookMark{side}Objects").Select(g => g.activeSelf).ToArray();
        Assert.Equal(new[] { true, true, false }, Shown("Left"));
        Assert.Equal(new[] { false, false, true }, Shown("Right"));
        Assert.Equal("Panostus", book.Get<Text>("mainTitle").text);
        // Each marker fills the next empty line with a leading dash and activates it; unused lines
        // stay empty and hidden.
        Assert.Equal(new[] { ("-Poraus", true), ("-Rusnaus", true), ("", false) }, lines.Select(l => (l.text, l.gameObject.activeSelf)));
    }

    [Fact]
    public void MarkerFlags_RetroactiveFiresOnLateStart_TriggerOnceFiresOnce()
    {
        Scene();
        var (track, _, lines) = Notebook(5);
        void Note(string text, double time, bool retroactive = false, bool once = false) =>
            track.CreateMarker<NotebookMarker>(time).Set("notebookMark", text).Set("retroactive", retroactive).Set("emitOnce", once);
        Note("A", 0.2, retroactive: true);
        Note("B", 0.3);
        Note("C", 0.7);
        Note("D", 0.8, once: true);
        Voice(3);
        // Play starts at 0.5, after A and B. Retroactive A still fires at the start, but B does
        // not.
        director.time = 0.5;
        scene.SetActive(true);
        Host.Run(0.45f);
        // The second pass from 0.5 runs C again, but emit-once D does not, and A does not fire
        // again, so only one of the five lines is left empty.
        director.time = 0.5;
        Host.Run(0.45f);

        Assert.Equal(new[] { "-A", "-C", "-D", "-C", "" }, lines.Select(l => l.text));
    }

    [Fact]
    public void J16_FadeMarkersFadeThePanelAndEndFadeOpensEndMenu()
    {
        Scene();
        var image = FlatFade();
        GameObject hud = Obj("Hud", scene), results = Obj("Results", scene, active: false);
        game.Set("gameEndHideObjects", new[] { hud, results }).Set("gameEndShowObjects", new[] { results });
        Fades((0.5, TimelineFadeMarker.FadeType.FadeIn, 0.5f), (1.5, TimelineFadeMarker.FadeType.EndFade, 0.25f));
        scene.SetActive(true);
        Host.Run(0.3f);
        // Before the fade-in marker at 0.5 the image is clear.
        Assert.Equal(0f, image.color.a);

        Host.Run(0.45f);
        // At 0.75 s the 0.5 s fade is about halfway done.
        Assert.InRange(image.color.a, 0.3f, 0.7f);
        Host.Run(0.3f);
        Assert.Equal(1f, image.color.a);

        Host.Run(0.5f);
        // The end fade at 1.5 opens the end menu and hides the HUD; Results is on both lists but
        // ends up shown.
        Assert.Equal((true, false, true), (endMenu.activeSelf, hud.activeSelf, results.activeSelf));
        Assert.Equal("menuOpen", Source(sounds, "commonUISource").clip.name);
    }

    [Fact]
    public void J17_MovementMarkerFadesAndMovesFlatPlayer()
    {
        Scene();
        var image = FlatFade();
        var player = Obj("Player", scene);
        var head = Obj("Head", player).AddComponent<Camera>();
        player.AddComponent<PlayerMovement>().Set("_camera", head);
        MoveMarker(0.5);
        Voice(2);
        scene.SetActive(true);
        Host.Run(0.85f);
        // At 0.85 s the screen is fully faded but the player has not moved yet.
        Assert.Equal((Vector3.zero, 1f), (player.transform.position, image.color.a));

        Host.Run(0.3f);
        // By 1.15 s the move is done.
        Moved(player.transform, head.transform);
        Host.Run(0.5f);
        // By 1.65 s the screen has faded back in.
        Assert.Equal(0f, image.color.a);
    }

    [Fact]
    public void J16_J17_InVrFadesUseTheMaterialAndMoveTheRig()
    {
        Scene();
        var material = new Material();
        Add<VRScreenFade>("VRFade").Set("_camera", Add<Camera>("Head")).Set("_fadeMaterial", material);
        var rig = Add<VRMovement>("XR Rig").transform;
        Fades((0.5, TimelineFadeMarker.FadeType.FadeOut, 0.5f), (2.5, TimelineFadeMarker.FadeType.EndFade, 0.25f));
        MoveMarker(1);
        scene.SetActive(true);
        // IsInVR is set after activation but before the first frame, which makes the fades and
        // movement take their VR path.
        game.IsInVR = true;
        Host.Run(0.8f);
        // At 0.8 s the material alpha is partway through the fade-out that started at 0.5.
        Assert.InRange(material.GetFloat("_Alpha"), 0.2f, 0.8f);

        Host.Run(1f);
        Moved(rig, rig);
        Host.Run(1f);
        // After the end fade at 2.5 the end menu is open and the material is fully opaque.
        Assert.Equal((true, 1f), (endMenu.activeSelf, material.GetFloat("_Alpha")));
    }

    [Fact]
    public void J18_HighlightHolesMarkerSetsMaskColorAndMask()
    {
        Scene();
        var decal = Add<DecalProjector>("Holes");
        var material = decal.material = new Material();
        var track = Track<HighlightHolesTrack>("Holes", decal.gameObject.AddComponent<HighlightHoles>());
        var mask = new Texture();
        track.CreateMarker<HighlightHolesMarker>(0.2).Set("color", new Color32(255, 0, 0, 255)).Set("newMask", new Texture());
        track.CreateMarker<HighlightHolesMarker>(0.4).Set("color", new Color32(0, 255, 0, 255)).Set("SetNewMask", true).Set("newMask", mask);
        scene.SetActive(true);
        // Before any marker the mask color is clear.
        Assert.Equal(Color.clear, material.GetColor("_MaskColor"));

        Host.Run(0.3f);
        Assert.Equal(new Color(1, 0, 0), material.GetColor("_MaskColor"));
        // The first marker sets the color but not its mask, since SetNewMask is false.
        Assert.Null(material.GetTexture("_HighlightMask"));
        Assert.True(Source(sounds, "highlightSource").isPlaying);
        Host.Run(0.2f);
        Assert.Equal(new Color(0, 1, 0), material.GetColor("_MaskColor"));
        // The second marker has SetNewMask set, so it also applies its mask texture.
        Assert.Same(mask, material.GetTexture("_HighlightMask"));
    }

    [Fact]
    public void J19_SalsaControlTrackHandsItsSalsaToEveryClip()
    {
        Scene();
        var salsa = Add<Salsa>("Guide");
        var bound = Track<SalsaControlTrack>("LipSync", salsa);
        var clips = new[] { bound.CreateClip<SalsaControl>(), bound.CreateClip<SalsaControl>() };
        var other = Track<SalsaControlTrack>("Unbound").CreateClip<SalsaControl>();
        scene.SetActive(true);
        Host.Step();

        // After one frame every clip on the bound track holds the track's Salsa as its
        // trackBinding, and the clip on the unbound track holds null.
        Assert.All(clips, c => Assert.Same(salsa, ((SalsaControl)c.asset).template.trackBinding));
        Assert.Null(((SalsaControl)other.asset).template.trackBinding);
    }
}
