/*
 * Plays every UI sound from one persistent object reached through the static instance. Hover,
 * click, menu and tablet sounds share commonUISource, so each new one restarts it, except hover,
 * which waits for silence. Sliders and scrollbars share another source, whose pitch and volume
 * follow curves over the control's position from 0 to 1. Highlight, dialogue option and answer
 * sounds each have their own source. Tablet sounds track whether the tablet is shown, so repeated
 * opens or closes play only once.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Obdeto {
    // All UI sounds are played from here
    public class UISoundManager : MonoBehaviour {
        public static UISoundManager instance;

        [Header("Common UI sounds")] [SerializeField]
        private AudioSource commonUISource;

        [Space]
        [SerializeField] private AudioClip buttonHover;
        [SerializeField] private float buttonHoverVolume;

        [Space]
        [SerializeField] private AudioClip buttonClick;
        [SerializeField] private float buttonClickVolume;

        [Space]
        [SerializeField] private AudioSource sliderAndScrollSource;
        [SerializeField] private AudioClip sliderMove;
        [SerializeField] private float sliderVolume;
        [SerializeField] private AnimationCurve sliderPitchCurve;
        [SerializeField] private AnimationCurve sliderVolumeCurve;

        [Space]
        [SerializeField] private AudioClip menuOpen;
        [SerializeField] private float menuOpenVolume;
        
        [Space]
        [SerializeField] private AudioClip menuClose;
        [SerializeField] private float menuCloseVolume;

        [Header("Object highlighting")]
        [SerializeField] private AudioSource highlightSource;

        [Header("Dialogue actions")]
        [SerializeField] private AudioSource dialogueActionSource;

        [Header("Answers")]
        [SerializeField] private AudioSource answerSource;
        [SerializeField] private AudioClip rightAnswer;
        [SerializeField] private AudioClip wrongAnswer;

        [HideInInspector] public bool hovering;

        [SerializeField] private float scrollbarMovementThreshold = 0.02f;

        private bool hoverPlayed;
        private float lastValue;

        private bool tabletVisible;

        private void Awake() {
            // The first instance persists across scene loads; any later one destroys its own
            // GameObject, leaving instance on the first.
            if (instance == null) {
                instance = this;
                DontDestroyOnLoad(this);
            }
            else if (instance != null) {
                Destroy(gameObject);
            }
        }

        public void PlayButtonHoverSound() {
            // A hover never cuts off a click or menu sound still playing on the shared source,
            // whereas click and menu sounds always restart it.
            if (commonUISource.isPlaying) {
                return;
            }

            commonUISource.volume = buttonHoverVolume;
            commonUISource.clip = buttonHover;
            commonUISource.Play();
        }

        public void PlayButtonClickSound() {
            commonUISource.volume = buttonClickVolume;
            commonUISource.clip = buttonClick;
            commonUISource.Play();
        }

        public void PlaySliderMoveSound(Slider slider) {
            // One slider tick at a time: while the last tick plays, further moves stay silent.
            if (sliderAndScrollSource.isPlaying) {
                return;
            }

            // Maps the value to the range 0 to 1 before evaluating the curves: min 0, max 10 and
            // value 5 give 1 / 10 * 5 = 0.5.
            float total = slider.maxValue - slider.minValue;
            float divider = 1 / total;
            float inverseLerp = slider.value - slider.minValue;

            sliderAndScrollSource.pitch = sliderPitchCurve.Evaluate(divider * inverseLerp);
            sliderAndScrollSource.volume = sliderVolumeCurve.Evaluate(divider * inverseLerp) * sliderVolume;

            sliderAndScrollSource.clip = sliderMove;
            sliderAndScrollSource.Play();
        }

        public void PlayScrollbarMoveSound(Scrollbar scrollbar) {
            if (sliderAndScrollSource.isPlaying) {
                return;
            }

            // A scrollbar's value already runs from 0 to 1, so it feeds the curves directly.
            sliderAndScrollSource.pitch = sliderPitchCurve.Evaluate(scrollbar.value);
            sliderAndScrollSource.volume = sliderVolumeCurve.Evaluate(scrollbar.value) * sliderVolume;

            sliderAndScrollSource.clip = sliderMove;
            sliderAndScrollSource.Play();
        }

        public void PlayScrollbarMoveSoundWithThreshold(Scrollbar scrollbar) {
            // Moves smaller than the threshold from the last recorded value play nothing and leave
            // lastValue unchanged, so slow drags add up until they pass it. With a threshold of
            // 0.02 and lastValue 0.50, 0.51 is ignored and 0.53 becomes the new lastValue.
            if (Mathf.Abs(scrollbar.value - lastValue) < scrollbarMovementThreshold) {
                return;
            }

            // lastValue moves on even when the sound is then skipped because the source is busy.
            lastValue = scrollbar.value;

            if (sliderAndScrollSource.isPlaying) {
                return;
            }

            sliderAndScrollSource.pitch = sliderPitchCurve.Evaluate(scrollbar.value);
            sliderAndScrollSource.volume = sliderVolumeCurve.Evaluate(scrollbar.value) * sliderVolume;

            sliderAndScrollSource.clip = sliderMove;
            sliderAndScrollSource.Play();
        }

        public void PlayMenuOpenSound() {
            commonUISource.volume = menuOpenVolume;
            commonUISource.clip = menuOpen;
            commonUISource.Play();
        }

        public void PlayMenuCloseSound() {
            commonUISource.volume = menuCloseVolume;
            commonUISource.clip = menuClose;
            commonUISource.Play();
        }

        public void PlayTabletOpenSound() {
            // tabletVisible makes open and close alternate: a second open before a close is
            // silent, and close only sounds after an open.
            if (tabletVisible) {
                return;
            }

            commonUISource.volume = menuOpenVolume;
            commonUISource.clip = menuOpen;
            commonUISource.Play();
            tabletVisible = true;
        }

        public void PlayTabletCloseSound() {
            if (!tabletVisible) {
                return;
            }

            commonUISource.volume = menuCloseVolume;
            commonUISource.clip = menuClose;
            commonUISource.Play();
            tabletVisible = false;
        }

        public void PlayObjectHighlightSound() {
            if (highlightSource.isPlaying) {
                return;
            }

            highlightSource.Play();
        }

        public void PlayAnswerSound(bool correctAnswer) {
            if (correctAnswer) {
                // Only the clip changes between right and wrong; answerSource keeps its own
                // volume.
                answerSource.clip = rightAnswer;
            }
            else {
                answerSource.clip = wrongAnswer;
            }
            answerSource.Play();
        }

        public void PlayDialogueOptionsSound() {
            dialogueActionSource.Play();
        }
    }
}
