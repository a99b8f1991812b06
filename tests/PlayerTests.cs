// J20–J25, J31, J32, J34: pointing and clicking, mouse look, click task, teleport points, radio, sign task, guide and
// workers, VR, visual helpers. Input arrives as the game gets it: PlayerController calls, DriftingController actions.
using System;
using System.Collections.Generic;
using System.Linq;
using Obdeto;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.InputSystem;
using UnityEngine.Playables;
using UnityEngine.Rendering.HighDefinition;
using UnityEngine.Timeline;
using UnityEngine.UI;
using UnityEngine.VFX;
using UnityEngine.XR;
using Xunit;

/// <summary>
/// Training fills these fields with the scene left inactive, and Load activates it, so fields such
/// as Movement or Points exist before the game scripts start.
/// </summary>
public class PlayerTests : UnityTest
{
    GameObject Root, Sfx, Menu; GameObject[] Points; UISoundManager SoundManager; Canvas Notes; PlayableDirector Director;
    TimelineManager Timeline; Image Fade; Camera Camera; PlayerMovement Movement; PlayerController Controller; VRMovement Rig; VRController Hand;
    /// <summary>
    /// The same material is handed to VRScreenFade, so the headset test reads its _Alpha to follow
    /// the fade.
    /// </summary>
    Material FadeMaterial = new();
    /// <summary>
    /// Plain unbound actions are given to the DriftingController, so each VR button press in a test
    /// goes through these objects.
    /// </summary>
    InputAction Position = new(), Trigger = new(), MenuButton = new(), Grip = new(), IngameMenu = new();
    bool Playing => Director.state == PlayState.Playing;
    /// <summary>
    /// The clip name on the answer source, or null while none is set.
    /// </summary>
    string Answer => Source(SoundManager, "answerSource").clip?.name;

    /// <summary>A training scene, inactive until Load: managers, a playing timeline, teleport points,
    /// both players (SelectPlayerType keeps one), the player UI.</summary>
    void Training(bool headset = false)
    {
        // The headset state is set before the scene exists, so player selection sees it when Load
        // activates the scene.
        Host.SetHeadset(headset);
        // A highlight clip is needed for the highlight-sound assertions to observe isPlaying.
        Source(SoundManager = Sounds(), "highlightSource").clip = Clip("highlight");
        Root = Obj("Training");
        Add<GameManager>(Root, "GameManager");
        Add<InteractionManager>(Root, "Interaction");
        var timeline = ScriptableObject.CreateInstance<TimelineAsset>();
        timeline.CreateTrack<MarkerTrack>("Markers").CreateMarker<TimeMachineMarker>(600);
        (Director = Add<PlayableDirector>(Root, "Director")).playableAsset = timeline;
        // Both teleport points start hidden, and J23 expects only the point whose index is named
        // to appear.
        Points = new[] { Obj("Point0", Root, false), Obj("Point1", Root, false) };
        Timeline = Add<TimelineManager>(Root, "Timeline").Set("currentDirector", Director)
            .Set("teleportManager", Add<TeleportManager>(Root, "Teleports").Set("teleportList", Points));
        (Fade = Add<Image>(Root, "Fade")).gameObject.AddComponent<ScreenFade2D>();

        var flat = Obj("PlayerFlat", Root);
        (Camera = Add<Camera>(flat, "Camera")).tag = "MainCamera";
        Movement = flat.AddComponent<PlayerMovement>().Set("_camera", Camera);
        Controller = flat.AddComponent<PlayerController>().Set("_camera", Camera);

        var rig = Obj("PlayerVR", Root);
        Rig = rig.AddComponent<VRMovement>();
        var head = Obj("Head", rig);
        head.AddComponent<VRScreenFade>().Set("_camera", head.AddComponent<Camera>()).Set("_fadeMaterial", FadeMaterial);
        var drift = Add<DriftingController>(rig, "RightHand Controller");
        foreach (var (field, action) in new[] { ("positionAction", Position), ("rotationAction", new InputAction()), ("triggerAction", Trigger),
                     ("menuAction", MenuButton), ("gripButtonAction", Grip), ("ingameMenuAction", IngameMenu) })
            drift.Set(field, new InputActionProperty(action));
        (Hand = drift.gameObject.AddComponent<VRController>()).inputSource = XRNode.RightHand;
        // SelectPlayerType keeps one of the two players; the selection tests check that the other
        // is inactive and that the player sounds are moved under the kept one.
        Add<SelectPlayerType>(Root, "Select").Set("_playerFlat", flat).Set("_playerVR", rig).Set("_playerSounds", Sfx = Obj("PlayerSounds", Root));

        var ui = Obj("PlayerUI", Root);
        (Notes = Add<Canvas>(ui, "Notes")).enabled = false;
        ui.AddComponent<PlayerUI>().Set("_canvas", ui.AddComponent<Canvas>()).Set("_noteCanvas", Notes).Set("_cameraTransform", Camera.transform)
            .Set("_ingameMenuContainer", Menu = Obj("Menu", ui, false)).Set("_dialogueActionPanel", Add<DialogueActionPanel>(ui, "Dialogue", false));
    }

    /// <summary>Activates the scene and runs half a second of frames.</summary>
    void Load(bool paused = false)
    {
        Root.SetActive(true);
        Host.Run(0.5f);
        // Half a second of frames runs startup and starts the timeline before pausing, so tests
        // that pass paused can check that an action resumes it.
        if (paused) Timeline.PauseTimeline();
    }


    /// <summary>
    /// Layer 7 is the layer the mouse ray hits, as MouseRayHitsOnlyLayerSeven shows, and the
    /// BoxCollider gives raycasts something to hit.
    /// </summary>
    static GameObject Box(GameObject parent, string name, Vector3 position, int layer = 7)
    {
        var go = At(parent, name, position).gameObject;
        go.layer = layer;
        go.AddComponent<BoxCollider>();
        return go;
    }

    static Transform At(GameObject parent, string name, Vector3 position, Quaternion? rotation = null)
    {
        var t = Obj(name, parent).transform;
        t.position = position;
        t.rotation = rotation ?? Quaternion.identity;
        return t;
    }

    static InteractableObject AddInteraction(GameObject go, Action onInteract)
    {
        var io = go.AddComponent<InteractableObject>();
        // The callback is invoked with ?., so interactables made without one can still be clicked.
        io.InteractionEvents.AddListener(() => onInteract?.Invoke());
        return io;
    }

    /// <summary>An interactable box with a highlight outline child.</summary>
    InteractableObject Interactable(string name, Vector3 position, Action onInteract = null, int layer = 7)
    {
        var go = Box(Root, name, position, layer);
        // The enabled flag of the outline MeshRenderer is what the tests read as the highlight.
        Add<MeshRenderer>(go, "Outline").gameObject.AddComponent<HighlightableObject>();
        return AddInteraction(go, onInteract);
    }

    GameObject PointAlt(Vector3 position, out Transform target)
    {
        var go = Box(Root, "PointAlt", position);
        // The target is at (3, 0, 8) with a yaw of 90 degrees; J20 and J32 expect the player to
        // end there.
        target = At(Root, "Target", new Vector3(3, 0, 8), Quaternion.Euler(0, 90, 0));
        return go.AddComponent<TeleportPointAlt>().Set("targetTransform", target).Set("_mesh", Obj("Mesh", go)).gameObject;
    }

    RadioTask Radio(float buttonDistance, bool active, out Material buttonMaterial, out Transform button)
    {
        var go = Obj("Radio", Root);
        button = Box(go, "Button", new Vector3(0, 0, buttonDistance), 0).transform;
        button.localScale = Vector3.one * 0.1f;
        // Renderer.material returns this renderer's own instance, so the _Highlighted value read
        // later belongs to this button alone.
        buttonMaterial = button.gameObject.AddComponent<MeshRenderer>().material;
        return go.AddComponent<RadioTask>().Set("_button", button.gameObject).Set("_isActive", active);
    }

    /// <summary>
    /// 960, 540 is the centre of a 1920 by 1080 screen; BorderLook's x of 1919 is that screen's
    /// right edge.
    /// </summary>
    void Point(float x = 960, float y = 540) => Controller.OnMousePosition(Host.Context(InputActionPhase.Performed, new Vector2(x, y)));
    void Look(float dx, float dy) => Controller.OnMouseDeltaPosition(Host.Context(InputActionPhase.Performed, new Vector2(dx, dy)));
    /// <summary>A press on the screen centre as the Input System sends it: started, performed, canceled.</summary>
    void Click()
    {
        Point();
        // Sends the three phases a real press produces, so handlers that act on any one of them
        // see it.
        foreach (var phase in new[] { InputActionPhase.Started, InputActionPhase.Performed, InputActionPhase.Canceled })
            Controller.OnLeftMouseButton(Host.Context(phase));
    }
    /// <summary>
    /// Slot 0 is where the mouse or right hand records what it points at; the left-hand test reads
    /// slot 1.
    /// </summary>
    static GameObject Pointed() => InteractionManager.Instance.PointedObjects[0];
    static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f) =>
        Assert.True((expected - actual).magnitude < tolerance, $"expected {expected}, got {actual}");
    static void Turned(Quaternion expected, Quaternion actual, float degrees = 0.1f) =>
        Assert.True(Quaternion.Angle(expected, actual) < degrees, $"{Quaternion.Angle(expected, actual)} degrees off");

    [Fact]
    public void J20_ClickOnTeleportPointAltFadesAndResumes()
    {
        int interactions = 0;
        Training();
        var point = PointAlt(new Vector3(0, 0, 5), out var target);
        // The interaction counter must stay 0, because a click on the teleport point teleports
        // instead of raising the interaction events.
        AddInteraction(point, () => interactions++);
        Load(paused: true);
        Click();
        Host.Run(0.3f);
        Look(0, 10);
        // 0.3 s after the click the screen is fully faded, and the look sent during the fade must
        // not tilt the view.
        Assert.Equal(1f, Fade.color.a, 2);
        Host.Run(1f);
        Near(target.position, Movement.transform.position);
        // After the fade the camera faces exactly along the target, so the earlier vertical look
        // was ignored.
        Turned(target.rotation, Camera.transform.rotation);
        Look(-1, 0);
        // Looking works again after the teleport: a delta of -1 turns the yaw from 90 to 89
        // degrees.
        Turned(Quaternion.Euler(0, 89, 0), Camera.transform.rotation);
        Assert.Equal(0f, Fade.color.a, 2);
        Assert.True(Playing && !point.activeSelf && interactions == 0);
    }

    [Fact]
    public void MouseRayHitsOnlyLayerSevenAndTheHighlightFollowsIt()
    {
        Training();
        // The crate on layer 0 stands in front of the valve on the same ray; it logs a layer error
        // and the ray passes through to the valve 6 m ahead.
        Interactable("Crate", new Vector3(0, 0, 3), layer: 0);
        var valve = Interactable("Valve", new Vector3(0, 0, 6));
        Load();
        Assert.Contains(Logs, l => l.type == LogType.Error && l.message.Contains("not in the InteractableObjects layer"));
        var outline = valve.GetComponentInChildren<MeshRenderer>();
        Point();
        Host.Step();
        Assert.True(Pointed() == valve.gameObject && outline.enabled);
        Point(100, 100);
        Host.Step();
        // Pointing off-centre misses everything, clears the pointed slot and turns the outline
        // off.
        Assert.False(Pointed() != null || outline.enabled);
    }

    [Fact]
    public void ClickTakesATeleportPointBeforeAnInteractableAndSkipsADisabledOne()
    {
        int point = 0, valve = 0;
        Training();
        // The teleport point at z 5 lies in front of the valve at z 10 on the centre ray, so the
        // click reaches it first.
        var tp = Box(Root, "Point", new Vector3(0, 0, 5));
        tp.AddComponent<TeleportPoint>().Set("_mesh", Obj("Mesh", tp));
        AddInteraction(tp, () => point++);
        var io = Interactable("Valve", new Vector3(0, 0, 10), () => valve++);
        Load(paused: true);
        Click();
        Host.Step(Time.fixedDeltaTime);
        // After one physics step the player has moved 1 m toward the point, and it has arrived by
        // 0.1 s later.
        Near(new Vector3(0, 0, 1), Movement.transform.position);
        Host.Run(0.1f);
        Near(new Vector3(0, 0, 5), Movement.transform.position);
        // The taken point hides itself, resumes the timeline and does not call its interaction
        // listener.
        Assert.True(Playing && !tp.activeSelf && point == 0);
        Click();
        io.enabled = false;
        Click();
        // With the point gone the next click reaches the valve, and once the valve is disabled a
        // click no longer counts.
        Assert.Equal(1, valve);
    }

    [Fact]
    public void J21_MouseDeltaTurnsTheCameraWithAVerticalClamp()
    {
        Training();
        Load();
        Look(30, 10);
        // One delta unit is one degree: (30, 10) gives a yaw of 30 and a pitch of -10, with upward
        // look as negative X rotation.
        Turned(Quaternion.Euler(-10, 30, 0), Camera.transform.rotation);
        Look(0, 500);
        // A further 500 units up stops at -89.9 degrees.
        Turned(Quaternion.Euler(-89.9f, 30, 0), Camera.transform.rotation);
    }

    [Fact]
    public void BorderLookTurnsAtTheScreenEdgeAndLockedMovementStopsBothLooks()
    {
        Training();
        Load();
        Movement.UseAltMouseLook = true;
        Look(30, 0);
        Point(1919, 540);
        Host.Step(2 * Time.fixedDeltaTime);
        // In border mode the 30-unit delta has no effect, and pointing at the right edge turns the
        // view 10 degrees over two physics steps.
        Turned(Quaternion.Euler(0, 10, 0), Camera.transform.rotation);
        Movement._lockMovement = true;
        Host.Step();
        Movement.UseAltMouseLook = false;
        Look(30, 0);
        // With movement locked, neither the edge pointer nor a mouse delta turns the camera.
        Turned(Quaternion.Euler(0, 10, 0), Camera.transform.rotation);
    }

    [Fact]
    public void J22_ClickTaskShowsItsObjectPausesAndTheClickContinues()
    {
        ClickTask task = null;
        Training();
        var io = Interactable("Lever", new Vector3(0, 0, 5), () => task.ContinueTimeline());
        task = Add<ClickTask>(Root, "ClickTask").Set("interactableObject", io);
        Load();
        // The click task's object starts disabled.
        Assert.False(io.enabled);
        task.EnableAndShowInteractableObject();
        // Showing the object pauses the timeline and enables, activates and highlights it.
        Assert.True(!Playing && io.enabled && io.gameObject.activeSelf && io.GetComponentInChildren<MeshRenderer>().enabled);
        Assert.True(Source(SoundManager, "highlightSource").isPlaying);
        Click();
        // The object's listener calls ContinueTimeline, which resumes play and both disables and
        // hides the object.
        Assert.False(!Playing || io.enabled || io.gameObject.activeSelf);
    }

    [Fact]
    public void J23_MoveActionShowsItsTeleportPointWithTheHighlightSound()
    {
        Training();
        Load();
        // executeActionEvent is invoked directly, as if a dialogue action had been picked.
        ActionButton.executeActionEvent(new ActionCommand { ActionType = ActionCommandType.Move, TeleportPointIndex = 1 });
        Assert.True(!Points[0].activeSelf && Points[1].activeSelf && Source(SoundManager, "highlightSource").isPlaying);
    }

    [Fact]
    public void J24_RadioButtonClickCompletesOnceAndResumes()
    {
        Training();
        var radio = Radio(12, true, out var material, out var button);
        Load(paused: true);
        // No position was set for the radio, so RadioTask has placed it at (0, 0, 0.5), in front
        // of the flat camera.
        Near(new Vector3(0, 0, 0.5f), radio.transform.position);
        Assert.Equal(1, material.GetInt("_Highlighted"));
        Click();
        // With the button 12 m along the radio's Z axis, the click leaves the task active and the
        // timeline paused.
        Assert.True(radio.IsActive && !Playing);
        button.localPosition = new Vector3(0, 0, 9);
        Click();
        // With the button at 9 m, the click completes the task, resumes play and plays
        // buttonClick.
        Assert.Equal((false, true, "buttonClick"), (radio.IsActive, Playing, Heard));
        Timeline.PauseTimeline();
        Click();
        // A completed task ignores later clicks, so the paused timeline stays paused.
        Assert.False(Playing);
    }

    [Fact]
    public void J25_CorrectSignCompletesOnlyWhileActiveAndSlidesToTheTarget()
    {
        SignTask sign = null;
        Training();
        GameObject right = Interactable("Right", new Vector3(0, 0, 4), () => sign.Correct()).gameObject, wrong = Interactable("Wrong", new Vector3(1, 0, 4)).gameObject;
        var board = At(Root, "Board", new Vector3(0, 1, 3), Quaternion.Euler(0, 180, 0));
        sign = Add<SignTask>(Root, "Signs").Set("_targetTransform", board).Set("_taskObjs", new[] { right, wrong });
        Load(paused: true);
        sign.Incorrect();
        // Incorrect plays the wrong-answer clip even while the task is inactive.
        Assert.Equal("wrongAnswer", Answer);
        sign.Correct();
        Host.Step();
        // Correct does nothing while the task is inactive: the timeline stays paused and the wrong
        // sign stays visible.
        Assert.False(Playing || !wrong.activeSelf);
        sign.IsActive = true;
        Host.Step();
        Click();
        // Once the task is active, the click reaches Correct through the right sign's listener.
        Assert.Equal((true, "rightAnswer"), (Playing, Answer));
        Host.Run(3f);
        Assert.False(wrong.activeSelf);
        Near(board.position, right.transform.position);
        // Over 3 s the wrong sign is hidden and the right one slides and turns onto the board.
        Turned(board.rotation, right.transform.rotation, 1f);
    }

    [Fact]
    public void J31_MoveWalksTheGuideThenTurnsAndTeleportWarpsIt()
    {
        Training();
        var guide = Add<NavMeshAgent>(Root, "Guide").gameObject.AddComponent<WorkManager>().transform;
        Load();
        Quaternion east = Quaternion.Euler(0, 90, 0), south = Quaternion.Euler(0, 180, 0);
        ActionButton.executeActionEvent(new ActionCommand { ActionType = ActionCommandType.Move, TargetPosition = new Vector3(0, 0, 7), TargetRotation = east });
        Host.Run(1f);
        // One second in, the guide is about halfway, at z 3.5, and has not turned east yet.
        Near(new Vector3(0, 0, 3.5f), guide.position, 0.1f);
        Assert.True(Quaternion.Angle(east, guide.rotation) > 80);
        Host.Run(3f);
        Near(new Vector3(0, 0, 7), guide.position);
        Turned(east, guide.rotation, 1f);
        ActionButton.executeActionEvent(new ActionCommand { ActionType = ActionCommandType.Teleport, TargetPosition = new Vector3(5, 0, 0), TargetRotation = south });
        // Teleport moves the guide at once, with no frames run, and the turn to south follows over
        // time.
        Near(new Vector3(5, 0, 0), guide.position);
        Host.Run(3f);
        Turned(south, guide.rotation, 1f);
    }

    [Fact]
    public void WorkerPatrolsItsPointsInALoop()
    {
        Training();
        Transform a = At(Root, "A", new Vector3(4, 0, 0)), b = At(Root, "B", new Vector3(4, 0, 4));
        var worker = Add<NavMeshAgent>(Root, "Worker").gameObject.AddComponent<Worker>().Set("patrolPoints", new[] { a, b }).transform;
        Load();
        var visits = new List<Transform>();
        for (int i = 0; i < 400; i++)
        {
            Host.Step();
            // A visit is a frame within 0.55 m of a patrol point; repeats of the same point in a
            // row are skipped, so a,b,a,b shows the patrol looping.
            Transform at = new[] { a, b }.FirstOrDefault(p => Vector3.Distance(worker.position, p.position) < 0.55f);
            if (at != null && visits.LastOrDefault() != at) visits.Add(at);
        }
        Assert.Equal(new[] { a, b, a, b }, visits.Take(4));
    }

    [Fact]
    public void J32_HeadsetPicksTheVRPlayerAndTriggerTeleportsToThePoint()
    {
        Training(headset: true);
        var point = PointAlt(new Vector3(0, 1.5f, 5), out var target);
        Load(paused: true);
        Assert.True(GameManager.Instance.IsInVR && Rig.gameObject.activeSelf && !Controller.gameObject.activeSelf && Sfx.transform.parent == Rig.transform);
        // The hand is placed level with the point at (0, 1.5, 5).
        Host.Perform(Position, new Vector3(0, 1.5f, 0));
        Host.Step();
        Host.Perform(Trigger);
        Host.Run(0.25f);
        // A quarter second after the trigger, the headset fade material is fully opaque.
        Assert.Equal(1f, FadeMaterial.GetFloat("_Alpha"), 2);
        Host.Run(1f);
        Near(target.position, Rig.transform.position);
        Assert.Equal(0f, FadeMaterial.GetFloat("_Alpha"), 2);
        Assert.True(Playing && !point.activeSelf);
    }

    [Fact]
    public void WithoutAHeadsetTheFlatPlayerIsChosen()
    {
        Training();
        // XR is enabled but no headset is present, and that alone must choose the flat player.
        Host.SetHeadset(false, xrEnabled: true);
        Load();
        Assert.True(!GameManager.Instance.IsInVR && !Rig.gameObject.activeSelf && Controller.gameObject.activeSelf && Sfx.transform.parent == Controller.transform);
    }

    [Fact]
    public void LeftHandPointsIntoSlotOneAndItsTriggerSkipsADisabledInteractable()
    {
        int interactions = 0;
        Training(headset: true);
        // The name decides which hand the controller is; after renaming, it writes to slot 1 and
        // leaves slot 0 empty.
        Hand.name = "LeftHand Controller";
        var io = Interactable("Valve", new Vector3(0, 1, 4), () => interactions++);
        Load();
        Host.Perform(Position, new Vector3(0, 1, 0));
        Host.Step();
        Assert.True(InteractionManager.Instance.PointedObjects[1] == io.gameObject && Pointed() == null);
        Host.Perform(Trigger);
        io.enabled = false;
        // Only the first trigger counts, because the interactable is disabled before the second.
        Host.Perform(Trigger);
        Assert.Equal(1, interactions);
    }

    [Fact]
    public void VRMenuButtonsToggleTheNotesAndOpenTheIngameMenu()
    {
        Training(headset: true);
        Load();
        Host.Perform(MenuButton);
        Assert.Equal((true, "menuOpen"), (Notes.enabled, Heard));
        Host.Perform(MenuButton);
        // The menu button toggles the notes and plays the open and close sounds.
        Assert.Equal((false, "menuClose"), (Notes.enabled, Heard));
        Host.Perform(IngameMenu);
        Assert.True(Menu.activeSelf);
        UnityEngine.Object.Destroy(Hand.gameObject);
        // Destroy takes effect at the end of the frame, so a step is needed before the menu button
        // finds no hand.
        Host.Step();
        Host.Perform(MenuButton);
        Assert.False(Notes.enabled);
    }

    [Fact]
    public void VRRadioFollowsTheHandAndTheGripCompletesItOnlyWhileActive()
    {
        Training(headset: true);
        var radio = Radio(0, false, out var material, out _);
        Load(paused: true);
        Host.Perform(Grip);
        // While the radio is inactive, the grip plays nothing and leaves the timeline paused.
        Assert.False(Heard != null || Playing);
        Hand.transform.localPosition = new Vector3(0.3f, 1.2f, 0.4f);
        radio.IsActive = true;
        Host.Step(Time.fixedDeltaTime);
        Near(Hand.transform.position, radio.transform.position);
        // After one physics step the radio sits at the hand, and in VR its button is not
        // highlighted.
        Assert.Equal(0, material.GetInt("_Highlighted"));
        Host.Perform(Grip);
        Assert.Equal((false, true, "buttonClick"), (radio.IsActive, Playing, Heard));
    }

    [Fact]
    public void ControllerShakeSendsAHapticImpulseToTheHand()
    {
        Training(headset: true);
        var shake = Add<CameraShake>(Root, "Shake");
        Load();
        shake.AddControllerShake();
        // One impulse on channel 0 with amplitude 1 for 0.25 s goes to the right hand only.
        Assert.Equal(new[] { (0u, 1f, 0.25f) }, Host.Haptics(XRNode.RightHand));
        Assert.Empty(Host.Haptics(XRNode.LeftHand));
    }

    [Fact]
    public void VRBodyMapsHeadAndHandsAndPlantsItsFeetOnTheGround()
    {
        var root = Obj("Avatar");
        // A 10 by 10 ground box centred at y -0.5 puts the ground's top surface at y 0, covering x
        // from -5 to 5.
        Box(root, "Ground", new Vector3(0, -0.5f, 0), 0).transform.localScale = new Vector3(10, 1, 10);
        Transform camera = At(root, "Camera", new Vector3(2, 1.7f, 1), Quaternion.Euler(10, 0, 0)), controller = At(root, "Controller", new Vector3(0.3f, 1.2f, 0.4f));
        var body = Obj("Body", root);
        var animator = body.AddComponent<Animator>();
        Transform headBone = At(body, "Head", new Vector3(0, 1.6f, 0)), handBone = Obj("Hand", body).transform;
        var hand = new VRMap { vrTarget = controller, rigTarget = handBone, trackingPosOffset = new Vector3(0, 0, -0.1f) };
        body.AddComponent<VRBody>().Set("_headConstraint", headBone).Set("footOffset", new Vector3(0, 0.1f, 0))
            .Set("head", new VRMap { vrTarget = camera, rigTarget = headBone }).Set("handR", hand).Set("handL", hand);
        root.SetActive(true);
        Host.Run(2f / 60);
        Near(camera.position, headBone.position);
        // The hand bone is the controller position plus the (0, 0, -0.1) offset, giving (0.3, 1.2,
        // 0.3).
        Near(new Vector3(0.3f, 1.2f, 0.3f), handBone.position);
        // The body stands under the camera's x and z at ground height 0 plus the 0.1 foot offset.
        Near(new Vector3(2, 0.1f, 1), body.transform.position);
        Near(new Vector3(2, 0.1f, 1), animator.GetIKPosition(AvatarIKGoal.LeftFoot));
        Assert.Equal(1f, animator.GetIKPositionWeight(AvatarIKGoal.RightFoot));
        camera.position = new Vector3(20, 1.7f, 0);
        Host.Run(2f / 60);
        // At x 20 the camera is beyond the ground, so the foot IK weight drops to 0.
        Assert.Equal(0f, animator.GetIKPositionWeight(AvatarIKGoal.RightFoot));
    }

    [Fact]
    public void J34_HoseRendererDrawsBezierPointsBetweenItsPoints()
    {
        var hose = Obj("Hose");
        GameObject[] p = new[] { (0, 0), (4, 0), (8, 0), (2, 4), (6, -4) }.Select(xy => At(hose, "P", new Vector3(xy.Item1, xy.Item2, 0)).gameObject).ToArray();
        var line = hose.AddComponent<LineRenderer>();
        // Three points joined by two control points make two quadratic curves.
        hose.AddComponent<HoseRenderer>().Set("_points", p.Take(3).ToArray()).Set("_controlPoints", p.Skip(3).ToArray());
        hose.SetActive(true);
        Host.Step();
        // 22 positions are 11 samples per curve. Index 5 is t 0.5 on the first curve: 0.25·(0,0) +
        // 0.5·(2,4) + 0.25·(4,0) = (2,2).
        Assert.Equal(22, line.positionCount);
        Near(new Vector3(2, 2, 0), line.GetPosition(5));
        // Index 11 starts the second curve at the shared middle point, and index 16 is its
        // midpoint: 0.25·(4,0) + 0.5·(6,-4) + 0.25·(8,0) = (6,-2).
        Near(new Vector3(4, 0, 0), line.GetPosition(11));
        Near(new Vector3(6, -2, 0), line.GetPosition(16));
        p[2].transform.position = new Vector3(8, 2, 0);
        Host.Step();
        // The last position follows the end point after it moves.
        Near(new Vector3(8, 2, 0), line.GetPosition(21));
    }

    [Fact]
    public void BoneColliderAndDrillingEffectFollowTheirTargets()
    {
        var root = Obj("Rig");
        Transform character = At(root, "Character", new Vector3(1, 0, 0), Quaternion.Euler(0, 90, 0)), bone = At(root, "Bone", new Vector3(1, 1, 2)),
            bit = At(root, "DrillBit", new Vector3(2, 3, 4)), effect = At(root, "Effect", new Vector3(0, 0, -1));
        var collider = character.gameObject.AddComponent<BoxCollider>();
        Add<AttachToBone>(root, "Attach").Set("_char", character).Set("_collider", collider).Set("_bone", bone);
        var vfx = effect.gameObject.AddComponent<VisualEffect>();
        effect.gameObject.AddComponent<DrillingVFXPosition>().Set("_target", bit);
        root.SetActive(true);
        Host.Step();
        // The bone is offset (0, 1, 2) in world space from the character; undoing the character's
        // 90-degree yaw gives (-2, 1, 0) in its local space.
        Near(new Vector3(-2, 1, 0), collider.center);
        Near(new Vector3(2, 3, -1), effect.position);
        // The effect takes the drill bit's x and y, keeps its own z of -1, and reports the bit's
        // height of 3 as its distance to ground.
        Assert.Equal(3f, vfx.GetFloat("DistanceToGround"), 3);
    }

    [Fact]
    public void TunnelPiecesLoopAndCameraShakeRestoresTheCamera()
    {
        var tunnel = Obj("Tunnel");
        var piece = At(tunnel, "Piece", new Vector3(-9.96f, 0, 0));
        tunnel.AddComponent<TunnelMovement>().Set("tunnelPiece", piece.gameObject).gameObject.AddComponent<GameManager>();
        var shake = Add<CameraShake>(tunnel, "Camera");
        Vector3 eye = shake.transform.position = new Vector3(0, 1.7f, 0);
        tunnel.SetActive(true);
        // The tunnel pieces already exist straight after activation, before any frame has run.
        Assert.Equal(12, tunnel.transform.childCount);
        Near(new Vector3(50, 0, 0), tunnel.transform.GetChild(11).position);
        shake.AddCameraShake(0.5f);
        Host.Step(Time.fixedDeltaTime);
        // After one physics step the piece that started at -9.96 has wrapped to the far end at 45.
        Near(new Vector3(45, 0, 0), piece.position);
        Near(new Vector3(4.95f, 0, 0), tunnel.transform.GetChild(2).position);
        Assert.NotEqual(eye, shake.transform.position);
        // The shake moves the camera away from its rest position, but only slightly.
        Near(eye, shake.transform.position);
        shake.AddCameraShake(0.5f);
        Host.Run(1f);
        // Once the shake has run out, the camera is back exactly at rest.
        Assert.Equal(eye, shake.transform.position);
    }

    [Fact]
    public void UIPassDrawsTheFadeThenTheUIAndWarnsOffTheAfterPostProcessPoint()
    {
        var pass = new UIPass();
        // At AfterPostProcess the pass draws two transparent layers in order: layer 8 first, then
        // layer 5, Unity's UI layer.
        Assert.Equal(new[] { (1 << 8, CustomPass.RenderQueueType.AllTransparent), (1 << 5, CustomPass.RenderQueueType.AllTransparent) },
            Host.RenderCustomPass(pass, CustomPassInjectionPoint.AfterPostProcess));
        Assert.DoesNotContain(Logs, l => l.type == LogType.Warning);
        Host.RenderCustomPass(pass, CustomPassInjectionPoint.BeforePostProcess);
        // Rendering at any other injection point logs a warning.
        Assert.Contains(Logs, l => l.type == LogType.Warning && l.message.Contains("after post process injection point"));
    }
}
