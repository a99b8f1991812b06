/*
 * Persistent music controller reached through the static instance. On Awake it sets up the
 * MusicNode components below it and starts at progress 0 and intensity 0. SetProgress passes each
 * new value to every node, which starts its stems on a match. SetIntensity only stores the value,
 * which stems read each frame while fading.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace Obdeto {
    public class MusicManager : MonoBehaviour {
        public static MusicManager instance;

        public int progress = 0;
        public int intensity = 0;

        [Space]
        [SerializeField] private AudioMixer mixer;
        public AudioMixer Mixer { get { return mixer; } }
        private MusicNode[] nodes;
        [Space]
        public AudioSource[] scoreStingers;

        private void Awake() {
            // The first manager persists across scene loads; a later one destroys its own
            // GameObject.
            if (instance == null) {
                instance = this;
                DontDestroyOnLoad(this);
            }
            else if (instance != null) {
                Destroy(gameObject);
            }

            Init();
        }

        private void Init() {
            // The node list is fixed here and includes this object, so nodes added later never
            // receive progress changes.
            nodes = GetComponentsInChildren<MusicNode>();
            foreach (MusicNode node in nodes) {
                node.SetupNode();
            }

            SetProgress(0);
            SetIntensity(0);
        }

        public void SetProgress(int newProgress) {
            progress = newProgress;
            foreach (MusicNode node in nodes) {
                node.ReactToProgress(newProgress);
            }
        }

        public void SetIntensity(int newIntensity) {
            intensity = newIntensity;
        }

        public void PlayScoreStinger(int index) {
            // index must lie within scoreStingers; stingers play independently of the nodes.
            scoreStingers[index].Play();
        }
    }
}
