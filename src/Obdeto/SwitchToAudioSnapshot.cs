/*
 * Moves the audio mixer to the assigned snapshot, blending over fadeTime seconds, on Start when
 * switchOnStart is set or whenever SwitchToSnapshot is called.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace Obdeto {
    public class SwitchToAudioSnapshot : MonoBehaviour {
        [SerializeField] private AudioMixerSnapshot snapshot;
        [SerializeField] private float fadeTime = 1f;

        [SerializeField] private bool switchOnStart = false;

        [ContextMenu("Switch to snapshot")]
        public void SwitchToSnapshot() {
            snapshot.TransitionTo(fadeTime);
        }

        private void Start() {
            if (switchOnStart) {
                SwitchToSnapshot();
            }
        }
    }
}
