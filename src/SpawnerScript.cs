using Unity.Netcode;
using UnityEngine;
using UnityEngine.AI;

public class SpawnerScript : NetworkBehaviour
{
    [SerializeField] private GameObject spawnObject;
	
    private float timer;

    /// <summary>
    /// Runs every frame. Handles spawning of mobs periodically.
    /// </summary>
    void Update()
    {
        //Only run on server
        if (!IsServer)
        {
            return;
        }

        //Every so often, a new enemy should be spawned
        if (timer <= 0.0f)
        {
            // One spawn every 5 seconds, starting on the first server frame because timer begins
            // at 0.
            timer = 5.0f;
            SpawnObjectServerRpc();
        }

        if (timer > 0.0f)
        {
            timer -= Time.deltaTime;
        }
    }

    /// <summary>
    /// Spawn an enemy on the server, which should be broadcasted across all other clients.
    /// </summary>
    [ServerRpc]
    private void SpawnObjectServerRpc()
    {
        //Prevent executing from non-server
        if(NetworkManager is not { IsListening: true })
        {
            return;
        }

        //Spawn on server
        GameObject netObj = Instantiate(spawnObject);
        netObj.transform.position = transform.position;

        // An infinite radius takes the nearest NavMesh point at any distance. If none is found,
        // the agent stays at the spawner's position.
        if (NavMesh.SamplePosition(transform.position, out NavMeshHit hit, float.PositiveInfinity, NavMesh.AllAreas))
        {
            netObj.GetComponent<NavMeshAgent>().Warp(hit.position); //Must use warp instead of position to correctly update agent over network.
        }
        
        if (Random.value > 0.5f)
        {
            // Both masks allow areas 0, 1 and 2. This one adds area 4 and the other adds area 3,
            // each with roughly even odds.
            netObj.GetComponent<NavMeshAgent>().areaMask = 1 << 1 | 1 | 1 << 2 | 1 << 4;
        }
        else
        {
            netObj.GetComponent<NavMeshAgent>().areaMask = 1 << 0 | 1 << 3 | 1 << 1 | 1 << 2;
        }

        // Spawned after the warp and mask are set, so they are in place before the object is
        // networked.
        netObj.GetComponent<NetworkObject>().Spawn();
    }
}
