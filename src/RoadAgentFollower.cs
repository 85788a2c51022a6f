/*
 * Makes a NavMeshAgent chase the object tagged Player, resetting its destination to the player's
 * position every second after one second.
 */
using UnityEngine;
using UnityEngine.AI;

public class RoadAgentFollower : MonoBehaviour
{
    NavMeshAgent agent;
    Transform player;

    void Awake()
    {
        agent = GetComponent<NavMeshAgent>();
        player = GameObject.FindGameObjectWithTag("Player").transform;
        InvokeRepeating("FollowCar", 1f, 1f);
    }

    void FollowCar()
    {
        agent.SetDestination(player.position);
    }
}
