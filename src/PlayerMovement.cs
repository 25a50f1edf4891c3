using Unity.Netcode;
using UnityEngine;

public class PlayerMovement : NetworkBehaviour
{
    public float speed = 5f;

    /// <summary>
    /// Players are spawned at run time, so the host hands each one to the cliff here.
    /// </summary>
    public override void OnNetworkSpawn()
    {
        if (IsServer)
        {
            FindObjectOfType<ProceduralCliff>().players.Add(gameObject);
        }
    }

    /// <summary>
    /// Only the owner moves its player; ClientNetworkTransform carries the position to the host.
    /// </summary>
    void Update()
    {
        if (!IsOwner) return;
        transform.position += new Vector3(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"), 0) * speed * Time.deltaTime;
    }
}
