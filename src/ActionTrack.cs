/*
 * Timeline track for action markers, bound to an ActionReceiver that gets their notifications.
 */
using UnityEngine;
using UnityEngine.Timeline;

[TrackColor(0.6392157f, 0.28627452f, 0.6431373f)]
[TrackBindingType(typeof(ActionReceiver))]
public class ActionTrack : MarkerTrack
{
    
}
