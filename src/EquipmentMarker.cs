/*
 * Timeline marker whose notification carries one Equipment reference to its receiver.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

public class EquipmentMarker : Marker, INotification
{
    public PropertyName id { get; }

    public Equipment equipment;
}
