/*
 * Alternates left and right footstep sounds, at most one per footstepInterval, while the passed
 * velocity is above 1. PlayFootstep is a coroutine that does nothing unless started with
 * StartCoroutine. A call made during an interval ends after one frame without sound, so frequent
 * calls still give evenly spaced steps.
 */
using System.Collections;
using UnityEngine;

namespace Obdeto {
    public class MovementSound : MonoBehaviour {
        [SerializeField] private SoundEffect leftFootSound;
        [SerializeField] private SoundEffect rightFootSound;

        [SerializeField] private float footstepInterval = 0.45f;

        private bool intervalInProgress;
        private bool rightFoot;

        /// <summary>
        /// Play footstep sound effect based on the parameter given
        /// </summary>
        /// <param name="velocity">Character velocity</param>
        public IEnumerator PlayFootstep(float velocity) {
            // A velocity of 1 or less counts as standing still and plays nothing.
            if (velocity <= 1) {
                yield break;
            }

            if (intervalInProgress) {
                yield return null;
            }
            else {
                // Example: started every frame while walking with an interval of 0.45, steps sound
                // at about 0, 0.45 and 0.9 seconds, left first because rightFoot starts false.
                intervalInProgress = true;
                if (rightFoot) {
                    rightFootSound.PlaySoundEffect();
                }
                else {
                    leftFootSound.PlaySoundEffect();
                }

                // Change footstep
                rightFoot = !rightFoot;

                // Wait
                yield return new WaitForSeconds(footstepInterval);

                // Finally toggle interval
                intervalInProgress = false;
            }
        }
    }
}
