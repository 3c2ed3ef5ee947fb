using UnityEngine;

namespace TellaDor.Services.AWSCamera
{
    /// <summary>
    /// The camera becomes a child of the pivot (else of the target) at its origin, so it moves with it: the driving
    /// seat, a camera fixed on the vehicle or in the scene.
    /// </summary>
    [CreateAssetMenu(fileName = "ParentBehaviourData.asset", menuName = "Camera/Parent Behaviour", order = 2001)]
    public class ParentBehaviourData : AbstractCameraBehaviourData
    {
        public ParentBehaviourData() : base(CAMERA_BEHAVIOUR.PARENT)
        {
        }

        public override void Begin(Transform camera, GameObject target, Pivot pivot)
        {
            Transform parent = ObjectUtil.IsNotNull(pivot) ? pivot.transform : Followed(target, null);
            camera.SetParent(parent, false);
            camera.localPosition = Vector3.zero;
            camera.localRotation = Quaternion.identity;
        }
    }
}
