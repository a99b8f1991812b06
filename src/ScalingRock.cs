/*
 * Stores the rock's start position; Reset makes its Rigidbody kinematic, so physics stops moving
 * it, and returns the rock there.
 */
using UnityEngine;

public class ScalingRock : MonoBehaviour
{
    Vector3 startPosition;

    Rigidbody rigidbody;
    private void Start()
    {
        startPosition = gameObject.transform.position;

        rigidbody = GetComponent<Rigidbody>();
    }

 

    public void Reset()
    {
        Debug.Log("Reset rock");
        rigidbody.isKinematic = true;
        gameObject.transform.position = startPosition;
    }
}
