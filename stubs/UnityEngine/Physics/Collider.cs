// Stand-in for UnityEngine.Collider and its kinds BoxCollider, SphereCollider, CapsuleCollider,
// MeshCollider and TerrainCollider (Unity engine): holders of the shape that the code sets, with the
// world bounds and the ray test computed from it and the transform (what Physics' queries use).
// A capsule is tested as the box around it; mesh and terrain colliders by their bounds.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        public bool isTrigger { get; set; }

        public PhysicMaterial sharedMaterial { get; set; }

        // The rigidbody the collider moves with: on its GameObject or the nearest parent.
        public Rigidbody attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody>(true); }
        }

        // The world axis-aligned box around the collider.
        public Bounds bounds
        {
            get
            {
                Matrix4x4 toWorld;
                Vector3 center;
                Vector3 size;
                if (!GetBox(out toWorld, out center, out size))
                {
                    return new Bounds(transform.position, Vector3.zero);
                }
                var extents = size * 0.5f;
                var result = new Bounds(toWorld.MultiplyPoint3x4(center), Vector3.zero);
                for (var corner = 0; corner < 8; corner++)
                {
                    var local = center + new Vector3(
                        (corner & 1) == 0 ? -extents.x : extents.x,
                        (corner & 2) == 0 ? -extents.y : extents.y,
                        (corner & 4) == 0 ? -extents.z : extents.z);
                    result.Encapsulate(toWorld.MultiplyPoint3x4(local));
                }
                return result;
            }
        }

        // The collider's shape as a box: local center and size, and the matrix to world space.
        internal virtual bool GetBox(out Matrix4x4 toWorld, out Vector3 center, out Vector3 size)
        {
            toWorld = Matrix4x4.identity;
            center = Vector3.zero;
            size = Vector3.zero;
            return false;
        }

        // The ray (direction normalized) against the shape: the distance and the normal where it enters.
        // A ray that starts inside the shape does not hit it, as in Unity.
        internal virtual bool Intersect(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            Matrix4x4 toWorld;
            Vector3 center;
            Vector3 size;
            if (!GetBox(out toWorld, out center, out size))
            {
                return false;
            }
            var toLocal = toWorld.inverse;
            var o = toLocal.MultiplyPoint3x4(origin) - center;
            var d = toLocal.MultiplyVector(direction);
            var enter = float.NegativeInfinity;
            var exit = float.PositiveInfinity;
            var enterAxis = -1;
            for (var axis = 0; axis < 3; axis++)
            {
                var extent = size[axis] * 0.5f;
                if (Math.Abs(d[axis]) < 1e-12f)
                {
                    if (Math.Abs(o[axis]) > extent)
                    {
                        return false;
                    }
                    continue;
                }
                var t1 = (-extent - o[axis]) / d[axis];
                var t2 = (extent - o[axis]) / d[axis];
                if (t1 > t2)
                {
                    var swap = t1;
                    t1 = t2;
                    t2 = swap;
                }
                if (t1 > enter)
                {
                    enter = t1;
                    enterAxis = axis;
                }
                exit = Math.Min(exit, t2);
            }
            if (enterAxis < 0 || enter < 0f || enter > exit)
            {
                return false;
            }
            var n = Vector3.zero;
            n[enterAxis] = d[enterAxis] > 0f ? -1f : 1f;
            // Normals go to world space by the inverse transpose of the shape's matrix.
            normal = new Vector3(
                toLocal.m00 * n.x + toLocal.m10 * n.y + toLocal.m20 * n.z,
                toLocal.m01 * n.x + toLocal.m11 * n.y + toLocal.m21 * n.z,
                toLocal.m02 * n.x + toLocal.m12 * n.y + toLocal.m22 * n.z).normalized;
            distance = enter;
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }

        public Vector3 size { get; set; } = Vector3.one;

        internal override bool GetBox(out Matrix4x4 toWorld, out Vector3 center, out Vector3 size)
        {
            toWorld = transform.localToWorldMatrix;
            center = this.center;
            size = this.size;
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }

        public float radius { get; set; } = 0.5f;

        // As in Unity, the sphere stays round: its radius is scaled by the largest scale axis.
        private float WorldRadius
        {
            get
            {
                var scale = transform.lossyScale;
                return radius * Math.Max(Math.Abs(scale.x), Math.Max(Math.Abs(scale.y), Math.Abs(scale.z)));
            }
        }

        internal override bool GetBox(out Matrix4x4 toWorld, out Vector3 center, out Vector3 size)
        {
            toWorld = Matrix4x4.identity;
            center = transform.TransformPoint(this.center);
            size = Vector3.one * (2f * WorldRadius);
            return true;
        }

        internal override bool Intersect(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            var worldCenter = transform.TransformPoint(center);
            var r = WorldRadius;
            var offset = origin - worldCenter;
            var b = Vector3.Dot(offset, direction);
            var c = Vector3.Dot(offset, offset) - r * r;
            var discriminant = b * b - c;
            if (c <= 0f || b > 0f || discriminant < 0f)
            {
                return false;
            }
            distance = -b - (float)Math.Sqrt(discriminant);
            normal = (origin + direction * distance - worldCenter).normalized;
            return true;
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }

        public float radius { get; set; } = 0.5f;

        public float height { get; set; } = 2f;

        // The axis of the capsule's height: 0 x, 1 y, 2 z.
        public int direction { get; set; } = 1;

        internal override bool GetBox(out Matrix4x4 toWorld, out Vector3 center, out Vector3 size)
        {
            toWorld = transform.localToWorldMatrix;
            center = this.center;
            size = Vector3.one * (2f * radius);
            size[direction] = Math.Max(height, 2f * radius);
            return true;
        }
    }

    public class MeshCollider : Collider
    {
        private Mesh sharedMeshValue;

        // Unity takes the mesh of the GameObject's MeshFilter when the collider is added: here, the
        // filter's mesh until one is set.
        public Mesh sharedMesh
        {
            get
            {
                var filter = GetComponent<MeshFilter>();
                return sharedMeshValue ?? (filter != null ? filter.sharedMesh : null);
            }
            set { sharedMeshValue = value; }
        }

        internal override bool GetBox(out Matrix4x4 toWorld, out Vector3 center, out Vector3 size)
        {
            toWorld = transform.localToWorldMatrix;
            var mesh = sharedMesh;
            center = mesh != null ? mesh.bounds.center : Vector3.zero;
            size = mesh != null ? mesh.bounds.size : Vector3.zero;
            return mesh != null;
        }
    }

    public class TerrainCollider : Collider
    {
        public TerrainData terrainData { get; set; }

        // The terrain spans terrainData.size from the transform's position, unrotated.
        internal override bool GetBox(out Matrix4x4 toWorld, out Vector3 center, out Vector3 size)
        {
            toWorld = Matrix4x4.identity;
            size = terrainData != null ? terrainData.size : Vector3.zero;
            center = transform.position + size * 0.5f;
            return terrainData != null;
        }
    }
}
