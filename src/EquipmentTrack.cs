/*
 * Timeline track type whose bound object is an EquipmentTask that receives the track's markers.
 */
using UnityEngine;
using UnityEngine.Timeline;

[TrackBindingType(typeof(EquipmentTask))]
public class EquipmentTrack : TrackAsset
{
}
