// Stand-in for Unity's Timeline and Playables packages (UnityEngine.Playables, UnityEngine.Timeline).
// Timelines are authored in code (tracks, clips, markers). A PlayableDirector builds the graph (each
// unmuted track's mixer, then its clips as the mixer's inputs), advances with the frame's time,
// weights and processes the clips under the playhead, sends markers to the receivers on the track's
// bound object and stops past the end. AudioTrack only holds its clips; no sound is played.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct PropertyName { }
}

namespace UnityEngine.Playables
{
    using UnityEngine.Timeline;

    public interface IPlayable { PlayableHandle GetHandle(); }
    public interface IPlayableBehaviour { }
    public interface IPlayableAsset { }
    public interface INotification { PropertyName id { get; } }
    public interface INotificationReceiver { void OnNotify(Playable origin, INotification notification, object context); }

    /// <summary>
    /// The director here always passes this as default, and it holds nothing. Unity's FrameData
    /// carries the frame's delta time, effective weight and other evaluation data.
    /// </summary>
    public struct FrameData { }

    /// <summary>A node of a graph: its behaviour (none for a plain Playable) and its weighted inputs.</summary>
    internal sealed class PlayableNode
    {
        internal readonly IPlayableBehaviour behaviour;
        internal readonly List<PlayableNode> inputs = new List<PlayableNode>();
        internal readonly List<float> weights = new List<float>();

        internal PlayableNode(IPlayableBehaviour behaviour, int inputCount)
        {
            this.behaviour = behaviour;
            SetInputCount(inputCount);
        }

        internal void SetInputCount(int count)
        {
            while (inputs.Count < count) { inputs.Add(null); weights.Add(0f); }
        }
    }

    /// <summary>What a director plays: one entry per unmuted track, and the markers to send.</summary>
    internal sealed class GraphData
    {
        internal bool destroyed;
        internal PlayableNode root;
        internal readonly List<TrackRun> tracks = new List<TrackRun>();
        internal readonly List<MarkerRun> markers = new List<MarkerRun>();
    }

    internal sealed class TrackRun
    {
        internal TrackAsset track;
        internal PlayableNode mixer;
        internal List<TimelineClip> clips;
        internal bool[] active;
    }

    internal sealed class MarkerRun
    {
        internal TrackAsset track;
        internal double time;
        internal INotification notification;
        internal NotificationFlags flags;
        internal bool fired;
    }

    public struct PlayableHandle
    {
        internal PlayableNode _node;
    }

    public struct PlayableGraph
    {
        internal GraphData _data;
        public bool IsValid() => _data != null && !_data.destroyed;
    }

    public struct Playable : IPlayable
    {
        internal PlayableNode _node;
        public static Playable Null => default;
        /// <summary>
        /// The graph argument is ignored here, and the node belongs to no graph. Unity creates the
        /// playable inside the given graph.
        /// </summary>
        public static Playable Create(PlayableGraph graph, int inputCount = 0) => new Playable { _node = new PlayableNode(null, inputCount) };
        public PlayableHandle GetHandle() => new PlayableHandle { _node = _node };
        public bool IsNull() => _node == null;
    }

    public static class PlayableExtensions
    {
        static PlayableNode Node<U>(U playable) where U : struct, IPlayable =>
            playable.GetHandle()._node ?? throw new InvalidOperationException("The playable is null.");

        public static int GetInputCount<U>(this U playable) where U : struct, IPlayable => Node(playable).inputs.Count;
        public static float GetInputWeight<U>(this U playable, int inputIndex) where U : struct, IPlayable => Node(playable).weights[inputIndex];
    }

    public struct ScriptPlayable<T> : IPlayable where T : class, IPlayableBehaviour, new()
    {
        internal PlayableNode _node;

        public static ScriptPlayable<T> Create(PlayableGraph graph, int inputCount = 0) => Create(graph, null, inputCount);
        /// <summary>The playable gets its own copy of the template.</summary>
        public static ScriptPlayable<T> Create(PlayableGraph graph, T template, int inputCount = 0)
        {
            // As in Playable.Create, the graph argument is ignored here, whereas Unity adds the
            // playable to the given graph.
            T behaviour = template != null ? (T)((ICloneable)template).Clone() : new T();
            return new ScriptPlayable<T> { _node = new PlayableNode(behaviour, inputCount) };
        }

        public T GetBehaviour() => _node?.behaviour as T;
        public PlayableHandle GetHandle() => new PlayableHandle { _node = _node };
        public static implicit operator Playable(ScriptPlayable<T> playable) => new Playable { _node = playable._node };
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
        /// <summary>Unknown (infinite) unless the asset knows its length.</summary>
        public virtual double duration => double.PositiveInfinity;
    }

    public enum PlayState { Paused, Playing }

    /// <summary>Plays a TimelineAsset with the scaled frame time (game time, no wrap: it stops at the end).</summary>
    public class PlayableDirector : Behaviour
    {
        public PlayableAsset playableAsset { get; set; }
        [NonSerialized] PlayableGraph _graph;
        [NonSerialized] PlayState _state;
        [NonSerialized] double _time, _evaluated;
        [NonSerialized] bool _fresh;
        [NonSerialized] Dictionary<Object, Object> _bindings;

        public PlayableGraph playableGraph => _graph;
        public PlayState state => _state;
        public double duration => playableAsset != null && !double.IsInfinity(playableAsset.duration) ? playableAsset.duration : 0;

        /// <summary>Setting the time jumps without sending the markers in between; jumping back makes
        /// the markers from there on (except TriggerOnce ones) fire again when reached.</summary>
        public double time
        {
            get => _time;
            set
            {
                if (_graph.IsValid() && value < _evaluated)
                    foreach (MarkerRun m in _graph._data.markers)
                        if (m.time >= value && (m.flags & NotificationFlags.TriggerOnce) == 0) m.fired = false;
                _time = _evaluated = value;
            }
        }

        public void Play()
        {
            if (playableAsset == null) return;
            if (!_graph.IsValid()) Build();
            _state = PlayState.Playing;
        }

        public void Pause()
        {
            if (_graph.IsValid()) _state = PlayState.Paused;
        }

        public void Resume()
        {
            if (_graph.IsValid()) _state = PlayState.Playing;
        }

        /// <summary>Destroys the graph; the time goes back to the start.</summary>
        public void Stop()
        {
            if (_graph.IsValid()) _graph._data.destroyed = true;
            _graph = default;
            _state = PlayState.Paused;
            _time = _evaluated = 0;
        }

        /// <summary>Builds a new graph for a playing or paused director (mutes and clips as they are
        /// now); like a new start, the time goes back to 0.</summary>
        public void RebuildGraph()
        {
            if (!_graph.IsValid()) return;
            _graph._data.destroyed = true;
            _time = _evaluated = 0;
            Build();
        }

        public Object GetGenericBinding(Object key) =>
            key != null && _bindings != null && _bindings.TryGetValue(key, out Object value) ? value : null;
        public void SetGenericBinding(Object key, Object value) => (_bindings ??= new Dictionary<Object, Object>())[key] = value;

        void Build()
        {
            _graph = new PlayableGraph { _data = new GraphData() };
            _graph._data.root = playableAsset.CreatePlayable(_graph, gameObject)._node;
            _evaluated = _time;
            _fresh = true;
        }

        internal override void EngineUpdate()
        {
            if (!_graph.IsValid() || _state != PlayState.Playing) return;
            if (_fresh) _fresh = false;
            else _time += Time.deltaTime;
            double from = _evaluated;
            _evaluated = _time;
            GraphData data = _graph._data;
            Evaluate(data, from, _time);
            if (data == _graph._data && _graph.IsValid() && _state == PlayState.Playing && _time >= duration) Stop();
        }

        /// <summary>Clips under the playhead get weight 1 (OnBehaviourPlay as they become active) and,
        /// with their track's mixer, ProcessFrame with the track's binding; then the markers passed.</summary>
        void Evaluate(GraphData data, double from, double to)
        {
            var root = new Playable { _node = data.root };
            foreach (TrackRun run in data.tracks)
            {
                object binding = GetGenericBinding(run.track);
                var playing = new List<PlayableNode>();
                for (int i = 0; i < run.clips.Count; i++)
                {
                    TimelineClip clip = run.clips[i];
                    bool on = clip.start <= to && to < clip.end;
                    // Weights here are only ever 1 or 0. Unity's timeline gives fractional weights
                    // while clips ease in or out or blend over each other.
                    run.mixer.weights[i] = on ? 1f : 0f;
                    PlayableNode node = run.mixer.inputs[i];
                    if (on && node != null) playing.Add(node);
                    if (on && !run.active[i] && node?.behaviour is PlayableBehaviour b)
                        Host.Guard(() => b.OnBehaviourPlay(new Playable { _node = node }, default));
                    // A clip that goes inactive gets no call here, whereas Unity calls
                    // OnBehaviourPause on it.
                    run.active[i] = on;
                }
                foreach (PlayableNode node in playing.Append(run.mixer))
                    if (node.behaviour is PlayableBehaviour b)
                        Host.Guard(() => b.ProcessFrame(new Playable { _node = node }, default, binding));
                if (data.destroyed) return;
            }
            foreach (MarkerRun m in data.markers)
            {
                bool retroactive = (m.flags & NotificationFlags.Retroactive) != 0 && m.time < to;
                if (m.fired || !(retroactive || (m.time >= from && m.time <= to))) continue;
                m.fired = true;
                Object bound = GetGenericBinding(m.track);
                GameObject target = bound is GameObject go ? go : bound is Component c && c != null ? c.gameObject : gameObject;
                foreach (INotificationReceiver receiver in target.GetComponents<INotificationReceiver>())
                    Host.Guard(() => receiver.OnNotify(root, m.notification, null));
                if (data.destroyed) return;
            }
        }
    }
}

namespace UnityEngine.Timeline
{
    using UnityEngine.Playables;

    [Flags] public enum NotificationFlags { TriggerInEditMode = 1, Retroactive = 2, TriggerOnce = 4 }
    public interface INotificationOptionProvider { NotificationFlags flags { get; } }
    public interface IMarker
    {
        double time { get; set; }
        TrackAsset parent { get; }
        void Initialize(TrackAsset parent);
    }
    public interface ITimelineClipAsset { }

    /// <summary>
    /// These attributes discard their constructor arguments. Unity's versions keep them; for
    /// example, TrackBindingTypeAttribute exposes its type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)] public class TrackColorAttribute : Attribute { public TrackColorAttribute(float r, float g, float b) { } }
    [AttributeUsage(AttributeTargets.Class)] public class TrackClipTypeAttribute : Attribute { public TrackClipTypeAttribute(Type clipClass) { } }
    [AttributeUsage(AttributeTargets.Class)] public class TrackBindingTypeAttribute : Attribute { public TrackBindingTypeAttribute(Type type) { } }

    public abstract class Marker : ScriptableObject, IMarker
    {
        double m_Time;
        TrackAsset m_ParentTrack;
        public double time { get => m_Time; set => m_Time = Math.Max(0, value); }
        public TrackAsset parent => m_ParentTrack;
        void IMarker.Initialize(TrackAsset parentTrack) => m_ParentTrack = parentTrack;
    }

    public class TimelineClip
    {
        internal TimelineClip() { }
        public Object asset { get; set; }
        public string displayName { get; set; }
        public double start { get; set; }
        public double duration { get; set; }
        public double end => start + duration;
    }

    public abstract class TrackAsset : PlayableAsset
    {
        const double DefaultClipDuration = 5;
        protected internal List<TimelineClip> m_Clips = new List<TimelineClip>();
        readonly List<IMarker> m_Markers = new List<IMarker>();

        public bool muted { get; set; }
        public IEnumerable<TimelineClip> GetClips() => m_Clips;
        public IEnumerable<IMarker> GetMarkers() => m_Markers;

        /// <summary>A new clip with a new asset of type T, placed after the track's last clip; its
        /// duration is the asset's, or 5 seconds when unknown.</summary>
        public TimelineClip CreateClip<T>() where T : ScriptableObject, IPlayableAsset
        {
            T asset = ScriptableObject.CreateInstance<T>();
            double length = (asset as PlayableAsset)?.duration ?? double.PositiveInfinity;
            var clip = new TimelineClip
            {
                asset = asset,
                displayName = typeof(T).Name,
                start = m_Clips.Count == 0 ? 0 : m_Clips.Max(c => c.end),
                duration = double.IsInfinity(length) ? DefaultClipDuration : length,
            };
            m_Clips.Add(clip);
            return clip;
        }

        public T CreateMarker<T>(double time) where T : ScriptableObject, IMarker
        {
            T marker = ScriptableObject.CreateInstance<T>();
            marker.time = time;
            marker.Initialize(this);
            m_Markers.Add(marker);
            return marker;
        }

        /// <summary>The time of its last clip end or marker.</summary>
        internal double end => m_Clips.Select(c => c.end).Concat(m_Markers.Select(m => m.time)).DefaultIfEmpty(0).Max();

        public virtual Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount) => Playable.Create(graph, inputCount);
        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner) => Playable.Null;
    }

    public class MarkerTrack : TrackAsset { }

    /// <summary>Timeline's audio track; its clips hold an AudioClip (no sound is played here).</summary>
    public class AudioTrack : TrackAsset
    {
        public TimelineClip CreateClip(AudioClip clip)
        {
            TimelineClip c = CreateClip<AudioPlayableAsset>();
            ((AudioPlayableAsset)c.asset).clip = clip;
            c.duration = clip.length;
            c.displayName = clip.name;
            return c;
        }
    }

    public class AudioPlayableAsset : PlayableAsset, ITimelineClipAsset
    {
        public AudioClip clip { get; set; }
        public override double duration => clip != null ? clip.length : base.duration;
        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner) => Playable.Create(graph);
    }

    public class TimelineAsset : PlayableAsset
    {
        readonly List<TrackAsset> m_Tracks = new List<TrackAsset>();

        public T CreateTrack<T>(string name) where T : TrackAsset, new()
        {
            T track = ScriptableObject.CreateInstance<T>();
            if (!string.IsNullOrEmpty(name)) track.name = name;
            m_Tracks.Add(track);
            return track;
        }

        public IEnumerable<TrackAsset> GetRootTracks() => m_Tracks;
        public IEnumerable<TrackAsset> GetOutputTracks() => m_Tracks;
        public override double duration => m_Tracks.Select(t => t.end).DefaultIfEmpty(0).Max();

        /// <summary>For each unmuted track: its mixer first, then each clip's playable as the mixer's
        /// inputs; the markers of those tracks are kept for the director to send.</summary>
        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            Playable root = Playable.Create(graph);
            GraphData data = graph._data;
            foreach (TrackAsset track in m_Tracks.Where(t => !t.muted).ToList())
            {
                var clips = track.m_Clips.ToList();
                Playable mixer;
                try { mixer = track.CreateTrackMixer(graph, owner, clips.Count); }
                catch (Exception e) { Host.ReportException(e); continue; }
                PlayableNode node = mixer._node ?? new PlayableNode(null, 0);
                node.SetInputCount(clips.Count);
                for (int i = 0; i < clips.Count; i++)
                {
                    var asset = clips[i].asset as PlayableAsset;
                    if (asset != null) node.inputs[i] = asset.CreatePlayable(graph, owner)._node;
                }
                root._node.inputs.Add(node);
                root._node.weights.Add(1f);
                data?.tracks.Add(new TrackRun { track = track, mixer = node, clips = clips, active = new bool[clips.Count] });
                foreach (IMarker marker in track.GetMarkers())
                    if (marker is INotification n)
                        data?.markers.Add(new MarkerRun { track = track, time = marker.time, notification = n, flags = (marker as INotificationOptionProvider)?.flags ?? 0 });
            }
            if (data != null)
            {
                var sorted = data.markers.OrderBy(m => m.time).ToList();
                data.markers.Clear();
                data.markers.AddRange(sorted);
            }
            return root;
        }
    }
}
