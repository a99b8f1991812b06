/*
 * Teleport target whose mesh and collider are switched on or off together through a write-only
 * flag.
 */
using UnityEngine;

public class TeleportPoint : MonoBehaviour
{
    [SerializeField] private GameObject _mesh;

    private Collider _collider;

    private void Start()
    {
        _collider = GetComponent<Collider>();
    }

    public bool IsActive { set { _mesh.SetActive(value); _collider.enabled = value; } }
}
