/*
 * Forwards movement markers from a timeline to the VR or desktop mover, chosen per marker by
 * IsInVR, and passes on the marker's position and rotation. Both movers are looked up once in
 * Awake.
 */
using UnityEngine;
using UnityEngine.Playables;

public class TimelineMovementReceiver : MonoBehaviour, INotificationReceiver
{
    private PlayerMovement _playerMovement;
    private VRMovement _vrMovement;

    private void Awake()
    {
        _playerMovement = FindObjectOfType<PlayerMovement>();
        _vrMovement = FindObjectOfType<VRMovement>();
    }

    public void OnNotify(Playable origin, INotification notification, object context)
    {
        if (notification is TimelineMovementMarker marker)
        {
            if (GameManager.Instance.IsInVR)
            {
                _vrMovement.TeleportPlayerTimeline(marker.targetPos, marker.targetRot);
            }
            else
            {
                _playerMovement.TeleportPlayerTimeline(marker.targetPos, marker.targetRot);
            }
        }
    }
}
