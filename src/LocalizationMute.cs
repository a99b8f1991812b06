/*
 * At Start, mutes root tracks of the current director's timeline by their names, Fi and En. It
 * then rebuilds the graph at the same playback time.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

public class LocalizationMute : MonoBehaviour
{
    PlayableDirector _playableDirector;
    TimelineAsset _timelineAsset;

    // Start is called before the first frame update
    private void Start()
    {
        MuteGroup();
    }

	public void MuteGroup()
	{
		_playableDirector = TimelineManager.Instance.CurrentDirector;
        _timelineAsset = (TimelineAsset)_playableDirector.playableAsset;

		var trackAssets = _timelineAsset.GetRootTracks();

		foreach (var item in trackAssets)
		{
			if (LocalizationManager.Instance.SelectedLanguage == Language.fi)
			{
				// The second assignment replaces the first, so for Finnish only tracks named En
				// end up muted. The else branch likewise leaves only Fi muted.
				item.muted = item.name == "Fi" ? false : true;
				item.muted = item.name == "En" ? true : false;
			}
			else
			{
				item.muted = item.name == "En" ? false : true;
				item.muted = item.name == "Fi" ? true : false;
			}
		}

		var time = _playableDirector.time;
		_playableDirector.RebuildGraph();
		_playableDirector.time = time;
	}
}
