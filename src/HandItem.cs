/*
 * Base for hand-held items: each physics step it parks inactive items below the scene and moves
 * active ones to the camera or to the VR controller, and subclasses supply DoTaskFlat and
 * DoTaskVR.
 */
using UnityEngine;

public class HandItem : MonoBehaviour
{
    protected PlayerMovement _playerMovement;
    [SerializeField] protected bool _isActive;
    private protected bool _isInVR;

    public bool IsActive { get => _isActive; set => _isActive = value; }

    private void Awake()
    {
        _playerMovement = FindObjectOfType<PlayerMovement>();
    }

    private void FixedUpdate()
    {
        // _isInVR is refreshed here, so subclasses read the value from the latest physics step.
        _isInVR = GameManager.Instance.IsInVR;
        
        if (!_isActive)
        {
            // Parks the item at (0, -10, 0), out of sight.
            transform.position = Vector3.down * 10;
        }
        else
        {
            if (_isInVR)
            {
                MoveItemVR();
            }
            else
            {
                MoveItemFlat();
            }
        }
    }

    private void MoveItemFlat()
    {
        Vector3 targetPos = _playerMovement.CameraTransform.position + (_playerMovement.CameraTransform.forward / 2f);
        // The rotation faces away from the camera, along the camera-to-item line.
        Quaternion targetRot = Quaternion.LookRotation(transform.position - _playerMovement.CameraTransform.position);
        // A factor of 0.5 closes half the remaining gap each physics step, so the item trails the
        // camera smoothly.
        transform.position = Vector3.Lerp(transform.position, targetPos, 0.5f);
        transform.rotation = Quaternion.Lerp(transform.rotation, targetRot, 0.5f);
    }

    private void MoveItemVR()
    {
        VRController vrController = FindObjectOfType<VRController>();
        transform.position = vrController.transform.position;
        transform.rotation = vrController.transform.rotation;
    }

    public virtual void DoTaskFlat() {}
    public virtual void DoTaskVR() {}
}
