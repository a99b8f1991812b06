/*
 * Mutes the same Fi and En root tracks as LocalizationMute, but on whichever PlayableDirector
 * FindObjectOfType returns in Awake.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

public class MuteTrack : MonoBehaviour
{
    PlayableDirector _playableDirector;
    TimelineAsset _timelineAsset;

    private void Awake()
    {
        _playableDirector = FindObjectOfType<PlayableDirector>();
		MuteGroup();
    }

	public void MuteGroup()
	{
        _timelineAsset = (TimelineAsset)_playableDirector.playableAsset;

        var trackAssets = _timelineAsset.GetRootTracks();

        foreach (var item in trackAssets)
        {
            if (LocalizationManager.Instance.SelectedLanguage == Language.fi)
            {
                // Only the second assignment counts: Finnish mutes just En, any other language
                // mutes just Fi, and all other tracks are unmuted.
                item.muted = item.name == "Fi" ? false : true;
                item.muted = item.name == "En" ? true : false;
            }
            else
            {
                item.muted = item.name == "En" ? false : true;
                item.muted = item.name == "Fi" ? true : false;
            }
        }

        // The director time is saved and restored around the rebuild, so playback continues from
        // the same point.
        var time = _playableDirector.time;
        _playableDirector.RebuildGraph();
        _playableDirector.time = time;
    }
}
