/*
 * Connects one hand's tracked controller to the game. Pose actions keep a world-space position and
 * rotation relative to the VR rig. Every Update casts a ray from that pose and writes the hit
 * object into this hand's slot in InteractionManager: slot 0 for the right hand, 1 for the left.
 * The trigger acts on whatever that slot holds, and the other buttons open the notes, the in-game
 * menu or a radio task. Handlers are added in Start and removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.XR;
using UnityEngine.XR.Interaction.Toolkit;
using Obdeto;

public class VRController : MonoBehaviour
{
    public XRNode inputSource;

    private VRMovement _vrMovement;
    private DriftingController _controller;
    private PlayerUI _playerUI;

    private Vector3 _position;
    private Quaternion _rotation;
    private RaycastHit hit;
    private bool _isRightHand = false;
 
    void Start()
    {
        //Get The Script That Has The VR Movement and Get the Unity Controller component
        _vrMovement = FindObjectOfType<VRMovement>(true);
        _controller = GetComponent<DriftingController>();
        _playerUI = FindObjectOfType<PlayerUI>();

        // The hand is decided only by whether the controller's name contains "Right"; any other
        // name counts as the left hand.
        _isRightHand = _controller.name.Contains("Right");

        //Add OnPosition So The Script Knows Where The Controller Is
        _controller.PositionAction.action.performed += OnPosition;
        _controller.RotationAction.action.performed += OnRotation;
        _controller.TriggerAction.action.performed += OnTrigger;
        _controller.MenuAction.action.performed += OnOpenNotes;
        _controller.GripButtonAction.action.performed += OnGripButton;
        _controller.IngameMenuAction.action.performed += OnIngameMenu;
    }

    private void OnDestroy()
    {
        // The input actions outlive this controller, so its handlers come off them. The controller
        // component may already be destroyed, and Start may not have run.
        if (_controller is null) { return; }

        _controller.PositionAction.action.performed -= OnPosition;
        _controller.RotationAction.action.performed -= OnRotation;
        _controller.TriggerAction.action.performed -= OnTrigger;
        _controller.MenuAction.action.performed -= OnOpenNotes;
        _controller.GripButtonAction.action.performed -= OnGripButton;
        _controller.IngameMenuAction.action.performed -= OnIngameMenu;
    }
 
    //When The Controller Moves, Get that input and move the withd of the device
    private void OnPosition(InputAction.CallbackContext value)
    {
        Vector3 pos = value.ReadValue<Vector3>();
 
        if(_vrMovement != null)
        {
            // TransformPoint applies the rig's position, rotation and scale to the tracking-space
            // value. Without a rig, the last position is kept.
            _position = _vrMovement.transform.TransformPoint(pos); //Move it relative the VR Rig
        }
    }

    private void OnRotation(InputAction.CallbackContext value)
    {
        Quaternion rot = value.ReadValue<Quaternion>();
 
        if(_vrMovement != null)
        {
            // The rig rotation comes first, so the device rotation is read in the rig's frame.
            _rotation = _vrMovement.transform.rotation * rot; //Rotate it relative the VR Rig, then apply the controller offset
        }
    }

    private void OnTrigger(InputAction.CallbackContext value)
    {
        // Uses the same slot index as Update, so the trigger acts on the object this hand's ray
        // last hit.
        int handIndex = _isRightHand ? 0 : 1;
        GameObject pointedObj = InteractionManager.Instance.PointedObjects[handIndex];
        if(pointedObj == null) { return; }
        
        // Checked in this order: TeleportPointAlt, then TeleportPoint, then an enabled
        // InteractableObject. The first match handles the press and the rest are skipped.
        TeleportPointAlt teleport = pointedObj.GetComponent<TeleportPointAlt>();
        if(teleport != null)
        {
            if(_vrMovement != null)
            {
                _vrMovement.TeleportPlayer(teleport.TargetTransform.position);
            }

            TimelineManager.Instance.ResumeTimeline();

            // Hiding the point after use means it can't be picked again. The timeline resumes even
            // if no rig was found.
            teleport.gameObject.SetActive(false);
            return;
        }

        var teleportPoint = pointedObj.GetComponent<TeleportPoint>();
        if (teleportPoint != null)
        {
            if (_vrMovement != null)
            {
                _vrMovement.TeleportPlayer(teleportPoint.transform.position);
            }

            TimelineManager.Instance.ResumeTimeline();

            teleportPoint.gameObject.SetActive(false);
            return;
        }

        InteractableObject interactableObj = pointedObj.GetComponent<InteractableObject>();
        if(interactableObj != null && interactableObj.enabled == true)
        {
            interactableObj.Interact();
            return;
        }
    }

    private void OnGripButton(InputAction.CallbackContext value)
    {
        // The task is searched for on every grip press and acts only while it is active.
        RadioTask task = FindObjectOfType<RadioTask>();
        if(task != null && task.IsActive)
        {
            task.DoTaskVR();
        }
    }

    private void Update()
    {
        if(InteractionManager.Instance == null) { return; }

        Vector3 directionVec = Vector3.Normalize(_rotation * Vector3.forward);
        // The ray reaches 100 units and hits only the InteractableObjects layer, so colliders on
        // other layers never block it.
        int layerMask = LayerMask.GetMask("InteractableObjects");
        int index = _isRightHand ? 0 : 1;
        if (Physics.Raycast(_position, directionVec, out hit, 100f, layerMask))
        {
            InteractionManager.Instance.PointedObjects[index] = hit.transform.gameObject;
        }
        else
        {
            InteractionManager.Instance.PointedObjects[index] = null;
        }
    }

    /// <summary>
    /// Static, so one subscriber hears the close click from either hand.
    /// </summary>
    public static UnityEngine.Events.UnityAction closeNotesClickEvent;

    private void OnOpenNotes(InputAction.CallbackContext value)
    {
        if (_playerUI != null)
        {
            _playerUI.SetVRPosition();
            _playerUI.OpenNotes();
            _playerUI.ChangeDialogueActivity();

            // Checked after OpenNotes has run, so the event fires only when the press left the
            // notes canvas disabled.
            if (!_playerUI.NoteCanvas.enabled)
            {
                closeNotesClickEvent?.Invoke(); // Only play the close sound not the open
            }
        }
    }

    private void OnIngameMenu(InputAction.CallbackContext value)
    {
        _playerUI.SetVRPosition();
        _playerUI.OpenIngameMenu();
    }

    /// <summary>
    /// Sends A HapticImpulse, Don't Mess With The Values Its Broken
    /// </summary>
    /// <param name="amplitude">How Intense The Impulse Is</param>
    /// <param name="duration">How Long The Impulse Is</param>
    public void SendHapticImpulse(float amplitude, float duration)
    {
        InputDevice device = InputDevices.GetDeviceAtXRNode(inputSource);
        // Amplitude is held to 0 through 1, so 1.5 sends 1; the impulse goes to channel 0.
        float clampedAmp = Mathf.Clamp(amplitude, 0, 1);

        device.SendHapticImpulse(0u, clampedAmp, duration);
    }
}
