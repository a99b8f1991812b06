/*
 * When enabled with triggerWhenEnabled set, waits delay seconds and then sets the progress on
 * MusicManager.instance; disabling the object first cancels the wait.
 */
using System.Collections;
using UnityEngine;

namespace Obdeto {
    public class MusicProgressTrigger : MonoBehaviour {
        public int newProgress;
        public float delay;
        public bool triggerWhenEnabled;

        private void OnEnable() {
            if (triggerWhenEnabled) {
                StartCoroutine(Trigger());
            }
        }

        private IEnumerator Trigger() {
            yield return new WaitForSeconds(delay);
            MusicManager.instance.SetProgress(newProgress);
        }
    }
}
