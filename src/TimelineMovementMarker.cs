/*
 * Timeline marker carrying a target position and rotation for its receiver.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

public class TimelineMovementMarker : Marker, INotification
{
    public PropertyName id { get; }

    public Vector3 targetPos;
    public Quaternion targetRot;
}
