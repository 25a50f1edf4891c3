using Unity.Netcode;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer), typeof(MeshCollider))]
public class ProceduralCliff : NetworkBehaviour
{
    public List<GameObject> players = new List<GameObject>();
    public GameObject cliffChunkPrefab;
    public int buffer = 1; //spawns as many chunks as you can see on your screen (players height + buffer) 
    private Dictionary<int, GameObject> chunks = new Dictionary<int, GameObject>();
    private int chunkHeight = 72;

    private Vector3 startingPosition;

    void Start()
    {
        // Chunk spacing must equal the generator's cell height, since each vertex is one unit
        // apart in Y.
        chunkHeight = cliffChunkPrefab.GetComponent<ChunkGenerator>().height;
        startingPosition = this.gameObject.transform.position;
    }

    void Update()
    {
        // Only the host decides which chunks exist; clients receive them through spawning.
        if (!IsServer) return;
        // determine which chunks should exist
        HashSet<int> neededChunks = new HashSet<int>();
        List<int> toDestroy = new List<int>();
        foreach(GameObject player in players)
        {
            if(player == null)
            {
                continue;
            }
            float playerY = player.transform.position.y;
            // Floor keeps players below the start in negative indices; e.g. y 150 above start with
            // height 72 gives index 2.
            int currentIndex = Mathf.FloorToInt((playerY - startingPosition.y) / chunkHeight);

            // Each player keeps currentIndex ± buffer alive, 2 * buffer + 1 chunks, merged across
            // players by the set.
            for (int i = currentIndex - buffer; i <= currentIndex + buffer; i++)
            {
                neededChunks.Add(i);
                if (!chunks.ContainsKey(i))
                {
                    GenerateNextChunk(i);
                }
            }
        }
        // Queue any unneeded chunks for destruction
        foreach (KeyValuePair<int, GameObject> kvp in chunks)
        {
            int id = kvp.Key;
            if (!neededChunks.Contains(id))
            {
                // Collected first because the dictionary cannot be modified while it is being
                // enumerated.
                toDestroy.Add(id);
            }
        }
        // Loop over toDestroy
        foreach (int id in toDestroy)
        {
            GameObject go;

            // See if it's in the dictionary and the object is not null
            if (chunks.TryGetValue(id, out go) && go != null)
            {
                // Despawn first so clients remove their copies too:
                if (go.GetComponent<NetworkObject>() != null)
                {
                    go.GetComponent<NetworkObject>().Despawn();
                }

                // Now it's safe to destroy
                Destroy(go);
            }

            // Removed from the dictionary even if the object was already gone:
            chunks.Remove(id);
        }
    }

    private void GenerateNextChunk(int id)
    {
        GameObject newChunk = Instantiate(cliffChunkPrefab);
        newChunk.name = "CliffChunk_" + id;
        newChunk.transform.position = new Vector3(startingPosition.x, startingPosition.y + id* chunkHeight, startingPosition.z);

        ChunkGenerator newChunkGenerator = newChunk.GetComponent<ChunkGenerator>();
        // The id is set before Spawn so clients read the right value in OnNetworkSpawn.
        newChunkGenerator.Initialize(id);

        newChunk.transform.SetParent(null); 
        newChunk.GetComponent<NetworkObject>().Spawn();
        chunks.Add(id,newChunk);
    }
}
