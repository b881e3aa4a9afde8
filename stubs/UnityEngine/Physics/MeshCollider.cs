// Stand-in for UnityEngine.MeshCollider (Unity engine): the triangles of sharedMesh, hit from either side.
namespace UnityEngine
{
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }

        protected override bool Intersect(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
        {
            distance = float.PositiveInfinity;
            normal = Vector3.zero;
            if (sharedMesh == null) return false;
            Vector3[] vertices = sharedMesh.vertices;
            int[] triangles = sharedMesh.triangles;
            var world = new Vector3[vertices.Length];
            for (int i = 0; i < vertices.Length; i++) world[i] = transform.TransformPoint(vertices[i]);
            for (int i = 0; i + 2 < triangles.Length; i += 3)
            {
                Vector3 a = world[triangles[i]], b = world[triangles[i + 1]], c = world[triangles[i + 2]];
                Vector3 e1 = b - a, e2 = c - a;
                Vector3 p = Vector3.Cross(direction, e2);
                float det = Vector3.Dot(e1, p);
                if (Mathf.Abs(det) < 1e-10f) continue;
                Vector3 s = origin - a;
                float u = Vector3.Dot(s, p) / det;
                if (u < 0f || u > 1f) continue;
                Vector3 q = Vector3.Cross(s, e1);
                float v = Vector3.Dot(direction, q) / det;
                if (v < 0f || u + v > 1f) continue;
                float t = Vector3.Dot(e2, q) / det;
                if (t < 0f || t >= distance) continue;
                distance = t;
                normal = Vector3.Cross(e1, e2).normalized;
                // Unity's raycasts miss triangles that face away from the ray unless
                // Physics.queriesHitBackfaces is on; this stub hits both faces of every triangle.
                if (Vector3.Dot(normal, direction) > 0f) normal = -normal;
            }
            return !float.IsPositiveInfinity(distance);
        }
    }
}
