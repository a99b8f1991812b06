/*
 * Timeline track whose markers go to a bound TimelineMovementReceiver.
 */
using UnityEngine.Timeline;

[TrackBindingType(typeof(TimelineMovementReceiver))]
public class TimelineMovementTrack : TrackAsset
{

}
