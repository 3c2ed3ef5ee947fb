using UnityEngine;

namespace TellaDor.Services.AWSCamera
{
    /// <summary>
    /// A free camera: it starts where it is, looking at the target if there is one, and the camera's yaw and pitch
    /// inputs turn it; while the strafe mode is held they move it instead (sideways and forward), faster while the
    /// acceleration mode is held.
    /// </summary>
    [CreateAssetMenu(fileName = "FreeBehaviourData.asset", menuName = "Camera/Free Behaviour", order = 2004)]
    public class FreeBehaviourData : AbstractCameraBehaviourData
    {
        public float MoveSpeed = 10f;
        public float RotationSpeed = 90f;
        public float AcelMultiplier = 4f;

        public FreeBehaviourData() : base(CAMERA_BEHAVIOUR.FREE)
        {
        }

        public override void Begin(Transform camera, GameObject target, Pivot pivot)
        {
            camera.SetParent(null, true);
            Transform followed = Followed(target, pivot);
            if (ObjectUtil.IsNotNull(followed))
            {
                camera.LookAt(followed);
            }
        }

        public override void UpdateCamera(Transform camera, GameObject target, Pivot pivot, float deltaTime, IInputService input)
        {
            if (ObjectUtil.IsNull(input))
            {
                return;
            }

            float yaw = input.GetAxis(RewiredActions.Camera_YawCamera);
            float pitch = input.GetAxis(RewiredActions.Camera_PitchCamera);
            if (input.GetButton(RewiredActions.Camera_StrafeMode))
            {
                float speed = MoveSpeed * (input.GetButton(RewiredActions.Camera_AcelMode) ? AcelMultiplier : 1f);
                camera.Translate(new Vector3(yaw, 0f, pitch) * speed * deltaTime, Space.Self);
            }
            else
            {
                camera.Rotate(0f, yaw * RotationSpeed * deltaTime, 0f, Space.World);
                camera.Rotate(-pitch * RotationSpeed * deltaTime, 0f, 0f, Space.Self);
            }
        }
    }
}
