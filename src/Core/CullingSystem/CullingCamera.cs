/*
 * Registers its Camera with the scene's CullingManager on Start. It passes either its own distance
 * array or the one from a CullingDistance asset, plus a flag saying whether those distances
 * replace the manager's defaults.
 */
using UnityEngine;

namespace Core.CullingSystem
{
    [RequireComponent(typeof(Camera))]
    public class CullingCamera : MonoBehaviour
    {
        public enum OverrideDistance
        {
            None,
            Fixed,
            Scriptable
        };


        public OverrideDistance overrideMode = OverrideDistance.None;
        public float[] cullingDistances = new float[7];
        public CullingDistance cullingDistanceScriptable;

        void Start()
        {
            AddCamera();
        }

        public void AddCamera()
        {
            FindObjectOfType<CullingManager>().AddCamera(this, GetComponent<Camera>(), GetCullDistanceToUse(), ShouldOverride());
        }

        float[] GetCullDistanceToUse()
        {
            if (overrideMode == OverrideDistance.Scriptable)
            {
                return cullingDistanceScriptable.cullingDistances;
            }
            else
            {
                return cullingDistances;
            }
        }

        /// <summary>
        /// None is 0, so Fixed and Scriptable both return true.
        /// </summary>
        bool ShouldOverride() => overrideMode > 0;
    }
}
