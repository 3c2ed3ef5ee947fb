// Stand-in for UnityEngine.CullingGroup, BoundingSphere and CullingGroupEvent (Unity engine): a holder of
// the spheres, distances, camera and listener that the code sets. As Unity's renderer does after LateUpdate,
// each frame (UnityHost.Frame) the spheres are tested against the target camera's frustum (when the camera is
// enabled) and their distance band measured from the reference point to the sphere's edge; a change of either
// is reported to onStateChanged.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct BoundingSphere
    {
        public Vector3 position;
        public float radius;

        public BoundingSphere(Vector3 pos, float rad)
        {
            position = pos;
            radius = rad;
        }

        public BoundingSphere(Vector4 packedSphere)
        {
            position = new Vector3(packedSphere.x, packedSphere.y, packedSphere.z);
            radius = packedSphere.w;
        }
    }

    public struct CullingGroupEvent
    {
        public int index { get; }

        public bool isVisible { get; }

        public bool hasBecomeVisible { get; }

        public bool hasBecomeInvisible { get; }

        public int currentDistance { get; }

        public int previousDistance { get; }

        internal CullingGroupEvent(int index, bool isVisible, bool wasVisible, int currentDistance, int previousDistance)
        {
            this.index = index;
            this.isVisible = isVisible;
            hasBecomeVisible = isVisible && !wasVisible;
            hasBecomeInvisible = !isVisible && wasVisible;
            this.currentDistance = currentDistance;
            this.previousDistance = previousDistance;
        }
    }

    public sealed class CullingGroup
    {
        public delegate void StateChanged(CullingGroupEvent sphere);

        internal BoundingSphere[] spheres;
        internal int sphereCount;
        internal float[] boundingDistances;
        internal Transform distanceReferencePoint;
        private bool[] visible = new bool[0];
        private int[] bands = new int[0];

        internal static readonly List<CullingGroup> groups = new List<CullingGroup>();

        public CullingGroup()
        {
            groups.Add(this);
        }

        public StateChanged onStateChanged { get; set; }

        public Camera targetCamera { get; set; }

        public void SetBoundingSpheres(BoundingSphere[] array)
        {
            spheres = array;
        }

        public void SetBoundingSphereCount(int count)
        {
            sphereCount = count;
        }

        public void SetBoundingDistances(float[] distances)
        {
            boundingDistances = distances;
        }

        public void SetDistanceReferencePoint(Transform point)
        {
            distanceReferencePoint = point;
        }

        public void Dispose()
        {
            groups.Remove(this);
            onStateChanged = null;
            targetCamera = null;
            spheres = null;
        }
    
        // What the renderer does for each group after LateUpdate (called by UnityHost.Frame).
        internal static void CullAll()
        {
            foreach (var group in groups.ToArray())
            {
                group.Cull();
            }
        }

        private void Cull()
        {
            var camera = targetCamera;
            if (spheres == null || camera == null || !camera.isActiveAndEnabled)
            {
                return;
            }
            var count = Mathf.Min(sphereCount, spheres.Length);
            if (visible.Length != count)
            {
                System.Array.Resize(ref visible, count);
                System.Array.Resize(ref bands, count);
            }
            for (var i = 0; i < count && spheres != null; i++)
            {
                var isVisible = InFrustum(camera, spheres[i]);
                var band = Band(spheres[i]);
                if (isVisible == visible[i] && band == bands[i])
                {
                    continue;
                }
                var changed = new CullingGroupEvent(i, isVisible, visible[i], band, bands[i]);
                visible[i] = isVisible;
                bands[i] = band;
                onStateChanged?.Invoke(changed);
            }
        }

        // The sphere is inside (or crosses) the camera's perspective frustum.
        private static bool InFrustum(Camera camera, BoundingSphere sphere)
        {
            var local = Quaternion.Inverse(camera.transform.rotation) * (sphere.position - camera.transform.position);
            var r = sphere.radius;
            var tanV = Mathf.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
            var tanH = tanV * camera.aspect;
            return local.z + r > camera.nearClipPlane && local.z - r < camera.farClipPlane
                && Mathf.Abs(local.x) - r * Mathf.Sqrt(1f + tanH * tanH) <= local.z * tanH
                && Mathf.Abs(local.y) - r * Mathf.Sqrt(1f + tanV * tanV) <= local.z * tanV;
        }

        // The index of the first bounding distance beyond the sphere's edge; their count beyond the last one.
        private int Band(BoundingSphere sphere)
        {
            if (boundingDistances == null || distanceReferencePoint == null)
            {
                return 0;
            }
            var distance = Vector3.Distance(distanceReferencePoint.position, sphere.position) - sphere.radius;
            var band = 0;
            while (band < boundingDistances.Length && distance >= boundingDistances[band])
            {
                band++;
            }
            return band;
        }
    }
}
