// Stand-in for UnityEngine.Collider (Unity engine): the base of the 3D colliders; each shape
// answers whether a ray meets it. A ray starting inside a shape does not hit it.
namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            Vector3 direction = ray.direction.normalized;
            float distance;
            Vector3 normal;
            if (!Intersect(ray.origin, direction, out distance, out normal) || distance > maxDistance) return false;
            hitInfo = new RaycastHit { point = ray.origin + direction * distance, normal = normal, distance = distance, collider = this };
            return true;
        }

        // distance is along the unit-length direction, in world units.
        protected abstract bool Intersect(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal);

        // The largest scale of the transform, for shapes that stay round.
        protected float MaxScale()
        {
            return Mathf.Max(transform.TransformVector(Vector3.right).magnitude,
                Mathf.Max(transform.TransformVector(Vector3.up).magnitude, transform.TransformVector(Vector3.forward).magnitude));
        }
    }
}
