/*
 * Per-clip timeline behaviour holding start, end and duration values. When its clip starts playing
 * in play mode, it registers itself as TimelineManager's current dialogue. TimeMachineTrack fills
 * in the start and duration.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;


[Serializable]
public class TimeMachineBehaviour : PlayableBehaviour
{
    double customClipStart;
    double customClipEnd;
    double duration;

    public double CustomClipStart { get => customClipStart; set => customClipStart = value; }
    public double CustomClipEnd { get => customClipEnd; set => customClipEnd = value; }
    public double Duration { get => duration; set => duration = value; }

    public override void OnBehaviourPlay(Playable playable, FrameData info)
    {
        if (Application.isPlaying)
        {
           TimelineManager.Instance.CurrentDialogue = this;
        }
    }
}
