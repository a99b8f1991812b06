/*
 * Timeline clip asset that owns one TimeMachineBehaviour and passes it to ScriptPlayable.Create as
 * the template for the clip's playable.
 */
using System;
using UnityEngine.Playables;
using UnityEngine;
using UnityEngine.Timeline;

[Serializable]
public class TimeMachineClip : PlayableAsset
{
    [SerializeField]
    TimeMachineBehaviour timeMachineBehaviour = new TimeMachineBehaviour();

    public TimeMachineBehaviour TimeMachineBehaviour { get => timeMachineBehaviour; set => timeMachineBehaviour = value; }

    public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
    {
        return ScriptPlayable<TimeMachineBehaviour>.Create(graph, TimeMachineBehaviour);
    }
}
