using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using Obdeto;

public class PlayerController : MonoBehaviour
{
    [SerializeField] private Camera _camera;

    private PlayerMovement _playerMovement;
    private Vector2 _mousePos;

    private RaycastHit hit;
    private PlayerUI _playerUI;

    public static UnityAction closeNotesClickEvent;

    private TeleportSound _teleportSound;

    // Start is called before the first frame update
    void Start()
    {
        _playerUI = FindObjectOfType<PlayerUI>();
        _playerMovement = GetComponent<PlayerMovement>();

        _teleportSound = FindObjectOfType<TeleportSound>();
    }
    

    /// <summary>
    /// Mouse position input from controls
    /// Position of mouse on screen
    /// </summary>
    /// <param name="value"></param>
    public void OnMousePosition(InputAction.CallbackContext value)
    {
        _mousePos = value.ReadValue<Vector2>();
        _playerMovement.MousePos = _mousePos;
        // The mask is the layer InteractableObject checks for; the ray reaches 100 units.
        LayerMask pointableMask = LayerMask.GetMask("InteractableObjects"); //use the InteractableObject layer
        if (Physics.Raycast(_camera.ScreenPointToRay(_mousePos), out hit, 100f, pointableMask))
        {
            // Only slot 0 is written here; clearing it on a miss hides the highlight on the next
            // frame.
            InteractionManager.Instance.PointedObjects[0] = hit.transform.gameObject;
        }
        else
        {
            InteractionManager.Instance.PointedObjects[0] = null;
        }
    }

    /// <summary>
    /// Mouse delta input from controls
    /// Delta is relative mouse movements
    /// </summary>
    /// <param name="value"></param>
    public void OnMouseDeltaPosition(InputAction.CallbackContext value)
    {
        Vector2 mouseDelta = value.ReadValue<Vector2>();
        _playerMovement.MouseLook(mouseDelta);
    }

    /// <summary>
    /// Mouse left click event input from controls
    /// Performs actions on objects if player is allowed to
    /// </summary>
    /// <param name="value"></param>
    public void OnLeftMouseButton(InputAction.CallbackContext value)
    {
        // Only the started phase acts, so one press runs once.
        if (value.started)
        {
            // The pointed object is handled before hand items, and both run on the same click.
            CheckSelectedObject();
            CheckHandItems();
        }
    }

    /// <summary>
    /// Find which object is pointed at
    /// </summary>
    public void CheckSelectedObject()
    {
        GameObject selectedObject = InteractionManager.Instance.PointedObjects[0];

        if (selectedObject == null) return;

        // Timeline teleport points are tried first, then plain ones, then interactables; the first
        // match ends the click.
        TeleportPointAlt tpTimeline = selectedObject.GetComponentInParent<TeleportPointAlt>();
        if (tpTimeline != null)
        {
            // TeleportPointAlt moves to its target transform with rotation; TeleportPoint moves to
            // its own position only.
            _playerMovement.TeleportPlayerTimeline(tpTimeline.TargetTransform.position,
                tpTimeline.TargetTransform.rotation);
            _teleportSound?.PlayTeleportSound();
            // Teleporting resumes the timeline paused by ActionReceiver, and the point is hidden
            // so it cannot be used twice.
            TimelineManager.Instance.ResumeTimeline();
            tpTimeline.gameObject.SetActive(false);
            return;
        }
        
        TeleportPoint tp = selectedObject.GetComponentInParent<TeleportPoint>();
        if (tp != null)
        {
            _playerMovement.Teleport(tp.gameObject.transform.position);
            _teleportSound?.PlayTeleportSound();
            TimelineManager.Instance.ResumeTimeline();
            tp.gameObject.SetActive(false);
            return;
        }
        
        // Searches the hit object itself, not its parents, and skips disabled components.
        InteractableObject io = selectedObject.GetComponent<InteractableObject>();
        if (io != null)
        {
            if (io.enabled)
                io.Interact();
            return;
        }
    }

    /// <summary>
    /// Check to see if we're doing something with hand items
    /// </summary>
    public void CheckHandItems()
    {
        // Every active item gets the flat task; RadioTask then checks the mouse ray itself.
        HandItem[] handItems = FindObjectsOfType<HandItem>();
        foreach (var item in handItems)
        {
            if (item.IsActive)
            {
                item.DoTaskFlat();
            }
        }
    }

    public void OnOpenMenu(InputAction.CallbackContext value)
    {
        if (value.started)
        {
            _playerUI.OpenIngameMenu();
        }
    }

    public void OnOpenNotes(InputAction.CallbackContext value)
    {
        if (value.started)
        {
            Debug.Log("Open notes");
            _playerUI.OpenNotes();
            _playerUI.ChangeDialogueActivity();
            // closeNotesClickEvent fires only when this press leaves the note canvas disabled.
            if (!_playerUI.NoteCanvas.enabled)
            {
                closeNotesClickEvent?.Invoke();
            }
        }
    }
}
