// Stand-in for UnityEngine.Physics and QueryTriggerInteraction (Unity engine): the scene queries test rays
// against the enabled colliders of active GameObjects (Collider.Intersect), honouring layer masks and
// triggers; there is no solver, so gravity and ignored pairs are only held.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction
    {
        UseGlobal = 0,
        Ignore = 1,
        Collide = 2
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        private static readonly HashSet<(Collider, Collider)> IgnoredPairs = new HashSet<(Collider, Collider)>();

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(origin, direction, maxDistance, layerMask, queryTriggerInteraction).Count > 0;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var hits = Cast(origin, direction, maxDistance, layerMask, queryTriggerInteraction);
            hitInfo = hits.Count > 0 ? hits[0] : default(RaycastHit);
            return hits.Count > 0;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        // Fills results with the nearest hits first; returns how many it stored.
        public static int RaycastNonAlloc(Vector3 origin, Vector3 direction, RaycastHit[] results, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var hits = Cast(origin, direction, maxDistance, layerMask, queryTriggerInteraction);
            var count = System.Math.Min(hits.Count, results.Length);
            hits.CopyTo(0, results, 0, count);
            return count;
        }

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            RaycastHit hitInfo;
            return Linecast(start, end, out hitInfo, layerMask, queryTriggerInteraction);
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var line = end - start;
            return Raycast(start, line, out hitInfo, line.magnitude, layerMask, queryTriggerInteraction);
        }

        // Held only: with no solver, no collision happens between any pair.
        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            if (ignore)
            {
                IgnoredPairs.Add((collider1, collider2));
            }
            else
            {
                IgnoredPairs.Remove((collider1, collider2));
                IgnoredPairs.Remove((collider2, collider1));
            }
        }

        // The hits of the ray, nearest first. Wheel colliders are not shapes the queries can hit.
        private static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            var hits = new List<RaycastHit>();
            if (direction.sqrMagnitude == 0f)
            {
                return hits;
            }
            direction = direction.normalized;
            foreach (var collider in Object.FindObjectsOfType<Collider>())
            {
                if (!collider.enabled || collider is WheelCollider || (layerMask & (1 << collider.gameObject.layer)) == 0)
                {
                    continue;
                }
                // Only Ignore skips triggers, so UseGlobal acts as Collide here, whereas Unity
                // resolves UseGlobal through Physics.queriesHitTriggers, which is true by default,
                // so the two agree unless that setting is turned off.
                if (collider.isTrigger && queryTriggerInteraction == QueryTriggerInteraction.Ignore)
                {
                    continue;
                }
                float distance;
                Vector3 normal;
                if (collider.Intersect(origin, direction, out distance, out normal) && distance <= maxDistance)
                {
                    hits.Add(new RaycastHit { point = origin + direction * distance, normal = normal, distance = distance, collider = collider });
                }
            }
            return hits.OrderBy(h => h.distance).ToList();
        }
    }
}
