/*
 * Gives the object its own copy of its mesh with every vertex set to `color`, so tinting leaves
 * the shared mesh asset untouched. Validate runs on inspector edits and again in Start.
 */
using UnityEngine;

public class MeshColor : MonoBehaviour
{
    public Mesh sharedMesh;
    private Mesh mesh;
    private MeshFilter filter;

    public Color color = Color.white;

    private void OnValidate()
    {
        Validate();
    }

    private void Validate()
    {
        if(filter == null)
        {
            filter = GetComponent<MeshFilter>();
        }

        if(sharedMesh == null)
        {
            sharedMesh = filter.sharedMesh;
        }

        if(sharedMesh != null)
        {
            // A copy is made while the filter still shows the shared mesh, or when no copy is
            // held. Once the copy is assigned, later calls only recolor it.
            if(sharedMesh == filter.sharedMesh || mesh == null)
            {
                mesh = Instantiate(sharedMesh);
                mesh.name = this.name + " " + sharedMesh.name;
                filter.sharedMesh = mesh;
            }
        }

        if(mesh != null)
        {
            // Mesh.colors needs exactly one entry per vertex.
            Color[] colors = new Color[mesh.vertexCount];
            for(int i = 0; i < colors.Length; i++)
            {
                colors[i] = color;
            }

            mesh.colors = colors;
        }
    }

    // Message
    //--------

    void Start()
    {
        Validate();
    }
}
