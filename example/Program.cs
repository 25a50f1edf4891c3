/*
 * Runs a host and a client in one process side by side. Main builds a chunk prefab, a cliff
 * spawned from it and one player for each side. It then calls Frame, which sends Update to every
 * scene object, and prints both sides through Side every 500 frames. The arguments set the frame
 * count and the vertical axis that the owning players read.
 */
using System.Linq;
using Unity.Netcode;
using UnityEngine;

// Plays the engine's part: builds the scene, holds the vertical axis and runs the frames.
public static class Program
{
    public static void Main(string[] args)
    {
        int frames = args.Length > 0 ? int.Parse(args[0]) : 3000;
        // With the default axis of 1, speed 5 and the stub's 0.02 per frame, each owned player
        // climbs 0.1 per frame, which is 50 units between reports.
        Input.axes["Vertical"] = args.Length > 1 ? float.Parse(args[1]) : 1f;
        GameObject chunkPrefab = ChunkPrefab();
        GameObject cliff = Cliff(chunkPrefab);
        Player(cliff.transform.position, 0);
        // The client's player starts 216 above the cliff, which is three chunk heights of 72.
        Player(cliff.transform.position + new Vector3(0, 3 * 72, 0), 1);
        for (int frame = 1; frame <= frames; frame++)
        {
            Frame();
            if (frame % 500 == 0)
            {
                System.Console.WriteLine($"frame {frame}\n  host: {Side(true, chunkPrefab)}\n  client: {Side(false, chunkPrefab)}");
            }
        }
    }

    public static GameObject ChunkPrefab()
    {
        GameObject prefab = new GameObject("CliffChunk");
        prefab.AddComponent<MeshFilter>();
        prefab.AddComponent<MeshRenderer>();
        prefab.AddComponent<MeshCollider>();
        prefab.AddComponent<NetworkObject>();
        ChunkGenerator generator = prefab.AddComponent<ChunkGenerator>();
        generator.width = 10;
        generator.height = 72;
        generator.scale = 2.5f;
        generator.noiseStrength = 4f;
        generator.verticalOffset = 1f;
        return prefab;
    }

    public static GameObject Cliff(GameObject chunkPrefab)
    {
        GameObject cliff = new GameObject("Cliff");
        cliff.AddComponent<NetworkObject>();
        cliff.AddComponent<ProceduralCliff>().cliffChunkPrefab = chunkPrefab;
        // Frame only sends Update, so Start is sent by hand. It is sent before Spawn so that it
        // runs on the host's object before the client copy is cloned from it.
        cliff.SendMessage("Start");
        cliff.GetComponent<NetworkObject>().Spawn();
        return cliff;
    }

    // Client 0 is the host.
    public static GameObject Player(Vector3 position, ulong clientId)
    {
        GameObject player = new GameObject("Player" + clientId);
        player.transform.position = position;
        player.AddComponent<NetworkObject>();
        player.AddComponent<ClientNetworkTransform>();
        player.AddComponent<PlayerMovement>();
        player.GetComponent<NetworkObject>().SpawnWithOwnership(clientId);
        return player;
    }

    // One frame: every object in the scene gets Update, as the engine sends it.
    public static void Frame()
    {
        // The array is taken before any Update runs, so an object created during a frame gets its
        // first Update on the next frame.
        foreach (GameObject go in Object.FindObjectsOfType<GameObject>())
        {
            go.SendMessage("Update");
        }
    }

    static string Side(bool server, GameObject chunkPrefab)
    {
        var heights = Object.FindObjectsOfType<PlayerMovement>().Where(p => p.IsServer == server).Select(p => p.transform.position.y.ToString("F1"));
        // The prefab is never spawned, so its IsServer stays false and it would otherwise count as
        // a client chunk.
        var chunks = Object.FindObjectsOfType<ChunkGenerator>().Where(c => c.IsServer == server && c.gameObject != chunkPrefab)
            .OrderBy(c => c.ChunkID.Value).Select(c => c.ChunkID.Value + ":" + c.GetComponent<MeshFilter>().mesh.vertices.Length);
        return $"players at {string.Join(" ", heights)}, chunks (id:vertices) {string.Join(" ", chunks)}";
    }
}
