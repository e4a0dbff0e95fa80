using Unity.Collections;
using Unity.Netcode;
using UnityEngine;

/// <summary>
/// Main player script. Controls player input and actions.
/// </summary>
public class PlayerBehaviour : NetworkBehaviour
{
    [SerializeField] private ParticleSystem bloodParticles;
    [SerializeField] private GameObject fireballObject;

    //Reference to main camera
    private GameObject mainCamera;
    
    //Actions cooldown
    private float cooldown;

    //Item player is currently holding
    private GameObject heldItem;
    
    /// <summary>
    /// Tell server to spawn a new player object (own net behaviour) on clients.
    /// </summary>
    private void Start()
    {
        //Only spawn player object for local clients
        if (!IsOwner)
        {
            return;
        }
        
        //Spawn player networked
        mainCamera = transform.Find("Main Camera").gameObject;
        // The spawner position, this object's own position and a random offset of up to 5 units on
        // x and z are all added together. Example: spawner (10,0,10), object (0,1,0) and offsets 2
        // and -3 give (12,1,7).
        Vector3 spawnPos = GameObject.Find("PlayerSpawn").transform.position + new Vector3(
            transform.position.x + Random.Range(-5.0f, 5.0f), transform.position.y,
            transform.position.z + Random.Range(-5.0f, 5.0f));
        // The GameObject converts to a NetworkObjectReference. Other clients learn the chosen
        // position only through this call.
        SpawnPlayerServerRpc(gameObject, spawnPos);
    }

    /// <summary>
    /// Main player game loop. Handles all player input.
    /// </summary>
    private void Update()
    {
        //Only allow local players to control themselves
        if (!IsOwner)
        {
            return;
        }

        //Raycast from middle of the camera
        if (Input.GetMouseButtonDown(0) && 
            Physics.Raycast(transform.position, mainCamera.transform.forward, out RaycastHit hit, 2.0f))
        {
            //See if we can pick up what we hit
            if (hit.collider.tag == "Pickable")
            {
                //Update server of new holder and add to held item so let go when mouse1 is up
                hit.collider.GetComponent<PickUpBehaviour>().updateHolderServerRpc(NetworkManager.Singleton.LocalClientId);
                heldItem = hit.collider.gameObject;
            }
        }

        //Drop item
        if (Input.GetMouseButtonUp(0) && heldItem != null)
        {
            //Tell server we let go from item
            heldItem.GetComponent<PickUpBehaviour>().updateHolderServerRpc(NetworkManager.Singleton.LocalClientId);
            heldItem = null;
        }
        
        //Shoot
        if (Input.GetMouseButton(1) && cooldown <= 0.0f)
        {
            cooldown = 1.0f;
            // Fires at most once per second while the right button is held. The cooldown is set
            // before the call so the same frame cannot send a second shot.
            SpawnProjectileServerRpc(transform.position, mainCamera.transform.forward);
        }

        if (cooldown > 0.0f)
        {
            // This runs after the fire check, so it can go slightly negative. That is why the
            // check above uses <= rather than == 0.
            cooldown -= Time.deltaTime;
        }
    }

    /// <summary>
    /// Runs on the server, indicating that it wants to spawn a new bullet. The server will spawn it on all of the clients.
    /// </summary>
    /// <param name="spawnPos">The position in which to spawn the bullet.</param>
    /// <param name="direction">The direction in which the bullet should fly.</param>
    [ServerRpc]
    private void SpawnProjectileServerRpc(Vector3 spawnPos, Vector3 direction)
    {
        //Prevent executing from non-server
        if(NetworkManager is not { IsListening: true })
        {
            return;
        }

        //Spawn on server
        GameObject fireball = Instantiate(fireballObject);
        // With the camera's unit forward vector, the fireball starts 2 units ahead. Example:
        // spawnPos (0,1,0) and direction (0,0,1) give (0,1,2).
        fireball.transform.position = spawnPos + direction * 2.0f;
        fireball.transform.forward = direction;
        // Position and facing are set before Spawn, so clients receive them with the spawn.
        fireball.GetComponent<NetworkObject>().Spawn();
    }
    
    /// <summary>
    /// Notify server of new player.
    /// Prompts server to run code to update the position of new player remotely.
    /// Required because autooritative client sets their initial position, so other clients will see this player far away after spawning.
    /// </summary>
    /// <param name="playerRef">Reference to the player object spawned.</param>
    /// <param name="pos">Position at which to spawn the player at.</param>
    [ServerRpc]
    private void SpawnPlayerServerRpc(NetworkObjectReference playerRef, Vector3 pos)
    {
        //Prevent executing from non-server
        if(NetworkManager is not { IsListening: true })
        {
            return;
        }
        
        //RPC to other clients to update player position
        SpawnPlayerClientRpc(playerRef, pos);
    }
    

    /// <summary>
    /// Update the player position on a client other than the owner of the player object.
    /// </summary>
    /// <param name="playerRef">Reference to the player object to update position for.</param>
    /// <param name="pos">Position to update the player to.</param>
    [ClientRpc]
    private void SpawnPlayerClientRpc(NetworkObjectReference playerRef, Vector3 pos)
    {
        //Prevent executing from non-clients
        if(NetworkManager is not { IsListening: true })
        {
            return;
        }

        //Update position (only works for local players)
        ((GameObject)playerRef).transform.position = pos;
    }

    /// <summary>
    /// Update player health value (called when the server registers the player to be hit)
    /// Used to call clientRpc we call separately
    /// </summary>
    /// <param name="playerID">The player that has been hit.</param>
    /// <param name="damage">The amount of damage dealt to the player.</param>
    /// <param name="serverRpcParams"></param>
    [ServerRpc(RequireOwnership = false)] //not required since we use player health and death logic clientside (and server doesnt own this player)
    public void DamagePlayerServerRpc(ulong playerID, int damage, ServerRpcParams serverRpcParams =default)
    { //call clientRpc to update the player health and play particle effects on client we act on (not this client)
        //Prevent executing from non-server
        if(NetworkManager is not { IsListening: true })
        {
            return;
        }
        
        //Update health for all clients based on object and health info
        NetworkObjectReference playerRef = NetworkManager.Singleton.ConnectedClients[playerID].PlayerObject;
        DamagePlayerClientRpc(playerID, damage, playerRef);
    }

    /// <summary>
    /// Update player health value and calls a particleEffect 
    /// Used to call clientRpc we call separately
    /// </summary>
    /// <param name="playerID">The player that has been hit.</param>
    /// <param name="damage">The amount of damage dealt to the player.</param>
    /// <param name="playerRef">The player that has been hit.</param>
    /// <param name="clientRpcParams"></param>
    [ClientRpc]
    private void DamagePlayerClientRpc(ulong playerID, int damage, NetworkObjectReference playerRef, ClientRpcParams clientRpcParams = default)
    {//update health and run particle effect on all proper clients
        //Prevent executing from non-clients
        if(NetworkManager is not { IsListening: true })
        {
            return;
        }
        
        //Emit particle effect for particular client
        ((GameObject)playerRef).GetComponent<PlayerBehaviour>().emitBloodParticles();
        
        //Update health for this client
        if (NetworkManager.LocalClientId != playerID) return;
        // Only the hit player's own client changes health. It uses its local player object, which
        // is the same object as playerRef on that client.
        NetworkManager.LocalClient.PlayerObject.GetComponent<EntityUIBehaviour>().damageHealth(damage);
    } 
    
    /// <summary>
    /// Runs particle system (plays particle system). 
    /// </summary>
    public void emitBloodParticles()
    {
        bloodParticles.Play(); 
    }
}
