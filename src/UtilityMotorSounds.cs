/*
 * Plays motor and drill loops from Jump and Fire1 input, reading revs from an EngineSounds on the
 * same object each frame; releasing a button stops its loop and plays the matching stop sound.
 */
using UnityEngine;

public class UtilityMotorSounds : MonoBehaviour
{
    public AudioSource motorLoopSource;
    public AudioSource motorStopSource;
    public AudioSource drillLoopSource;
    public AudioSource drillStopSource;
    private float revs;
    private void Update()
    {
        revs = GetComponent<EngineSounds>().revs;

        // Jump starts the motor only while the engine has revs; a running motor stops on release
        // whatever the revs.
        if (revs > 0 || motorLoopSource.isPlaying)
        {
            // The isPlaying check keeps a held or repeated press from restarting the loop.
            if (Input.GetButtonDown("Jump") && !motorLoopSource.isPlaying)
            {
                motorLoopSource.Play();
            }

            // With revs at 0 and the motor silent the whole block is skipped, so releasing Jump
            // then plays no stop sound.
            if (Input.GetButtonUp("Jump"))
            {
                motorLoopSource.Stop();
                motorStopSource.Play();
            }
        }

        // The drill does not depend on revs.
        if (Input.GetButtonDown("Fire1") && !drillLoopSource.isPlaying)
        {
            drillLoopSource.Play();
        }

        if (Input.GetButtonUp("Fire1"))
        {
            drillLoopSource.Stop();
            drillStopSource.Play();
        }
    }
}
