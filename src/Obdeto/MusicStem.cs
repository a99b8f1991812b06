/*
 * Plays one music layer by scheduling its clip on the DSP clock, alternating between two
 * AudioSources, and fades the layer each frame. The parent MusicNode calls SetupStem, which takes
 * the node's tempo and length, then PlayStem once its progress is reached. Update then schedules
 * each repeat about one second ahead and calls Fade, which reads progress and intensity from the
 * MusicManager to choose fading in or out.
 */
using UnityEngine;

namespace Obdeto {
    public class MusicStem : MonoBehaviour {
        protected MusicNode myNode;
        protected AudioSource[] sources;

        public AudioClip clip;
        public int activationMoodMin;
        public int activationMoodMax;
        public bool playing;

        public float baseVolume;
        public float fadeInTime;
        public float fadeOutTime;

        private float fadeTimer;
        protected int fadeDirection;
        private double loopLength;
        private double nextEventTime;
        private int toggle;

        protected float musicVolume;

        private MusicManager musicManager;

        private void Awake() {
            // Fade reads this manager every frame, so a MusicManager must exist before the stem
            // plays.
            musicManager = FindObjectOfType<MusicManager>();
        }

        private void TogglePause(bool toggle) {
            // true pauses every source and false resumes them.
            foreach (AudioSource source in sources) {
                if (toggle) {
                    source.Pause();
                }
                else {
                    source.UnPause();
                }
            }
        }

        private void AdjustVolumeScale() {
            // The volume scale equals baseVolume, so Fade's ceiling is baseVolume squared: with
            // baseVolume 0.8, the stem fades up to 0.64 at most.
            musicVolume = this.baseVolume;
        }

        private void AdjustVolumeScaleTemp() {
            
        }

        public void SetupStem() {
            AdjustVolumeScale();

            // Every AudioSource on this object gets the same clip. Update alternates between the
            // first two, so two are needed once a second repeat is scheduled.
            sources = GetComponents<AudioSource>();
            myNode = GetComponentInParent<MusicNode>();
            // Seconds between scheduled starts, from the parent node's tempo: 120 beats per minute
            // and 16 beats give 60 / 120 * 16 = 8 seconds. The stem must sit below a MusicNode.
            loopLength = 60d / myNode.beatsPerMinute * myNode.lengthInBeats;

            foreach (AudioSource source in sources) {
                source.clip = this.clip;
                source.volume = baseVolume;
            }
        }

        public void PlayStem() {
            // A stem already playing is left as is, and so is one whose one-shot node has already
            // played.
            if (playing || (myNode.dontLoop && myNode.hasPlayed)) {
                return;
            }
            toggle = 0;
            // The first start is placed one second ahead on the DSP clock, so it lands on an exact
            // audio time rather than on the next frame.
            nextEventTime = AudioSettings.dspTime + 1d;
            playing = true;
        }

        public void Update() {
            // A one-shot node stops each stem once that stem has played (toggle turns 1 at its first
            // play); PlayStem does not start a played one-shot node again.
            if (myNode != null && myNode.dontLoop && myNode.hasPlayed && toggle == 1) {
                playing = false;
                return;
            }

            if (playing == true) {
                // Once the next start is less than a second away, it is scheduled on the current
                // source and the following start is pushed one loop later. toggle then swaps
                // between 0 and 1, so the next repeat uses the other source and may overlap this
                // one's tail. With an 8 second loop, starts fall at t, t+8 and t+16 on sources 0,
                // 1 and 0.
                if (AudioSettings.dspTime > nextEventTime - 1d) {
                    sources[toggle].PlayScheduled(nextEventTime);
                    nextEventTime += loopLength;
                    toggle = 1 - toggle;
                    if (myNode.dontLoop) {
                        // Marks the one-shot node as played after its first scheduled start, which
                        // stops later PlayStem calls and ends playing once toggle reaches 1.
                        myNode.hasPlayed = true;
                    }
                }
                Fade();
            }
        }

        public void FadeInStem() {
            fadeDirection = 1;
        }

        public void FadeOutStem() {
            fadeDirection = -1;
        }

        /// <summary>
        /// The direction is recomputed every frame. At the node's progress, an intensity within
        /// activationMoodMin to activationMoodMax fades in over fadeInTime, and any other intensity
        /// fades out over fadeOutTime. At any other progress, the stem fades out at the last
        /// fadeTimer set. Example: with a range of 1 to 3, intensity 2 fades in and 4 fades out.
        /// </summary>
        protected virtual void Fade() {

            if (musicManager.progress == myNode.activationProgress) {
                if (musicManager.intensity >= activationMoodMin && musicManager.intensity <= activationMoodMax) {
                    fadeDirection = 1;
                    fadeTimer = fadeInTime;
                }
                else {
                    fadeDirection = -1;
                    fadeTimer = fadeOutTime;
                }
            }
            else if (musicManager.progress != myNode.activationProgress) {
                fadeDirection = -1;
            }
            if (fadeDirection != 0) {
                for (int i = 0; i < sources.Length; i++) {
                    if (Time.timeScale != 0) {
                        // Each frame moves the volume by deltaTime / fadeTimer, so a change of 1.0
                        // takes fadeTimer seconds. With fadeTimer 2 at 60 frames per second, that
                        // is about 0.0083 a frame, clamped between 0 and baseVolume * musicVolume.
                        sources[i].volume += Time.deltaTime / fadeTimer * fadeDirection;
                        sources[i].volume = Mathf.Clamp(sources[i].volume, 0, baseVolume * musicVolume);
                    }
                    else {
                        // With timeScale 0, deltaTime is zero, so unscaled time keeps fades moving
                        // while the game is paused.
                        sources[i].volume += Time.unscaledDeltaTime / fadeTimer * fadeDirection;
                        sources[i].volume = Mathf.Clamp(sources[i].volume, 0, baseVolume * musicVolume);
                    }
                }
            }
        }
    }
}
