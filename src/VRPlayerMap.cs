/*
 * Drives a rigged avatar from VR tracking. Each frame, the body root follows the head at the
 * offset captured in Start and turns to the head's flattened orientation. The head and both hand
 * targets are then copied from their tracked transforms plus offsets. During the animator's IK
 * pass, each foot is raycast down to plant it on whatever lies below.
 */
using UnityEngine;

[System.Serializable]
public class VRMap
{
    public Transform vrTarget;
    public Transform rigTarget;
    public Vector3 trackingPosOffset;
    public Vector3 TrackRotOffset;

    public void Map()
    {
        // The position offset is applied in the tracked transform's local space, so it turns with
        // it.
        rigTarget.position = vrTarget.TransformPoint(trackingPosOffset);
        rigTarget.rotation = vrTarget.rotation * Quaternion.Euler(TrackRotOffset);
    }
}

public class VRBody : MonoBehaviour
{
    [SerializeField] private Transform _headConstraint;
    [SerializeField] private Vector3 _headBodyOffset;

    private Animator _animator;
    [SerializeField] private Vector3 footOffset;

    [SerializeField] private VRMap head;
    [SerializeField] private VRMap handR;
    [SerializeField] private VRMap handL;

    void Start()
    {
        //Calculate headOffset by subtracting the head from the body root
        _headBodyOffset = transform.position - _headConstraint.position;
        _animator = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        //Move Body Root With The VR Player
        transform.position = _headConstraint.position + _headBodyOffset;
        // The head's up axis, flattened onto the horizontal plane and normalized, becomes the
        // body's forward direction.
        transform.forward = Vector3.ProjectOnPlane(_headConstraint.up, Vector3.up).normalized;

        //Map IK Goals To VR Position/Rotation + Offsets
        head.Map();
        handR.Map();
        handL.Map();
    }

    void OnAnimatorIK(int layerIndex)
    {
        RaycastHit hit;
        // The ray starts one unit above the animated foot so it can still hit ground the foot has
        // sunk into. On a miss, weight 0 leaves the animation's own foot position in place.
        if (Physics.Raycast(_animator.GetIKPosition(AvatarIKGoal.RightFoot) + Vector3.up, Vector3.down, out hit))
        {
            _animator.SetIKPositionWeight(AvatarIKGoal.RightFoot, 1);
            _animator.SetIKPosition(AvatarIKGoal.RightFoot, hit.point + footOffset);
        }
        else
        {
            _animator.SetIKPositionWeight(AvatarIKGoal.RightFoot, 0);
        }
        if (Physics.Raycast(_animator.GetIKPosition(AvatarIKGoal.LeftFoot) + Vector3.up, Vector3.down, out hit))
        {
            _animator.SetIKPositionWeight(AvatarIKGoal.LeftFoot, 1);
            _animator.SetIKPosition(AvatarIKGoal.LeftFoot, hit.point + footOffset);
        }
        else
        {
            _animator.SetIKPositionWeight(AvatarIKGoal.LeftFoot, 0);
        }
    }
}
