/*
 * Plays a layered sound from a SoundEffectPreset: one AudioSource per layer, each starting a
 * random clip with random volume, pitch and delay on the DSP clock. Awake builds the sources for
 * the assigned preset. PlaySoundEffect may take another preset and rebuilds the sources only when
 * its layer count differs. Spatial settings and the mixer group are copied only when sources are
 * built, so another preset with the same layer count keeps the earlier preset's spatial settings
 * and output group.
 */
using UnityEngine;

namespace Obdeto {
    public class SoundEffect : MonoBehaviour {
        public SoundEffectPreset preset;

        private AudioSource[] sources;

        private void Awake() {
            // preset must be assigned, since its layer count sizes the sources.
            Initialize(preset.layers.Length, preset);
        }

        private void Initialize(int sourcesCount, SoundEffectPreset effect) {
            // Sources are built once per layer count; an effect with another count rebuilds them.
            if (sources != null && sources.Length == sourcesCount) {
                return;
            }

            sources = new AudioSource[sourcesCount];

            // Tuhotaan obsoletti
            AudioSource[] components = GetComponents<AudioSource>();
            foreach (AudioSource component in components) {
                Destroy(component);
            }
            components.Initialize();

            for (int i = 0; i < sourcesCount; i++) {
                sources[i] = gameObject.AddComponent<AudioSource>();
                sources[i].playOnAwake = false;
                // Doppler is switched off, and each layer's spatial settings and the preset's
                // mixer group are fixed at this point.
                sources[i].dopplerLevel = 0;
                sources[i].spatialBlend = effect.layers[i].spatialBlend;
                sources[i].spread = effect.layers[i].spread;
                sources[i].minDistance = effect.layers[i].minDistance;
                sources[i].maxDistance = effect.layers[i].maxDistance;
                sources[i].outputAudioMixerGroup = effect.outputGroup;
            }
        }

        [ContextMenu("PlaySound")]
        public void PlaySoundEffect(SoundEffectPreset effect = null, float baseDelay = 0, float pitchOffset = 0, float volumeMultiplier = 1) {
            if (effect == null)
                effect = preset;

            // A preset with another layer count gets sources of its own.
            if (sources == null || sources.Length != effect.layers.Length) {
                Initialize(effect.layers.Length, effect);
            }

            // With waitIfPlaying set, the whole effect is skipped while any layer from an earlier
            // play is still sounding.
            if (effect.waitIfPlaying && IsPlaying()) {
                return;
            }

            for (int i = 0; i < effect.layers.Length; i++) {
                sources[i].priority = effect.layers[i].priority;
                // Integer Random.Range excludes its upper bound, so any clip in the layer can be
                // picked; each layer needs at least one clip.
                sources[i].clip = effect.layers[i].clips[Random.Range(0, effect.layers[i].clips.Length)];
                // Example: minVolume 0.5, maxVolume 1, masterVolume 0.8 and multiplier 1 give a
                // volume between 0.4 and 0.8.
                sources[i].volume = Random.Range(effect.layers[i].minVolume, effect.layers[i].maxVolume) * effect.masterVolume * volumeMultiplier;
                sources[i].pitch = pitchOffset + Random.Range(effect.layers[i].minPitch, effect.layers[i].maxPitch);
                // Start time is now plus baseDelay plus a random layer delay. With baseDelay 0.1
                // and a layer delay of 0 to 0.05, the layer starts 0.1 to 0.15 seconds from now.
                double delay = AudioSettings.dspTime + baseDelay + Random.Range(effect.layers[i].minDelay, effect.layers[i].maxDelay);
                sources[i].PlayScheduled(delay);
            }
        }

        public bool IsPlaying() {
            bool isPlaying = false;
            // Returns true as soon as one layer's source is playing.
            for (int i = 0; i < sources.Length; i++) {
                if (sources[i].isPlaying) {
                    isPlaying = true;
                    break;
                }
            }
            return isPlaying;
        }

        public void StopSoundEffect() {
            foreach (AudioSource source in sources) {
                source.Stop();
            }
        }

        /// <summary>
        /// Parameterless entry that plays the assigned preset with default delay, pitch and volume.
        /// </summary>
        public void PlayWithoutParameters() {
            PlaySoundEffect();
        }
    }
}
