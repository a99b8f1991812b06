/*
 * Timeline track whose markers notify a bound HighlightHoles component.
 */
using UnityEngine.Timeline;

[TrackBindingType(typeof(HighlightHoles))]
public class HighlightHolesTrack : TrackAsset
{
}
