/*
 * Plays a SoundEffect chosen by index when an animation event calls PlaySoundFromAnimation. Unless
 * ignoreFirstPlayCheck is set, the first call is swallowed and every later call plays.
 */
using UnityEngine;

namespace Obdeto {
    // Class to call soundEffects in animations.
    public class AnimationSoundEvent : MonoBehaviour {
        [SerializeField] private SoundEffect[] soundEffects;

        [SerializeField] private bool ignoreFirstPlayCheck = false;

        private bool firstPlay = true;

        /// <summary>
        /// effect indexes soundEffects, so it must be within the array's range.
        /// </summary>
        public void PlaySoundFromAnimation(int effect) {
            if (ignoreFirstPlayCheck) {
                soundEffects[effect].PlaySoundEffect();
                return;
            }
            
            if (!firstPlay) {
                soundEffects[effect].PlaySoundEffect();
                return;
            }

            if (firstPlay) {
                firstPlay = false;
            }
        }
    }
}
