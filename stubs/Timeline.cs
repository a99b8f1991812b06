// Stand-in for Unity's Timeline and Playables packages (UnityEngine.Playables,
// UnityEngine.Timeline). Compile-level surface; playback comes with the timeline issue.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct PropertyName { }
}

namespace UnityEngine.Playables
{
    public interface IPlayable { }
    public interface IPlayableBehaviour { }
    public interface IPlayableAsset { }
    public interface INotification { PropertyName id { get; } }
    public interface INotificationReceiver { void OnNotify(Playable origin, INotification notification, object context); }

    public struct FrameData { }

    public struct PlayableGraph
    {
        public bool IsValid() => throw new NotImplementedException();
    }

    public struct Playable : IPlayable { }

    public static class PlayableExtensions
    {
        public static Playable GetInput<U>(this U playable, int inputIndex) where U : struct, IPlayable => throw new NotImplementedException();
        public static int GetInputCount<U>(this U playable) where U : struct, IPlayable => throw new NotImplementedException();
        public static float GetInputWeight<U>(this U playable, int inputIndex) where U : struct, IPlayable => throw new NotImplementedException();
    }

    public struct ScriptPlayable<T> : IPlayable where T : class, IPlayableBehaviour, new()
    {
        public static ScriptPlayable<T> Create(PlayableGraph graph, int inputCount = 0) => throw new NotImplementedException();
        public static ScriptPlayable<T> Create(PlayableGraph graph, T template, int inputCount = 0) => throw new NotImplementedException();
        public T GetBehaviour() => throw new NotImplementedException();
        public static implicit operator Playable(ScriptPlayable<T> playable) => throw new NotImplementedException();
        public static explicit operator ScriptPlayable<T>(Playable playable) => throw new NotImplementedException();
    }

    public abstract class PlayableBehaviour : IPlayableBehaviour, ICloneable
    {
        public virtual void OnBehaviourPlay(Playable playable, FrameData info) { }
        public virtual void PrepareData(Playable playable, FrameData info) { }
        public virtual void ProcessFrame(Playable playable, FrameData info, object playerData) { }
        public virtual object Clone() => MemberwiseClone();
    }

    public abstract class PlayableAsset : ScriptableObject, IPlayableAsset
    {
        public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);
    }

    public enum PlayState { Paused, Playing }

    public class PlayableDirector : Behaviour
    {
        public PlayableAsset playableAsset { get; set; }
        public PlayableGraph playableGraph => throw new NotImplementedException();
        public double time { get; set; }
        public void Play() => throw new NotImplementedException();
        public void Pause() => throw new NotImplementedException();
        public void Resume() => throw new NotImplementedException();
        public void RebuildGraph() => throw new NotImplementedException();
        public Object GetGenericBinding(Object key) => throw new NotImplementedException();
    }
}

namespace UnityEngine.Timeline
{
    using UnityEngine.Playables;

    [Flags] public enum NotificationFlags { TriggerInEditMode = 1, Retroactive = 2, TriggerOnce = 4 }
    public interface INotificationOptionProvider { NotificationFlags flags { get; } }
    public interface IMarker { }
    public interface ITimelineClipAsset { }

    [AttributeUsage(AttributeTargets.Class)] public class TrackColorAttribute : Attribute { public TrackColorAttribute(float r, float g, float b) { } }
    [AttributeUsage(AttributeTargets.Class)] public class TrackClipTypeAttribute : Attribute { public TrackClipTypeAttribute(Type clipClass) { } }
    [AttributeUsage(AttributeTargets.Class)] public class TrackBindingTypeAttribute : Attribute { public TrackBindingTypeAttribute(Type type) { } }

    public abstract class Marker : ScriptableObject, IMarker { }

    public class TimelineClip
    {
        public Object asset { get; set; }
        public string displayName { get; set; }
        public double start { get; set; }
        public double duration { get; set; }
        public double end => start + duration;
    }

    public abstract class TrackAsset : PlayableAsset
    {
        protected internal List<TimelineClip> m_Clips = new List<TimelineClip>();
        public bool muted { get; set; }
        public IEnumerable<TimelineClip> GetClips() => m_Clips;
        public virtual Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount) => throw new NotImplementedException();
        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner) => throw new NotImplementedException();
    }

    public class MarkerTrack : TrackAsset { }

    public class TimelineAsset : PlayableAsset
    {
        public IEnumerable<TrackAsset> GetRootTracks() => throw new NotImplementedException();
        public IEnumerable<TrackAsset> GetOutputTracks() => throw new NotImplementedException();
        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner) => throw new NotImplementedException();
    }
}
