/*
 * Drives a NavMeshAgent character from TimelineManager's static events. A move event walks the
 * agent to a point, a teleport event warps it there, and both store a final rotation. Update turns
 * the character toward that rotation whenever it is nearly still.
 */
using UnityEngine;
using UnityEngine.AI;

public class WorkManager : MonoBehaviour
{
    [SerializeField] private WorkerState currentState = WorkerState.Idle;
    private NavMeshAgent navMeshAgent;
    private Animator animator;
    private Vector3 targetPos;
    private Quaternion targetRot;
    private void Awake()
    {
        navMeshAgent = GetComponent<NavMeshAgent>();
        animator = GetComponent<Animator>();
        navMeshAgent.isStopped = true;
        // Starting with the current rotation keeps Update from turning the character before any
        // target arrives.
        targetRot = transform.rotation;
    }

    private void Update()
    {
        // On arrival, rotate to given rotation
        if (navMeshAgent.velocity.magnitude < 0.15f)
        {
            // The blend factor is deltaTime times 3. At 60 frames per second that is 0.05 per
            // frame, so the rotation eases in and never snaps.
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRot, Time.deltaTime * 3f);
        }
    }

    private void OnEnable()
    {
        TimelineManager.moveWorkerEvent += SetTarget;
        TimelineManager.teleportWorkerEvent += Teleport;
    }

    private void OnDisable()
    {
        TimelineManager.moveWorkerEvent -= SetTarget;
        TimelineManager.teleportWorkerEvent -= Teleport;
    }

    private void SetTarget(Vector3 position, Quaternion rotation)
    {
        navMeshAgent.isStopped = false;
        navMeshAgent.SetDestination(position);
        targetPos = position;
        targetRot = rotation;

        currentState = WorkerState.Move;
    }

    private void Teleport(Vector3 position, Quaternion rotation)
    {
        // Warp moves the agent without pathing and leaves isStopped and currentState unchanged.
        navMeshAgent.Warp(position);
        targetRot = rotation;
    }

    private void StopAgent()
    {
        navMeshAgent.isStopped = true;
        currentState = WorkerState.Idle;
    }
}
