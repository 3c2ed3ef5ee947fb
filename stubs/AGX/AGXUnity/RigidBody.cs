// Stand-in for AGXUnity.RigidBody, AGXUnity.MassProperties (with DefaultAndUserValueFloat) and
// AGXUnity.MergeSplitProperties (AGX Dynamics for Unity): on initialization the body makes its native agx.RigidBody
// at its transform, with the geometries of the shapes under it. A plain stand-in without a solver: the body does not
// move and its transform is not synced from the native body.
using AGXUnity.Collide;
using AGXUnity.Utils;
using UnityEngine;

namespace AGXUnity
{
    public class RigidBody : ScriptComponent
    {
        [SerializeField]
        private MassProperties massProperties = new MassProperties();

        public agx.RigidBody Native { get; private set; }

        public MassProperties MassProperties
        {
            get { return massProperties; }
        }

        public Vector3 LinearVelocity
        {
            get { return Native != null ? Native.getVelocity().ToHandedVector3() : Vector3.zero; }
        }

        public Vector3 AngularVelocity
        {
            get { return Native != null ? Native.getAngularVelocity().ToHandedVector3() : Vector3.zero; }
        }

        protected override bool Initialize()
        {
            Native = new agx.RigidBody(name);
            Native.setPosition(transform.position.ToHandedVec3());
            Native.setRotation(transform.rotation.ToHandedQuat());
            foreach (var shape in GetComponentsInChildren<Shape>())
            {
                if (shape.GetComponentInParent<RigidBody>() == this && shape.GetInitialized<Shape>() != null)
                {
                    Native.add(shape.NativeGeometry);
                }
            }
            return true;
        }
    }

    [System.Serializable]
    public class MassProperties
    {
        [SerializeField]
        private DefaultAndUserValueFloat mass = new DefaultAndUserValueFloat();

        public DefaultAndUserValueFloat Mass
        {
            get { return mass; }
        }

        // Takes the mass AGX calculated from the body's geometries as default; none is calculated here, so the
        // default stays as it was.
        public void SetDefaultCalculated(agx.RigidBody native)
        {
        }
    }

    [System.Serializable]
    public class DefaultAndUserValueFloat
    {
        public float DefaultValue { get; set; } = 1.0f;

        public float UserValue { get; set; } = 1.0f;

        public bool UseDefault { get; set; } = true;

        public float Value
        {
            get { return UseDefault ? DefaultValue : UserValue; }
        }
    }

    public class MergeSplitProperties : ScriptComponent
    {
        public bool EnableMerge { get; set; }
    }
}
