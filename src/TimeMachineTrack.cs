/*
 * Track accepting only TimeMachineClip clips; building its mixer also writes each clip's start and
 * duration into that clip's behaviour.
 */
using UnityEngine.Timeline;
using UnityEngine.Playables;
using UnityEngine;

[TrackClipType(typeof(TimeMachineClip))]
[TrackColor(0.83f, 0.035f, 0.11f)]
public class TimeMachineTrack : TrackAsset
{
    public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
    {
        // This runs on every graph build, so edited clip times reach the behaviours then; a clip
        // at 12 s lasting 4 s gives CustomClipStart 12 and Duration 4.
        foreach (TimelineClip clip in GetClips())
        {
            TimeMachineClip timeMachineClip = clip.asset as TimeMachineClip;
            if (timeMachineClip != null)
            {
                timeMachineClip.TimeMachineBehaviour.CustomClipStart = clip.start;
                timeMachineClip.TimeMachineBehaviour.Duration = clip.duration;
            }
        }
        return ScriptPlayable<TimeMachineMixerBehaviour>.Create(graph, inputCount);
    }
}
