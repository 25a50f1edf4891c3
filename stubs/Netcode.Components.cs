// Stand-in for the networking package's NetworkTransform: the side that may write a position copies it.
namespace Unity.Netcode.Components;

public class NetworkTransform : NetworkBehaviour
{
    protected virtual bool OnIsServerAuthoritative() => true;

    public void Update()
    {
        if (OnIsServerAuthoritative() ? IsServer : IsOwner)
        {
            GetComponent<NetworkObject>().Copy.transform.position = transform.position;
        }
    }
}
