using UnityEngine;
using System;
using System.Collections.Generic;

public class pitBeast : MonoBehaviour
{
    public Material darkLines;

    private Mesh lineMesh;

    // Use this for initialization
    void Start()
    {
        // Built once and shared by all 20 children through sharedMesh, so changing it here changes
        // every line drawn.
        lineMesh = new Mesh();

        // Since this is one single mesh for our lines,
        // we need to prepare a list of all quads we want to add,
        // isntead of adding each quad individually (multiple meshes would be needed)
        List<Vector3[]> newQuads = new List<Vector3[]>();

        // Every line consists of one quad. Each 4 positions in our array define one quad
        // For simplicity, the vericies are calculated by a global function supplied with the
        // start position (where it should point from P0),
        // the end position (where it should point to P1),
        // and the width of the quad (perpendicular to the direction, so here it follows the up vector, which is Y-up)
        newQuads.Add(MakeQuad(Vector3.zero, Vector3.forward * 6.0f, 1.30f, false));
        // Same segment again with the width axis turned a quarter turn about the line, so the two
        // quads cross and the line still shows when seen edge-on.
        newQuads.Add(MakeQuad(Vector3.zero, Vector3.forward * 6.0f, 1.30f, true));

        // After supplying the line start/end and its width, we can finally build its line mesh
        // you can also continue adding more quads to this list, before calling BuildLinesMesh()
        BuildLinesMesh(lineMesh, newQuads);

        // create 20 randomly rotated children, which all share the same mesh and material
        for (int i = 0; i < 20; i++)
        {
            GameObject line = new GameObject();
            line.AddComponent<MeshRenderer>().sharedMaterial = darkLines;
            line.AddComponent<MeshFilter>().sharedMesh = lineMesh;

            line.transform.parent = transform;
            line.transform.localPosition = Vector3.zero;
            // World rotation is random while the local position is zero, so every copy pivots
            // about this object's origin.
            line.transform.rotation = UnityEngine.Random.rotation;
        }
    }
    // Update is called once per frame
    void Update()
    {
    }


    /// <summary>
    /// Builds a mesh for a specified array of quads to use as line meshes
    /// This way, all lines can be drawn in a single draw call
    /// </summary>
    /// <param name="m">Mesh that should be updated/populated/built</param>
    /// <param name="quads">All quads in 3d space that should make up this line mesh (each quad 4 vectors)</param>
    public static void BuildLinesMesh(Mesh m, List<Vector3[]> quads)
    {
        // mesh information arrays
        Vector3[] vertices = new Vector3[quads.Count * 4];
        Vector2[] uvs = new Vector2[quads.Count * 4];
        // Six indices per quad, two triangles sharing vertices 1 and 2; 3 quads give 12 vertices
        // and 18 indices.
        int[] triangles = new int[quads.Count * 6];

        // populate each mesh information array accordingly
        // each 6 'triangles' values describe one quad (2 triangles, overlapping)
        for (var i = 0; i < quads.Count; i++)
        {
            // four vertices for each quad
            vertices[i * 4] = quads[i][0];
            vertices[i * 4 + 1] = quads[i][1];
            vertices[i * 4 + 2] = quads[i][2];
            vertices[i * 4 + 3] = quads[i][3];

            // and the indices that make up the mesh from those vertices
            triangles[i * 6 + 0] = i * 4;
            triangles[i * 6 + 1] = i * 4 + 1;
            triangles[i * 6 + 2] = i * 4 + 2;
            triangles[i * 6 + 3] = i * 4 + 1;
            // Second triangle 1,3,2 uses the same winding as 0,1,2, so both halves face the same
            // way.
            triangles[i * 6 + 4] = i * 4 + 3;
            triangles[i * 6 + 5] = i * 4 + 2;

            // UVs are the same for each quad
            uvs[i * 4] = new Vector2(0, 0);
            uvs[i * 4 + 1] = new Vector2(1, 0);
            uvs[i * 4 + 2] = new Vector2(0, 1);
            uvs[i * 4 + 3] = new Vector2(1, 1);
        }

        // finally pass all information back to mesh
        m.vertices = vertices;
        m.triangles = triangles;
        // Vertices are assigned before triangles, because Unity rejects indices that point past
        // the current vertex count.
        m.uv = uvs;

        // in our case we don't need normals
        // anyway for rendering our line, provide bounds information
        m.RecalculateBounds();
    }

    /// <summary>
    /// Make a quad mesh from two points.
    /// </summary>
    /// <returns>The quad.</returns>
    /// <param name="s">The start position.</param>
    /// <param name="e">The end position.</param>
    /// <param name="w">The width of the line.</param>
    public static Vector3[] MakeQuad(Vector3 s, Vector3 e, float w, bool x = false)
    {
        // Example: w = 1.30 puts each edge 0.65 from the centre line.
        w = w / 2;              //only need half width for calculations
        var v = new Vector3[4]; //each quad has four vertices

        //find vector pointing from start to end, and two vectors perpendicular to view and that vector
        //(up is not Y up, but +1,+1,+1, because the Y axis may be the direction vector or parallel to it, thus cross product to up is zero)
        var l = Vector3.Cross(s + Vector3.one, e + Vector3.one); //the up vector must not be linearely dependent on the direction vector
        // n is perpendicular to both the offset axis l and the direction, so it lies across the
        // line.
        var n = Vector3.Cross(l, e - s);
        // m is perpendicular to n and the direction, a quarter turn from n about the line; x picks
        // it for the crossing quad.
        var m = Vector3.Cross(n, e - s);

        if (x)
        {
            n = m;
        }

        // If s + one and e + one are parallel, l is zero, n normalizes to zero and the quad
        // collapses to a line.
        n.Normalize();

        //add points of our line mesh (with half width away from center to each side)
        v[0] = s + n * w;
        v[1] = s + n * -w;
        v[2] = e + n * w;
        v[3] = e + n * -w;

        return v;
    }

}
