/*
 * PlayMaker state actions that let a state machine drive and read the main vehicle's doors and
 * ramp. On entering its state, the generic base looks up the interior component of type T on the
 * injected vehicle service's main vehicle and keeps it in a field. Each subclass runs its
 * operation once on entry. It then finishes, or, when everyFrame is set, repeats the operation
 * from OnUpdate until the state exits. Door actions address a door by an integer index held in an
 * FSM variable.
 */
namespace VehicleDynamics.FSM
{
    using HutongGames.PlayMaker;
    using Zenject;

    [ActionCategory("User Vehicle")]
    public abstract class BaseVehicleAction<T> : FsmStateAction where T : class
    {
        /// <summary>
        /// Filled by Zenject field injection. OnEnter dereferences it, so the action must be
        /// injected before its state is entered.
        /// </summary>
        [Inject]
        private IVehicleService vehicle;

        /// <summary>
        /// Holds what GetInteriorComponent returned for the main vehicle at the last entry. Because
        /// it is looked up again on every OnEnter, a change of main vehicle between entries is
        /// picked up.
        /// </summary>
        protected T component;

        public override void OnEnter()
        {
            component = vehicle.MainVehicle.Dynamics.GetInteriorComponent<T>();
        }
    }

    public class BlockDoor : BaseVehicleAction<IDoorCollection>
    {
        [UIHint(UIHint.Variable)]
        public FsmInt doorIndex;

        [UIHint(UIHint.Variable)]
        public FsmBool block;

        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        public override void Reset()
        {
            doorIndex = null;
            block = null;
            everyFrame = false;
        }

        public override void OnEnter()
        {
            // Must run first so component is set before DoBlockDoor uses it.
            base.OnEnter();
            DoBlockDoor();
            // Without everyFrame the action finishes after one call. With it, OnUpdate keeps
            // reapplying the block state each frame, so a changed FSM variable takes effect while
            // the state is active.
            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            DoBlockDoor();
        }

        private void DoBlockDoor()
        {
            // Both FSM variables are read without a null check, so they must be assigned in the
            // editor after Reset clears them.
            if (block.Value)
            {
                component.Block(doorIndex.Value);
            }
            else
            {
                component.Unblock(doorIndex.Value);
            }
        }
    }

    [ActionCategory("User Vehicle")]
    public class BlockRamp : BaseVehicleAction<IRampControl>
    {
        [UIHint(UIHint.Variable)]
        public FsmBool block;

        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        public override void Reset()
        {
            block = null;
            everyFrame = false;
        }

        public override void OnEnter()
        {
            base.OnEnter();
            DoBlock();
            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            DoBlock();
        }

        private void DoBlock()
        {
            if (block.Value)
            {
                component.Block();
            }
            else
            {
                component.Unblock();
            }
        }
    }

    public class GetClosestDoor : BaseVehicleAction<IDoorCollection>
    {
        [RequiredField]
        public FsmVector3 origin;

        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        [UIHint(UIHint.Variable)]
        [ActionSection("Store")]
        public FsmInt doorIndex;

        public override void Reset()
        {
            origin = null;
            everyFrame = false;
        }

        public override void OnEnter()
        {
            base.OnEnter();
            DoGetClosest();
            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            DoGetClosest();
        }

        private void DoGetClosest()
        {
            UnityEngine.Vector3 position = origin.Value;
            Door door;
            int index;
            // Only the index is stored; the Door reference returned alongside it is discarded.
            component.GetClosestDoor(position, out index, out door);
            doorIndex.Value = index;
        }
    }

    [ActionCategory("User Vehicle")]
    public class GetRampValues : BaseVehicleAction<IRampControl>
    {
        [UIHint(UIHint.Variable)]
        public FsmBool isFullyRetracted;

        [UIHint(UIHint.Variable)]
        public FsmBool isFullyExtended;

        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        public override void Reset()
        {
            isFullyRetracted = null;
            isFullyExtended = null;
            everyFrame = false;
        }

        public override void OnEnter()
        {
            base.OnEnter();
            DoGetValues();
            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            DoGetValues();
        }

        private void DoGetValues()
        {
            // Each store is optional. A null variable is skipped, so the action can read just one
            // of the two flags.
            if (isFullyRetracted != null)
            {
                isFullyRetracted.Value = component.IsFullyRetracted;
            }
            if (isFullyExtended != null)
            {
                isFullyExtended.Value = component.IsFullyExtended;
            }
        }
    }

    public class IsDoorOpen : BaseVehicleAction<IDoorCollection>
    {
        [UIHint(UIHint.Variable)]
        public FsmInt doorIndex;

        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        [UIHint(UIHint.Variable)]
        [ActionSection("Store")]
        public FsmBool open;

        public override void Reset()
        {
            doorIndex = null;
            open = null;
            everyFrame = false;
        }

        public override void OnEnter()
        {
            base.OnEnter();
            DoIsOpen();
            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            DoIsOpen();
        }

        private void DoIsOpen()
        {
            // Recomputed every frame when everyFrame is set, so open tracks the door while the
            // state stays active.
            open.Value = component.IsOpen(doorIndex.Value);
        }
    }
}
