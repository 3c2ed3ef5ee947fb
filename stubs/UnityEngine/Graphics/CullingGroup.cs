// Stand-in for UnityEngine.CullingGroup, BoundingSphere and CullingGroupEvent (Unity engine): a holder of
// the spheres, distances, camera and listener that the code sets. Unity's renderer tests the spheres each
// frame; with no renderer here nothing becomes visible, so no state change is ever reported.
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
    }

    public sealed class CullingGroup
    {
        public delegate void StateChanged(CullingGroupEvent sphere);

        internal BoundingSphere[] spheres;
        internal int sphereCount;
        internal float[] boundingDistances;
        internal Transform distanceReferencePoint;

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
            onStateChanged = null;
            targetCamera = null;
            spheres = null;
        }
    }
}
