/*
 * Timeline marker track whose binding must be a NotebookReceiver component.
 */
using UnityEngine;
using UnityEngine.Timeline;

[TrackBindingType(typeof(NotebookReceiver))]
[TrackColor(0.003921569f, 0.37254903f, 0.41960785f)]
public class NotebookTrack : MarkerTrack
{
   
}
