// Notes, task steps, menus, exam and test screens, player UI (J15, J26–J30, J33) in built scenes.
using System.Collections.Generic;
using System.Linq;
using Obdeto;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.Timeline;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test builds its scene through Training, NotesTaskScene or TestsScene, and those builders
/// fill these fields. Tests then read the fields directly, so they are null until the matching
/// builder has run.
/// </summary>
public class MenuTests : UnityTest
{
    GameObject scene, menu, end, prompt, examUI, exam, otherExam;
    PlayableDirector director;
    PlayerUI ui;
    EndMenu endMenu;
    Canvas notes;
    DialogueActionPanel panel;
    PlayerController pc;
    Text header;
    /// <summary>
    /// Maps a field name to the marker object made for it, so Shown can report which markers are
    /// visible; writing through the indexer means a repeated name replaces the earlier marker.
    /// </summary>
    readonly Dictionary<string, GameObject> marks = new();

    /// <summary>What the main menu leaves loaded; the MainMenu scene.</summary>
    public MenuTests()
    {
        // The MainMenu scene is registered under the name that every return-to-menu assertion
        // later expects from Active.
        Sounds();
        new GameObject("Localization").AddComponent<LocalizationManager>();
        Host.RegisterScene("MainMenu", () => Obj("MainMenu").SetActive(true));
    }

    static Button Btn(GameObject parent, string name, UnityEngine.Events.UnityAction click)
    {
        var b = Add<Button>(parent, name);
        b.onClick.AddListener(click);
        return b;
    }
    /// <summary>Clicks a visible button as the player does; returns the sound heard.</summary>
    string Click(string name)
    {
        // FindObjectsOfType skips inactive objects by default and First throws when nothing
        // matches, so a button inside a hidden container fails the test the same way an
        // unreachable button would fail a player.
        Button b = Object.FindObjectsOfType<Button>().First(x => x.name == name);
        Assert.True(b.interactable);
        b.onClick.Invoke();
        return Heard;
    }
    /// <summary>
    /// Handlers are driven with the Started phase; the notes test shows that a Performed press
    /// leaves the notes closed.
    /// </summary>
    static InputAction.CallbackContext Key => Host.Context(InputActionPhase.Started);
    static string Active => SceneManager.GetActiveScene().name;
    bool Playing => director.state == PlayState.Playing;
    /// <summary>
    /// Creates a child of the owner named after the field, inactive unless asked, records it in
    /// marks and assigns it to that field.
    /// </summary>
    void Mark(Component owner, string field, bool active = false) => owner.Set(field, marks[field] = Obj(field, owner.gameObject, active));
    /// <summary>
    /// Lists the keys of active markers joined by commas, so each assertion spells out exactly
    /// which markers are visible, in the order they were marked.
    /// </summary>
    string Shown => string.Join(",", marks.Where(m => m.Value.activeSelf).Select(m => m.Key));

    /// <summary>Training: timeline, player, player UI with notes, menus and dialogue.</summary>
    void Training()
    {
        scene = Obj("Training");
        var cam = Add<Camera>(scene, "Camera").transform;
        // The MainCamera tag makes this camera what Camera.main returns.
        cam.tag = "MainCamera";
        cam.position = new Vector3(0, 1.7f, 0);
        // Eye height 1.7 with a yaw of 90 degrees points the camera along +X; J33 expects the VR
        // player UI 2.5 m ahead of it, at (2.5, 1.7, 0).
        cam.rotation = Quaternion.Euler(0, 90, 0);
        Add<GameManager>(scene, "GameManager");
        var timeline = ScriptableObject.CreateInstance<TimelineAsset>();
        // A single 60-second clip gives the director content to play, so Playing can report
        // whether tasks paused or resumed it.
        timeline.CreateTrack<TimeMachineTrack>("Dialogue").CreateClip<TimeMachineClip>().duration = 60;
        director = Add<PlayableDirector>(scene, "Director");
        director.playableAsset = timeline;
        Add<TimelineManager>(scene, "TimelineManager").Set("currentDirector", director);
        pc = Add<PlayerController>(scene, "Player");
        var root = Obj("PlayerUI", scene);
        notes = Add<Canvas>(root, "Notes");
        // The notes start hidden, which is why every NotesState trace begins with False.
        notes.enabled = false;
        // The menu container starts inactive, and its Close, Exit and Return buttons are its
        // children, so Click cannot find them until the menu is opened.
        menu = Obj("InGameMenu", root, false);
        var inGame = menu.AddComponent<InGameMenu>().Set("container", menu);
        Btn(menu, "Close", inGame.CloseMenu);
        Btn(menu, "Exit", inGame.ExitGame);
        Btn(menu, "Return", inGame.ReturnToMenu);
        end = Obj("EndMenu", root, false);
        examUI = Obj("TestUI", root, false);
        // Both the end menu and the test UI start inactive; J28 expects StartTest to leave them as
        // "10", with the test UI shown and the end menu hidden.
        endMenu = end.AddComponent<EndMenu>().Set("examUI", examUI);
        panel = Add<DialogueActionPanel>(root, "Dialogue", false);
        // The inactive template holds an ActionButton with a Text title and a Button, the parts a
        // dialogue choice needs.
        var template = Obj("Template", panel.gameObject, false);
        template.AddComponent<ActionButton>().Set("titleText", template.AddComponent<Text>()).gameObject.AddComponent<Button>();
        panel.Set("_actionButtonTemplate", template).Set("_panelParentObject", panel.gameObject);
        ui = root.AddComponent<PlayerUI>().Set("_canvas", root.AddComponent<Canvas>()).Set("_ingameMenuContainer", menu).Set("_endGameContainer", end)
          .Set("_noteCanvas", notes).Set("_cameraTransform", cam).Set("_dialogueActionPanel", panel);
        // Activation comes after every field is assigned, so the scripts' startup code sees
        // complete wiring.
        scene.SetActive(true);
    }

    /// <summary>Training with a dialogue choice open and an OpenNotesTask started.</summary>
    void NotesTaskScene()
    {
        Training();
        // Opens a dialogue choice with one action, which is why the panel starts active in
        // NotesState.
        ui.SetDialogueActionPanel(new() { new ActionCommand { ActionCommandSO = ScriptableObject.CreateInstance<ActionCommandSO>().Set("line", "_drilling") } });
        var task = Add<OpenNotesTask>(scene, "NotesTask", false);
        prompt = Btn(task.gameObject, "OpenNotes", task.OpenNotesClicked).gameObject;
        // The task is created inactive and only switched on after its prompt field is set, so its
        // startup finds the prompt.
        task.Set("openNotesPanel", prompt).gameObject.SetActive(true);
        Host.Step();
    }

    /// <summary>
    /// Joins notes canvas enabled, dialogue panel active, prompt active, timeline playing and the
    /// last sound heard. For example, "False True True False menuOpen" means notes hidden, dialogue
    /// shown, prompt shown, timeline paused and the open sound played.
    /// </summary>
    string NotesState => $"{notes.enabled} {panel.gameObject.activeSelf} {prompt.activeSelf} {Playing} {Heard}";

    [Fact]
    public void J15_NotesTaskPausesAndNotesKeyTogglesNotesDialogueAndTimeline()
    {
        NotesTaskScene();
        // Starting the task leaves the notes closed, the dialogue and prompt shown and the
        // timeline paused.
        Assert.Equal("False True True False menuOpen", NotesState);
        pc.OnOpenNotes(Key);
        // The first key press opens the notes and hides the dialogue behind them.
        Assert.Equal("True False True False menuOpen", NotesState);
        pc.OnOpenNotes(Key);
        // The second press closes the notes, brings the dialogue back, removes the prompt and
        // resumes the timeline.
        Assert.Equal("False True False True menuClose", NotesState);
    }

    [Fact]
    public void Notes_PromptClosesOnlyWhileNotesAreClosed_AndOnlyAPressActs()
    {
        NotesTaskScene();
        // A Performed-phase context must not open the notes, because only the Started press acts.
        pc.OnOpenNotes(Host.Context(InputActionPhase.Performed));
        Assert.False(notes.enabled);
        pc.OnOpenNotes(Key);
        // With the notes already open, clicking the prompt leaves everything as it was, so the
        // prompt stays.
        Click("OpenNotes");
        Assert.Equal("True False True False menuOpen", NotesState);
        ui.CloseNotes();
        // CloseNotes hides the notes but keeps the dialogue hidden and the prompt shown, with the
        // timeline still paused.
        Assert.Equal("False False True False menuClose", NotesState);
        Click("OpenNotes");
        // Only now, with the notes closed, does the prompt click remove the prompt and resume the
        // timeline.
        Assert.Equal("False False False True menuClose", NotesState);
    }

    [Fact]
    public void J26_TaskStepsResumeTimelineSwapObjectsAndResetRocks()
    {
        Training();
        var tasks = Obj("Tasks", scene, false);
        tasks.AddComponent<ChargingPlanTask>().Set("startChargingButton", Add<Button>(tasks, "StartCharging")).Set("wrongPlanButton", Add<Button>(tasks, "WrongPlan"));
        GameObject fuse = Obj("Fuse", tasks, false), decal = Obj("Decal", tasks);
        var charging = tasks.AddComponent<Charging>().Set("fuse", fuse).Set("decal", decal);
        var drilling = tasks.AddComponent<Drilling>();
        // The three markers that start active must be hidden by EndDrilling, and the two marked
        // here as inactive must be shown; the field names are used as the component declares them.
        foreach (string f in "driftEndBare decal road".Split(' ')) Mark(drilling, f, true);
        foreach (string f in "dritfEndDrilled wetRoad".Split(' ')) Mark(drilling, f);
        var rock = Add<Rigidbody>(tasks, "Rock");
        rock.transform.position = new Vector3(1, 2, 3);
        var scaling = tasks.AddComponent<Scaling>().Set("rocks", new[] { rock.gameObject.AddComponent<ScalingRock>() });
        tasks.SetActive(true);
        Host.Step();
        foreach (string button in "StartCharging WrongPlan".Split(' '))
        {
            // Pausing before each click means that every button's own click has to resume the
            // timeline for the assertion to pass.
            director.Pause();
            Click(button);
            Assert.Equal("True buttonClick", $"{Playing} {Heard}");
        }
        charging.EndCharging();
        // "10" means the fuse is shown and the decal hidden after charging ends.
        Assert.Equal("10", On(fuse, decal));
        drilling.EndDrilling();
        Assert.Equal("dritfEndDrilled,wetRoad", Shown);
        rock.transform.position = new Vector3(4, 0, 0);
        scaling.ResetPositions();
        // The rock was moved away from (1, 2, 3); ResetPositions must put it back at that start
        // position and leave its body kinematic.
        Assert.Equal("(1.00, 2.00, 3.00) True", $"{rock.transform.position} {rock.isKinematic}");
    }

    [Fact]
    public void J27_MenuKeyTogglesInGameMenuAndItsButtons()
    {
        Training();
        Host.Step();
        pc.OnOpenMenu(Key);
        // The menu's Close button plays menuClose and hides the menu that the key opened.
        Assert.Equal("menuClose", Click("Close"));
        Assert.False(menu.activeSelf);
        pc.OnOpenMenu(Key);
        Assert.Equal("menuOpen", Heard);
        pc.OnOpenMenu(Key);
        Assert.False(menu.activeSelf);
        Assert.Equal("menuClose", Heard);
        pc.OnOpenMenu(Key);
        // With the menu reopened by the key, Exit plays buttonClick and asks the application to
        // quit.
        Assert.Equal("buttonClick", Click("Exit"));
        Assert.True(Host.QuitRequested);
        Click("Return");
        // SceneManager.LoadScene finishes on the next frame, so a step is needed before the active
        // scene changes.
        Host.Step();
        Assert.Equal("MainMenu", Active);
    }

    [Fact]
    public void UIFlatAndUIVR_ShowAndHideNotesAndMenu()
    {
        foreach (var type in new[] { typeof(UIFlat), typeof(UIVR) })
        {
            var root = Obj(type.Name);
            GameObject notesBox = Obj("Notes", root, false), menuBox = Obj("Menu", root, false);
            var c = root.AddComponent(type).Set("_notesContainer", notesBox).Set("_ingameMenuContainer", menuBox);
            // Each pair is On(notes, menu) after one call in sequence: OpenNotes gives "10",
            // OpenIngameMenu "11", CloseNotes "01" and CloseIngameMenu "00". GetMethod finds only
            // public methods, so both UI types must expose these by name.
            Assert.Equal("10 11 01 00", string.Join(" ", "OpenNotes OpenIngameMenu CloseNotes CloseIngameMenu".Split(' ')
                .Select(m => { type.GetMethod(m).Invoke(c, null); return On(notesBox, menuBox); })));
        }
    }

    [Fact]
    public void J28_EndMenuStartsTestLoadsNamedSceneAndReturnsToMainMenu()
    {
        // Registering Drilling with the Training builder means loading that name builds the
        // training scene and fills ui and endMenu.
        Host.RegisterScene("Drilling", Training);
        Host.LoadScene("Drilling");
        ui.OpenEndGameMenu();
        endMenu.StartTest();
        Assert.Equal("10", On(examUI, end));
        // Unity's overloaded == treats a destroyed component as null, so the reference kept from
        // the first load proves that loading the scene again replaced the old player UI.
        var first = ui;
        endMenu.LoadScene("Drilling");
        Assert.Equal("buttonClick", Heard);
        Host.Step();
        Assert.True(first == null);
        endMenu.ReturnToMenu();
        Host.Step();
        Assert.Equal("MainMenu", Active);
    }

    /// <summary>Tests scene: exam UI, a drilling exam of a text and an image question.</summary>
    void TestsScene()
    {
        // Shown reads every entry, so marks from an earlier build would leak into its results.
        marks.Clear();
        scene = Obj("Tests");
        Add<GameManager>(scene, "GameManager");
        Add<PlayerMovement>(scene, "Player");
        examUI = Obj("ExamUI", scene, false);
        var examScript = examUI.AddComponent<ExamUI>();
        otherExam = Obj("SurveyingExam", examUI, false);
        exam = Obj("DrillingExam", examUI, false);
        var text = Add<TextExamQuestion>(exam, "TextQuestion");
        var answers = Obj("Answers", text.gameObject);
        Obj("Question", answers);
        var image = Add<ImageExamQuestion>(exam, "ImageQuestion");
        var images = Obj("Images", image.gameObject);
        foreach (int i in new[] { 1, 2, 3 })
        {
            // A foreach variable is fresh on each pass, so each lambda keeps its own i;
            // SelectAnswer receives a zero-based index, for example 1 for T2.
            var option = Btn(answers, "T" + i, () => text.SelectAnswer(i - 1));
            text.Set("option" + i, option.gameObject.AddComponent<Text>()).Set("button" + i, option);
            image.Set("image" + i, Btn(images, "Image" + i, () => image.SelectAnswer(i - 1))).Set("button" + i, Add<Button>(image.gameObject, "Pick" + i));
        }
        // Names starting with img belong to the image question and the rest to the text question;
        // all are created hidden.
        foreach (string f in "select1 select2 select3 correct1 incorrect2 incorrect3 imgSelect1 imgSelect2 imgSelect3 imgCorrect imgIncorrect1 imgIncorrect2".Split(' '))
            Mark(f.StartsWith("img") ? image : text, f);
        examScript.Set("headerText", header = Add<Text>(examUI, "Header")).Set("surveyingExam", otherExam.AddComponent<Exam>())
            .Set("drillingExam", exam.AddComponent<Exam>().Set("examQuestions", new ExamQuestion[] { text, image }))
            .Set("buttonCheck", marks["Check"] = Btn(examUI, "Check", examScript.CheckAnswers).gameObject)
            .Set("buttonNext", Btn(examUI, "Next", () => examScript.Next("Tests")).gameObject);
        Btn(examUI, "ReturnToMenu", examScript.ReturnToMenu);
        Add<ExamHandler>(scene, "ExamHandler").Set("examUI", examScript);
        scene.SetActive(true);
    }

    /// <summary>Drilling chosen in ExamControl, Tests loaded till the exam shows.</summary>
    void OpenDrillingExam()
    {
        Host.RegisterScene("Tests", TestsScene);
        // The ExamControl is created outside the Tests scene and chooses Drilling before the load,
        // so the loaded exam UI can pick the drilling exam.
        new GameObject("ExamControl").AddComponent<ExamControl>().SelectedExam = Task.Drilling;
        SceneManager.LoadScene("Tests");
        // Three frames at 60 fps let the scene load and the exam show.
        Host.Run(3 / 60f);
    }

    /// <summary>
    /// Names the children of the question's first child in sibling order, which shows how the
    /// options were arranged; for the text question that first child is Answers, which also holds
    /// Question.
    /// </summary>
    string Order<T>() where T : ExamQuestion => string.Join(",", exam.GetComponentInChildren<T>().transform.GetChild(0).Cast<Transform>().Select(t => t.name));

    [Fact]
    public void J29_TestsSceneOpensExamOfSelectedTask()
    {
        OpenDrillingExam();
        // "110" means the exam UI and the drilling exam are shown and the surveying exam is
        // hidden; the header is set and player movement is locked.
        Assert.Equal("110 Poraus True", $"{On(examUI, exam, otherExam)} {header.text} {Object.FindObjectOfType<PlayerMovement>()._lockMovement}");
        // The options have been rearranged from T1,T2,T3, while Question stays first.
        Assert.Equal("Question,T2,T3,T1", Order<TextExamQuestion>());
        Assert.Equal("buttonClick", Click("T2"));
        // Choosing T2 shows only its selection marker and reveals the Check button.
        Assert.Equal("select2,Check", Shown);
        Click("Check");
        // The wrong text answer shows the marker for the correct option and for the chosen one.
        // The unanswered image question shows all three of its markers, and Check is hidden again.
        Assert.Equal("correct1,incorrect2,imgCorrect,imgIncorrect1,imgIncorrect2", Shown);
        Click("Next");
        Host.Run(3 / 60f);
        // Next reloads Tests, and after three frames only Check is marked visible, so the earlier
        // answers are gone.
        Assert.Equal("Check", Shown);
        // ReturnToMenu plays menuClose.
        Assert.Equal("menuClose", Click("ReturnToMenu"));
        Host.Step();
        Assert.Equal("MainMenu", Active);
    }

    [Fact]
    public void ExamQuestions_NoTextAnswerShowsEveryMarker_ImageChoiceItsOwn()
    {
        OpenDrillingExam();
        Assert.Equal("Image2,Image3,Image1", Order<ImageExamQuestion>());
        Click("Image1");
        Assert.Equal("imgSelect1,Check", Shown);
        Click("Image3");
        // Choosing Image3 after Image1 replaces the first selection marker instead of adding a
        // second.
        Assert.Equal("imgSelect3,Check", Shown);
        Click("Check");
        // With no text answer, every text marker is shown; the image choice shows the correct
        // marker and only the marker for the chosen image.
        Assert.Equal("correct1,incorrect2,incorrect3,imgCorrect,imgIncorrect2", Shown);
    }

    /// <summary>TestUI over text question Q1 and image question Q2, run until built.</summary>
    static TestObject[] TestScreen(string[] answers, int images)
    {
        var root = Obj("TestScreen");
        var container = Obj("Container", root);
        // The template TestObject sits under root, not under container, and starts inactive, so
        // the returned list holds only the built questions.
        var t = Add<TestObject>(root, "TestObject", false);
        var go = t.gameObject;
        t.questionText = Add<Text>(go, "Question");
        t.textButtonContainer = Obj("Texts", go);
        t.imageButtonContainer = Obj("Images", go);
        for (int i = 1; i <= 3; i++)
        {
            var b = Add<Button>(t.textButtonContainer, "Text" + i);
            t.Set("textButton" + i, b).Set("textButton_text" + i, Add<Text>(b.gameObject, "Label"))
             .Set("imageButton" + i, Add<Image>(t.imageButtonContainer, "Image" + i).gameObject.AddComponent<Button>());
        }
        foreach (string f in "correctMarker incorrectMarker1 incorrectMarker2 correctMarkerImage incorrectMarkerImage1 incorrectMarkerImage2".Split(' ')) t.Set(f, Obj(f, go, false));
        // Two entries: Q1 uses the given text answers, and Q2 uses images named img1 and up, as
        // many as the images argument asks for.
        root.AddComponent<TestUI>().Set("container", container).Set("testObject", ScriptableObject.CreateInstance<TestObjectSO>().Set("answers", new TestObjectStruct[] {
            new() { question = "Q1", answers = answers }, new() { question = "Q2", useImages = true, answerImages = Enumerable.Range(1, images).Select(i => new Sprite { name = "img" + i }).ToArray() } }))
            .Set("testObjectBase", go).Set("endButtonsContainer", Obj("EndButtons", container));
        root.SetActive(true);
        // Two frames at 60 fps give TestUI time to build the questions.
        Host.Run(2 / 60f);
        return container.GetComponentsInChildren<TestObject>();
    }

    /// <summary>
    /// One digit per object in argument order, 1 for active and 0 for inactive; for example,
    /// On(examUI, end) gives "10".
    /// </summary>
    static string On(params GameObject[] g) => string.Concat(g.Select(o => o.activeSelf ? 1 : 0));
    /// <summary>Question, shown text/image boxes and third buttons, answers, images.</summary>
    static string Built(TestObject t) => $"{t.questionText.text} {On(t.textButtonContainer, t.imageButtonContainer, t.textButton3.gameObject, t.imageButton3.gameObject)} " +
        $"{t.textButton_text1.text},{t.textButton_text2.text},{t.textButton_text3.text} {t.imageButton2.image.sprite?.name},{t.imageButton3.image.sprite?.name}";

    [Fact]
    public void J30_TestUIBuildsOneQuestionPerEntryFromTheTemplate()
    {
        var q = TestScreen(new[] { "yes", "no", "maybe" }, 2);
        // With two images the second question's third image button is hidden and only image 2 gets
        // a sprite.
        Assert.Equal(new[] { "Q1 1011 yes,no,maybe ,", "Q2 0100 ,, img2," }, q.Select(Built));
        // The end buttons move to index 2, after the two built questions.
        Assert.Equal("EndButtons", q[0].transform.parent.GetChild(2).name);
        q[0].textButton2.onClick.Invoke();
        // Choosing the second text answer shows the correct marker and the first incorrect marker.
        Assert.Equal("110", On(q[0].correctMarker, q[0].incorrectMarker1, q[0].incorrectMarker2));
        // After an answer, every button of that question is disabled, image buttons included.
        Assert.False(q[0].textButton1.interactable || q[0].imageButton3.interactable);
        // The second question is untouched by the first question's answer.
        Assert.Equal("0", On(q[1].correctMarker));
    }

    [Fact]
    public void TestUI_TwoTextAnswersHideTheThird_ThreeImagesShowAll_RightAnswerOnlyMarksCorrect()
    {
        var q = TestScreen(new[] { "yes", "no" }, 3);
        // With only two text answers the third text button is hidden; with three images the third
        // image button is shown and images 2 and 3 get sprites.
        Assert.Equal(new[] { "Q1 1000 yes,no, ,", "Q2 0111 ,, img2,img3" }, q.Select(Built));
        q[1].imageButton1.onClick.Invoke();
        // Choosing image 1 shows only the correct image marker.
        Assert.Equal("100", On(q[1].correctMarkerImage, q[1].incorrectMarkerImage1, q[1].incorrectMarkerImage2));
    }

    [Fact]
    public void J33_PlayerUIAndSpeechUIPlaceThemselvesForVRAndDesktop()
    {
        Training();
        GameManager.Instance.IsInVR = true;
        var head = Obj("Head", scene).transform;
        // J33 expects the speech bubble at (0, 2.75, 3), which is 1.25 m above this head position.
        head.position = new Vector3(0, 1.5f, 3);
        var bubble = new GameObject("Speech", typeof(RectTransform), typeof(Canvas));
        Image subtitles = Add<Image>(bubble, "Panel"), icon = Add<Image>(bubble, "Icon");
        var outline = Add<Outline>(bubble, "Outline");
        outline.enabled = false;
        bubble.AddComponent<SpeechUI>().Set("_subtitlePanel", subtitles).Set("_speechIcon", icon).Set("target", head)
            .Set("_outline", outline).Set("containerTransform", bubble.transform);
        Host.Step();
        string State() => $"{ui.transform.localScale.x} {bubble.transform.position} {ui.GetComponent<Canvas>().renderMode} {bubble.GetComponent<Canvas>().renderMode} {outline.enabled} {subtitles.enabled} {icon.enabled}";
        // With the camera at (0, 1.7, 0) facing +X, the VR player UI sits 2.5 m ahead of it at
        // (2.5, 1.7, 0).
        Assert.True(Vector3.Distance(new Vector3(2.5f, 1.7f, 0), ui.transform.position) < 0.005f);
        // In VR both canvases are world space, the player UI is scaled to 0.002, and the outline
        // is on while the subtitle panel and icon are off.
        Assert.Equal("0.002 (0.00, 2.75, 3.00) WorldSpace WorldSpace True False False", State());
        GameManager.Instance.IsInVR = false;
        Host.Step();
        // On desktop both canvases are overlays, the scale is 1, the bubble is at the origin, and
        // the outline is off while the panels are on.
        Assert.Equal("1 (0.00, 0.00, 0.00) ScreenSpaceOverlay ScreenSpaceOverlay False True True", State());
        ui.OpenEndGameMenu();
        Host.Step();
        // Opening the end-game menu hides the speech bubble.
        Assert.False(bubble.activeSelf);
    }
}
