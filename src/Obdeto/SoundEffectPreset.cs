/*
 * Asset that describes a layered sound for SoundEffect. Each SoundLayer gives a clip pool, min to
 * max ranges for volume, pitch and delay, a priority and spatial settings. The preset adds a mixer
 * group, a master volume scaling every layer, and whether to skip playing while still sounding.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace Obdeto {
    [CreateAssetMenu(fileName = "New Sound effect preset", menuName = "Audio/Sound effect preset")]
    public class SoundEffectPreset : ScriptableObject {
        [System.Serializable]
        public class SoundLayer {
            public AudioClip[] clips;

            [Space]
            public float minVolume;
            public float maxVolume;

            [Space]
            public float minPitch;
            public float maxPitch;

            [Space]
            public float minDelay;
            public float maxDelay;

            [Space]
            public int priority;

            public float spatialBlend = 1;
            public float spread = 1;
            public float minDistance = 1;
            public float maxDistance = 100;
        }

        public AudioMixerGroup outputGroup;
        public float masterVolume = 1;
        public bool waitIfPlaying = false;

        public SoundLayer[] layers;
    }
}
