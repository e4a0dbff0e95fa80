//Stand-in for Unity Netcode for GameObjects, not Netcode itself: one process is the host, server and
//client 0 at once, and an RPC runs where it is called, so a ClientRpc reaches the host's own client.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Unity.Netcode;

public class ServerRpcAttribute : Attribute
{
    public bool RequireOwnership = true;
}

public class ClientRpcAttribute : Attribute { }

public struct ServerRpcParams { }

public struct ClientRpcParams { }

public class NetworkManager : Component
{
    public static NetworkManager Singleton;
    public bool IsListening, IsServer;
    public ulong LocalClientId;
    public Dictionary<ulong, NetworkClient> ConnectedClients = new();
    public NetworkClient LocalClient => ConnectedClients[LocalClientId];

    public NetworkManager() => Singleton = this;

    public bool StartHost() => IsListening = IsServer = true;
}

public class NetworkClient
{
    public NetworkObject PlayerObject;
}

public class NetworkObject : Component
{
    public ulong OwnerClientId;
    public bool IsSpawned;

    /// <summary>
    /// This stub's Spawn only sets the flag, even when the NetworkManager is not listening; Netcode
    /// throws in that case instead of spawning.
    /// </summary>
    public void Spawn() => IsSpawned = true;

    public void SpawnAsPlayerObject(ulong clientId)
    {
        OwnerClientId = clientId;
        Spawn();
        NetworkManager.Singleton.ConnectedClients[clientId] = new NetworkClient { PlayerObject = this };
    }
}

public class NetworkBehaviour : MonoBehaviour
{
    public NetworkManager NetworkManager => NetworkManager.Singleton;
    public bool IsServer => NetworkManager?.IsServer == true;
    public bool IsOwner => NetworkManager != null && GetComponent<NetworkObject>().OwnerClientId == NetworkManager.LocalClientId;
}

public struct NetworkObjectReference
{
    private NetworkObject networkObject;

    public static implicit operator NetworkObjectReference(NetworkObject o) => new() { networkObject = o };
    public static implicit operator NetworkObjectReference(GameObject g) => g.GetComponent<NetworkObject>();
    public static implicit operator GameObject(NetworkObjectReference r) => r.networkObject.gameObject;
}
