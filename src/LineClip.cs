/*
 * Timeline clip asset whose serialized LineBehaviour serves as the template for the behaviour of
 * each playable it creates.
 */
using UnityEngine;
using UnityEngine.Playables;

[System.Serializable]
public class LineClip : PlayableAsset
{
    [SerializeField] private LineBehaviour lineBehaviour = new LineBehaviour();

    public LineBehaviour LineBehaviour { get => lineBehaviour; set => lineBehaviour = value; }

    public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
    {
        return ScriptPlayable<LineBehaviour>.Create(graph, LineBehaviour);
    }
}
