// Stand-in for UnityEngine.SphereCollider (Unity engine): a sphere around center (local space).
namespace UnityEngine
{
    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        protected override bool Intersect(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            Vector3 c = transform.TransformPoint(center);
            float r = radius * MaxScale();
            // A sphere scaled to nothing is hit by nothing, not by a ray through its very centre.
            if (r <= 0f) return false;
            Vector3 oc = origin - c;
            float b = Vector3.Dot(oc, direction);
            float disc = b * b - (Vector3.Dot(oc, oc) - r * r);
            if (disc < 0f) return false;
            distance = -b - Mathf.Sqrt(disc);
            if (distance < 0f) return false;
            normal = (origin + direction * distance - c).normalized;
            return true;
        }
    }
}
