/*
 * Places the camera on a sphere of radius Distance around the followed transform. The yaw and
 * pitch are read back from the camera's own rotation each frame, so the orbit keeps no state of
 * its own.
 */
using UnityEngine;

namespace TellaDor.Services.AWSCamera
{
    /// <summary>
    /// The camera orbits the target at a distance, looking at it; the camera's yaw and pitch inputs turn it around
    /// (the pitch within limits). Without input it keeps its bearing while the target moves.
    /// </summary>
    [CreateAssetMenu(fileName = "OrbitBehaviourData.asset", menuName = "Camera/Orbit Behaviour", order = 2003)]
    public class OrbitBehaviourData : AbstractCameraBehaviourData
    {
        public float Distance = 10f;
        public float XSpeed = 120f;
        public float YSpeed = 120f;
        public float YMinLimit = -20f;
        public float YMaxLimit = 80f;

        public OrbitBehaviourData() : base(CAMERA_BEHAVIOUR.ORBITAL)
        {
        }

        public override void Begin(Transform camera, GameObject target, Pivot pivot)
        {
            camera.SetParent(null, true);
            // With zero time and no input, this only clamps the current pitch and moves the camera
            // out to the orbit distance, keeping its bearing.
            UpdateCamera(camera, target, pivot, 0f, null);
        }

        public override void UpdateCamera(Transform camera, GameObject target, Pivot pivot, float deltaTime, IInputService input)
        {
            Transform followed = Followed(target, pivot);
            if (ObjectUtil.IsNull(followed))
            {
                return;
            }

            float yaw = camera.eulerAngles.y;
            // Euler x comes in the range 0 to 360. Here 350 becomes -10, which the clamp below
            // keeps; left unsigned, 350 would be clamped to YMaxLimit.
            float pitch = SignedAngle(camera.eulerAngles.x);
            if (ObjectUtil.IsNotNull(input))
            {
                yaw += input.GetAxis(RewiredActions.Camera_YawCamera) * XSpeed * deltaTime;
                pitch -= input.GetAxis(RewiredActions.Camera_PitchCamera) * YSpeed * deltaTime;
            }
            pitch = Mathf.Clamp(pitch, YMinLimit, YMaxLimit);

            Quaternion rotation = Quaternion.Euler(pitch, yaw, 0f);
            camera.rotation = rotation;
            // The camera backs off along its view direction. With pitch 30, yaw 0 and Distance 10
            // it sits at the target plus (0, 5, -8.66), looking down at it.
            camera.position = followed.position - rotation * Vector3.forward * Distance;
        }

        private static float SignedAngle(float angle)
        {
            return angle > 180f ? angle - 360f : angle;
        }
    }
}
