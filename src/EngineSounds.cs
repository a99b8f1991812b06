using UnityEngine;

/// <summary>
/// Drives pitch and volume from revs, which is meant to be animated.
/// </summary>
public class EngineSounds : MonoBehaviour
{
    public AudioSource idleSource;
    public AudioSource revsSource;
    [Header("ANIMATE THIS FOR ENGINE SOUNDS")] public float revs;

    // Start is called before the first frame update
    void Start()
    {
        revsSource.mute = true;
        idleSource.mute = false;
    }

    // Update is called once per frame
    void Update()
    {
        idleSource.pitch = 1 + revs;
        revsSource.mute = false;
        // At revs 0.5 the revs source plays at volume 1 and pitch 1.5.
        revsSource.volume = revs * 2;
        revsSource.pitch = 1 + revs;
    }
}
