using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

/// <summary>
/// One track per language. Only the track whose language matches the selected one plays; the others
/// are muted.
/// </summary>
[TrackColor(1f, 0.5f, 0.15f)]
[TrackClipType(typeof(LineClip))]
public class LineTrack : TrackAsset
{
    [SerializeField] private Language language;
    private void OnEnable()
    {
        // Evaluated when the asset is enabled. Changing the language later does not re-mute the
        // track until it is enabled again.
        muted = LocalizationManager.Instance.SelectedLanguage == language ? false : true;
    }

    public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
    {
        // Adjust duration for every clip in track
        foreach (TimelineClip clip in GetClips())
        {
            LineClip lineClip = clip.asset as LineClip;

            if (lineClip != null && lineClip.LineBehaviour.LineAudio != null)
            {
                // Clip length is forced to the audio length each time the graph is built, so
                // hand-set durations are overwritten. A clip with no audio assigned yet keeps its own.
                clip.duration = lineClip.LineBehaviour.LineAudio.length;
            }
        }

        return ScriptPlayable<TimeMachineMixerBehaviour>.Create(graph, inputCount);
    }
}
