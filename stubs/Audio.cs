// Stand-in for Unity audio (UnityEngine: AudioClip, AudioSource, AudioSettings, AnimationCurve;
// UnityEngine.Audio: AudioMixer, AudioMixerGroup, AudioMixerSnapshot). No sound is made: a source
// only keeps its settings and whether, by the DSP clock (the host's unscaled time), it plays.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        private int _samples, _channels, _frequency;
        public float length => _frequency == 0 ? 0f : (float)_samples / _frequency;
        public int samples => _samples;
        public int frequency => _frequency;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, _samples = lengthSamples, _channels = channels, _frequency = frequency };
    }

    public class AudioBehaviour : Behaviour { }

    public class AudioSource : AudioBehaviour
    {
        public AudioClip clip { get; set; }
        private float _volume = 1f;
        public float volume { get => _volume; set => _volume = Mathf.Clamp01(value); }
        public float pitch { get; set; } = 1f;
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool loop { get; set; }
        public bool bypassReverbZones { get; set; }
        public float dopplerLevel { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public float minDistance { get; set; } = 1f;
        public int priority { get; set; } = 128;
        public float spatialBlend { get; set; }
        public float spread { get; set; }
        public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }

        // One play at a time: from _start (dspTime) for the clip's length, unless looping.
        [System.NonSerialized] internal bool _playing, _paused;
        [System.NonSerialized] internal double _start, _length, _pausedAt;

        /// <summary>True from Play or PlayScheduled (before a scheduled start too, as in Unity) until
        /// the clip's length has passed since its start, or Stop; false while paused.</summary>
        public bool isPlaying => _playing && !_paused && (loop || AudioSettings.dspTime < _start + _length);

        /// <summary>With playOnAwake and a clip, the source plays whenever it becomes enabled.</summary>
        internal override void EngineEnable()
        {
            if (playOnAwake && clip != null) Play();
        }

        public void Play() => PlayScheduled(AudioSettings.dspTime);
        /// <summary>Starts the clip at the given dspTime; a play still pending or sounding is replaced.</summary>
        public void PlayScheduled(double time)
        {
            _playing = clip != null;
            _paused = false;
            _start = time;
            _length = clip != null ? clip.length : 0;
        }
        public void Stop() => _playing = _paused = false;
        public void Pause()
        {
            if (!isPlaying) return;
            _paused = true;
            _pausedAt = AudioSettings.dspTime;
        }
        /// <summary>Goes on from where Pause left it: the start moves on by the time spent paused.</summary>
        public void UnPause()
        {
            if (!_paused) return;
            _paused = false;
            _start += AudioSettings.dspTime - _pausedAt;
        }
    }

    public sealed class AudioSettings
    {
        /// <summary>The DSP clock: the host's unscaled time, so it runs on while timeScale is 0.</summary>
        public static double dspTime => Time.unscaledTime;
    }

    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        /// <summary>Linear between the keys (in time order); the end keys' values beyond them.</summary>
        public float Evaluate(float time)
        {
            if (keys == null || keys.Length == 0) return 0f;
            var sorted = (Keyframe[])keys.Clone();
            System.Array.Sort(sorted, (a, b) => a.time.CompareTo(b.time));
            if (time <= sorted[0].time) return sorted[0].value;
            for (int i = 1; i < sorted.Length; i++)
            {
                Keyframe a = sorted[i - 1], b = sorted[i];
                if (time <= b.time) return Mathf.Lerp(a.value, b.value, (time - a.time) / (b.time - a.time));
            }
            return sorted[sorted.Length - 1].value;
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }

    public class AudioMixerSnapshot : Object
    {
        internal AudioMixerSnapshot() { }
        public AudioMixer audioMixer { get; internal set; }

        /// <summary>Makes this its mixer's current snapshot at once (no blend is heard here).</summary>
        public void TransitionTo(float timeToReach) => audioMixer._current = this;
    }

    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> _exposed = new Dictionary<string, float>();
        private readonly List<AudioMixerSnapshot> _snapshots = new List<AudioMixerSnapshot>();
        internal AudioMixerSnapshot _current;

        /// <summary>A mixer with these exposed parameters and snapshots (Unity's default one,
        /// "Snapshot", when none are named); the first snapshot is current.</summary>
        public AudioMixer(IEnumerable<string> exposedParameters, params string[] snapshots)
        {
            foreach (string p in exposedParameters) _exposed[p] = 0f;
            foreach (string s in snapshots.Length == 0 ? new[] { "Snapshot" } : snapshots)
                _snapshots.Add(new AudioMixerSnapshot { name = s, audioMixer = this });
            _current = _snapshots[0];
        }

        /// <summary>Reads the "- name: X" entries under exposedParameters in a .mixer file.</summary>
        internal static AudioMixer FromFile(string path, string assetName) =>
            new AudioMixer(ProjectSettingsFile.List(File.ReadAllLines(path), "exposedParameters")
                .Where(item => item.StartsWith("name:")).Select(item => item.Substring(5).Trim())) { name = assetName };

        /// <summary>Only exposed parameters are set; any other name answers false.</summary>
        public bool SetFloat(string name, float value)
        {
            if (!_exposed.ContainsKey(name)) return false;
            _exposed[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => _exposed.TryGetValue(name, out value);

        /// <summary>The snapshot of that name, or null.</summary>
        public AudioMixerSnapshot FindSnapshot(string name) => _snapshots.Find(s => s.name == name);
    }
}
