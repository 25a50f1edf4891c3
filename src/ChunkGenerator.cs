/*
 * Builds the terrain mesh of one networked chunk: a (width+1) by (height+1) vertex grid raised in
 * Z by Perlin noise, with UVs, two triangles per cell, normals, a matching collider and a gray URP
 * Lit material. The chunk id shifts the noise sample by id*height rows, so consecutive ids
 * continue one noise field. Initialize stores the id in a network variable and builds the mesh,
 * while non-server peers build it on spawn from the replicated id.
 */
using Unity.Netcode;
using UnityEngine;
using UnityEngine.Rendering;

public class ChunkGenerator : NetworkBehaviour
{
    [Header("Noise Settings")]
    public int width;           // number of cells in X
    public int height;          // number of cells in Y
    public float scale;         // noise scale
    public float noiseStrength; // max z
    public float verticalOffset; //  moving it up and down on Z 

    private MeshFilter meshFilter;
    private MeshCollider meshCollider;
    private MeshRenderer meshRenderer;
    public NetworkVariable<int> ChunkID = new NetworkVariable<int>(0);

    public override void OnNetworkSpawn()
    {
        // Non-server peers build from the replicated ChunkID value here.
        if (!IsServer)
        {
            GenerateMesh(ChunkID.Value);
        }
    }

    public void Initialize(int id)
    {
        ChunkID.Value = id;
        if (IsServer)
        {
            GenerateMesh(id);
        }
        GenerateMesh(id);
    }
    void GenerateMesh(int id)
    {
        if (meshFilter == null)
        {
            meshFilter = GetComponent<MeshFilter>();
        }
        if (meshCollider == null)
        {
            meshCollider = GetComponent<MeshCollider>();
        }
        if (meshRenderer == null)
        {
            meshRenderer = GetComponent<MeshRenderer>();
        }

        Mesh mesh = new Mesh();

        // vertices = grid (width+1)*(height+1)
        Vector3[] verts = new Vector3[(width + 1) * (height + 1)];
        // Six indices per cell, for two triangles of three vertices each.
        int[] tris = new int[width * height * 6];
        Vector2[] uvs = new Vector2[verts.Length];
        // build verts + uvs
        for (int y = 0; y <= height; y++)
        {
            for (int x = 0; x <= width; x++)
            {
                // sample noise at scaled coords
                float sx = (float)x / width * scale;
                // The row offset id*height makes chunk edges meet: with height 72, row 0 of id 1
                // gives sy = scale, the same as row 72 of id 0.
                float sy = (float)(y + id * height) / height * scale;
                float z = Mathf.PerlinNoise(sx, sy) * noiseStrength;

                verts[y * (width + 1) + x] = new Vector3(x, y, z + verticalOffset);
                uvs[y * (width + 1) + x] = new Vector2((float)x / width, (float)y / height);
            }
        }

        // build triangles
        int t = 0;
        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                int i = y * (width + 1) + x;
                // bottom-left, top-left, bottom-right… triangle1
                tris[t++] = i;
                // i + width + 1 is the vertex one row up; with width 4, i = 0 pairs with 5, and 6
                // closes the quad.
                tris[t++] = i + width + 1;
                tris[t++] = i + 1;
                // triangle2
                tris[t++] = i + 1;              
                tris[t++] = i + width + 1; 
                tris[t++] = i + width + 2;
            }
        }

        // assign & collide
        mesh.vertices = verts;
        mesh.triangles = tris;
        mesh.uv = uvs;
        mesh.RecalculateNormals();
        meshFilter.mesh = mesh;
        meshCollider.sharedMesh = mesh;
        meshRenderer.material = new Material(Shader.Find("Universal Render Pipeline/Lit"))
        {
            color = Color.gray
        };
    }

    public override void OnDestroy()
    {
        // The mesh and material are created per instance in GenerateMesh, so they are destroyed
        // here.
        Destroy(meshFilter.mesh);
        Destroy(meshRenderer.material);
        base.OnDestroy();
    }
}
