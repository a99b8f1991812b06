/*
 * Timeline track for SalsaControl clips whose binding is a Salsa component. When the graph builds
 * the mixer, each SalsaControl clip's template receives the Salsa bound to this track, and a
 * SalsaControlMixer with no behaviour of its own is returned.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace CrazyMinnow.SALSA.Timeline
{
    [TrackColor(0.1764706f, 0.4039216f, 0.6980392f)]
    [TrackClipType(typeof(SalsaControl))]
    [TrackBindingType(typeof(Salsa))]
    public class SalsaControlTrack : TrackAsset
    {
        public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
        {
            foreach (var clip in GetClips())
            {
                // Clips that hold another asset type give null here and are left alone.
                var asset = clip.asset as SalsaControl;
                if (asset != null)
                {
                    // The binding is read from the PlayableDirector on go, so go must carry one.
                    asset.template.trackBinding = go.GetComponent<PlayableDirector>().GetGenericBinding(this) as Salsa;
                }
            }
            
            return ScriptPlayable<SalsaControlMixer>.Create(graph, inputCount);
        }
    }
}
