/*
 * Skips the current timeline ahead. On any input phase except canceled, it jumps the director to
 * the end of the first audio clip that ends after the current time. For example, at 12 s with a
 * clip ending at 25 s, it jumps to 25 s.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Playables;
using UnityEngine.Timeline;

public class SkipToNextPart : MonoBehaviour
{
    private TimelineManager _timelineManager;

    void Start()
    {
        _timelineManager = FindObjectOfType<TimelineManager>();
    }

    public void Skip(InputAction.CallbackContext context)
    {
        if (context.canceled)
            return;

        PlayableDirector director = _timelineManager.CurrentDirector;

        // The director's asset must be a TimelineAsset, or this cast throws.
        var trackAssets = ((TimelineAsset)director.playableAsset).GetOutputTracks();

        foreach (TrackAsset t in trackAssets)
        {
            if (t.GetType().Name == "AudioTrack")
            {
                foreach (TimelineClip clip in t.GetClips())
                {
                    if (director.time < clip.end)
                    {
                        director.time = clip.end;
                        return;
                    }
                }
            }
        }
    }
}
