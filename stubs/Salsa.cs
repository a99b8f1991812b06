// Stand-in for the third-party SALSA lip-sync asset and its Timeline add-on (CrazyMinnow.SALSA,
// CrazyMinnow.SALSA.Timeline): only the types SalsaControlTrack uses. No lip sync is done.
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace CrazyMinnow.SALSA
{
    public class Salsa : MonoBehaviour { }
}

namespace CrazyMinnow.SALSA.Timeline
{
    public class SalsaControlBehavior : PlayableBehaviour
    {
        public Salsa trackBinding;
    }

    public class SalsaControl : PlayableAsset, ITimelineClipAsset
    {
        public SalsaControlBehavior template = new SalsaControlBehavior();
        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner) =>
            ScriptPlayable<SalsaControlBehavior>.Create(graph, template);
    }
}
