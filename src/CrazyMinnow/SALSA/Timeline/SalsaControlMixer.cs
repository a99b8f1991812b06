/*
 * Empty playable behaviour that SalsaControlTrack creates as its mixer.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace CrazyMinnow.SALSA.Timeline
{
    public class SalsaControlMixer : PlayableBehaviour { }
}
