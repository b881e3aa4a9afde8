// Stand-in for UnityEngine.BoxCollider2D (Unity engine): a rectangle of size around offset (local space).
namespace UnityEngine
{
    public class BoxCollider2D : Collider2D
    {
        public Vector2 offset { get; set; }
        public Vector2 size { get; set; } = Vector2.one;

        public override bool OverlapPoint(Vector2 point)
        {
            Vector3 local = transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z));
            return Mathf.Abs(local.x - offset.x) <= size.x * 0.5f && Mathf.Abs(local.y - offset.y) <= size.y * 0.5f;
        }
    }
}
