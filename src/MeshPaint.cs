/*
 * Stores a chain of surface points with normals in local space and draws them as gizmos. It
 * mirrors the points into a LineRenderer lifted off the surface. It can also smooth the normals or
 * return the origins as a polyline. Because it runs in edit mode, the line follows edits in the
 * editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MeshPaint : MonoBehaviour
{
    [System.Serializable]
    public class PaintPoint
    {
        public Vector3 origin;
        public Vector3 normal;
        /// <summary>
        /// Setting from a Ray stores its direction, which Unity keeps normalized.
        /// </summary>
        public Ray ray {
            get { return new Ray(origin, normal); }
            set { origin = value.origin; normal = value.direction; }
        }

        public PaintPoint(Vector3 inOrigin, Vector3 inNormal)
        {
            this.origin = inOrigin;
            this.normal = inNormal;
        }
    }
    
    public PaintPoint[] points;

    public LineRenderer lineRenderer;
    public float lineStandOff = 0.1f;

    // Message
    //--------

    private void OnDrawGizmos()
    {
        if(points == null)
        {
            return;
        }

        // Draws the points in this object's local space, matching how they are stored.
        Gizmos.matrix = transform.localToWorldMatrix;
        for(int i = 0; i < points.Length; i++)
        {
            Gizmos.DrawRay(points[i].origin, points[i].normal * 0.1f);
        }

        for(int i = 1; i < points.Length; i++)
        {
            Gizmos.DrawLine(points[i].origin, points[i-1].origin);
        }
    }

    // Methods
    //--------

    public void SmoothNormals()
    {
        // Each normal is averaged with its neighbours' normals as they were before this pass.
        Vector3[] normals = System.Array.ConvertAll(points, p => p.normal);
        // The end points keep their normals, and chains shorter than three are unchanged. Normals
        // (0,1,0), (1,0,0), (0,1,0) give a middle normal of (1,2,0) normalized, about (0.447,
        // 0.894, 0).
        for(int i = 1; i < points.Length - 1; i++)
        {
            points[i].normal = Vector3.Normalize(normals[i-1] + normals[i] + normals[i+1]);
        }
    }

    public void Update()
    {
        if(lineRenderer != null)
        {
            lineRenderer.SetVertexCount(points.Length);
            for(int i = 0; i < points.Length; i++)
            {
                // Each vertex sits lineStandOff along its normal. The normal is not normalized
                // here, so the offset grows with its length.
                lineRenderer.SetPosition(i, points[i].origin + points[i].normal * lineStandOff);
            }
        }
    }

    public Vector3[] PolyLine()
    {
        // Returns the plain origins, without the stand-off used for the line.
        Vector3[] line = new Vector3[points.Length];

        for(int i = 0; i < points.Length; i++)
        {
            line[i] = points[i].origin;
        }

        return line;
    }
}
