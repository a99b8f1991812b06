/*
 * Track that binds a UI Text, holds SubtitleClips, and labels each clip with its subtitle text
 * before it creates the mixer.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using UnityEngine.UI;

[TrackBindingType(typeof(Text))]
[TrackClipType(typeof(SubtitleClip))]
public class SubtitleTrack : TrackAsset
{
    public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
    {
        foreach (var clip in m_Clips)
        {
            // Relies on TrackClipType limiting the clips to SubtitleClip.
            SubtitleClip sClip = clip.asset as SubtitleClip;
            clip.displayName = sClip._subtitleText;
        }

        return ScriptPlayable<SubtitleTrackMixer>.Create(graph, inputCount);
    }
}
