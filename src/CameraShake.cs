/*
 * Jitters the object's position around a fixed rest point for a time set by the shake intensity,
 * and can pulse every VR controller in the scene. Each AddCameraShake call starts its own
 * coroutine. A shared counter makes overlapping shakes all jitter around the position taken when
 * the first one began. Each shake writes that position back when it ends.
 */
using System.Collections;
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    // Overlapping shakes share the position taken before the first of them, so the camera ends
    // up back there.
    private Vector3 _restPosition;
    private int _runningShakes;

    private void OnDisable()
    {
        // Deactivating the object stops its shake coroutines.
        _runningShakes = 0;
    }

    /// <summary>
    /// This function starts a coroutine to shake the position of the camera on all directions, this is used when the player is hit by an enemy
    /// </summary>
    /// <param name="intensity">this is how much the camera is going to shake</param>
    public void AddCameraShake(float intensity)
    {
        StartCoroutine(ShakeCamera(intensity));
    }

    /// <summary>
    /// This function is a coroutine used to shake the position of the camera randomly for a set intensity and intensity falloff
    /// </summary>
    private IEnumerator ShakeCamera(float intensity)
    {
        // Setup variables
        float currentIntensity = intensity;
        // The larger VR divider makes the same intensity move the camera less. With intensity 2
        // outside VR, the first offsets reach up to 0.02 units per axis.
        float divider = GameManager.Instance.IsInVR ? 150 : 100;

        // Only the first of several overlapping shakes records the rest position; later ones only
        // raise the count.
        if (_runningShakes++ == 0)
        {
            _restPosition = transform.position;
        }
        Vector3 pos = _restPosition;

        // While loop that continuely moves the camera position by a small random amount until the shake has run out, I know its not the best way but it works
        while (currentIntensity >= 0)
        {
            Vector3 newPos = new Vector3(Random.Range(-1f, 1f) * currentIntensity, Random.Range(-1f, 1f) * currentIntensity, Random.Range(-1f, 1f) * currentIntensity) / divider;
            transform.position = pos + newPos;
            // Intensity falls by one per second of frame time, so a shake lasts about intensity
            // seconds while its offsets shrink toward zero.
            currentIntensity -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        // Reset camrea position
        _runningShakes--;
        transform.position = pos;
    }

    public void AddControllerShake()
    {
        // Get all Active Controllers and shake them
        VRController[] controllers = FindObjectsOfType<VRController>();
        foreach (VRController c in controllers)
        {
            c.SendHapticImpulse(1f, 0.25f);
        }
    }
}
