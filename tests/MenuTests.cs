// Notes, task steps, menus, exam and test screens, player UI (J15, J26–J30, J33) in built scenes.
using System.Collections.Generic;
using System.Linq;
using Obdeto;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.Timeline;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class MenuTests : UnityTest
{
    UISoundManager snd;
    GameObject scene, menu, end, examUI, exam, otherExam;
    PlayableDirector director;
    PlayerUI ui;
    Canvas notes;
    DialogueActionPanel panel;
    PlayerController pc;
    Text header;
    readonly Dictionary<string, GameObject> marks = new Dictionary<string, GameObject>();

    static T Add<T>(GameObject parent, string name, bool active = true) where T : Component => Obj(name, parent, active).AddComponent<T>();
    static Button Btn(GameObject parent, string name, UnityAction click)
    {
        var b = Add<Button>(parent, name);
        b.onClick.AddListener(click);
        return b;
    }
    /// <summary>Clicks the visible button of that name, as the player does.</summary>
    static void Click(string name)
    {
        Button b = Object.FindObjectsOfType<Button>().First(x => x.name == name);
        Assert.True(b.interactable);
        b.onClick.Invoke();
    }
    static InputAction.CallbackContext Key => Host.Context(InputActionPhase.Started);
    string Heard => Source(snd, "commonUISource").clip.name;
    bool Playing => director.state == PlayState.Playing;
    void Mark(Component owner, string field) => owner.Set(field, marks[field] = Obj(field, owner.gameObject, false));
    string Shown => string.Join(",", marks.Where(m => m.Value.activeSelf).Select(m => m.Key));
    static GameObject Localization()
    {
        var loc = Obj("Localization");
        loc.AddComponent<LocalizationManager>();
        return loc;
    }
    static void MainMenuScene() => Host.RegisterScene("MainMenu", () => Obj("MainMenu").SetActive(true));

    /// <summary>Training scene: timeline, player, player UI with notes, menus, dialogue panel.</summary>
    void Training()
    {
        if (snd == null) snd = Sounds();
        var loc = Localization();
        scene = Obj("Training");
        var camera = Add<Camera>(scene, "Camera");
        camera.tag = "MainCamera";
        var cam = camera.transform;
        cam.position = new Vector3(0, 1.7f, 0);
        cam.rotation = Quaternion.Euler(0, 90, 0);
        Add<GameManager>(scene, "GameManager");
        director = Add<PlayableDirector>(scene, "Director");
        var timeline = ScriptableObject.CreateInstance<TimelineAsset>();
        timeline.CreateTrack<TimeMachineTrack>("Dialogue").CreateClip<TimeMachineClip>().duration = 60;
        director.playableAsset = timeline;
        Add<TimelineManager>(scene, "TimelineManager").Set("currentDirector", director).Set("directorList", new[] { director });
        var player = Obj("Player", scene);
        player.AddComponent<PlayerMovement>().Set("_camera", camera);
        pc = player.AddComponent<PlayerController>().Set("_camera", camera);

        ui = Add<PlayerUI>(scene, "PlayerUI");
        notes = Add<Canvas>(ui.gameObject, "Notes");
        notes.enabled = false;
        menu = Obj("InGameMenu", ui.gameObject, false);
        var inGame = menu.AddComponent<InGameMenu>().Set("container", menu);
        Btn(menu, "Close", inGame.CloseMenu);
        Btn(menu, "Exit", inGame.ExitGame);
        Btn(menu, "Return", inGame.ReturnToMenu);
        end = Obj("EndMenu", ui.gameObject, false);
        examUI = Obj("TestUI", ui.gameObject, false);
        var endMenu = end.AddComponent<EndMenu>().Set("examUI", examUI);
        Btn(end, "MainMenu", endMenu.ReturnToMenu);
        Btn(end, "Drilling", () => endMenu.LoadScene("Drilling"));
        Btn(end, "Test", endMenu.StartTest);
        panel = Add<DialogueActionPanel>(ui.gameObject, "Dialogue", false);
        var template = Add<ActionButton>(panel.gameObject, "Template", false);
        template.gameObject.AddComponent<Button>();
        template.Set("titleText", Add<Text>(template.gameObject, "Title"));
        panel.Set("_actionButtonTemplate", template.gameObject).Set("_panelParentObject", Obj("Buttons", panel.gameObject));
        ui.Set("_canvas", ui.gameObject.AddComponent<Canvas>()).Set("_ingameMenuContainer", menu).Set("_endGameContainer", end)
          .Set("_noteCanvas", notes).Set("_cameraTransform", cam).Set("_dialogueActionPanel", panel);
        loc.SetActive(true);
        scene.SetActive(true);
    }

    /// <summary>Training scene with a dialogue choice open and an OpenNotesTask started.</summary>
    GameObject NotesTaskScene()
    {
        Training();
        Host.Step();
        var line = ScriptableObject.CreateInstance<ActionCommandSO>();
        line.Line = "_drilling";
        ui.SetDialogueActionPanel(new List<ActionCommand> { new ActionCommand { ActionType = ActionCommandType.ContinueTimeline, ActionCommandSO = line } });
        var task = Add<OpenNotesTask>(scene, "NotesTask", false);
        var prompt = Obj("OpenNotesPrompt", task.gameObject);
        Btn(prompt, "OpenNotes", task.OpenNotesClicked);
        task.Set("openNotesPanel", prompt).gameObject.SetActive(true);
        Host.Step();
        return prompt;
    }

    [Fact]
    public void J15_NotesTaskPausesAndNotesKeyTogglesNotesDialogueAndTimeline()
    {
        var prompt = NotesTaskScene();
        Assert.False(Playing);
        Assert.Equal("menuOpen", Heard);
        Assert.True(panel.gameObject.activeSelf);

        pc.OnOpenNotes(Key);
        Assert.True(notes.isActiveAndEnabled);
        Assert.False(panel.gameObject.activeSelf);
        Assert.False(Playing);

        pc.OnOpenNotes(Key);
        Assert.False(notes.enabled);
        Assert.True(panel.gameObject.activeSelf);
        Assert.False(prompt.activeInHierarchy);
        Assert.Equal("menuClose", Heard);
        Assert.True(Playing);
    }

    [Fact]
    public void Notes_PromptClosesOnlyWhileNotesAreClosed_AndOnlyAPressActs()
    {
        var prompt = NotesTaskScene();
        pc.OnOpenNotes(Host.Context(InputActionPhase.Performed));
        Assert.False(notes.enabled);

        pc.OnOpenNotes(Key);
        Click("OpenNotes");
        Assert.True(prompt.activeSelf);
        Assert.False(Playing);

        ui.CloseNotes();
        Assert.Equal("menuClose", Heard);
        Click("OpenNotes");
        Assert.False(prompt.activeSelf);
        Assert.True(Playing);
    }

    [Fact]
    public void J26_TaskStepsResumeTimelineSwapObjectsAndResetRocks()
    {
        Training();
        var tasks = Obj("Tasks", scene, false);
        tasks.AddComponent<ChargingPlanTask>().Set("startChargingButton", Add<Button>(tasks, "StartCharging")).Set("wrongPlanButton", Add<Button>(tasks, "WrongPlan"));
        GameObject fuse = Obj("Fuse", tasks, false), decal = Obj("Decal", tasks);
        tasks.AddComponent<Charging>().Set("fuse", fuse).Set("decal", decal);
        var drilling = tasks.AddComponent<Drilling>();
        bool[] before = { true, false, true, true, false };
        var drift = "driftEndBare dritfEndDrilled decal road wetRoad".Split(' ').Select((f, i) => { var o = Obj(f, tasks, before[i]); drilling.Set(f, o); return o; }).ToArray();
        var rock = Add<ScalingRock>(tasks, "Rock");
        var body = rock.gameObject.AddComponent<Rigidbody>();
        rock.transform.position = new Vector3(1, 2, 3);
        tasks.AddComponent<Scaling>().Set("rocks", new[] { rock });
        tasks.SetActive(true);
        Host.Step();

        foreach (string button in new[] { "StartCharging", "WrongPlan" })
        {
            TimelineManager.Instance.PauseTimeline();
            Click(button);
            Assert.True(Playing);
            Assert.Equal("buttonClick", Heard);
        }
        tasks.GetComponent<Charging>().EndCharging();
        Assert.True(fuse.activeSelf && !decal.activeSelf);
        tasks.GetComponent<Drilling>().EndDrilling();
        Assert.Equal(before.Select(b => !b), drift.Select(o => o.activeSelf));
        rock.transform.position = new Vector3(4, 0, 0);
        tasks.GetComponent<Scaling>().ResetPositions();
        Assert.Equal("(1.00, 2.00, 3.00)", rock.transform.position.ToString());
        Assert.True(body.isKinematic);
    }

    [Fact]
    public void J27_MenuKeyTogglesInGameMenuAndItsButtons()
    {
        MainMenuScene();
        Training();
        Host.Step();
        pc.OnOpenMenu(Key);
        Assert.True(menu.activeSelf);
        Click("Close");
        Assert.False(menu.activeSelf);
        Assert.Equal("menuClose", Heard);
        pc.OnOpenMenu(Key);
        Assert.Equal("menuOpen", Heard);
        pc.OnOpenMenu(Key);
        Assert.False(menu.activeSelf);
        Assert.Equal("menuClose", Heard);

        pc.OnOpenMenu(Key);
        Click("Exit");
        Assert.True(Host.QuitRequested);
        Assert.Equal("buttonClick", Heard);
        Click("Return");
        Host.Step();
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.True(ui == null);
    }

    [Fact]
    public void UIFlatAndUIVR_ShowAndHideNotesAndMenu()
    {
        foreach (var type in new[] { typeof(UIFlat), typeof(UIVR) })
        {
            var root = Obj(type.Name);
            GameObject notesBox = Obj("Notes", root, false), menuBox = Obj("Menu", root, false);
            var c = root.AddComponent(type).Set("_notesContainer", notesBox).Set("_ingameMenuContainer", menuBox);
            root.SetActive(true);
            var after = "OpenNotes OpenIngameMenu CloseNotes CloseIngameMenu".Split(' ')
                .Select(m => { type.GetMethod(m).Invoke(c, null); return $"{notesBox.activeSelf}/{menuBox.activeSelf}"; });
            Assert.Equal("True/False True/True False/True False/False", string.Join(" ", after));
            root.SetActive(false);
        }
    }

    [Fact]
    public void J28_EndMenuStartsTestLoadsNamedSceneAndReturnsToMainMenu()
    {
        MainMenuScene();
        Host.RegisterScene("Drilling", Training);
        Host.LoadScene("Drilling");
        Host.Step();
        ui.OpenEndGameMenu();
        Click("Test");
        Assert.True(examUI.activeSelf && !end.activeSelf);
        Assert.Equal("menuOpen", Heard);

        var first = ui;
        ui.OpenEndGameMenu();
        Click("Drilling");
        Assert.Equal("buttonClick", Heard);
        Host.Step();
        Assert.True(first == null && ui != null);
        Assert.Equal("Drilling", SceneManager.GetActiveScene().name);

        ui.OpenEndGameMenu();
        Click("MainMenu");
        Host.Step();
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    /// <summary>Tests scene: exam UI (inactive), a text and an image question in the drilling exam.</summary>
    void TestsScene()
    {
        marks.Clear();
        var loc = Localization();
        scene = Obj("Tests");
        Add<GameManager>(scene, "GameManager");
        Add<PlayerMovement>(scene, "Player").Set("_camera", Add<Camera>(scene, "Camera"));
        examUI = Obj("ExamUI", scene, false);
        var examScript = examUI.AddComponent<ExamUI>();
        otherExam = Obj("SurveyingExam", examUI, false);
        exam = Obj("DrillingExam", examUI, false);

        var text = Add<TextExamQuestion>(exam, "TextQuestion");
        var answers = Obj("Answers", text.gameObject);
        text.Set("textAnswers", answers).Set("question", Add<Text>(answers, "Question"));
        var image = Add<ImageExamQuestion>(exam, "ImageQuestion");
        var images = Obj("Images", image.gameObject);
        image.Set("imageAnswers", images);
        for (int i = 1; i <= 3; i++)
        {
            int value = i - 1;
            var option = Btn(answers, "T" + i, () => text.SelectAnswer(value));
            text.Set("option" + i, option.gameObject.AddComponent<Text>()).Set("button" + i, option);
            image.Set("image" + i, Btn(images, "Image" + i, () => image.SelectAnswer(value))).Set("button" + i, Btn(image.gameObject, "Pick" + i, () => image.SelectAnswer(value)));
        }
        foreach (string f in "select1 select2 select3 correct1 incorrect2 incorrect3".Split(' ')) Mark(text, f);
        foreach (string f in "imgSelect1 imgSelect2 imgSelect3 imgCorrect imgIncorrect1 imgIncorrect2".Split(' ')) Mark(image, f);
        exam.AddComponent<Exam>().Set("examQuestions", new ExamQuestion[] { text, image });

        header = Add<Text>(examUI, "Header");
        examScript.Set("headerText", header).Set("questionContainer", exam.transform)
            .Set("surveyingExam", otherExam.AddComponent<Exam>()).Set("drillingExam", exam.GetComponent<Exam>())
            .Set("buttonCheck", Btn(examUI, "Check", examScript.CheckAnswers).gameObject)
            .Set("buttonNext", Btn(examUI, "Next", () => examScript.Next("Tests")).gameObject);
        Btn(examUI, "ReturnToMenu", examScript.ReturnToMenu);
        Add<ExamHandler>(scene, "ExamHandler").Set("examUI", examScript);
        loc.SetActive(true);
        scene.SetActive(true);
    }

    /// <summary>Drilling chosen in ExamControl, Tests loaded and run until the exam shows.</summary>
    void OpenDrillingExam()
    {
        snd = Sounds();
        MainMenuScene();
        Host.RegisterScene("Tests", TestsScene);
        var control = Obj("ExamControl").AddComponent<ExamControl>();
        control.gameObject.SetActive(true);
        control.SelectedExam = Task.Drilling;
        SceneManager.LoadScene("Tests");
        Host.Run(3 / 60f);
    }

    static string Order(GameObject container) => string.Join(",", container.transform.Cast<Transform>().Select(t => t.name));

    [Fact]
    public void J29_TestsSceneOpensExamOfSelectedTask()
    {
        OpenDrillingExam();
        Assert.True(examUI.activeSelf && exam.activeSelf && !otherExam.activeSelf);
        Assert.Equal("Poraus", header.text);
        Assert.True(Object.FindObjectOfType<PlayerMovement>()._lockMovement);
        var answers = exam.GetComponentInChildren<TextExamQuestion>().transform.GetChild(0).gameObject;
        Assert.StartsWith("Question,", Order(answers));
        Assert.NotEqual("Question,T1,T2,T3", Order(answers));

        Click("T2");
        Assert.Equal("select2", Shown);
        Assert.Equal("buttonClick", Heard);
        Click("Check");
        Assert.Equal("correct1,incorrect3,imgCorrect,imgIncorrect1,imgIncorrect2", Shown);
        Assert.False(Object.FindObjectsOfType<Button>().Any(b => b.name == "Check"));

        Click("Next");
        Host.Run(3 / 60f);
        Assert.Equal("Tests", SceneManager.GetActiveScene().name);
        Click("ReturnToMenu");
        Assert.Equal("menuClose", Heard);
        Host.Step();
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ExamQuestions_NoTextAnswerShowsEveryMarker_ImageChoiceItsOwn()
    {
        OpenDrillingExam();
        Assert.NotEqual("Image1,Image2,Image3", Order(exam.GetComponentInChildren<ImageExamQuestion>().transform.GetChild(0).gameObject));
        Click("Image1");
        Assert.Equal("imgSelect1", Shown);
        Click("Pick3");
        Assert.Equal("imgSelect3", Shown);
        Click("Check");
        Assert.Equal("correct1,incorrect2,incorrect3,imgCorrect,imgIncorrect2", Shown);
    }

    static (TestObject template, TestObject[] questions) TestScreen(params TestObjectStruct[] entries)
    {
        var so = ScriptableObject.CreateInstance<TestObjectSO>();
        so.answers = entries.ToList();
        var root = Obj("TestScreen");
        var container = Obj("Container", root);
        var endButtons = Obj("EndButtons", container);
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
        foreach (string f in "correctMarker incorrectMarker1 incorrectMarker2 correctMarkerImage incorrectMarkerImage1 incorrectMarkerImage2".Split(' '))
            t.Set(f, Obj(f, go, false));
        Add<TestUI>(root, "TestUI").Set("container", container).Set("testObject", so).Set("testObjectBase", go).Set("endButtonsContainer", endButtons);
        root.SetActive(true);
        Host.Run(2 / 60f);
        return (t, container.GetComponentsInChildren<TestObject>());
    }

    static string On(params GameObject[] g) => string.Concat(g.Select(o => o.activeSelf ? 1 : 0));
    static Sprite[] Sprites(int n) => Enumerable.Range(1, n).Select(i => new Sprite { name = "img" + i }).ToArray();

    [Fact]
    public void J30_TestUIBuildsOneQuestionPerEntryFromTheTemplate()
    {
        var pics = Sprites(2);
        var (template, q) = TestScreen(
            new TestObjectStruct { question = "Q1", answers = new[] { "yes", "no", "maybe" } },
            new TestObjectStruct { question = "Q2", useImages = true, answerImages = pics });
        Assert.Equal(new[] { "Q1", "Q2" }, q.Select(x => x.questionText.text));
        Assert.Equal("EndButtons", q[0].transform.parent.GetChild(2).name);
        Assert.Equal("101", On(q[0].textButtonContainer, q[0].imageButtonContainer, q[0].textButton3.gameObject));
        Assert.Equal("010", On(q[1].textButtonContainer, q[1].imageButtonContainer, q[1].imageButton3.gameObject));
        Assert.Equal("yes,no,maybe", string.Join(",", q[0].textButton_text1.text, q[0].textButton_text2.text, q[0].textButton_text3.text));
        Assert.Same(pics[1], q[1].imageButton2.image.sprite);
        Assert.Contains(q[0].textButton1, q[0].GetComponentsInChildren<Button>());

        q[0].textButton2.onClick.Invoke();
        Assert.Equal("110", On(q[0].correctMarker, q[0].incorrectMarker1, q[0].incorrectMarker2));
        Assert.False(q[0].textButton1.interactable || q[0].imageButton3.interactable);
        Assert.Equal("00", On(q[1].correctMarker, template.correctMarker));
        Assert.True(q[1].imageButton1.interactable);
    }

    [Fact]
    public void TestUI_TwoTextAnswersHideTheThird_ThreeImagesShowAll_RightAnswerOnlyMarksCorrect()
    {
        var pics = Sprites(3);
        var (_, q) = TestScreen(
            new TestObjectStruct { question = "Q1", answers = new[] { "yes", "no" } },
            new TestObjectStruct { question = "Q2", useImages = true, answerImages = pics });
        Assert.True(!q[0].textButton3.gameObject.activeSelf && q[0].textButton_text3.text == "" && q[1].imageButton3.gameObject.activeSelf);
        Assert.Same(pics[2], q[1].imageButton3.image.sprite);
        q[1].imageButton1.onClick.Invoke();
        Assert.Equal("100", On(q[1].correctMarkerImage, q[1].incorrectMarkerImage1, q[1].incorrectMarkerImage2));
    }

    [Fact]
    public void J33_PlayerUIAndSpeechUIPlaceThemselvesForVRAndDesktop()
    {
        Training();
        GameManager.Instance.IsInVR = true;
        var head = Obj("Head");
        head.transform.position = new Vector3(0, 1.5f, 3);
        var bubble = Obj("Speech");
        var canvas = bubble.AddComponent<Canvas>();
        Image subtitles = Add<Image>(bubble, "Panel"), icon = Add<Image>(bubble, "Icon");
        var outline = subtitles.gameObject.AddComponent<Outline>();
        outline.enabled = false;
        var box = new GameObject("Container", typeof(RectTransform));
        box.transform.SetParent(bubble.transform, false);
        bubble.AddComponent<SpeechUI>().Set("_subtitlePanel", subtitles).Set("_speechIcon", icon).Set("target", head.transform)
            .Set("_outline", outline).Set("containerTransform", box.transform);
        head.SetActive(true);
        bubble.SetActive(true);
        Host.Step();
        string State() => $"{ui.GetComponent<Canvas>().renderMode} {canvas.renderMode} {outline.enabled} {subtitles.enabled} {icon.enabled}";

        Assert.Equal("(2.50, 1.70, 0.00)", ui.transform.position.ToString());
        Assert.Equal(0.002f, ui.transform.localScale.x, 6);
        Assert.Equal("(0.00, 2.75, 3.00)", bubble.transform.position.ToString());
        Assert.Equal("WorldSpace WorldSpace True False False", State());

        GameManager.Instance.IsInVR = false;
        Host.Step();
        Assert.Equal("(1.00, 1.00, 1.00)", ui.transform.localScale.ToString());
        Assert.Equal("(0.00, 0.00, 0.00)", bubble.transform.localPosition.ToString());
        Assert.Equal("ScreenSpaceOverlay ScreenSpaceOverlay False True True", State());

        ui.OpenEndGameMenu();
        Host.Step();
        Assert.False(bubble.activeSelf);
    }
}
