/*
 * Sets whether the assigned AudioSource bypasses reverb zones, using the flag its caller passes.
 */
using UnityEngine;

namespace Obdeto {
    public class ChangeAudioSourceSettings : MonoBehaviour {
        [SerializeField] private AudioSource source;

        public void ChangeSettings(bool bypass) {
            source.bypassReverbZones = bypass;
        }
    }
}
