// Stand-in for AGX Dynamics' native bodies and constraints (agx namespace of agxDotNet): agx.RigidBody with its
// agx.PropertyContainer, agx.Constraint, agx.Constraint1DOF (agx.Hinge, agx.Prismatic), agx.ElementaryConstraint
// and agx.RangeController. Holders of what the code sets; there is no solver, so what a step would compute
// (acceleration, constraint angles, speeds and forces) is what the host or a test sets in the PascalCase members.
using System.Collections.Generic;

namespace agx
{
    public class RigidBody
    {
        private static uint lastId;
        private readonly uint id = ++lastId;
        private readonly string name;
        private readonly List<agxCollide.Geometry> geometries = new List<agxCollide.Geometry>();
        private readonly PropertyContainer propertyContainer = new PropertyContainer();
        private bool enable = true;
        private Vec3 position = new Vec3();
        private Quat rotation = new Quat();
        private Vec3 velocity = new Vec3();
        private Vec3 angularVelocity = new Vec3();
        private Vec3 force = new Vec3();

        public RigidBody(string name = "")
        {
            this.name = name;
        }

        // Set by the host (there is no solver to compute it).
        public Vec3 Acceleration { get; set; } = new Vec3();

        public uint getId()
        {
            return id;
        }

        public string getName()
        {
            return name;
        }

        // Adds the geometry to the body (a geometry belongs to one body).
        public void add(agxCollide.Geometry geometry)
        {
            geometry.getRigidBody()?.geometries.Remove(geometry);
            geometries.Add(geometry);
            geometry.SetRigidBody(this);
        }

        public List<agxCollide.Geometry> getGeometries()
        {
            return new List<agxCollide.Geometry>(geometries);
        }

        public PropertyContainer getPropertyContainer()
        {
            return propertyContainer;
        }

        public void setEnable(bool enable)
        {
            this.enable = enable;
        }

        public void setPosition(Vec3 position)
        {
            // Keeps the caller's Vec3 itself, and getPosition hands back that same object, so a
            // later set() on either moves the body here. In agxDotNet the position is copied in
            // and out.
            this.position = position;
        }

        public Vec3 getPosition()
        {
            return position;
        }

        public void setRotation(Quat rotation)
        {
            this.rotation = rotation;
        }

        // The body has no parent frame here: its local rotation is its rotation.
        public Quat getLocalRotation()
        {
            return rotation;
        }

        public void setVelocity(Vec3 velocity)
        {
            this.velocity = velocity;
        }

        public Vec3 getVelocity()
        {
            return velocity;
        }

        public void setAngularVelocity(Vec3 angularVelocity)
        {
            this.angularVelocity = angularVelocity;
        }

        public Vec3 getAngularVelocity()
        {
            return angularVelocity;
        }

        public Vec3 getAcceleration()
        {
            return Acceleration;
        }

        // Adds to the force applied at the next step (kept until a step would clear it; none runs here).
        public void addForce(Vec3 force)
        {
            this.force = new Vec3(this.force.x + force.x, this.force.y + force.y, this.force.z + force.z);
        }

        public Vec3 getForce()
        {
            return force;
        }

        // AGX computes mass and inertia from the geometries; no mass is computed here.
        public void updateMassProperties(uint mask)
        {
        }
    }

    public class PropertyContainer
    {
        private readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public bool hasPropertyInt(string name)
        {
            return ints.ContainsKey(name);
        }

        public void addPropertyInt(string name, int value)
        {
            ints[name] = value;
        }

        public int getPropertyInt(string name)
        {
            int value;
            ints.TryGetValue(name, out value);
            return value;
        }

        public void setPropertyInt(string name, int value)
        {
            ints[name] = value;
        }
    }

    public class Constraint
    {
        private bool computeForces;

        // Set by the host: the last force and torque on the first and second body (no solver computes them).
        public Vec3[] LastForce { get; } = { new Vec3(), new Vec3() };

        public Vec3[] LastTorque { get; } = { new Vec3(), new Vec3() };

        public void setEnableComputeForces(bool enable)
        {
            computeForces = enable;
        }

        // The last force and torque on a body of the constraint; false when forces are not computed.
        public bool getLastForce(uint bodyIndex, ref Vec3 force, ref Vec3 torque)
        {
            if (!computeForces || bodyIndex > 1)
            {
                return false;
            }
            var f = LastForce[bodyIndex];
            var t = LastTorque[bodyIndex];
            force = new Vec3(f.x, f.y, f.z);
            torque = new Vec3(t.x, t.y, t.z);
            return true;
        }

        public Prismatic asPrismatic()
        {
            return this as Prismatic;
        }
    }

    public class Constraint1DOF : Constraint
    {
        private readonly RangeController range1D = new RangeController();

        // Set by the host: the current position (radians or metres) and speed of the free degree (no solver).
        public double Angle { get; set; }

        public double CurrentSpeed { get; set; }

        public double getAngle()
        {
            return Angle;
        }

        public double getCurrentSpeed()
        {
            return CurrentSpeed;
        }

        public RangeController getRange1D()
        {
            return range1D;
        }
    }

    public class Hinge : Constraint1DOF
    {
    }

    public class Prismatic : Constraint1DOF
    {
    }

    public class ElementaryConstraint
    {
        private RangeReal forceRange = new RangeReal(double.MaxValue);

        // Set by the host: what the solver would report for the last step.
        public double CurrentForce { get; set; }

        public double Velocity { get; set; }

        public void setForceRange(RangeReal forceRange)
        {
            this.forceRange = forceRange;
        }

        public double getCurrentForce()
        {
            return CurrentForce;
        }

        public void getVelocity(ref double velocity)
        {
            velocity = Velocity;
        }
    }

    public class RangeController : ElementaryConstraint
    {
        private RangeReal range = new RangeReal(double.MaxValue);

        public void setRange(RangeReal range)
        {
            this.range = range;
        }

        public RangeReal getRange()
        {
            return range;
        }
    }
}
