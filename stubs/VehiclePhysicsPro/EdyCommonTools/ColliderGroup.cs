// Stand-in for EdyCommonTools.ColliderGroup (shipped with Vehicle Physics Pro): the box that holds a set of
// colliders, in the local space of their root object, computed from the colliders' world bounds.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace EdyCommonTools
{
    public class ColliderGroup
    {
        private readonly Transform root;
        private readonly Vector3 localMin;
        private readonly Vector3 localMax;

        // The root's non-trigger colliders.
        public ColliderGroup(GameObject root) : this(root, root.GetComponentsInChildren<Collider>().Where(c => !c.isTrigger).ToList())
        {
        }

        public ColliderGroup(GameObject root, IList<Collider> colliders)
        {
            this.root = root.transform;
            var corners = colliders.SelectMany(c => Corners(c.bounds.min, c.bounds.max)).Select(this.root.InverseTransformPoint).ToList();
            if (corners.Count == 0)
            {
                return;
            }
            localMin = new Vector3(corners.Min(p => p.x), corners.Min(p => p.y), corners.Min(p => p.z));
            localMax = new Vector3(corners.Max(p => p.x), corners.Max(p => p.y), corners.Max(p => p.z));
        }

        public Vector3 LocalCenter
        {
            get { return (localMin + localMax) * 0.5f; }
        }

        public Vector3[] WorldCorners
        {
            get { return Corners(localMin, localMax).Select(root.TransformPoint).ToArray(); }
        }

        public Vector3 GetSize()
        {
            return localMax - localMin;
        }

        public Vector3 GetCenter()
        {
            return root.TransformPoint(LocalCenter);
        }

        // A point of the box in local space, by its fractions along x, y and z (0 at the minimum, 1 at the maximum).
        public Vector3 GetLocalPoint(float x, float y, float z)
        {
            return localMin + Vector3.Scale(GetSize(), new Vector3(x, y, z));
        }

        private static IEnumerable<Vector3> Corners(Vector3 min, Vector3 max)
        {
            for (var i = 0; i < 8; i++)
            {
                yield return new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z);
            }
        }
    }
}
