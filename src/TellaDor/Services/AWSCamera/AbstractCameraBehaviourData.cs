using UnityEngine;

namespace TellaDor.Services.AWSCamera
{
    /// <summary>
    /// Base of the camera behaviour assets: which behaviour, for which pivot type and aimed at what (the user vehicle or
    /// the pivot's GameObject). Each kind places the logic camera when the behaviour starts or its pivot changes (Begin)
    /// and moves it every frame (UpdateCamera). The target and pivot are those the camera took when the behaviour was
    /// set on it, so that one asset can serve several cameras.
    /// </summary>
    public abstract class AbstractCameraBehaviourData : ScriptableObject, ICameraBehaviourData
    {
        [SerializeField] private string id;
        [SerializeField] private CAMERA_BEHAVIOUR behaviour;
        [SerializeField] private PIVOT_TYPE pivotType;

        public BEHAVIOUR_TARGET TargetType;

        protected AbstractCameraBehaviourData(CAMERA_BEHAVIOUR behaviour)
        {
            this.behaviour = behaviour;
        }

        public string ID { get { return id; } set { id = value; } }
        public CAMERA_BEHAVIOUR Behaviour { get { return behaviour; } set { behaviour = value; } }
        public GameObject Target { get; set; }
        public PIVOT_TYPE PivotType { get { return pivotType; } set { pivotType = value; } }
        public Pivot Pivot { get; set; }

        /// <summary>
        /// Places the camera when the behaviour starts or its pivot changes.
        /// </summary>
        public abstract void Begin(Transform camera, GameObject target, Pivot pivot);

        /// <summary>
        /// Moves the camera in the frame. The input is null while the camera's input events are disabled.
        /// </summary>
        public virtual void UpdateCamera(Transform camera, GameObject target, Pivot pivot, float deltaTime, IInputService input)
        {
        }

        /// <summary>
        /// What the camera looks at or follows: the target, else the pivot.
        /// </summary>
        protected static Transform Followed(GameObject target, Pivot pivot)
        {
            if (ObjectUtil.IsNotNull(target))
            {
                return target.transform;
            }
            return ObjectUtil.IsNotNull(pivot) ? pivot.transform : null;
        }
    }
}
