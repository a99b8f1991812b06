/*
 * Plays teleport sounds through three SoundEffect components chosen by a TeleportLocationSound
 * value. Each request starts a coroutine that waits its delay and then plays the matching effect.
 * PlayTeleportSound starts two coroutines for the outside sound, the second delayFromTo seconds
 * after the first. PlayTeleportWithSameTargetLocation plays a single sound for the given location
 * right away.
 */
using System.Collections;
using UnityEngine;

namespace Obdeto {
    public enum TeleportLocationSound {
        outsideDirt,
        ladderAndDeck,
        cabinSeat
    }

    public class TeleportSound : MonoBehaviour {
        [SerializeField] private SoundEffect outsideSound;
        [SerializeField] private SoundEffect ladderDeckSound;
        [SerializeField] private SoundEffect cabinSeatSound;

        [SerializeField] private float delayFromTo = 0.2f;

        public void PlayTeleportSound() {
            // Coroutines cannot start on an inactive object, so the request is dropped while the
            // object is inactive.
            if (gameObject.activeInHierarchy) {
                StartCoroutine(PlaySound(0, TeleportLocationSound.outsideDirt));
                StartCoroutine(PlaySound(delayFromTo, TeleportLocationSound.outsideDirt));
            }
        }

        public void PlayTeleportWithSameTargetLocation(TeleportLocationSound target) {
            if (gameObject.activeInHierarchy) {
                StartCoroutine(PlaySound(0, target));
            }
        }

        private IEnumerator PlaySound(float delay, TeleportLocationSound location) {
            yield return new WaitForSeconds(delay);

            // A value outside the three listed locations plays nothing.
            switch (location) {
                case TeleportLocationSound.outsideDirt:
                    outsideSound.PlaySoundEffect();
                    break;
                case TeleportLocationSound.ladderAndDeck:
                    ladderDeckSound.PlaySoundEffect();
                    break;
                case TeleportLocationSound.cabinSeat:
                    cabinSeatSound.PlaySoundEffect();
                    break;
            }
        }
    }
}
