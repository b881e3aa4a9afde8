// Stand-in for UnityEngine.Mesh (Unity engine): a real container of vertex data with real normal and
// bounds calculation and mesh combining; nothing is uploaded or drawn.
namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        // The arrays are never changed in place, only replaced, so copies of a mesh may share them.
        Vector3[] _vertices = new Vector3[0];
        Vector3[] _normals = new Vector3[0];
        Vector4[] _tangents = new Vector4[0];
        Vector2[] _uv = new Vector2[0];
        Color[] _colors = new Color[0];
        int[] _triangles = new int[0];

        public Mesh()
        {
        }

        internal static Mesh CopyOf(Mesh source)
        {
            Mesh copy = new Mesh();
            copy.name = source.name;
            copy._vertices = source._vertices;
            copy._normals = source._normals;
            copy._tangents = source._tangents;
            copy._uv = source._uv;
            copy._colors = source._colors;
            copy._triangles = source._triangles;
            copy.bounds = source.bounds;
            return copy;
        }

        public Bounds bounds { get; set; }

        public int vertexCount { get { return _vertices.Length; } }

        public Vector3[] vertices
        {
            get { return (Vector3[])_vertices.Clone(); }
            set { _vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        }

        public Vector3[] normals
        {
            get { return (Vector3[])_normals.Clone(); }
            set { _normals = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        }

        public Vector4[] tangents
        {
            get { return (Vector4[])_tangents.Clone(); }
            set { _tangents = value == null ? new Vector4[0] : (Vector4[])value.Clone(); }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])_uv.Clone(); }
            set { _uv = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
        }

        public Color[] colors
        {
            get { return (Color[])_colors.Clone(); }
            set { _colors = value == null ? new Color[0] : (Color[])value.Clone(); }
        }

        /// <summary>Vertex indices, three per triangle. Setting them recalculates the bounds, as in Unity.</summary>
        public int[] triangles
        {
            get { return (int[])_triangles.Clone(); }
            set
            {
                _triangles = value == null ? new int[0] : (int[])value.Clone();
                RecalculateBounds();
            }
        }

        /// <summary>The triangles of a submesh; the stand-in keeps every triangle in submesh 0.</summary>
        public int[] GetTriangles(int submesh)
        {
            return submesh == 0 ? triangles : new int[0];
        }

        /// <summary>Box around all vertices (empty box at the origin when there are none).</summary>
        public void RecalculateBounds()
        {
            if (_vertices.Length == 0)
            {
                bounds = new Bounds(Vector3.zero, Vector3.zero);
                return;
            }
            Vector3 min = _vertices[0];
            Vector3 max = _vertices[0];
            for (int i = 1; i < _vertices.Length; i++)
            {
                Vector3 v = _vertices[i];
                min = new Vector3(Mathf.Min(min.x, v.x), Mathf.Min(min.y, v.y), Mathf.Min(min.z, v.z));
                max = new Vector3(Mathf.Max(max.x, v.x), Mathf.Max(max.y, v.y), Mathf.Max(max.z, v.z));
            }
            bounds = new Bounds((min + max) * 0.5f, max - min);
        }

        /// <summary>
        /// Each vertex gets the normalised sum of the (area weighted) normals of the triangles that
        /// use it. Vertices are not merged by position, so split vertices keep hard edges.
        /// </summary>
        public void RecalculateNormals()
        {
            Vector3[] sums = new Vector3[_vertices.Length];
            for (int t = 0; t + 2 < _triangles.Length; t += 3)
            {
                int a = _triangles[t];
                int b = _triangles[t + 1];
                int c = _triangles[t + 2];
                Vector3 face = Vector3.Cross(_vertices[b] - _vertices[a], _vertices[c] - _vertices[a]);
                sums[a] += face;
                sums[b] += face;
                sums[c] += face;
            }
            for (int i = 0; i < sums.Length; i++)
                sums[i] = sums[i].normalized;
            _normals = sums;
        }

        /// <summary>
        /// Replaces this mesh with the meshes of combine laid one after another. Vertex data one
        /// mesh lacks and another has is filled with defaults. With useMatrices each instance's
        /// transform moves its vertices, normals and tangents. All triangles end up in one list.
        /// </summary>
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true)
        {
            int count = 0;
            int triangleCount = 0;
            bool anyNormals = false, anyTangents = false, anyUv = false, anyColors = false;
            foreach (CombineInstance instance in combine)
            {
                Mesh m = instance.mesh;
                if (m == null)
                    continue;
                count += m._vertices.Length;
                triangleCount += m._triangles.Length;
                anyNormals |= m._normals.Length > 0;
                anyTangents |= m._tangents.Length > 0;
                anyUv |= m._uv.Length > 0;
                anyColors |= m._colors.Length > 0;
            }

            Vector3[] vertices = new Vector3[count];
            Vector3[] normals = anyNormals ? new Vector3[count] : new Vector3[0];
            Vector4[] tangents = anyTangents ? new Vector4[count] : new Vector4[0];
            Vector2[] uv = anyUv ? new Vector2[count] : new Vector2[0];
            Color[] colors = anyColors ? new Color[count] : new Color[0];
            int[] triangles = new int[triangleCount];

            int offset = 0;
            int triangleOffset = 0;
            foreach (CombineInstance instance in combine)
            {
                Mesh m = instance.mesh;
                if (m == null)
                    continue;
                Matrix4x4 matrix = instance.transform;
                int n = m._vertices.Length;
                for (int i = 0; i < n; i++)
                {
                    vertices[offset + i] = useMatrices ? matrix.MultiplyPoint(m._vertices[i]) : m._vertices[i];
                    if (anyNormals && i < m._normals.Length)
                        normals[offset + i] = useMatrices ? matrix.MultiplyVector(m._normals[i]).normalized : m._normals[i];
                    if (anyTangents && i < m._tangents.Length)
                    {
                        Vector4 tangent = m._tangents[i];
                        if (useMatrices)
                        {
                            Vector3 direction = matrix.MultiplyVector(new Vector3(tangent.x, tangent.y, tangent.z)).normalized;
                            tangent = new Vector4(direction.x, direction.y, direction.z, tangent.w);
                        }
                        tangents[offset + i] = tangent;
                    }
                    if (anyUv && i < m._uv.Length)
                        uv[offset + i] = m._uv[i];
                    if (anyColors)
                        colors[offset + i] = i < m._colors.Length ? m._colors[i] : Color.white;
                }
                for (int t = 0; t < m._triangles.Length; t++)
                    triangles[triangleOffset + t] = m._triangles[t] + offset;
                offset += n;
                triangleOffset += m._triangles.Length;
            }

            _vertices = vertices;
            _normals = normals;
            _tangents = tangents;
            _uv = uv;
            _colors = colors;
            _triangles = triangles;
            RecalculateBounds();
        }
    }
}
