using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;

/// <summary>
/// Holds one clip's subtitle string and writes it to the bound Text while the clip is active.
/// </summary>
public class SubtitleBehavior : PlayableBehaviour
{
    private string _subtitleText;
    public string SubtitleText
    {
        set { _subtitleText = value; }
        get { return _subtitleText; }
    }


    public override void PrepareData(Playable playable, FrameData info)
    {
    }

    public override void ProcessFrame(Playable playable, FrameData info, object playerData)
    {
        // Returns early when the track has no Text bound, as the mixer does.
        Text text = playerData as Text;
        if (!text)
        {
            return;
        }
        text.text = _subtitleText;
    }
}
