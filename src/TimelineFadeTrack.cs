/*
 * Timeline track whose markers go to a bound TimelineFadeReceiver.
 */
using UnityEngine.Timeline;

[TrackBindingType(typeof(TimelineFadeReceiver))]
public class TimelineFadeTrack : TrackAsset
{

}
