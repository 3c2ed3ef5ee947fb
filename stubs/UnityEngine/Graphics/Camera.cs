// Stand-in for UnityEngine.Camera and StereoTargetEyeMask (Unity engine): a holder of the camera's
// settings; its projection and the viewport/screen conversions are computed from its transform and
// projection. Nothing is rendered: Render() only counts.
using System;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum StereoTargetEyeMask
    {
        None = 0,
        Both = 3
    }

    public sealed class Camera : Behaviour
    {
        private float[] layerCullDistancesValue = new float[32];
        private float? aspectValue;
        private Matrix4x4? projectionMatrixValue;

        public static Camera main
        {
            get { return allCameras.FirstOrDefault(c => c.CompareTag("MainCamera")); }
        }

        // The enabled cameras of the scene (of active GameObjects).
        public static Camera[] allCameras
        {
            get { return FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray(); }
        }

        public float fieldOfView { get; set; } = 60f;

        public float nearClipPlane { get; set; } = 0.3f;

        public float farClipPlane { get; set; } = 1000f;

        public int cullingMask { get; set; } = -1;

        public int targetDisplay { get; set; }

        public StereoTargetEyeMask stereoTargetEye { get; set; } = StereoTargetEyeMask.Both;

        public bool allowHDR { get; set; } = true;

        public bool useOcclusionCulling { get; set; } = true;

        public RenderTexture targetTexture { get; set; }

        // The normalized viewport rectangle on the screen (or target texture).
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        public float[] layerCullDistances
        {
            get { return (float[])layerCullDistancesValue.Clone(); }
            set { layerCullDistancesValue = (float[])value.Clone(); }
        }

        public Rect pixelRect
        {
            get
            {
                float width = targetTexture != null ? targetTexture.width : Screen.width;
                float height = targetTexture != null ? targetTexture.height : Screen.height;
                return new Rect(rect.x * width, rect.y * height, rect.width * width, rect.height * height);
            }
        }

        // The pixel rect's width over height, unless the code set another.
        public float aspect
        {
            get
            {
                var pixels = pixelRect;
                return aspectValue ?? (pixels.height > 0f ? pixels.width / pixels.height : 1f);
            }
            set { aspectValue = value; }
        }

        // Perspective from fieldOfView, aspect and the clip planes, unless the code set another.
        public Matrix4x4 projectionMatrix
        {
            get { return projectionMatrixValue ?? Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane); }
            set { projectionMatrixValue = value; }
        }

        // Not a Unity API: how many times Render was called (nothing is drawn), for the host and tests.
        public int renderCount { get; private set; }

        public void Render()
        {
            renderCount++;
        }

        // x, y in [0, 1] inside the view; z: the distance in front of the camera, in world units.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            var clip = Project(projectionMatrix, new Vector4(local.x, local.y, -local.z, 1f));
            return new Vector3(clip.x / clip.w * 0.5f + 0.5f, clip.y / clip.w * 0.5f + 0.5f, local.z);
        }

        // A ray from the near plane through the viewport point (x, y in [0, 1]; z is ignored).
        public Ray ViewportPointToRay(Vector3 position)
        {
            var inverse = projectionMatrix.inverse;
            var x = position.x * 2f - 1f;
            var y = position.y * 2f - 1f;
            var near = ToWorld(Project(inverse, new Vector4(x, y, -1f, 1f)));
            var far = ToWorld(Project(inverse, new Vector4(x, y, 1f, 1f)));
            return new Ray(near, far - near);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            var pixels = pixelRect;
            return ViewportPointToRay(new Vector3((position.x - pixels.x) / pixels.width, (position.y - pixels.y) / pixels.height, position.z));
        }

        private Vector3 ToWorld(Vector4 view)
        {
            var local = new Vector3(view.x / view.w, view.y / view.w, -view.z / view.w);
            return transform.position + transform.rotation * local;
        }

        private static Vector4 Project(Matrix4x4 m, Vector4 v)
        {
            return new Vector4(
                m.m00 * v.x + m.m01 * v.y + m.m02 * v.z + m.m03 * v.w,
                m.m10 * v.x + m.m11 * v.y + m.m12 * v.z + m.m13 * v.w,
                m.m20 * v.x + m.m21 * v.y + m.m22 * v.z + m.m23 * v.w,
                m.m30 * v.x + m.m31 * v.y + m.m32 * v.z + m.m33 * v.w);
        }
    }
}
