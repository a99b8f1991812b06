// Stand-in for Unity audio (UnityEngine: AudioClip, AudioSource, AudioSettings, AnimationCurve;
// UnityEngine.Audio: AudioMixer, AudioMixerGroup, AudioMixerSnapshot). No sound is made.
using System.Collections.Generic;
using System.IO;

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
        public float volume { get; set; } = 1f;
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
        [System.NonSerialized] internal bool _playing;
        public bool isPlaying => _playing;
        public void Play() => _playing = true;
        public void PlayScheduled(double time) => _playing = true;
        public void Stop() => _playing = false;
        public void Pause() { }
        public void UnPause() { }
    }

    public sealed class AudioSettings
    {
        public static double dspTime { get; internal set; }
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
        public float Evaluate(float time) => throw new System.NotImplementedException();
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }

    public class AudioMixerSnapshot : Object
    {
        public void TransitionTo(float timeToReach) => throw new System.NotImplementedException();
    }

    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> _exposed = new Dictionary<string, float>();

        public AudioMixer(IEnumerable<string> exposedParameters)
        {
            foreach (string p in exposedParameters) _exposed[p] = 0f;
        }

        /// <summary>Reads the "- name: X" entries under exposedParameters in a .mixer file.</summary>
        internal static AudioMixer FromFile(string path, string assetName)
        {
            var names = new List<string>();
            bool inList = false;
            foreach (string line in File.ReadAllLines(path))
            {
                string t = line.Trim();
                if (t == "exposedParameters:") { inList = true; continue; }
                if (inList && t.StartsWith("- name:")) names.Add(t.Substring(7).Trim());
                else if (inList && t.Length > 0 && !t.StartsWith("-")) inList = false;
            }
            return new AudioMixer(names) { name = assetName };
        }

        /// <summary>Only exposed parameters are set; any other name answers false.</summary>
        public bool SetFloat(string name, float value)
        {
            if (!_exposed.ContainsKey(name)) return false;
            _exposed[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => _exposed.TryGetValue(name, out value);
    }
}
