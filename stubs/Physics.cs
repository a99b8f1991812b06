// Stand-in for Unity physics, camera, navigation and animation (UnityEngine: Collider,
// BoxCollider, Rigidbody, Physics, RaycastHit, Camera, Animator; UnityEngine.AI.NavMeshAgent).
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }

    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Transform transform { get; set; }
    }

    public class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) => throw new System.NotImplementedException();
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) => throw new System.NotImplementedException();
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) => throw new System.NotImplementedException();
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) => throw new System.NotImplementedException();
    }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public static Camera main => throw new System.NotImplementedException();
        public Ray ScreenPointToRay(Vector3 pos) => throw new System.NotImplementedException();
    }

    public enum AvatarIKGoal { LeftFoot, RightFoot, LeftHand, RightHand }

    public class Animator : Behaviour
    {
        public Vector3 GetIKPosition(AvatarIKGoal goal) => throw new System.NotImplementedException();
        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) => throw new System.NotImplementedException();
        public void SetIKPositionWeight(AvatarIKGoal goal, float value) => throw new System.NotImplementedException();
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public Vector3 destination { get; set; }
        public bool isStopped { get; set; }
        public bool pathPending => false;
        public float remainingDistance => throw new System.NotImplementedException();
        public Vector3 velocity => throw new System.NotImplementedException();
        public bool SetDestination(Vector3 target) => throw new System.NotImplementedException();
        public bool Warp(Vector3 newPosition) => throw new System.NotImplementedException();
    }
}
