// Stand-in for UnityEngine.Physics (Unity engine): rays against the enabled colliders of the
// active objects in the scene, filtered by the objects' layers.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (var hit in RaycastAll(ray, maxDistance, layerMask))
            {
                if (!found || hit.distance < hitInfo.distance)
                {
                    hitInfo = hit;
                    found = true;
                }
            }
            return found;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit>();
            foreach (var collider in Object.FindObjectsOfType<Collider>())
            {
                if (!collider.enabled || !collider.gameObject.activeInHierarchy) continue;
                if (((1 << collider.gameObject.layer) & layerMask) == 0) continue;
                RaycastHit hit;
                if (collider.Raycast(ray, out hit, maxDistance)) hits.Add(hit);
            }
            return hits.ToArray();
        }
    }
}
