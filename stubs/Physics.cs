// Stand-in for Unity physics, camera, navigation and animation (UnityEngine: Collider,
// BoxCollider, Rigidbody, Physics, RaycastHit, Camera, Animator; UnityEngine.AI.NavMeshAgent).
// Raycasts test boxes; agents walk straight to their destination; no physics simulation.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        /// <summary>The box the ray is tested against, in its object's space: a unit box unless a BoxCollider.</summary>
        internal virtual Vector3 BoxCenter => Vector3.zero;
        internal virtual Vector3 BoxSize => Vector3.one;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override Vector3 BoxCenter => center;
        internal override Vector3 BoxSize => size;
    }

    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    public class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) =>
            Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, DefaultRaycastLayers);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
            Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) =>
            Raycast(origin, direction, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);

        /// <summary>The nearest hit among active, enabled colliders on a layer in the mask; a ray
        /// starting inside a box does not hit it.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero) return false;
            float best = float.PositiveInfinity;
            foreach (Collider c in Host.Find(typeof(Collider), false).Cast<Collider>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float d = Distance(c, origin, dir);
                if (d <= maxDistance && d < best)
                {
                    best = d;
                    hitInfo = new RaycastHit { point = origin + dir * d, distance = d, collider = c };
                }
            }
            return hitInfo.collider != null;
        }

        /// <summary>Distance along the ray to the collider's box (slab test in the box's space), or infinity.</summary>
        static float Distance(Collider c, Vector3 origin, Vector3 dir)
        {
            Transform t = c.transform;
            Vector3 o = t.InverseTransformPoint(origin);
            Vector3 d = t.InverseTransformPoint(origin + dir) - o; // a point at distance s maps to o + d*s
            Vector3 min = c.BoxCenter - c.BoxSize / 2f, max = c.BoxCenter + c.BoxSize / 2f;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, mins = { min.x, min.y, min.z }, maxs = { max.x, max.y, max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ds[i]) < 1e-9f)
                {
                    if (os[i] < mins[i] || os[i] > maxs[i]) return float.PositiveInfinity;
                    continue;
                }
                float a = (mins[i] - os[i]) / ds[i], b = (maxs[i] - os[i]) / ds[i];
                near = Math.Max(near, Math.Min(a, b));
                far = Math.Min(far, Math.Max(a, b));
            }
            return near >= 0 && near <= far ? near : float.PositiveInfinity;
        }
    }

    public class Camera : Behaviour
    {
        /// <summary>Vertical field of view in degrees.</summary>
        public float fieldOfView { get; set; } = 60f;

        /// <summary>The first active, enabled camera tagged MainCamera.</summary>
        public static Camera main =>
            Host.Find(typeof(Camera), false).Cast<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));

        /// <summary>A perspective ray from the camera through the pixel (x right, y up from the bottom left).</summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float tan = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
            float aspect = (float)Screen.width / Screen.height;
            var local = new Vector3((2f * pos.x / Screen.width - 1f) * tan * aspect, (2f * pos.y / Screen.height - 1f) * tan, 1f);
            return new Ray(transform.position, transform.rotation * local);
        }
    }

    public enum AvatarIKGoal { LeftFoot, RightFoot, LeftHand, RightHand }

    /// <summary>Each frame the IK pass starts from the pose (goals at the object's position, weight 0)
    /// and calls OnAnimatorIK on the object's scripts; the goals they set are kept until the next pass.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<AvatarIKGoal, Vector3> _positions = new Dictionary<AvatarIKGoal, Vector3>();
        readonly Dictionary<AvatarIKGoal, float> _weights = new Dictionary<AvatarIKGoal, float>();

        public Vector3 GetIKPosition(AvatarIKGoal goal) => _positions.TryGetValue(goal, out Vector3 p) ? p : transform.position;
        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) => _positions[goal] = goalPosition;
        public float GetIKPositionWeight(AvatarIKGoal goal) => _weights.TryGetValue(goal, out float w) ? w : 0f;
        public void SetIKPositionWeight(AvatarIKGoal goal, float value) => _weights[goal] = Mathf.Clamp01(value);

        internal override void EngineUpdate()
        {
            _positions.Clear();
            _weights.Clear();
            foreach (MonoBehaviour m in gameObject.GetComponents<MonoBehaviour>())
                if (m._started && m.isActiveAndEnabled) Lifecycle.Call(m, "OnAnimatorIK", 0);
        }
    }
}

namespace UnityEngine.AI
{
    /// <summary>Walks straight toward its destination at its speed each frame; there is no navmesh.</summary>
    public class NavMeshAgent : Behaviour
    {
        private Vector3 _destination, _velocity;
        private bool _hasPath;

        public float speed { get; set; } = 3.5f;
        public Vector3 destination { get => _hasPath ? _destination : transform.position; set => SetDestination(value); }
        public bool isStopped { get; set; }
        public bool pathPending => false;
        public float remainingDistance => _hasPath ? Vector3.Distance(transform.position, _destination) : 0f;
        public Vector3 velocity => _velocity;

        public bool SetDestination(Vector3 target)
        {
            _destination = target;
            _hasPath = true;
            return true;
        }

        /// <summary>Places the agent at once and drops its path.</summary>
        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            _hasPath = false;
            _velocity = Vector3.zero;
            return true;
        }

        internal override void EngineUpdate()
        {
            _velocity = Vector3.zero;
            if (!_hasPath || isStopped || Time.deltaTime <= 0f) return;
            Vector3 from = transform.position;
            transform.position = Vector3.MoveTowards(from, _destination, speed * Time.deltaTime);
            _velocity = (transform.position - from) / Time.deltaTime;
        }
    }
}
