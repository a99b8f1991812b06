/*
 * Empty mixer behaviour; TimeMachineTrack creates it with the track's input count.
 */
using UnityEngine;
using UnityEngine.Playables;

public class TimeMachineMixerBehaviour : PlayableBehaviour
{
    
}
