/*
 * Groups the MusicStem children that form one music section and starts them when progress equals
 * activationProgress. SetupNode must run first, because it fills the stem list. When progress
 * moves elsewhere, only active is cleared; the stems keep playing and fade themselves out.
 */
using UnityEngine;

namespace Obdeto {
    public class MusicNode : MonoBehaviour {
        private MusicStem[] stems;

        public float beatsPerMinute;
        public int lengthInBeats;
        public bool dontLoop;
        [HideInInspector] public bool hasPlayed;

        [Space]
        public int activationProgress;
        public bool active = false;

        public void SetupNode() {
            stems = GetComponentsInChildren<MusicStem>();
            foreach (MusicStem stem in stems) {
                stem.SetupStem();
            }
        }

        public void ReactToProgress(int newProgress) {
            if (newProgress == activationProgress) {
                active = true;
                foreach (MusicStem stem in stems) {
                    if (stem.playing == false) {
                        stem.PlayStem();
                    }
                }
            }
            else if (newProgress != activationProgress) {
                active = false;
            }
        }
    }
}
