// Stand-in for AGXUnity.Collide.Shape and AGXUnity.Collide.Box (AGX Dynamics for Unity): on initialization a shape
// makes its native agxCollide shape and geometry (named after its GameObject). A plain stand-in without a solver or
// collision detection.
using AGXUnity.Utils;
using UnityEngine;

namespace AGXUnity.Collide
{
    public abstract class Shape : ScriptComponent
    {
        public agxCollide.Shape NativeShape { get; private set; }

        public agxCollide.Geometry NativeGeometry { get; private set; }

        // A sensor shape reports contacts but is not solved (nothing is solved here).
        public bool IsSensor { get; set; }

        protected abstract agxCollide.Shape CreateNative();

        protected override bool Initialize()
        {
            NativeShape = CreateNative();
            NativeGeometry = new agxCollide.Geometry(NativeShape, name);
            NativeGeometry.setLocalTransform(new agx.AffineMatrix4x4(transform.localRotation.ToHandedQuat(), transform.localPosition.ToHandedVec3()));
            return true;
        }
    }

    public class Box : Shape
    {
        [SerializeField]
        private Vector3 halfExtents = new Vector3(0.5f, 0.5f, 0.5f);

        public Vector3 HalfExtents
        {
            get { return halfExtents; }
            set
            {
                halfExtents = value;
                NativeShape?.asBox().setHalfExtents(value.ToVec3());
            }
        }

        protected override agxCollide.Shape CreateNative()
        {
            return new agxCollide.Box(halfExtents.ToVec3());
        }
    }
}
