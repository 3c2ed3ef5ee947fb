// Stand-in for AGXUnity.Constraint with its AttachmentPair, the elementary constraint controllers on its
// GameObject (TargetSpeedController, LockController, RangeController) and AGXUnity.RangeReal (AGX Dynamics for
// Unity). On initialization the constraint makes its native constraint of its Type (agx.Hinge, agx.Prismatic) and
// gives each controller its native part. A plain stand-in without a solver: the current angle and speed are read
// from the native constraint, where the host or a test sets them.
using UnityEngine;

namespace AGXUnity
{
    public enum ConstraintType
    {
        Hinge,
        Prismatic
    }

    public class Constraint : ScriptComponent
    {
        public enum ControllerType
        {
            Primary
        }

        [SerializeField]
        private ConstraintType type;

        private readonly AttachmentPair attachmentPair = new AttachmentPair();

        public ConstraintType Type
        {
            get { return type; }
            set { type = value; }
        }

        public AttachmentPair AttachmentPair
        {
            get { return attachmentPair; }
        }

        public agx.Constraint Native { get; private set; }

        // The controller of that kind on the constraint (each constraint here has one of a kind).
        public T GetController<T>(ControllerType controllerType = ControllerType.Primary) where T : ElementaryConstraintController
        {
            return GetComponent<T>();
        }

        public float GetCurrentAngle(ControllerType controllerType = ControllerType.Primary)
        {
            var native = Native as agx.Constraint1DOF;
            return native != null ? (float)native.getAngle() : 0.0f;
        }

        public float GetCurrentSpeed(ControllerType controllerType = ControllerType.Primary)
        {
            var native = Native as agx.Constraint1DOF;
            return native != null ? (float)native.getCurrentSpeed() : 0.0f;
        }

        protected override bool Initialize()
        {
            Native = type == ConstraintType.Prismatic ? new agx.Prismatic() : new agx.Hinge();
            foreach (var controller in GetComponents<ElementaryConstraintController>())
            {
                controller.Bind(Native);
            }
            return true;
        }
    }

    public class AttachmentPair
    {
        public GameObject ReferenceObject { get; set; }
    }

    public abstract class ElementaryConstraintController : ScriptComponent
    {
        [SerializeField]
        private RangeReal forceRange = new RangeReal(float.MaxValue);

        public bool Enable { get; set; } = true;

        public float Compliance { get; set; } = 1.0E-10f;

        public agx.ElementaryConstraint Native { get; private set; }

        public RangeReal ForceRange
        {
            get { return forceRange; }
            set
            {
                forceRange = value;
                Native?.setForceRange(new agx.RangeReal(value.Min, value.Max));
            }
        }

        // Given its native part by its constraint when the constraint is initialized.
        internal void Bind(agx.Constraint constraint)
        {
            Native = MakeNative(constraint);
            Native.setForceRange(new agx.RangeReal(forceRange.Min, forceRange.Max));
        }

        protected virtual agx.ElementaryConstraint MakeNative(agx.Constraint constraint)
        {
            return new agx.ElementaryConstraint();
        }

        protected override bool Initialize()
        {
            var constraint = GetComponent<Constraint>();
            return constraint != null && constraint.GetInitialized<Constraint>() != null && Native != null;
        }
    }

    public class TargetSpeedController : ElementaryConstraintController
    {
        public float Speed { get; set; }

        public bool LockAtZeroSpeed { get; set; }
    }

    public class LockController : ElementaryConstraintController
    {
        public float Position { get; set; }
    }

    public class RangeController : ElementaryConstraintController
    {
        [SerializeField]
        private RangeReal range = new RangeReal(float.MaxValue);

        public RangeReal Range
        {
            get { return range; }
            set
            {
                range = value;
                (Native as agx.RangeController)?.setRange(new agx.RangeReal(value.Min, value.Max));
            }
        }

        // The range of a one-degree constraint is its native range controller.
        protected override agx.ElementaryConstraint MakeNative(agx.Constraint constraint)
        {
            var oneDof = constraint as agx.Constraint1DOF;
            var native = oneDof != null ? oneDof.getRange1D() : new agx.RangeController();
            native.setRange(new agx.RangeReal(range.Min, range.Max));
            return native;
        }
    }

    [System.Serializable]
    public class RangeReal
    {
        public float Min;
        public float Max;

        // The range [-|value|, |value|].
        public RangeReal(float value)
        {
            Min = -Mathf.Abs(value);
            Max = Mathf.Abs(value);
        }

        public RangeReal(float min, float max)
        {
            Min = min;
            Max = max;
        }
    }
}
