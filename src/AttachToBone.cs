/*
 * Each frame moves a box collider's center to a bone's position, expressed in the local space of
 * _char.
 */
using UnityEngine;

public class AttachToBone : MonoBehaviour
{
    [SerializeField] private Transform _char;
    [SerializeField] private BoxCollider _collider;
    [SerializeField] private Transform _bone;
    
    private void Update()
    {
        _collider.center = _char.transform.InverseTransformPoint(_bone.position);
    }
}
