/*
 * Clip asset whose playable is a SubtitleBehavior that is given this clip's subtitle text.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;

public class SubtitleClip : PlayableAsset
{
    public string _subtitleText;

    public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
    {
        var playable = ScriptPlayable<SubtitleBehavior>.Create(graph);
        playable.GetBehaviour().SubtitleText = _subtitleText;
        return playable;
    }
}
