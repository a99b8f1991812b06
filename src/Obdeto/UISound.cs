/*
 * Each public method forwards to the matching sound method on UISoundManager.instance, so any
 * object holding this component can trigger shared UI sounds without its own reference to the
 * manager. The manager must already exist when a method is called.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Obdeto {
    public class UISound : MonoBehaviour {
        public void PlayButtonHoverSound() {
            UISoundManager.instance.PlayButtonHoverSound();
        }

        public void PlayButtonClickSound() {
            UISoundManager.instance.PlayButtonClickSound();
        }

        public void PlaySliderMoveSound(Slider slider) {
            UISoundManager.instance.PlaySliderMoveSound(slider);
        }

        public void PlayScrollbarMoveSound(Scrollbar scrollbar) {
            UISoundManager.instance.PlayScrollbarMoveSound(scrollbar);
        }

        public void PlayScrollbarMoveSoundWithThreshold(Scrollbar scrollbar) {
            UISoundManager.instance.PlayScrollbarMoveSoundWithThreshold(scrollbar);
        }

        public void PlayOpenMenuSound() {
            UISoundManager.instance.PlayMenuOpenSound();
        }

        public void PlayCloseMenuSound() {
            UISoundManager.instance.PlayMenuCloseSound();
        }

        public void PlayHighlightObjectSound() {
            UISoundManager.instance.PlayObjectHighlightSound();
        }
    }
}
