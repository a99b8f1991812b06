// J20–J25, J31, J32, J34: pointing and clicking, mouse look, click task, teleport points, radio,
// sign task, guide and workers, VR, visual helpers. Input arrives as the game receives it:
// PlayerController callbacks, DriftingController's actions, rays on the InteractableObjects layer.
using System;
using System.Collections.Generic;
using System.Linq;
using Obdeto;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.Playables;
using UnityEngine.Rendering.HighDefinition;
using UnityEngine.Timeline;
using UnityEngine.UI;
using UnityEngine.VFX;
using UnityEngine.XR;
using Xunit;

public class PlayerTests : UnityTest
{
    class Level
    {
        public GameObject Root, Sfx, Menu;
        public GameObject[] Points;
        public UISoundManager Sounds;
        public PlayableDirector Director;
        public TimelineManager Timeline;
        public Image Fade;
        public Camera Camera;
        public PlayerMovement Movement;
        public PlayerController Controller;
        public VRMovement Rig;
        public VRController Hand;
        public Material FadeMaterial = new Material();
        public PlayerUI UI;
        public readonly InputAction Position = new InputAction("Position"), Rotation = new InputAction("Rotation"), Trigger = new InputAction("Trigger"),
            MenuButton = new InputAction("Menu"), Grip = new InputAction("Grip"), IngameMenu = new InputAction("IngameMenu");
        public bool Playing => Director.state == PlayState.Playing;
        public string Common => Source(Sounds, "commonUISource").clip?.name;
    }

    /// <summary>A training scene as loaded: managers, a playing timeline, teleport points, both
    /// players (SelectPlayerType keeps one), the player UI; then half a second of frames.</summary>
    Level Training(bool headset, Action<Level> build = null)
    {
        Host.SetHeadset(headset);
        var s = new Level { Sounds = Sounds() };
        Source(s.Sounds, "highlightSource").clip = Clip("highlight");
        GameObject root = s.Root = Obj("Training");
        Obj("GameManager", root).AddComponent<GameManager>();
        Obj("Interaction", root).AddComponent<InteractionManager>();
        var timeline = ScriptableObject.CreateInstance<TimelineAsset>();
        timeline.CreateTrack<MarkerTrack>("Markers").CreateMarker<TimeMachineMarker>(600);
        s.Director = Obj("Director", root).AddComponent<PlayableDirector>();
        s.Director.playableAsset = timeline;
        s.Points = new[] { Obj("Point0", root, false), Obj("Point1", root, false) };
        var teleports = Obj("Teleports", root).AddComponent<TeleportManager>().Set("teleportList", s.Points);
        s.Timeline = Obj("Timeline", root).AddComponent<TimelineManager>().Set("currentDirector", s.Director)
            .Set("directorList", new[] { s.Director }).Set("teleportManager", teleports);
        var fade = Obj("Fade", root);
        s.Fade = fade.AddComponent<Image>();
        fade.AddComponent<ScreenFade2D>();

        var flat = Obj("PlayerFlat", root);
        s.Camera = Obj("Camera", flat).AddComponent<Camera>();
        s.Camera.tag = "MainCamera";
        s.Movement = flat.AddComponent<PlayerMovement>().Set("_camera", s.Camera);
        s.Controller = flat.AddComponent<PlayerController>().Set("_camera", s.Camera);

        var rig = Obj("PlayerVR", root);
        s.Rig = rig.AddComponent<VRMovement>();
        var head = Obj("Head", rig);
        head.tag = "MainCamera";
        head.AddComponent<VRScreenFade>().Set("_camera", head.AddComponent<Camera>()).Set("_fadeMaterial", s.FadeMaterial);
        var hand = Obj("RightHand Controller", rig);
        var drift = hand.AddComponent<DriftingController>();
        foreach (var (field, action) in new[] { ("positionAction", s.Position), ("rotationAction", s.Rotation), ("triggerAction", s.Trigger),
                     ("menuAction", s.MenuButton), ("gripButtonAction", s.Grip), ("ingameMenuAction", s.IngameMenu) })
            drift.Set(field, new InputActionProperty(action));
        s.Hand = hand.AddComponent<VRController>();
        s.Hand.inputSource = XRNode.RightHand;
        s.Sfx = Obj("PlayerSounds", root);
        Obj("Select", root).AddComponent<SelectPlayerType>().Set("_playerFlat", flat).Set("_playerVR", rig).Set("_playerSounds", s.Sfx);

        var ui = Obj("PlayerUI", root);
        var notes = Obj("Notes", ui).AddComponent<Canvas>();
        notes.enabled = false;
        s.UI = ui.AddComponent<PlayerUI>().Set("_canvas", ui.AddComponent<Canvas>()).Set("_noteCanvas", notes)
            .Set("_cameraTransform", headset ? head.transform : s.Camera.transform).Set("_ingameMenuContainer", s.Menu = Obj("Menu", ui, false))
            .Set("_dialogueActionPanel", Obj("Dialogue", ui, false).AddComponent<DialogueActionPanel>());
        build?.Invoke(s);
        root.SetActive(true);
        Host.Run(0.5f);
        return s;
    }

    static GameObject Box(GameObject parent, string name, Vector3 position, int layer = 7)
    {
        var go = Obj(name, parent);
        go.transform.localPosition = position;
        go.layer = layer;
        go.AddComponent<BoxCollider>();
        return go;
    }

    static InteractableObject AddInteraction(GameObject go, Action onInteract)
    {
        var io = go.AddComponent<InteractableObject>();
        io.InteractionEvents = new UnityEvent();
        io.InteractionEvents.AddListener(() => onInteract());
        return io;
    }

    /// <summary>An interactable box with a highlight outline child.</summary>
    static InteractableObject Interactable(GameObject parent, string name, Vector3 position, Action onInteract, int layer = 7)
    {
        var go = Box(parent, name, position, layer);
        var outline = Obj("Outline", go);
        outline.AddComponent<MeshRenderer>();
        outline.AddComponent<HighlightableObject>();
        return AddInteraction(go, onInteract);
    }

    static TeleportPointAlt PointAlt(GameObject parent, Vector3 position, out Transform target)
    {
        var go = Box(parent, "PointAlt", position);
        target = Obj("Target", parent).transform;
        target.position = new Vector3(3, 0, 8);
        target.rotation = Quaternion.Euler(0, 90, 0);
        return go.AddComponent<TeleportPointAlt>().Set("targetTransform", target).Set("_mesh", Obj("Mesh", go));
    }

    static RadioTask Radio(GameObject parent, float buttonDistance, bool active, out GameObject button)
    {
        var go = Obj("Radio", parent);
        button = Obj("Button", go);
        button.transform.localPosition = new Vector3(0, 0, buttonDistance);
        button.transform.localScale = Vector3.one * 0.1f;
        button.AddComponent<MeshRenderer>();
        button.AddComponent<BoxCollider>();
        return go.AddComponent<RadioTask>().Set("_button", button).Set("_isActive", active);
    }

    static void Point(Level s, float x = 960, float y = 540) =>
        s.Controller.OnMousePosition(Host.Context(InputActionPhase.Performed, new Vector2(x, y)));
    static void Look(Level s, float dx, float dy) =>
        s.Controller.OnMouseDeltaPosition(Host.Context(InputActionPhase.Performed, new Vector2(dx, dy)));
    /// <summary>A press as the Input System sends it: started, performed, canceled.</summary>
    static void Click(Level s)
    {
        foreach (var phase in new[] { InputActionPhase.Started, InputActionPhase.Performed, InputActionPhase.Canceled })
            s.Controller.OnLeftMouseButton(Host.Context(phase));
    }
    static GameObject Pointed(int slot = 0) => InteractionManager.Instance.PointedObjects[slot];
    static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f) =>
        Assert.True((expected - actual).magnitude < tolerance, $"expected {expected}, got {actual}");
    static void Turned(Quaternion expected, Quaternion actual, float degrees = 0.1f) =>
        Assert.True(Quaternion.Angle(expected, actual) < degrees, $"{Quaternion.Angle(expected, actual)} degrees off");

    // ---- J20 pointing and clicking ----

    [Fact]
    public void J20_ClickOnTeleportPointAltFadesAndResumes()
    {
        int interactions = 0;
        TeleportPointAlt point = null;
        Transform target = null;
        var s = Training(false, l => AddInteraction((point = PointAlt(l.Root, new Vector3(0, 0, 5), out target)).gameObject, () => interactions++));
        s.Timeline.PauseTimeline();
        Point(s);
        Assert.Same(point.gameObject, Pointed());
        Click(s);
        Host.Run(0.3f);
        Assert.Equal(1f, s.Fade.color.a, 2);
        Near(Vector3.zero, s.Movement.transform.position);
        Host.Run(1f);
        Near(target.position, s.Movement.transform.position);
        Turned(target.rotation, s.Camera.transform.rotation);
        Assert.Equal(0f, s.Fade.color.a, 2);
        Assert.True(s.Playing);
        Assert.False(point.gameObject.activeSelf);
        Assert.Equal(0, interactions);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void MouseRayFillsSlotZeroAndTheHighlightFollowsIt()
    {
        InteractableObject io = null;
        var s = Training(false, l => io = Interactable(l.Root, "Valve", new Vector3(0, 0, 6), () => { }));
        var outline = io.GetComponentInChildren<MeshRenderer>();
        Assert.False(outline.enabled);
        Point(s);
        Host.Step();
        Assert.Same(io.gameObject, Pointed());
        Assert.True(outline.enabled);
        Point(s, 100, 100);
        Host.Step();
        Assert.Null(Pointed());
        Assert.False(outline.enabled);
    }

    [Fact]
    public void ClickOnTeleportPointWalksThereInsteadOfInteracting()
    {
        int interactions = 0;
        GameObject point = null;
        var s = Training(false, l =>
        {
            point = Box(l.Root, "Point", new Vector3(0, 0, 5));
            point.AddComponent<TeleportPoint>().Set("_mesh", Obj("Mesh", point));
            AddInteraction(point, () => interactions++);
        });
        s.Timeline.PauseTimeline();
        Point(s);
        Click(s);
        Host.Step();
        Near(new Vector3(0, 0, 1), s.Movement.transform.position);
        Host.Run(0.1f);
        Near(new Vector3(0, 0, 5), s.Movement.transform.position);
        Assert.True(s.Playing);
        Assert.False(point.activeSelf);
        Assert.Equal(0, interactions);
    }

    [Fact]
    public void ClickRunsAnEnabledInteractableButNotADisabledOne()
    {
        int interactions = 0;
        InteractableObject io = null;
        var s = Training(false, l => io = Interactable(l.Root, "Valve", new Vector3(0, 0, 5), () => interactions++));
        Point(s);
        Click(s);
        Assert.Equal(1, interactions);
        io.enabled = false;
        Click(s);
        Assert.Equal(1, interactions);
    }

    [Fact]
    public void InteractableOffItsLayerLogsAnErrorAndIsNeverPointed()
    {
        int interactions = 0;
        var s = Training(false, l => Interactable(l.Root, "Crate", new Vector3(0, 0, 5), () => interactions++, layer: 0));
        Assert.Contains(Logs, l => l.type == LogType.Error && l.message.Contains("not in the InteractableObjects layer"));
        Point(s);
        Click(s);
        Assert.Null(Pointed());
        Assert.Equal(0, interactions);
    }

    // ---- J21 mouse look ----

    [Fact]
    public void J21_MouseDeltaTurnsTheCameraWithAVerticalClamp()
    {
        var s = Training(false);
        Look(s, 30, 10);
        Turned(Quaternion.Euler(-10, 30, 0), s.Camera.transform.rotation);
        Look(s, 0, 500);
        Turned(Quaternion.Euler(-89.9f, 30, 0), s.Camera.transform.rotation);
    }

    [Fact]
    public void BorderLookTurnsAtTheScreenEdgeAndLockedMovementStopsBothLooks()
    {
        var s = Training(false);
        s.Movement.UseAltMouseLook = true;
        Look(s, 30, 0);
        Point(s, 1919, 540);
        Host.Step();
        Host.Step();
        Turned(Quaternion.Euler(0, 10, 0), s.Camera.transform.rotation);
        s.Movement._lockMovement = true;
        Host.Step();
        s.Movement.UseAltMouseLook = false;
        Look(s, 30, 0);
        Turned(Quaternion.Euler(0, 10, 0), s.Camera.transform.rotation);
    }

    // ---- J22 click task, J23 teleport points ----

    [Fact]
    public void J22_ClickTaskShowsItsObjectPausesAndTheClickContinues()
    {
        ClickTask task = null;
        InteractableObject io = null;
        var s = Training(false, l =>
        {
            io = Interactable(l.Root, "Lever", new Vector3(0, 0, 5), () => task.ContinueTimeline());
            task = Obj("ClickTask", l.Root).AddComponent<ClickTask>().Set("interactableObject", io);
        });
        Assert.False(io.enabled);
        task.EnableAndShowInteractableObject();
        Assert.False(s.Playing);
        Assert.True(io.enabled && io.gameObject.activeSelf && io.GetComponentInChildren<MeshRenderer>().enabled);
        Assert.True(Source(s.Sounds, "highlightSource").isPlaying);
        Point(s);
        Click(s);
        Assert.True(s.Playing);
        Assert.False(io.enabled || io.gameObject.activeSelf);
    }

    [Fact]
    public void J23_MoveActionShowsItsTeleportPointWithTheHighlightSound()
    {
        var s = Training(false);
        ActionButton.executeActionEvent(new ActionCommand { ActionType = ActionCommandType.Move, TeleportPointIndex = 1 });
        Assert.False(s.Points[0].activeSelf);
        Assert.True(s.Points[1].activeSelf);
        Assert.True(Source(s.Sounds, "highlightSource").isPlaying);
    }

    // ---- J24 radio, J25 sign task ----

    [Fact]
    public void J24_RadioButtonClickCompletesOnceAndResumes()
    {
        RadioTask radio = null;
        GameObject button = null;
        var s = Training(false, l => radio = Radio(l.Root, 0, true, out button));
        Near(new Vector3(0, 0, 0.5f), radio.transform.position);
        Assert.Equal(1, button.GetComponent<Renderer>().material.GetInt("_Highlighted"));
        s.Timeline.PauseTimeline();
        Point(s);
        Click(s);
        Assert.False(radio.IsActive);
        Assert.True(s.Playing);
        Assert.Equal("buttonClick", s.Common);
        s.Timeline.PauseTimeline();
        Click(s);
        Assert.False(s.Playing);
    }

    [Fact]
    public void RadioButtonCountsOnlyWithinTenUnits()
    {
        RadioTask radio = null;
        GameObject button = null;
        var s = Training(false, l => radio = Radio(l.Root, 12, true, out button));
        Point(s);
        Click(s);
        Assert.True(radio.IsActive);
        button.transform.localPosition = new Vector3(0, 0, 9);
        Click(s);
        Assert.False(radio.IsActive);
    }

    [Fact]
    public void J25_CorrectSignCompletesOnlyWhileActiveAndSlidesToTheTarget()
    {
        SignTask sign = null;
        GameObject right = null, wrong = null;
        Transform board = null;
        var s = Training(false, l =>
        {
            right = Interactable(l.Root, "Right", new Vector3(-1, 0, 4), () => { }).gameObject;
            wrong = Interactable(l.Root, "Wrong", new Vector3(1, 0, 4), () => { }).gameObject;
            board = Obj("Board", l.Root).transform;
            board.position = new Vector3(0, 1, 3);
            board.rotation = Quaternion.Euler(0, 180, 0);
            sign = Obj("Signs", l.Root).AddComponent<SignTask>().Set("_targetTransform", board).Set("_taskObjs", new[] { right, wrong });
        });
        s.Timeline.PauseTimeline();
        sign.Incorrect();
        Assert.Equal("wrongAnswer", Source(s.Sounds, "answerSource").clip.name);
        sign.Correct();
        Host.Step();
        Assert.False(s.Playing);
        Assert.True(wrong.activeSelf);
        sign.IsActive = true;
        sign.Correct();
        Assert.True(s.Playing);
        Assert.Equal("rightAnswer", Source(s.Sounds, "answerSource").clip.name);
        Assert.Equal("buttonClick", s.Common);
        Host.Run(3f);
        Assert.False(wrong.activeSelf);
        Near(board.position, right.transform.position);
        Turned(board.rotation, right.transform.rotation, 1f);
    }

    // ---- J31 guide and workers ----

    [Fact]
    public void J31_MoveWalksTheGuideThenTurnsAndTeleportWarpsIt()
    {
        GameObject guide = null;
        Training(false, l =>
        {
            guide = Obj("Guide", l.Root);
            guide.AddComponent<NavMeshAgent>();
            guide.AddComponent<WorkManager>();
        });
        Quaternion east = Quaternion.Euler(0, 90, 0), south = Quaternion.Euler(0, 180, 0);
        ActionButton.executeActionEvent(new ActionCommand { ActionType = ActionCommandType.Move, TargetPosition = new Vector3(0, 0, 7), TargetRotation = east });
        Host.Run(1f);
        Near(new Vector3(0, 0, 3.5f), guide.transform.position, 0.1f);
        Assert.True(Quaternion.Angle(east, guide.transform.rotation) > 80);
        Host.Run(3f);
        Near(new Vector3(0, 0, 7), guide.transform.position);
        Turned(east, guide.transform.rotation, 1f);
        ActionButton.executeActionEvent(new ActionCommand { ActionType = ActionCommandType.Teleport, TargetPosition = new Vector3(5, 0, 0), TargetRotation = south });
        Near(new Vector3(5, 0, 0), guide.transform.position);
        Host.Run(3f);
        Turned(south, guide.transform.rotation, 1f);
    }

    [Fact]
    public void WorkerPatrolsItsPointsInALoop()
    {
        Transform a = null, b = null, worker = null;
        Training(false, l =>
        {
            a = Obj("A", l.Root).transform;
            a.position = new Vector3(4, 0, 0);
            b = Obj("B", l.Root).transform;
            b.position = new Vector3(4, 0, 4);
            worker = Obj("Worker", l.Root).transform;
            worker.gameObject.AddComponent<NavMeshAgent>();
            worker.gameObject.AddComponent<Worker>().Set("patrolPoints", new[] { a, b });
        });
        var visits = new List<string>();
        for (int i = 0; i < 400; i++)
        {
            Host.Step();
            string at = Vector3.Distance(worker.position, a.position) < 0.55f ? "A" : Vector3.Distance(worker.position, b.position) < 0.55f ? "B" : null;
            if (at != null && (visits.Count == 0 || visits[visits.Count - 1] != at)) visits.Add(at);
        }
        Assert.Equal(new[] { "A", "B", "A", "B" }, visits.Take(4));
    }

    // ---- J32 VR ----

    [Fact]
    public void J32_HeadsetPicksTheVRPlayerAndTriggerTeleportsToThePoint()
    {
        TeleportPointAlt point = null;
        Transform target = null;
        var s = Training(true, l => point = PointAlt(l.Root, new Vector3(0, 1.5f, 5), out target));
        Assert.True(GameManager.Instance.IsInVR);
        Assert.False(s.Controller.gameObject.activeSelf);
        Assert.True(s.Rig.gameObject.activeSelf);
        Assert.Same(s.Rig.transform, s.Sfx.transform.parent);
        s.Timeline.PauseTimeline();
        Host.Perform(s.Position, new Vector3(0, 1.5f, 0));
        Host.Perform(s.Rotation, Quaternion.identity);
        Host.Step();
        Assert.Same(point.gameObject, Pointed(0));
        Host.Perform(s.Trigger);
        Host.Run(0.25f);
        Assert.Equal(1f, s.FadeMaterial.GetFloat("_Alpha"), 2);
        Host.Run(1f);
        Near(target.position, s.Rig.transform.position);
        Assert.Equal(0f, s.FadeMaterial.GetFloat("_Alpha"), 2);
        Assert.True(s.Playing);
        Assert.False(point.gameObject.activeSelf);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void WithoutAHeadsetTheFlatPlayerIsChosen()
    {
        var s = Training(false);
        Assert.False(GameManager.Instance.IsInVR);
        Assert.True(s.Controller.gameObject.activeSelf);
        Assert.False(s.Rig.gameObject.activeSelf);
        Assert.Same(s.Controller.transform, s.Sfx.transform.parent);
    }

    [Fact]
    public void VRTriggerRunsAnEnabledInteractableButNotADisabledOne()
    {
        int interactions = 0;
        InteractableObject io = null;
        var s = Training(true, l => io = Interactable(l.Root, "Valve", new Vector3(0, 1, 4), () => interactions++));
        Host.Perform(s.Position, new Vector3(0, 1, 0));
        Host.Step();
        Host.Perform(s.Trigger);
        Assert.Equal(1, interactions);
        io.enabled = false;
        Host.Perform(s.Trigger);
        Assert.Equal(1, interactions);
    }

    [Fact]
    public void VRMenuButtonsToggleTheNotesAndOpenTheIngameMenu()
    {
        var s = Training(true);
        Host.Perform(s.MenuButton);
        Assert.True(s.UI.NoteCanvas.enabled);
        Assert.Equal("menuOpen", s.Common);
        Host.Perform(s.MenuButton);
        Assert.False(s.UI.NoteCanvas.enabled);
        Assert.Equal("menuClose", s.Common);
        Host.Perform(s.IngameMenu);
        Assert.True(s.Menu.activeSelf);
    }

    [Fact]
    public void VRRadioFollowsTheHandAndTheGripCompletesItOnlyWhileActive()
    {
        RadioTask radio = null;
        GameObject button = null;
        var s = Training(true, l => radio = Radio(l.Root, 0, false, out button));
        s.Timeline.PauseTimeline();
        Host.Perform(s.Grip);
        Assert.Null(s.Common);
        Assert.False(s.Playing);
        s.Hand.transform.localPosition = new Vector3(0.3f, 1.2f, 0.4f);
        radio.IsActive = true;
        Host.Step();
        Near(s.Hand.transform.position, radio.transform.position);
        Assert.Equal(0, button.GetComponent<Renderer>().material.GetInt("_Highlighted"));
        Host.Perform(s.Grip);
        Assert.False(radio.IsActive);
        Assert.True(s.Playing);
        Assert.Equal("buttonClick", s.Common);
    }

    [Fact]
    public void ControllerShakeSendsAHapticImpulseToTheHand()
    {
        CameraShake shake = null;
        Training(true, l => shake = Obj("Shake", l.Root).AddComponent<CameraShake>());
        shake.AddControllerShake();
        Assert.Equal(new[] { (1u, 1f, 0.25f) }, Host.Haptics(XRNode.RightHand));
        Assert.Empty(Host.Haptics(XRNode.LeftHand));
    }

    [Fact]
    public void VRBodyMapsHeadAndHandsAndPlantsItsFeetOnTheGround()
    {
        var root = Obj("Avatar");
        var ground = Box(root, "Ground", new Vector3(0, -0.5f, 0), 0);
        ground.transform.localScale = new Vector3(10, 1, 10);
        Transform camera = Obj("Camera", root).transform, controller = Obj("Controller", root).transform;
        camera.position = new Vector3(0, 1.7f, 0);
        camera.rotation = Quaternion.Euler(10, 0, 0);
        controller.position = new Vector3(0.3f, 1.2f, 0.4f);
        var body = Obj("Body", root);
        var animator = body.AddComponent<Animator>();
        Transform headBone = Obj("Head", body).transform, handBone = Obj("HandR", body).transform;
        headBone.localPosition = new Vector3(0, 1.6f, 0);
        body.AddComponent<VRBody>().Set("_headConstraint", headBone).Set("footOffset", new Vector3(0, 0.1f, 0))
            .Set("head", new VRMap { vrTarget = camera, rigTarget = headBone })
            .Set("handR", new VRMap { vrTarget = controller, rigTarget = handBone, trackingPosOffset = new Vector3(0, 0, -0.1f) })
            .Set("handL", new VRMap { vrTarget = controller, rigTarget = Obj("HandL", body).transform });
        root.SetActive(true);
        Host.Step();
        camera.position = new Vector3(2, 1.7f, 1);
        Host.Step();
        Host.Step();
        Near(camera.position, headBone.position);
        Near(new Vector3(0.3f, 1.2f, 0.3f), handBone.position);
        Near(new Vector3(2, 0.1f, 1), body.transform.position);
        Near(new Vector3(2, 0.1f, 1), animator.GetIKPosition(AvatarIKGoal.LeftFoot));
        Assert.Equal(1f, animator.GetIKPositionWeight(AvatarIKGoal.RightFoot));
        camera.position = new Vector3(20, 1.7f, 0);
        Host.Step();
        Host.Step();
        Assert.Equal(0f, animator.GetIKPositionWeight(AvatarIKGoal.RightFoot));
    }

    // ---- J34 visual helpers ----

    [Fact]
    public void J34_HoseRendererDrawsBezierPointsBetweenItsPoints()
    {
        var hose = Obj("Hose");
        GameObject P(string name, float x, float y)
        {
            var go = Obj(name, hose);
            go.transform.position = new Vector3(x, y, 0);
            return go;
        }
        var line = hose.AddComponent<LineRenderer>();
        GameObject end = P("C", 8, 0);
        hose.AddComponent<HoseRenderer>().Set("_points", new[] { P("A", 0, 0), P("B", 4, 0), end }).Set("_controlPoints", new[] { P("c1", 2, 4), P("c2", 6, -4) });
        hose.SetActive(true);
        Host.Step();
        Assert.Equal(22, line.positionCount);
        Near(new Vector3(0, 0, 0), line.GetPosition(0));
        Near(new Vector3(2, 2, 0), line.GetPosition(5));
        Near(new Vector3(4, 0, 0), line.GetPosition(11));
        Near(new Vector3(6, -2, 0), line.GetPosition(16));
        end.transform.position = new Vector3(8, 2, 0);
        Host.Step();
        Near(new Vector3(8, 2, 0), line.GetPosition(21));
    }

    [Fact]
    public void BoneColliderAndDrillingEffectFollowTheirTargets()
    {
        var root = Obj("Rig");
        var character = Obj("Character", root);
        character.transform.position = new Vector3(1, 0, 0);
        character.transform.rotation = Quaternion.Euler(0, 90, 0);
        var collider = character.AddComponent<BoxCollider>();
        var bone = Obj("Bone", root);
        bone.transform.position = new Vector3(1, 1, 2);
        Obj("Attach", root).AddComponent<AttachToBone>().Set("_char", character.transform).Set("_collider", collider).Set("_bone", bone.transform);
        var bit = Obj("DrillBit", root);
        bit.transform.position = new Vector3(2, 3, 4);
        var effect = Obj("Effect", root);
        effect.transform.position = new Vector3(0, 0, -1);
        var vfx = effect.AddComponent<VisualEffect>();
        effect.AddComponent<DrillingVFXPosition>().Set("_target", bit.transform);
        root.SetActive(true);
        Host.Step();
        Near(new Vector3(-2, 1, 0), collider.center);
        Near(new Vector3(2, 3, -1), effect.transform.position);
        Assert.Equal(3f, vfx.GetFloat("DistanceToGround"), 3);
    }

    [Fact]
    public void TunnelPiecesLoopAndCameraShakeRestoresTheCamera()
    {
        var tunnel = Obj("Tunnel");
        var piece = Obj("Piece", tunnel);
        piece.transform.position = new Vector3(-9.96f, 0, 0);
        tunnel.AddComponent<TunnelMovement>().Set("tunnelPiece", piece);
        tunnel.AddComponent<GameManager>();
        var shake = Obj("Camera", tunnel).AddComponent<CameraShake>();
        shake.transform.position = new Vector3(0, 1.7f, 0);
        tunnel.SetActive(true);
        Assert.Equal(12, tunnel.transform.childCount);
        Near(new Vector3(50, 0, 0), tunnel.transform.GetChild(11).position);
        shake.AddCameraShake(0.5f);
        Host.Step();
        Near(new Vector3(45, 0, 0), piece.transform.position);
        Near(new Vector3(4.95f, 0, 0), tunnel.transform.GetChild(2).position);
        Assert.NotEqual(new Vector3(0, 1.7f, 0), shake.transform.position);
        Near(new Vector3(0, 1.7f, 0), shake.transform.position, 0.01f);
        Host.Run(1f);
        Assert.Equal(new Vector3(0, 1.7f, 0), shake.transform.position);
    }

    [Fact]
    public void UIPassDrawsTheFadeThenTheUIAndWarnsOffTheAfterPostProcessPoint()
    {
        var pass = new UIPass();
        Assert.Equal(new[] { (1 << 8, CustomPass.RenderQueueType.AllTransparent), (1 << 5, CustomPass.RenderQueueType.AllTransparent) },
            Host.RenderCustomPass(pass, CustomPassInjectionPoint.AfterPostProcess));
        Assert.DoesNotContain(Logs, l => l.type == LogType.Warning);
        Host.RenderCustomPass(pass, CustomPassInjectionPoint.BeforePostProcess);
        Assert.Contains(Logs, l => l.type == LogType.Warning && l.message.Contains("after post process injection point"));
    }
}
