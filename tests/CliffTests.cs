/*
 * Checks chunk meshes, their copies on the client and the cliff's upkeep of chunks, building each
 * scene with Program's helpers. Each test empties the shared scene first, but Input.axes is static
 * and keeps whatever the last test set.
 */
using System.Linq;
using Unity.Netcode;
using UnityEngine;
using Xunit;

public class CliffTests
{
    // The scene is one per process, so each test starts it empty.
    public CliffTests()
    {
        foreach (GameObject go in Object.FindObjectsOfType<GameObject>())
        {
            Object.Destroy(go);
        }
    }

    static ChunkGenerator NewChunk(GameObject chunkPrefab, int id)
    {
        ChunkGenerator chunk = Object.Instantiate(chunkPrefab).GetComponent<ChunkGenerator>();
        chunk.Initialize(id);
        return chunk;
    }

    static float[] Heights(ChunkGenerator chunk) => chunk.GetComponent<MeshFilter>().mesh.vertices.Select(v => v.z).ToArray();

    [Fact]
    public void ChunkIsANoiseGridWhoseTopRowMeetsTheNextChunk()
    {
        GameObject chunkPrefab = Program.ChunkPrefab();
        ChunkGenerator chunk = NewChunk(chunkPrefab, 4);
        ChunkGenerator next = NewChunk(chunkPrefab, 5);
        Mesh mesh = chunk.GetComponent<MeshFilter>().mesh;

        // Width 10 and height 72 give an 11 by 73 grid of vertices.
        Assert.Equal(11 * 73, mesh.vertices.Length);
        // Each of the 10 × 72 cells holds two triangles of three indices, so 720 × 6 = 4320.
        Assert.Equal(4320, mesh.triangles.Length);
        Assert.Equal(new[] { 0, 11, 1, 1, 11, 12 }, mesh.triangles.Take(6));
        Assert.Equal(new Vector2(1, 1), mesh.uv[^1]);
        Assert.Same(mesh, chunk.GetComponent<MeshCollider>().sharedMesh);
        // With offset 1 and strength 4, every height lies between 1 and 5.
        Assert.All(Heights(chunk), z => Assert.InRange(z, chunk.verticalOffset, chunk.verticalOffset + chunk.noiseStrength));
        // Chunk 4's top row, starting at vertex 72 × 11 = 792, must equal chunk 5's bottom row so
        // that the two chunks meet.
        Assert.Equal(Heights(chunk).Skip(72 * 11), Heights(next).Take(11));
        Assert.NotEqual(Heights(chunk).Take(11), Heights(next).Take(11));
    }

    [Fact]
    public void ClientBuildsItsOwnChunkFromTheSpawnedId()
    {
        ChunkGenerator chunk = NewChunk(Program.ChunkPrefab(), 7);
        chunk.GetComponent<NetworkObject>().Spawn();

        // Spawn clones the object onto the end of the scene, so the last generator found is the
        // client copy.
        ChunkGenerator copy = Object.FindObjectsOfType<ChunkGenerator>().Last();
        Assert.Equal(7, copy.ChunkID.Value);
        // Instantiate copies a Mesh by reference, so a distinct mesh with equal heights shows that
        // a mesh was built again from the copied id.
        Assert.NotSame(chunk.GetComponent<MeshFilter>().mesh, copy.GetComponent<MeshFilter>().mesh);
        Assert.Equal(Heights(chunk), Heights(copy));
    }

    static string[] ChunkNames(bool server) => Object.FindObjectsOfType<ChunkGenerator>()
        .Where(c => c.IsServer == server && c.gameObject.name != "CliffChunk").Select(c => c.gameObject.name).ToArray();

    [Fact]
    public void HostFollowsTheClientsPlayerAndKeepsTheChunksAroundIt()
    {
        ProceduralCliff cliff = Program.Cliff(Program.ChunkPrefab()).GetComponent<ProceduralCliff>();
        PlayerMovement host = Program.Player(cliff.transform.position, 1).GetComponent<PlayerMovement>();
        PlayerMovement client = Object.FindObjectsOfType<PlayerMovement>().Last();

        Input.axes["Vertical"] = 1;
        Program.Frame();
        float moved = client.transform.position.y;
        // Each frame sends the position before the move, so the host is a frame behind.
        Program.Frame();
        Assert.True(moved > 0);
        Assert.Equal(moved, host.transform.position.y);
        host.gameObject.SendMessage("Update");
        Assert.Equal(moved, host.transform.position.y);

        Input.axes["Vertical"] = 0;
        // Height 150 lies just above chunk 2's base at 2 × 72 = 144, so chunks 1 to 3 are
        // expected.
        client.transform.position = new Vector3(0, 150, 0);
        Program.Frame();
        Program.Frame();
        string[] expected = { "CliffChunk_1", "CliffChunk_2", "CliffChunk_3" };
        Assert.Equal(expected, ChunkNames(true));
        Assert.Equal(expected, ChunkNames(false));
        Assert.All(Object.FindObjectsOfType<ChunkGenerator>(), c => Assert.Equal(c.ChunkID.Value * 72f, c.transform.position.y));

        // With no tracked player, one frame leaves no chunk but the prefab on either side.
        cliff.players[0] = null;
        Program.Frame();
        Assert.Empty(ChunkNames(true));
        Assert.Empty(ChunkNames(false));
    }
}
