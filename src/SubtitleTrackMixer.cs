/*
 * Sets the bound Text to white each frame, with an alpha taken from the clip weights.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;

public class SubtitleTrackMixer : PlayableBehaviour
{
    public override void ProcessFrame(Playable playable, FrameData info, object playerData)
    {
        Text trackBinding = playerData as Text;
        float alpha = 0;

        if(!trackBinding)
        {
            return;
        }

        int inputCount = playable.GetInputCount();

        // The last input with a weight above zero wins; for example, weights 0, 0.4 and 0.9 give
        // alpha 0.9. With no weight above zero, alpha stays 0 and the text is invisible.
        for (int i = 0; i < inputCount; i++)
        {
            float inputWeight = playable.GetInputWeight(i);

            if (inputWeight > 0)
            {
                alpha = inputWeight;
            }
        }

        trackBinding.color = new Color(1f, 1f, 1f, alpha);
    }
}
