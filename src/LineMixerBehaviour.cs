/*
 * Playable behaviour with no overrides, adding nothing to the base behaviour.
 */
using UnityEngine.Playables;

public class LineMixerBehaviour : PlayableBehaviour
{

}
