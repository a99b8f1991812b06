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
        // The track binding must be a Text; a missing binding makes the write throw.
        Text text = playerData as Text;
        text.text = _subtitleText;
    }
}
