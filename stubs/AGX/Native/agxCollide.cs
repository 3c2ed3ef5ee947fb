// Stand-in for AGX Dynamics' collision types (agxCollide namespace of agxDotNet): Geometry, Shape, Box,
// GeometryContact and GeometryPair. Holders of what the code sets; there is no collision detection: a contact is
// made by the host or a test and reported through agxSDK.Simulation to the contact listeners.
namespace agxCollide
{
    public class Geometry
    {
        private static uint lastId;
        private readonly uint id = ++lastId;
        private readonly string name;
        private readonly Shape shape;
        private agx.RigidBody rigidBody;
        private agx.Material material;
        private agx.AffineMatrix4x4 localTransform;
        private bool sensor;

        public Geometry(Shape shape = null, string name = "")
        {
            this.shape = shape;
            this.name = name;
        }

        public uint getId()
        {
            return id;
        }

        // The geometry's index in the collision space (one per geometry here).
        public uint getIndex()
        {
            return id;
        }

        public string getName()
        {
            return name;
        }

        public agx.RigidBody getRigidBody()
        {
            return rigidBody;
        }

        // The body the geometry was created in (bodies are never merged here, so its body).
        public agx.RigidBody getOriginalBody()
        {
            return rigidBody;
        }

        internal void SetRigidBody(agx.RigidBody body)
        {
            rigidBody = body;
        }

        public agx.Material getMaterial()
        {
            return material;
        }

        public void setMaterial(agx.Material material)
        {
            this.material = material;
        }

        public void setSensor(bool sensor)
        {
            this.sensor = sensor;
        }

        public void setLocalTransform(agx.AffineMatrix4x4 transform)
        {
            localTransform = transform;
        }

        public agx.AffineMatrix4x4 getLocalTransform()
        {
            return localTransform;
        }
    }

    public class Shape
    {
        public Box asBox()
        {
            return this as Box;
        }
    }

    public class Box : Shape
    {
        private agx.Vec3 halfExtents;

        public Box(agx.Vec3 halfExtents)
        {
            this.halfExtents = halfExtents;
        }

        public agx.Vec3 getHalfExtents()
        {
            return halfExtents;
        }

        public void setHalfExtents(agx.Vec3 halfExtents)
        {
            this.halfExtents = halfExtents;
        }
    }

    public class GeometryContact
    {
        private readonly Geometry first;
        private readonly Geometry second;

        public GeometryContact(Geometry first, Geometry second)
        {
            this.first = first;
            this.second = second;
        }

        // The first (0) or second (1) geometry of the contact.
        public Geometry geometry(uint index)
        {
            return index == 0 ? first : second;
        }

        public agx.RigidBody rigidBody(uint index)
        {
            return geometry(index)?.getRigidBody();
        }

        public GeometryPair getGeometryPair()
        {
            return new GeometryPair(first, second);
        }
    }

    public class GeometryPair
    {
        public GeometryPair(Geometry first, Geometry second)
        {
            this.first = first;
            this.second = second;
        }

        public Geometry first { get; }

        public Geometry second { get; }

        // agxDotNet pools the pairs it hands out; this stand-in makes a new pair each time, so nothing is returned.
        public void ReturnToPool()
        {
        }
    }
}
