using UnityEngine;

// These are the points where you can teleport to in the scene (indicated with sphere)
public class TeleportPointAlt : TeleportPoint
{
    // The transform which is rotated to player after teleport
    [SerializeField]
    private Transform targetTransform;

    /// <summary>
    /// Read-only access to the inspector-assigned target. The value is null when nothing was
    /// assigned.
    /// </summary>
    public Transform TargetTransform
    {
        get
        {
            return targetTransform;
        }
    }
}
