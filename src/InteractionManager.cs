/*
 * Singleton holding the objects currently pointed at; PlayerController's mouse raycast writes slot
 * 0, or null on a miss, and InteractableObject reads the array.
 */
using UnityEngine;

public class InteractionManager : MonoBehaviour
{
    private static InteractionManager _instance;

    public static InteractionManager Instance => _instance;

    private GameObject[] _pointedObjects = new GameObject[2];

    public GameObject[] PointedObjects
    {
        get => _pointedObjects;
        set => _pointedObjects = value;
    }

    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            // Only the duplicate component is destroyed, not its GameObject.
            Destroy(this);
            return;
        }
    }
}
