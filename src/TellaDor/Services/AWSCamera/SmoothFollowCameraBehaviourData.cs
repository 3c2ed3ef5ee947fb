/*
 * Keeps the camera Distance behind the followed transform, along a yaw that eases toward the
 * target's heading and at a height that eases toward Height above it. Begin snaps to both at once;
 * UpdateCamera damps them each frame.
 */
using UnityEngine;

namespace TellaDor.Services.AWSCamera
{
    /// <summary>
    /// The camera follows the target from behind, at a distance and a height, turning and rising with damping, and
    /// looks at it.
    /// </summary>
    [CreateAssetMenu(fileName = "SmoothFollowCameraBehaviourData.asset", menuName = "Camera/Smooth Follow Behaviour", order = 2002)]
    public class SmoothFollowCameraBehaviourData : AbstractCameraBehaviourData
    {
        public float Distance = 10f;
        public float Height = 5f;
        public float HeightDamping = 2f;
        public float RotationDamping = 3f;

        public SmoothFollowCameraBehaviourData() : base(CAMERA_BEHAVIOUR.SMOOTH_FOLLOW)
        {
        }

        public override void Begin(Transform camera, GameObject target, Pivot pivot)
        {
            camera.SetParent(null, true);
            Transform followed = Followed(target, pivot);
            if (ObjectUtil.IsNotNull(followed))
            {
                Place(camera, followed, Quaternion.Euler(0f, followed.eulerAngles.y, 0f), followed.position.y + Height);
            }
        }

        public override void UpdateCamera(Transform camera, GameObject target, Pivot pivot, float deltaTime, IInputService input)
        {
            Transform followed = Followed(target, pivot);
            if (ObjectUtil.IsNull(followed))
            {
                return;
            }

            // Only yaw is compared. Reading it back from the camera works because Place's LookAt
            // leaves the camera facing along the bearing it was placed on.
            Quaternion current = Quaternion.Euler(0f, camera.eulerAngles.y, 0f);
            Quaternion wanted = Quaternion.Euler(0f, followed.eulerAngles.y, 0f);
            // The part of the gap covered per frame is damping times deltaTime, so 3 × 0.02 covers
            // 6%. Slerp and Lerp clamp this to 1, so a long frame snaps.
            Quaternion rotation = Quaternion.Slerp(current, wanted, RotationDamping * deltaTime);
            float height = Mathf.Lerp(camera.position.y, followed.position.y + Height, HeightDamping * deltaTime);
            Place(camera, followed, rotation, height);
        }

        private void Place(Transform camera, Transform followed, Quaternion rotation, float height)
        {
            Vector3 position = followed.position - rotation * Vector3.forward * Distance;
            // The eased height replaces y. A target at the origin facing +z, with Distance 10 and
            // Height 5, puts the camera at (0, 5, -10).
            position.y = height;
            camera.position = position;
            camera.LookAt(followed);
        }
    }
}
