using UnityEngine;

/// <summary>
/// Builds a quad mesh sized to the system's maxParticles: 4 vertices and 2 triangles per particle
/// slot.
/// </summary>
public class ParticleSystemRenderer : MonoBehaviour
{
    [SerializeField] private ParticleSystem _system;
    [SerializeField] private MeshFilter _filter;

    private Mesh _mesh;
    
    void Start()
    {
        ValidateMesh();
    }

    void ValidateMesh()
    {
        // Create mesh if it doesn't exist
        if (_mesh == null)
        {
            _mesh = new Mesh();

            _mesh.name = "ParticleMesh";
        }

        // Vertices are left at the origin; the mesh supplies index and UV layout only.
        int maxParticles = _system.maxParticles;

        // Create triangles
        int[] triangles = new int[maxParticles * 6];

        Vector3[] vertices = new Vector3[maxParticles * 4];

        Vector2[] uvs = new Vector2[maxParticles * 4];

        for (int i = 0; i < maxParticles; i++)
        {
            // Both triangles share vertices 0 and 3, which form the quad diagonal; their UVs are
            // zero and one.
            triangles[i * 6] = i * 4;
            triangles[i * 6 + 1] = i * 4 + 2;
            triangles[i * 6 + 2] = i * 4 + 3;

            triangles[i * 6 + 3] = i * 4;
            triangles[i * 6 + 4] = i * 4 + 3;
            triangles[i * 6 + 5] = i * 4 + 1;

            // Create UVs
            uvs[i * 4] = Vector2.zero;
            uvs[i * 4 + 1] = Vector2.right;
            uvs[i * 4 + 2] = Vector2.up;
            uvs[i * 4 + 3] = Vector2.one;
        }

        // The vertices go first, so the triangles' indices find them.
        _mesh.vertices = vertices;
        _mesh.triangles = triangles;
        _mesh.uv = uvs;

        if (_filter != null)
        {
            _filter.sharedMesh = _mesh;
        }
    }
}
