using UnityEngine;
using UnityEngine.VFX;

public class DrillingVFXPosition : MonoBehaviour
{
    [SerializeField] private Transform _target;

    private VisualEffect _vfx;
    
    // Start is called before the first frame update
    void Start()
    {
        _vfx = GetComponent<VisualEffect>();
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 newPos = _target.position;
        // Follows the target on x and y but keeps its own z.
        newPos.z = transform.position.z;
        transform.position = newPos;
        // The graph receives world y as the distance to ground.
        _vfx.SetFloat("DistanceToGround", transform.position.y);
    }
}
