// Stand-in for the engine's networking package: the host and one client in this process.
using System;
using System.Linq;
using UnityEngine;

namespace Unity.Netcode;

public class NetworkBehaviour : MonoBehaviour
{
    public bool IsServer { get; set; }
    public bool IsOwner { get; set; }
    public virtual void OnNetworkSpawn() { }
    public virtual void OnDestroy() { }
}

public class NetworkVariable<T> : ICloneable
{
    /// <summary>
    /// Setting Value changes only this side, unlike Netcode, which sends the server's changes to
    /// clients.
    /// </summary>
    public T Value { get; set; }
    public NetworkVariable(T value) => Value = value;
    public object Clone() => new NetworkVariable<T>(Value);
}

public class NetworkObject : MonoBehaviour
{
    public NetworkObject Copy { get; set; }

    public void Spawn() => SpawnWithOwnership(0);
    public void Despawn() => Destroy(Copy.gameObject);

    public void SpawnWithOwnership(ulong clientId)
    {
        SpawnSide(true, clientId == 0);
        Copy = Instantiate(gameObject).GetComponent<NetworkObject>();
        Copy.Copy = this;
        Copy.SpawnSide(false, clientId != 0);
    }

    void SpawnSide(bool server, bool owner)
    {
        foreach (NetworkBehaviour behaviour in gameObject.components.OfType<NetworkBehaviour>())
        {
            behaviour.IsServer = server;
            behaviour.IsOwner = owner;
            behaviour.OnNetworkSpawn();
        }
    }
}
