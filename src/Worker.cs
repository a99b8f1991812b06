using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Background worker that loops through patrol points forever.
/// </summary>
public class Worker : MonoBehaviour
{
    private NavMeshAgent navMeshAgent;
    [SerializeField] private Transform[] patrolPoints;
    private int destPoint = 0;

    private void Awake()
    {
        navMeshAgent = GetComponent<NavMeshAgent>();
    }

    private void Update()
    {
        // Choose the next destination point when the agent gets
        // close to the current one.
        if (!navMeshAgent.pathPending && navMeshAgent.remainingDistance < 0.5f)
            GoToNextPoint();
    }

    void GoToNextPoint()
    {
        // Returns if no points have been set up
        if (patrolPoints.Length == 0)
            return;

        // Set the agent to go to the currently selected destination.
        navMeshAgent.destination = patrolPoints[destPoint].position;

        // Choose the next point in the array as the destination,
        // cycling to the start if necessary.
        destPoint = (destPoint + 1) % patrolPoints.Length;
    }
}
