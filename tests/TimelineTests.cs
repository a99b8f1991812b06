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

public class TimelineTests : UnityTest
{
    GameObject scene, buttons, endMenu;
    PlayableDirector director;
    TimelineAsset timeline;
    TimelineManager manager;
    UISoundManager sounds;
    GameManager game;
    Canvas notes;
    ActionTrack actions;

    /// <summary>A training scene, not yet active: the managers kept from the menu (localization in
    /// the language, sounds), GameManager, PlayerUI with its dialogue panel and a director whose new
    /// timeline TimelineManager plays.</summary>
    void Scene(Language language = Language.fi)
    {
        var lm = Obj("LocalizationManager");
        lm.AddComponent<LocalizationManager>().Set("selectedLanguage", language);
        lm.SetActive(true);
        sounds = Sounds();
        Source(sounds, "highlightSource").clip = Clip("highlight");
        Source(sounds, "dialogueActionSource").clip = Clip("options");
        scene = Obj("Scene");
        game = Obj("GameManager", scene).AddComponent<GameManager>()
            .Set("gameEndHideObjects", new GameObject[0]).Set("gameEndShowObjects", new GameObject[0]);
        var ui = Obj("PlayerUI", scene);
        var panel = Obj("Panel", ui, active: false);
        buttons = Obj("Buttons", panel);
        var template = Obj("ActionButton");
        template.AddComponent<Button>();
        template.AddComponent<ActionButton>().Set("titleText", Obj("Title", template).AddComponent<Text>());
        endMenu = Obj("EndMenu", ui, active: false);
        notes = Obj("Notes", ui).AddComponent<Canvas>();
        notes.enabled = false;
        ui.AddComponent<PlayerUI>().Set("_canvas", ui.AddComponent<Canvas>()).Set("_noteCanvas", notes)
            .Set("_ingameMenuContainer", Obj("Menu", ui, active: false)).Set("_endGameContainer", endMenu)
            .Set("_cameraTransform", Obj("Camera", scene).transform)
            .Set("_dialogueActionPanel", panel.AddComponent<DialogueActionPanel>()
                .Set("_actionButtonTemplate", template).Set("_panelParentObject", buttons));
        director = Obj("Timeline", scene).AddComponent<PlayableDirector>();
        director.playableAsset = timeline = ScriptableObject.CreateInstance<TimelineAsset>();
        manager = Obj("TimelineManager", scene).AddComponent<TimelineManager>()
            .Set("currentDirector", director).Set("directorList", new[] { director });
    }

    T Track<T>(string name, UnityEngine.Object binding = null) where T : TrackAsset, new()
    {
        var track = timeline.CreateTrack<T>(name);
        if (binding != null) director.SetGenericBinding(track, binding);
        return track;
    }

    static ActionCommand Cmd(ActionCommandType type, string line = "", float x = 0, int point = 0)
    {
        var so = ScriptableObject.CreateInstance<ActionCommandSO>();
        so.Line = line;
        return new ActionCommand { ActionType = type, ActionCommandSO = so, TargetPosition = new Vector3(x, 0, 0), TeleportPointIndex = point };
    }

    ActionMarker Action(double time, bool panel, params ActionCommand[] commands)
    {
        actions ??= Track<ActionTrack>("Actions", director.gameObject.AddComponent<ActionReceiver>());
        return actions.CreateMarker<ActionMarker>(time).Set("showPanel", panel).Set("actionCommand", commands);
    }

    /// <summary>A voice clip that keeps the timeline going for the given seconds.</summary>
    void Voice(float seconds) => Track<AudioTrack>("Voice").CreateClip(Clip("voice", seconds));

    Button Btn(int i) => buttons.transform.GetChild(i).GetComponent<Button>();
    string[] Titles() => Enumerable.Range(0, buttons.transform.childCount)
        .Select(i => Btn(i).GetComponentInChildren<Text>().text).ToArray();

    /// <summary>Notes with three bookmarks a side, a title and hidden note lines, and a receiver for
    /// a notebook track.</summary>
    (Notes, Text[]) Notebook(int lines)
    {
        var go = Obj("Notebook", scene);
        GameObject[] Marks(string side) => Enumerable.Range(0, 3).Select(i => Obj(side + i, go)).ToArray();
        var texts = Enumerable.Range(0, lines).Select(i => Obj("Line" + i, go, active: false).AddComponent<Text>()).ToArray();
        var book = go.AddComponent<Notes>().Set("bookMarkLeftObjects", Marks("Left")).Set("bookMarkRightObjects", Marks("Right"))
            .Set("mainTitle", Obj("Title", go).AddComponent<Text>()).Set("noteTextList", texts);
        return (book, texts);
    }

    NotebookTrack NotebookTrack(Notes book) =>
        Track<NotebookTrack>("Notebook", Obj("NotebookReceiver", scene).AddComponent<NotebookReceiver>().Set("notebook", book));

    (GameObject, Image) FlatFade()
    {
        var fade = Obj("Fade", scene);
        var image = fade.AddComponent<Image>();
        fade.AddComponent<ScreenFade2D>();
        return (fade, image);
    }

    TimelineFadeMarker Fade(TimelineFadeTrack track, double time, TimelineFadeMarker.FadeType type, float seconds = 0.25f)
    {
        var m = track.CreateMarker<TimelineFadeMarker>(time);
        m.fadeType = type;
        m.fadeTime = seconds;
        return m;
    }

    static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 1e-3f, $"{actual}");
    string CommonSound() => Source(sounds, "commonUISource").clip.name;

    [Fact]
    public void J7_TimelineManagerPlaysPausesAndStartsNextTimeline()
    {
        Scene();
        var next = ScriptableObject.CreateInstance<TimelineAsset>();
        next.CreateTrack<AudioTrack>("Fi").CreateClip(Clip("fi", 3));
        next.CreateTrack<AudioTrack>("En").CreateClip(Clip("en", 3));
        var second = Obj("Timeline2", scene).AddComponent<PlayableDirector>();
        second.playableAsset = next;
        manager.Set("directorList", new[] { director, second });
        Obj("LocalizationMute", scene).AddComponent<LocalizationMute>();
        Voice(2);
        Action(1, false, Cmd(ActionCommandType.NextTimeline));
        scene.SetActive(true);
        Assert.Equal(PlayState.Playing, director.state);

        Host.Run(0.5f);
        manager.PauseTimeline();
        Host.Run(0.2f);
        Assert.Equal(PlayState.Paused, director.state);
        Assert.InRange(director.time, 0.45, 0.5);
        manager.ResumeTimeline();
        Host.Run(0.6f);

        Assert.Equal(PlayState.Paused, director.state);
        Assert.Same(second, manager.CurrentDirector);
        Assert.Equal(PlayState.Playing, second.state);
        Assert.Equal(new[] { false, true }, next.GetRootTracks().Select(t => t.muted));
    }

    [Fact]
    public void J8_ActionMarkerShowsPanelAndClickRuns()
    {
        Scene();
        var dialogue = Track<TimeMachineTrack>("Dialogue").CreateClip<TimeMachineClip>();
        dialogue.start = 0.5;
        dialogue.duration = 2;
        Action(1.5, true, Cmd(ActionCommandType.ContinueTimeline, "_drilling"), Cmd(ActionCommandType.RepeatClip, "_charging"));
        scene.SetActive(true);
        Host.Run(1.6f);

        Assert.Equal(PlayState.Paused, director.state);
        Assert.True(Source(sounds, "dialogueActionSource").isPlaying);
        Assert.True(buttons.activeInHierarchy);
        Assert.Equal(new[] { "Poraus", "Panostus" }, Titles());

        Btn(1).onClick.Invoke();
        Assert.Equal(0.5, director.time);
        Assert.Equal(PlayState.Playing, director.state);
        Assert.False(buttons.activeInHierarchy);

        Host.Run(1.1f);
        Assert.Equal(PlayState.Paused, director.state);
        Assert.True(buttons.activeInHierarchy);
        Btn(0).onClick.Invoke();
        Assert.Equal(PlayState.Playing, director.state);
        Assert.False(buttons.activeInHierarchy);
    }

    [Fact]
    public void J8_WithoutPanelEveryCommandRunsInOrder()
    {
        Scene();
        var point = Obj("TeleportPoint", scene, active: false);
        manager.Set("teleportManager", Obj("Teleports", scene).AddComponent<TeleportManager>().Set("teleportList", new[] { point }));
        var guide = new List<string>();
        UnityAction<Vector3, Quaternion> move = (p, r) => guide.Add("move " + p.x), warp = (p, r) => guide.Add("warp " + p.x);
        TimelineManager.moveWorkerEvent += move;
        TimelineManager.teleportWorkerEvent += warp;
        Voice(2);
        Action(0.2, false, Cmd(ActionCommandType.Teleport, x: 1), Cmd(ActionCommandType.Move, x: 2), Cmd(ActionCommandType.EndGame),
            Cmd(ActionCommandType.ContinueTimeline), Cmd(ActionCommandType.Minigame));
        scene.SetActive(true);
        Host.Run(0.3f);
        TimelineManager.moveWorkerEvent -= move;
        TimelineManager.teleportWorkerEvent -= warp;

        Assert.Equal(new[] { "warp 1", "move 2" }, guide);
        Assert.True(point.activeSelf);
        Assert.True(Source(sounds, "highlightSource").isPlaying);
        Assert.True(endMenu.activeSelf);
        Assert.Equal(PlayState.Paused, director.state);
        Assert.Equal(0, buttons.transform.childCount);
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
        Assert.Same(first, Btn(0));
        Assert.Equal(new[] { "Rusnaus", "Räjäytys" }, Titles());
        Btn(1).onClick.Invoke();
        Assert.Equal(PlayState.Paused, director.state);
        Assert.False(buttons.activeInHierarchy);
        Assert.False(first.gameObject.activeSelf || Btn(1).gameObject.activeSelf);
    }

    (Text fi, Text en) LanguageSubtitles()
    {
        Text Line(string track, string text)
        {
            var t = Obj(track + "Text", scene).AddComponent<Text>();
            ((SubtitleClip)Track<SubtitleTrack>(track, t).CreateClip<SubtitleClip>().asset)._subtitleText = text;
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
        var mute = Obj("MuteTrack", scene).AddComponent<MuteTrack>();
        Assert.False(lines.muted);
        scene.SetActive(true);
        Host.Run(1f);

        Assert.Equal(new[] { false, true, false }, timeline.GetRootTracks().Select(t => t.muted));
        Assert.Equal(("Hei", ""), (fi.text, en.text));
        Assert.Equal(2.5, line.duration, 3);
        double time = director.time;
        mute.MuteGroup();
        Assert.Equal(time, director.time);
        Assert.Equal(PlayState.Playing, director.state);
    }

    [Fact]
    public void J9_EnglishMutesFinnishTracksAndFinnishLines()
    {
        Scene(Language.en);
        Assert.True(Track<LineTrack>("Lines").muted);
        timeline = ScriptableObject.CreateInstance<TimelineAsset>();
        director.playableAsset = timeline;
        var (fi, en) = LanguageSubtitles();
        Obj("LocalizationMute", scene).AddComponent<LocalizationMute>();
        scene.SetActive(true);
        Host.Run(0.5f);

        Assert.Equal(new[] { true, false }, timeline.GetRootTracks().Select(t => t.muted));
        Assert.Equal(("", "Hello"), (fi.text, en.text));
    }

    [Fact]
    public void J10_SubtitleClipsWriteTextWithClipWeightAsAlpha()
    {
        Scene();
        var text = Obj("Subtitle", scene).AddComponent<Text>();
        text.color = new Color(1, 0, 0, 1);
        var track = Track<SubtitleTrack>("Subtitles", text);
        TimelineClip Say(string s, double start)
        {
            var c = track.CreateClip<SubtitleClip>();
            ((SubtitleClip)c.asset)._subtitleText = s;
            c.start = start;
            c.duration = 1;
            return c;
        }
        var clips = new[] { Say("Hei", 0), Say("Moi", 1.5) };
        scene.SetActive(true);
        Host.Run(0.5f);
        Assert.Equal("Hei", text.text);
        Assert.Equal((1f, 1f, 1f, 1f), (text.color.r, text.color.g, text.color.b, text.color.a));
        Assert.Equal(new[] { "Hei", "Moi" }, clips.Select(c => c.displayName));

        Host.Run(0.7f);
        Assert.Equal(("Hei", 0f), (text.text, text.color.a));
        Host.Run(0.5f);
        Assert.Equal(("Moi", 1f), (text.text, text.color.a));
    }

    [Fact]
    public void J10_SubtitleTrackWithoutTextLogsAndPlaysOn()
    {
        Scene();
        ((SubtitleClip)Track<SubtitleTrack>("Subtitles").CreateClip<SubtitleClip>().asset)._subtitleText = "Hei";
        scene.SetActive(true);
        Host.Run(0.5f);

        Assert.NotEmpty(Host.Exceptions);
        Assert.All(Host.Exceptions, e => Assert.IsType<NullReferenceException>(e));
        Assert.Contains(Logs, l => l.type == LogType.Error);
        Assert.Equal(PlayState.Playing, director.state);
        Assert.True(director.time > 0.4);
        Host.Exceptions.Clear();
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
        Assert.Equal((1.0, 2.0), (current.CustomClipStart, current.Duration));
        Assert.NotSame(((TimeMachineClip)second.asset).TimeMachineBehaviour, current);
        repeat.SetStartTime();
        double start = director.time;
        Host.Run(0.5f);
        manager.PauseTimeline();
        repeat.Repeat();
        Assert.Equal(start, director.time);
        Assert.Equal(PlayState.Playing, director.state);
    }

    [Fact]
    public void J12_SkipJumpsToEndOfAudioClipUnderPlayhead()
    {
        Scene();
        var voice = Track<AudioTrack>("Voice");
        voice.CreateClip(Clip("a", 2));
        voice.CreateClip(Clip("b", 3));
        var skip = Obj("Skip", scene).AddComponent<SkipToNextPart>();
        scene.SetActive(true);
        Host.Run(0.5f);

        skip.Skip(Host.Context(InputActionPhase.Canceled));
        Assert.InRange(director.time, 0.4, 0.5);
        skip.Skip(Host.Context(InputActionPhase.Performed));
        Assert.Equal(2, director.time);
        Host.Step();
        skip.Skip(Host.Context(InputActionPhase.Performed));
        Assert.Equal(5, director.time);
        Host.Step();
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
            g.AddComponent<InteractableObject>();
            return g;
        }
        GameObject helmet = Gear("Helmet"), gloves = Gear("Gloves");
        var equipment = task.AddComponent<EquipmentTask>().Set("_helmet", helmet).Set("_gloves", gloves);
        var track = Track<EquipmentTrack>("Equipment", equipment);
        track.CreateMarker<EquipmentMarker>(0.2).equipment = Equipment.Helmet;
        track.CreateMarker<EquipmentMarker>(0.4).equipment = Equipment.FallProtection;
        Voice(1);
        scene.SetActive(true);
        Host.Run(0.3f);

        Assert.Equal(PlayState.Paused, director.state);
        Assert.Equal((true, false), (helmet.activeSelf, gloves.activeSelf));
        Assert.True(Source(sounds, "highlightSource").isPlaying);
        equipment.ContinueTimeline();
        Assert.False(helmet.activeSelf);
        Assert.Equal(PlayState.Playing, director.state);

        Host.Run(0.2f);
        Assert.Equal(PlayState.Paused, director.state);
        Assert.Equal((false, false), (helmet.activeSelf, gloves.activeSelf));
    }

    [Fact]
    public void J14_NotebookMarkerWritesNextLineAndNotesShowTask()
    {
        Scene();
        game.Set("currentTask", Task.Charging);
        var (book, lines) = Notebook(3);
        var track = NotebookTrack(book);
        track.CreateMarker<NotebookMarker>(0.2).NotebookMark = "_drilling";
        track.CreateMarker<NotebookMarker>(0.4).NotebookMark = "_scaling";
        scene.SetActive(true);
        Host.Run(0.5f);

        var children = book.transform.Cast<Transform>().ToList();
        bool[] Shown(string side) => children.Where(t => t.name.StartsWith(side)).Select(t => t.gameObject.activeSelf).ToArray();
        Assert.Equal(new[] { true, true, false }, Shown("Left"));
        Assert.Equal(new[] { false, false, true }, Shown("Right"));
        Assert.Equal("Panostus", children.Single(t => t.name == "Title").GetComponent<Text>().text);
        Assert.Equal(new[] { "-Poraus", "-Rusnaus", "" }, lines.Select(l => l.text));
        Assert.Equal(new[] { true, true, false }, lines.Select(l => l.gameObject.activeSelf));
    }

    [Fact]
    public void MarkerFlags_RetroactiveFiresOnLateStart_TriggerOnceFiresOnce()
    {
        Scene();
        var (book, lines) = Notebook(5);
        var track = NotebookTrack(book);
        void Note(string text, double time, bool retroactive = false, bool once = false) =>
            track.CreateMarker<NotebookMarker>(time).Set("notebookMark", text).Set("retroactive", retroactive).Set("emitOnce", once);
        Note("A", 0.2, retroactive: true);
        Note("B", 0.3);
        Note("C", 0.7);
        Note("D", 0.8, once: true);
        Voice(3);
        director.time = 0.5;
        scene.SetActive(true);
        Host.Run(0.45f);
        director.time = 0.5;
        Host.Run(0.45f);

        Assert.Equal(new[] { "-A", "-C", "-D", "-C", "" }, lines.Select(l => l.text));
    }

    [Fact]
    public void J15_OpenNotesTaskPausesAndNotesKeyTogglesAndResumes()
    {
        Scene();
        var task = Obj("OpenNotesTask", scene, active: false);
        task.AddComponent<OpenNotesTask>().Set("openNotesPanel", task);
        var player = Obj("Player", scene).AddComponent<PlayerController>();
        Action(0.5, true, Cmd(ActionCommandType.ContinueTimeline, "_drilling"));
        scene.SetActive(true);
        Host.Run(0.1f);
        task.SetActive(true);
        Host.Step();
        Assert.Equal(PlayState.Paused, director.state);
        Assert.Equal("menuOpen", CommonSound());

        var key = Host.Context(InputActionPhase.Started);
        player.OnOpenNotes(key);
        Assert.True(notes.enabled);
        player.OnOpenNotes(key);
        Assert.Equal((false, "menuClose", false), (notes.enabled, CommonSound(), task.activeSelf));
        Assert.Equal(PlayState.Playing, director.state);

        Host.Run(0.5f);
        GameObject panel = buttons.transform.parent.gameObject;
        Assert.True(panel.activeSelf);
        player.OnOpenNotes(key);
        Assert.Equal((true, false), (notes.enabled, panel.activeSelf));
        player.OnOpenNotes(key);
        Assert.Equal((false, true), (notes.enabled, panel.activeSelf));
        Assert.Equal(PlayState.Paused, director.state);
    }

    [Fact]
    public void J16_FadeMarkersFadeThePanelAndEndFadeOpensEndMenu()
    {
        Scene();
        var (_, image) = FlatFade();
        GameObject hud = Obj("Hud", scene), results = Obj("Results", scene, active: false);
        game.Set("gameEndHideObjects", new[] { hud, results }).Set("gameEndShowObjects", new[] { results });
        var track = Track<TimelineFadeTrack>("Fades", director.gameObject.AddComponent<TimelineFadeReceiver>());
        Fade(track, 0.5, TimelineFadeMarker.FadeType.FadeIn, 0.5f);
        Fade(track, 1.5, TimelineFadeMarker.FadeType.EndFade);
        scene.SetActive(true);
        Host.Run(0.3f);
        Assert.Equal(0f, image.color.a);

        Host.Run(0.45f);
        Assert.InRange(image.color.a, 0.3f, 0.7f);
        Host.Run(0.3f);
        Assert.Equal(1f, image.color.a);

        Host.Run(0.5f);
        Assert.Equal((true, false, true), (endMenu.activeSelf, hud.activeSelf, results.activeSelf));
        Assert.Equal("menuOpen", CommonSound());
    }

    [Fact]
    public void J17_MovementMarkerFadesAndMovesFlatPlayer()
    {
        Scene();
        var (_, image) = FlatFade();
        var player = Obj("Player", scene);
        var head = Obj("Head", player).AddComponent<Camera>();
        player.AddComponent<PlayerMovement>().Set("_camera", head);
        var move = Track<TimelineMovementTrack>("Moves", Obj("Mover", scene).AddComponent<TimelineMovementReceiver>())
            .CreateMarker<TimelineMovementMarker>(0.5);
        move.targetPos = new Vector3(4, 0, 2);
        move.targetRot = Quaternion.Euler(0, 90, 0);
        Voice(2);
        scene.SetActive(true);
        Host.Run(0.85f);
        Near(Vector3.zero, player.transform.position);
        Assert.Equal(1f, image.color.a);

        Host.Run(0.3f);
        Near(new Vector3(4, 0, 2), player.transform.position);
        Assert.Equal(90f, head.transform.eulerAngles.y, 2);
        Host.Run(0.5f);
        Assert.Equal(0f, image.color.a);
    }

    [Fact]
    public void J16_J17_InVrFadesUseTheMaterialAndMoveTheRig()
    {
        Scene();
        var material = new Material();
        Obj("VRFade", scene).AddComponent<VRScreenFade>().Set("_camera", Obj("Head", scene).AddComponent<Camera>()).Set("_fadeMaterial", material);
        var rig = Obj("XR Rig", scene);
        rig.AddComponent<VRMovement>();
        var receivers = Obj("Receivers", scene);
        var fades = Track<TimelineFadeTrack>("Fades", receivers.AddComponent<TimelineFadeReceiver>());
        Fade(fades, 0.5, TimelineFadeMarker.FadeType.FadeOut, 0.5f);
        Fade(fades, 2.5, TimelineFadeMarker.FadeType.EndFade);
        var move = Track<TimelineMovementTrack>("Moves", receivers.AddComponent<TimelineMovementReceiver>()).CreateMarker<TimelineMovementMarker>(1);
        move.targetPos = new Vector3(4, 0, 2);
        move.targetRot = Quaternion.Euler(0, 90, 0);
        scene.SetActive(true);
        game.IsInVR = true;
        Host.Run(0.8f);
        Assert.InRange(material.GetFloat("_Alpha"), 0.2f, 0.8f);

        Host.Run(1f);
        Near(new Vector3(4, 0, 2), rig.transform.position);
        Assert.Equal(90f, rig.transform.eulerAngles.y, 2);
        Host.Run(1f);
        Assert.True(endMenu.activeSelf);
        Assert.Equal(1f, material.GetFloat("_Alpha"));
    }

    [Fact]
    public void J18_HighlightHolesMarkerSetsMaskColorAndMask()
    {
        Scene();
        var decal = Obj("Holes", scene);
        var material = new Material();
        decal.AddComponent<DecalProjector>().material = material;
        var track = Track<HighlightHolesTrack>("Holes", decal.AddComponent<HighlightHoles>());
        Texture first = new Texture(), second = new Texture();
        var red = track.CreateMarker<HighlightHolesMarker>(0.2);
        red.color = new Color32(255, 0, 0, 255);
        red.newMask = first;
        var green = track.CreateMarker<HighlightHolesMarker>(0.4);
        green.color = new Color32(0, 255, 0, 255);
        green.SetNewMask = true;
        green.newMask = second;
        scene.SetActive(true);
        Assert.Equal(0f, material.GetColor("_MaskColor").a);

        Host.Run(0.3f);
        Assert.Equal((1f, 0f), (material.GetColor("_MaskColor").r, material.GetColor("_MaskColor").g));
        Assert.Null(material.GetTexture("_HighlightMask"));
        Assert.True(Source(sounds, "highlightSource").isPlaying);
        Host.Run(0.2f);
        Assert.Equal((0f, 1f), (material.GetColor("_MaskColor").r, material.GetColor("_MaskColor").g));
        Assert.Same(second, material.GetTexture("_HighlightMask"));
    }

    [Fact]
    public void J19_SalsaControlTrackHandsItsSalsaToEveryClip()
    {
        Scene();
        var salsa = Obj("Guide", scene).AddComponent<Salsa>();
        var bound = Track<SalsaControlTrack>("LipSync", salsa);
        var clips = new[] { bound.CreateClip<SalsaControl>(), bound.CreateClip<SalsaControl>() };
        var other = Track<SalsaControlTrack>("Unbound").CreateClip<SalsaControl>();
        scene.SetActive(true);
        Host.Step();

        Assert.All(clips, c => Assert.Same(salsa, ((SalsaControl)c.asset).template.trackBinding));
        Assert.Null(((SalsaControl)other.asset).template.trackBinding);
    }
}
