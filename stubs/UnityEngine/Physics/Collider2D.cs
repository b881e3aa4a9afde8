// Stand-in for UnityEngine.Collider2D (Unity engine): the base of the 2D colliders.
namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public abstract bool OverlapPoint(Vector2 point);
    }
}
