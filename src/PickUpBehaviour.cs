using Unity.Netcode;
using UnityEngine;

/// <summary>
/// Item that players can pick up and carry. The server keeps a held item in front of its holder.
/// </summary>
public class PickUpBehaviour : NetworkBehaviour
{
    //Distance in front of the holder's camera
    [SerializeField] private float holdDistance = 1.5f;

    //Client holding this item, null when nobody holds it
    private ulong? holderId;

    /// <summary>
    /// Runs every frame. Moves a held item in front of its holder on the server.
    /// </summary>
    private void Update()
    {
        //Only run on server, and only while held
        if (!IsServer || holderId == null)
        {
            return;
        }

        Transform holderCamera = NetworkManager.Singleton.ConnectedClients[holderId.Value].PlayerObject.transform.Find("Main Camera");
        transform.position = holderCamera.position + holderCamera.forward * holdDistance;
    }

    /// <summary>
    /// Client picks the item up, or lets go when it already holds it.
    /// </summary>
    /// <param name="clientId">The client that picks up or lets go.</param>
    [ServerRpc(RequireOwnership = false)]
    public void updateHolderServerRpc(ulong clientId)
    {
        //Prevent executing from non-server
        if(NetworkManager is not { IsListening: true })
        {
            return;
        }

        holderId = holderId == clientId ? null : clientId;
    }
}
