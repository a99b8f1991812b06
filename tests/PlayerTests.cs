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
        public GameObject Root, Sfx, Menu; public GameObject[] Points; public UISoundManager Sounds; public PlayerUI UI;
        public PlayableDirector Director; public TimelineManager Timeline; public Image Fade; public Camera Camera;
        public PlayerMovement Movement; public PlayerController Controller; public VRMovement Rig; public VRController Hand;
        public Material FadeMaterial = new Material();
        public readonly InputAction Position = new InputAction(), Rotation = new InputAction(), Trigger = new InputAction(),
            MenuButton = new InputAction(), Grip = new InputAction(), IngameMenu = new InputAction();
        public bool Playing => Director.state == PlayState.Playing;
        public string Common => Source(Sounds, "commonUISource").clip?.name;
        public string Answer => Source(Sounds, "answerSource").clip?.name;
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
        s.Timeline = Obj("Timeline", root).AddComponent<TimelineManager>().Set("currentDirector", s.Director).Set("directorList", new[] { s.Director })
            .Set("teleportManager", Obj("Teleports", root).AddComponent<TeleportManager>().Set("teleportList", s.Points));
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

    static Transform At(GameObject parent, string name, Vector3 position, Quaternion rotation = default)
    {
        var t = Obj(name, parent).transform;
        t.position = position;
        t.rotation = rotation == default ? Quaternion.identity : rotation;
        return t;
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
        Obj("Outline", go).AddComponent<MeshRenderer>().gameObject.AddComponent<HighlightableObject>();
        return AddInteraction(go, onInteract);
    }

    static TeleportPointAlt PointAlt(GameObject parent, Vector3 position, out Transform target)
    {
        var go = Box(parent, "PointAlt", position);
        target = At(parent, "Target", new Vector3(3, 0, 8), Quaternion.Euler(0, 90, 0));
        return go.AddComponent<TeleportPointAlt>().Set("targetTransform", target).Set("_mesh", Obj("Mesh", go));
    }

    static RadioTask Radio(GameObject parent, float buttonDistance, bool active, out Material buttonMaterial, out Transform button)
    {
        var go = Obj("Radio", parent);
        button = Box(go, "Button", new Vector3(0, 0, buttonDistance), 0).transform;
        button.localScale = Vector3.one * 0.1f;
        buttonMaterial = button.gameObject.AddComponent<MeshRenderer>().material;
        return go.AddComponent<RadioTask>().Set("_button", button.gameObject).Set("_isActive", active);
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
    static GameObject Pointed() => InteractionManager.Instance.PointedObjects[0];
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
        Click(s);
        Host.Run(0.3f);
        Assert.Equal(1f, s.Fade.color.a, 2);
        Host.Run(1f);
        Near(target.position, s.Movement.transform.position);
        Turned(target.rotation, s.Camera.transform.rotation);
        Assert.Equal(0f, s.Fade.color.a, 2);
        Assert.True(s.Playing);
        Assert.False(point.gameObject.activeSelf);
        Assert.Equal(0, interactions);
    }

    [Fact]
    public void MouseRayHitsOnlyLayerSevenAndTheHighlightFollowsIt()
    {
        InteractableObject valve = null;
        var s = Training(false, l =>
        {
            Interactable(l.Root, "Crate", new Vector3(0, 0, 3), () => { }, layer: 0);
            valve = Interactable(l.Root, "Valve", new Vector3(0, 0, 6), () => { });
        });
        Assert.Contains(Logs, l => l.type == LogType.Error && l.message.Contains("not in the InteractableObjects layer"));
        var outline = valve.GetComponentInChildren<MeshRenderer>();
        Point(s);
        Host.Step();
        Assert.Same(valve.gameObject, Pointed());
        Assert.True(outline.enabled);
        Point(s, 100, 100);
        Host.Step();
        Assert.Null(Pointed());
        Assert.False(outline.enabled);
    }

    [Fact]
    public void ClickTakesATeleportPointBeforeAnInteractableAndSkipsADisabledOne()
    {
        int point = 0, valve = 0;
        GameObject tp = null;
        InteractableObject io = null;
        var s = Training(false, l =>
        {
            tp = Box(l.Root, "Point", new Vector3(0, 0, 5));
            tp.AddComponent<TeleportPoint>().Set("_mesh", Obj("Mesh", tp));
            AddInteraction(tp, () => point++);
            io = Interactable(l.Root, "Valve", new Vector3(0, 0, 10), () => valve++);
        });
        s.Timeline.PauseTimeline();
        Point(s);
        Click(s);
        Host.Step();
        Near(new Vector3(0, 0, 1), s.Movement.transform.position);
        Host.Run(0.1f);
        Near(new Vector3(0, 0, 5), s.Movement.transform.position);
        Assert.True(s.Playing && !tp.activeSelf && point == 0);
        Point(s);
        Click(s);
        io.enabled = false;
        Click(s);
        Assert.Equal(1, valve);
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
        Material material = null;
        var s = Training(false, l => radio = Radio(l.Root, 0, true, out material, out _));
        Near(new Vector3(0, 0, 0.5f), radio.transform.position);
        Assert.Equal(1, material.GetInt("_Highlighted"));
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
        Transform button = null;
        var s = Training(false, l => radio = Radio(l.Root, 12, true, out _, out button));
        Point(s);
        Click(s);
        Assert.True(radio.IsActive);
        button.localPosition = new Vector3(0, 0, 9);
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
            board = At(l.Root, "Board", new Vector3(0, 1, 3), Quaternion.Euler(0, 180, 0));
            sign = Obj("Signs", l.Root).AddComponent<SignTask>().Set("_targetTransform", board).Set("_taskObjs", new[] { right, wrong });
        });
        s.Timeline.PauseTimeline();
        sign.Incorrect();
        Assert.Equal("wrongAnswer", s.Answer);
        sign.Correct();
        Host.Step();
        Assert.False(s.Playing || !wrong.activeSelf);
        sign.IsActive = true;
        sign.Correct();
        Assert.True(s.Playing);
        Assert.Equal("rightAnswer", s.Answer);
        Host.Run(3f);
        Assert.False(wrong.activeSelf);
        Near(board.position, right.transform.position);
        Turned(board.rotation, right.transform.rotation, 1f);
    }

    // ---- J31 guide and workers ----

    [Fact]
    public void J31_MoveWalksTheGuideThenTurnsAndTeleportWarpsIt()
    {
        Transform guide = null;
        Training(false, l => (guide = Obj("Guide", l.Root).transform).gameObject.AddComponent<NavMeshAgent>().gameObject.AddComponent<WorkManager>());
        Quaternion east = Quaternion.Euler(0, 90, 0), south = Quaternion.Euler(0, 180, 0);
        ActionButton.executeActionEvent(new ActionCommand { ActionType = ActionCommandType.Move, TargetPosition = new Vector3(0, 0, 7), TargetRotation = east });
        Host.Run(1f);
        Near(new Vector3(0, 0, 3.5f), guide.position, 0.1f);
        Assert.True(Quaternion.Angle(east, guide.rotation) > 80);
        Host.Run(3f);
        Near(new Vector3(0, 0, 7), guide.position);
        Turned(east, guide.rotation, 1f);
        ActionButton.executeActionEvent(new ActionCommand { ActionType = ActionCommandType.Teleport, TargetPosition = new Vector3(5, 0, 0), TargetRotation = south });
        Near(new Vector3(5, 0, 0), guide.position);
        Host.Run(3f);
        Turned(south, guide.rotation, 1f);
    }

    [Fact]
    public void WorkerPatrolsItsPointsInALoop()
    {
        Transform a = null, b = null, worker = null;
        Training(false, l =>
        {
            a = At(l.Root, "A", new Vector3(4, 0, 0));
            b = At(l.Root, "B", new Vector3(4, 0, 4));
            worker = Obj("Worker", l.Root).AddComponent<NavMeshAgent>().transform;
            worker.gameObject.AddComponent<Worker>().Set("patrolPoints", new[] { a, b });
        });
        var visits = new List<Transform>();
        for (int i = 0; i < 400; i++)
        {
            Host.Step();
            Transform at = new[] { a, b }.FirstOrDefault(p => Vector3.Distance(worker.position, p.position) < 0.55f);
            if (at != null && visits.LastOrDefault() != at) visits.Add(at);
        }
        Assert.Equal(new[] { a, b, a, b }, visits.Take(4));
    }

    // ---- J32 VR ----

    [Fact]
    public void J32_HeadsetPicksTheVRPlayerAndTriggerTeleportsToThePoint()
    {
        TeleportPointAlt point = null;
        Transform target = null;
        var s = Training(true, l => point = PointAlt(l.Root, new Vector3(0, 1.5f, 5), out target));
        Assert.True(GameManager.Instance.IsInVR && s.Rig.gameObject.activeSelf && !s.Controller.gameObject.activeSelf);
        Assert.Same(s.Rig.transform, s.Sfx.transform.parent);
        s.Timeline.PauseTimeline();
        Host.Perform(s.Position, new Vector3(0, 1.5f, 0));
        Host.Perform(s.Rotation, Quaternion.identity);
        Host.Step();
        Host.Perform(s.Trigger);
        Host.Run(0.25f);
        Assert.Equal(1f, s.FadeMaterial.GetFloat("_Alpha"), 2);
        Host.Run(1f);
        Near(target.position, s.Rig.transform.position);
        Assert.Equal(0f, s.FadeMaterial.GetFloat("_Alpha"), 2);
        Assert.True(s.Playing);
        Assert.False(point.gameObject.activeSelf);
    }

    [Fact]
    public void WithoutAHeadsetTheFlatPlayerIsChosen()
    {
        var s = Training(false);
        Assert.False(GameManager.Instance.IsInVR || s.Rig.gameObject.activeSelf || !s.Controller.gameObject.activeSelf);
        Assert.Same(s.Controller.transform, s.Sfx.transform.parent);
    }

    [Fact]
    public void LeftHandPointsIntoSlotOneAndItsTriggerSkipsADisabledInteractable()
    {
        int interactions = 0;
        InteractableObject io = null;
        var s = Training(true, l =>
        {
            l.Hand.name = "LeftHand Controller";
            io = Interactable(l.Root, "Valve", new Vector3(0, 1, 4), () => interactions++);
        });
        Host.Perform(s.Position, new Vector3(0, 1, 0));
        Host.Step();
        Assert.Same(io.gameObject, InteractionManager.Instance.PointedObjects[1]);
        Assert.Null(Pointed());
        Host.Perform(s.Trigger);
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
        Material material = null;
        var s = Training(true, l => radio = Radio(l.Root, 0, false, out material, out _));
        s.Timeline.PauseTimeline();
        Host.Perform(s.Grip);
        Assert.False(s.Common != null || s.Playing);
        s.Hand.transform.localPosition = new Vector3(0.3f, 1.2f, 0.4f);
        radio.IsActive = true;
        Host.Step();
        Near(s.Hand.transform.position, radio.transform.position);
        Assert.Equal(0, material.GetInt("_Highlighted"));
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
        Box(root, "Ground", new Vector3(0, -0.5f, 0), 0).transform.localScale = new Vector3(10, 1, 10);
        Transform camera = At(root, "Camera", new Vector3(2, 1.7f, 1), Quaternion.Euler(10, 0, 0)), controller = At(root, "Controller", new Vector3(0.3f, 1.2f, 0.4f));
        var body = Obj("Body", root);
        var animator = body.AddComponent<Animator>();
        Transform headBone = Obj("Head", body).transform, handBone = Obj("Hand", body).transform;
        headBone.localPosition = new Vector3(0, 1.6f, 0);
        var hand = new VRMap { vrTarget = controller, rigTarget = handBone, trackingPosOffset = new Vector3(0, 0, -0.1f) };
        body.AddComponent<VRBody>().Set("_headConstraint", headBone).Set("footOffset", new Vector3(0, 0.1f, 0))
            .Set("head", new VRMap { vrTarget = camera, rigTarget = headBone }).Set("handR", hand).Set("handL", hand);
        root.SetActive(true);
        Host.Run(2f / 60);
        Near(camera.position, headBone.position);
        Near(new Vector3(0.3f, 1.2f, 0.3f), handBone.position);
        Near(new Vector3(2, 0.1f, 1), body.transform.position);
        Near(new Vector3(2, 0.1f, 1), animator.GetIKPosition(AvatarIKGoal.LeftFoot));
        Assert.Equal(1f, animator.GetIKPositionWeight(AvatarIKGoal.RightFoot));
        camera.position = new Vector3(20, 1.7f, 0);
        Host.Run(2f / 60);
        Assert.Equal(0f, animator.GetIKPositionWeight(AvatarIKGoal.RightFoot));
    }

    // ---- J34 visual helpers ----

    [Fact]
    public void J34_HoseRendererDrawsBezierPointsBetweenItsPoints()
    {
        var hose = Obj("Hose");
        GameObject[] p = new[] { (0, 0), (4, 0), (8, 0), (2, 4), (6, -4) }.Select(xy => At(hose, "P", new Vector3(xy.Item1, xy.Item2, 0)).gameObject).ToArray();
        var line = hose.AddComponent<LineRenderer>();
        hose.AddComponent<HoseRenderer>().Set("_points", p.Take(3).ToArray()).Set("_controlPoints", p.Skip(3).ToArray());
        hose.SetActive(true);
        Host.Step();
        Assert.Equal(22, line.positionCount);
        Near(new Vector3(2, 2, 0), line.GetPosition(5));
        Near(new Vector3(4, 0, 0), line.GetPosition(11));
        Near(new Vector3(6, -2, 0), line.GetPosition(16));
        p[2].transform.position = new Vector3(8, 2, 0);
        Host.Step();
        Near(new Vector3(8, 2, 0), line.GetPosition(21));
    }

    [Fact]
    public void BoneColliderAndDrillingEffectFollowTheirTargets()
    {
        var root = Obj("Rig");
        Transform character = At(root, "Character", new Vector3(1, 0, 0), Quaternion.Euler(0, 90, 0)), bone = At(root, "Bone", new Vector3(1, 1, 2)),
            bit = At(root, "DrillBit", new Vector3(2, 3, 4)), effect = At(root, "Effect", new Vector3(0, 0, -1));
        var collider = character.gameObject.AddComponent<BoxCollider>();
        Obj("Attach", root).AddComponent<AttachToBone>().Set("_char", character).Set("_collider", collider).Set("_bone", bone);
        var vfx = effect.gameObject.AddComponent<VisualEffect>();
        effect.gameObject.AddComponent<DrillingVFXPosition>().Set("_target", bit);
        root.SetActive(true);
        Host.Step();
        Near(new Vector3(-2, 1, 0), collider.center);
        Near(new Vector3(2, 3, -1), effect.position);
        Assert.Equal(3f, vfx.GetFloat("DistanceToGround"), 3);
    }

    [Fact]
    public void TunnelPiecesLoopAndCameraShakeRestoresTheCamera()
    {
        var tunnel = Obj("Tunnel");
        var piece = Obj("Piece", tunnel);
        piece.transform.position = new Vector3(-9.96f, 0, 0);
        tunnel.AddComponent<TunnelMovement>().Set("tunnelPiece", piece).gameObject.AddComponent<GameManager>();
        var shake = Obj("Camera", tunnel).AddComponent<CameraShake>();
        Vector3 eye = shake.transform.position = new Vector3(0, 1.7f, 0);
        tunnel.SetActive(true);
        Assert.Equal(12, tunnel.transform.childCount);
        Near(new Vector3(50, 0, 0), tunnel.transform.GetChild(11).position);
        shake.AddCameraShake(0.5f);
        Host.Step();
        Near(new Vector3(45, 0, 0), piece.transform.position);
        Near(new Vector3(4.95f, 0, 0), tunnel.transform.GetChild(2).position);
        Assert.NotEqual(eye, shake.transform.position);
        Near(eye, shake.transform.position);
        Host.Run(1f);
        Assert.Equal(eye, shake.transform.position);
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
