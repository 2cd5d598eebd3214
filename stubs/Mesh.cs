// Stand-in for the game engine's Mesh, CombineInstance and MeshFilter (not the engine itself): real vertex
// and index arrays, per-submesh triangles, bounds, normals and combining; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    // Every array is copied in and out (as the engine does) and never changed in place, so a memberwise copy
    // (Object.Instantiate of a mesh) shares nothing that either copy can alter.
    public class Mesh : Object
    {
        Vector3[] _vertices = new Vector3[0], _normals = new Vector3[0];
        Vector2[] _uv = new Vector2[0], _uv2 = new Vector2[0];
        Vector4[] _tangents = new Vector4[0];
        BoneWeight[] _boneWeights = new BoneWeight[0];
        Matrix4x4[] _bindposes = new Matrix4x4[0];
        int[][] _subMeshes = new int[0][];

        public Mesh() { name = ""; }

        public Vector3[] vertices { get => Copy(_vertices); set => _vertices = Copy(value); }
        public Vector3[] normals { get => Copy(_normals); set => _normals = Channel(value, _normals, "normals"); }
        public Vector2[] uv { get => Copy(_uv); set => _uv = Channel(value, _uv, "uv"); }
        public Vector2[] uv2 { get => Copy(_uv2); set => _uv2 = Channel(value, _uv2, "uv2"); }
        public Vector4[] tangents { get => Copy(_tangents); set => _tangents = Channel(value, _tangents, "tangents"); }
        public BoneWeight[] boneWeights { get => Copy(_boneWeights); set => _boneWeights = Channel(value, _boneWeights, "boneWeights"); }
        public Matrix4x4[] bindposes { get => Copy(_bindposes); set => _bindposes = Copy(value); }
        public Bounds bounds { get; set; }

        public int subMeshCount
        {
            get => _subMeshes.Length;
            set
            {
                var subs = new int[Math.Max(0, value)][];
                for (int i = 0; i < subs.Length; i++) subs[i] = i < _subMeshes.Length ? _subMeshes[i] : new int[0];
                _subMeshes = subs;
            }
        }

        // All submeshes in order; setting it leaves one submesh and recalculates the bounds.
        public int[] triangles
        {
            get => _subMeshes.SelectMany(s => s).ToArray();
            set
            {
                if (!ValidTriangles(value)) return;
                _subMeshes = new[] { Copy(value) };
                RecalculateBounds();
            }
        }

        public int[] GetTriangles(int submesh)
        {
            if (submesh < 0 || submesh >= _subMeshes.Length) { Debug.LogError("Failed getting triangles. Submesh index is out of bounds."); return new int[0]; }
            return Copy(_subMeshes[submesh]);
        }

        public void SetTriangles(int[] triangles, int submesh)
        {
            if (submesh < 0 || submesh >= _subMeshes.Length) { Debug.LogError("Failed setting triangles. Submesh index is out of bounds."); return; }
            if (!ValidTriangles(triangles)) return;
            var subs = (int[][])_subMeshes.Clone();
            subs[submesh] = Copy(triangles);
            _subMeshes = subs;
            RecalculateBounds();
        }

        public void RecalculateBounds()
        {
            if (_vertices.Length == 0) { bounds = new Bounds(Vector3.zero, Vector3.zero); return; }
            Vector3 mn = _vertices[0], mx = _vertices[0];
            foreach (var v in _vertices)
            {
                mn = new Vector3(Math.Min(mn.x, v.x), Math.Min(mn.y, v.y), Math.Min(mn.z, v.z));
                mx = new Vector3(Math.Max(mx.x, v.x), Math.Max(mx.y, v.y), Math.Max(mx.z, v.z));
            }
            bounds = new Bounds((mn + mx) * 0.5f, mx - mn);
        }

        // Per-vertex normals: the sum of the face normals of the triangles using the vertex, each weighted by the
        // triangle's area, normalised. Vertices split at seams keep separate normals.
        public void RecalculateNormals()
        {
            var n = new Vector3[_vertices.Length];
            foreach (var tris in _subMeshes)
                for (int i = 0; i + 2 < tris.Length; i += 3)
                {
                    int a = tris[i], b = tris[i + 1], c = tris[i + 2];
                    Vector3 f = Vector3.Cross(_vertices[b] - _vertices[a], _vertices[c] - _vertices[a]);
                    n[a] = n[a] + f; n[b] = n[b] + f; n[c] = n[c] + f;
                }
            for (int i = 0; i < n.Length; i++) { float m = n[i].magnitude; n[i] = m > 1e-20f ? n[i] / m : Vector3.zero; }
            _normals = n;
        }

        // Replaces this mesh with the given meshes (submesh 0 of each, the engine's default subMeshIndex). Vertex
        // channels are appended (zeros where a mesh lacks one that another has). mergeSubMeshes false: one submesh per
        // instance. CombineInstance carries no matrix here, so useMatrices leaves the vertices as they are.
        // Bone weights and bind poses are not combined.
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            var parts = new List<Mesh>();
            for (int i = 0; i < combine.Length; i++)
                if (combine[i].mesh == null) Debug.LogError("Combine mesh instance " + i + " is null."); else parts.Add(combine[i].mesh);
            var verts = new List<Vector3>(); var subs = new List<int[]>(); var merged = new List<int>();
            foreach (var m in parts)
            {
                int baseIndex = verts.Count;
                verts.AddRange(m._vertices);
                var tris = (m._subMeshes.Length > 0 ? m._subMeshes[0] : new int[0]).Select(t => t + baseIndex).ToArray();
                if (mergeSubMeshes) merged.AddRange(tris); else subs.Add(tris);
            }
            _vertices = verts.ToArray();
            _normals = Join(parts, m => m._normals);
            _uv = Join(parts, m => m._uv);
            _uv2 = Join(parts, m => m._uv2);
            _tangents = Join(parts, m => m._tangents);
            _boneWeights = new BoneWeight[0];
            _bindposes = new Matrix4x4[0];
            _subMeshes = mergeSubMeshes ? new[] { merged.ToArray() } : subs.ToArray();
            RecalculateBounds();
        }

        static T[] Join<T>(List<Mesh> parts, Func<Mesh, T[]> channel)
        {
            if (!parts.Any(p => channel(p).Length > 0)) return new T[0];
            var all = new List<T>();
            foreach (var p in parts)
            {
                T[] c = channel(p);
                all.AddRange(c.Length == p._vertices.Length ? c : new T[p._vertices.Length]);
            }
            return all.ToArray();
        }

        bool ValidTriangles(int[] tris)
        {
            if (tris == null) tris = new int[0];
            if (tris.Length % 3 != 0) { Debug.LogError("Failed setting triangles. The number of supplied triangle indices must be a multiple of 3."); return false; }
            if (tris.Any(t => t < 0 || t >= _vertices.Length)) { Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices."); return false; }
            return true;
        }

        // A vertex channel must match the vertex count (or be empty), else the engine rejects it.
        T[] Channel<T>(T[] value, T[] current, string what)
        {
            if (value == null || value.Length == 0) return new T[0];
            if (value.Length == _vertices.Length) return Copy(value);
            Debug.LogError("Mesh." + what + " is out of bounds. The supplied array needs to be the same size as the Mesh.vertices array.");
            return current;
        }

        static T[] Copy<T>(T[] a) => a == null ? new T[0] : (T[])a.Clone();
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
    }

    // mesh and sharedMesh are the same instance here (the engine copies a shared mesh on first access of mesh).
    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
        public Mesh sharedMesh { get => mesh; set => mesh = value; }
    }
}
