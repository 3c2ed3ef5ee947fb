/*
 * Switches a set of volume behaviours between visible, invisible, inside and outside states, using
 * frustum, occlusion and trigger checks against every registered camera. Initialize, called by the
 * manager, prepares the behaviours, samples test points from the trigger's bounds and starts the
 * checks as coroutines. These are a per-frame frustum check, a per-frame trigger check and, for
 * occludable volumes, a timed occlusion check. Each check writes per-camera state or the inside
 * flag and, on any change, calls UpdateStatus. UpdateStatus merges the cameras into one status and
 * fires only the transitions that differ from each behaviour's current state.
 */
using System.Collections;
using System.Collections.Generic;
using Core.CullingSystem.Behaviours;
using UnityEngine;

namespace Core.CullingSystem
{
    [RequireComponent(typeof(CullingTrigger))]
    public class CullingVolume : MonoBehaviour, IOccludable
    {
        [SerializeField] private bool occludable = false;
        [SerializeField] private float occludableDistance = 0;
        [SerializeField] public VolumePrecision frustumPrecision = VolumePrecision.Center;
        [SerializeField] public List<BaseVolumeBehaviour> behaviours = new List<BaseVolumeBehaviour>();
        
        private OcclusionSettings ocSettings;
        
        private VolumeStatus currentCullingStatus = new VolumeStatus();
        /// <summary>
        /// Per-camera frustum and occlusion results, created by AddCamera and read by the
        /// coroutines.
        /// </summary>
        private Dictionary<Camera, CullingStatus> cameraCullingStatus = new Dictionary<Camera, CullingStatus>();
        /// <summary>
        /// World-space test points loaded once in Initialize; the frustum and occlusion checks test
        /// these points, not the collider shape.
        /// </summary>
        private List<Vector3> bounds = new List<Vector3>();

        public bool Occludable
        {
            get => occludable;
            set => occludable = value;
        }

        public float OccludableDistance
        {
            get => occludableDistance;
            set => occludableDistance = value;
        }

        private CullingTrigger cullingTrigger;
        public void Initialize(CullingQueue queue, OcclusionSettings ocSettings)
        {
            this.ocSettings = ocSettings;
            cullingTrigger = GetComponent<CullingTrigger>();

            foreach (BaseVolumeBehaviour behaviour in behaviours)
            {
                if (behaviour == null)
                {
                    Debug.LogWarning("[Culling System] Null Behaviour At " + this.name + " On " + gameObject.scene.name);
                    continue;
                }

                behaviour.Initialize(queue);
                // Each behaviour starts invisible, so the first visible status produces a visible
                // transition.
                behaviour.SetInvisibleBehaviour();
            }

            VolumePrecisionUtils.LoadBounds(bounds, frustumPrecision, cullingTrigger);
            // Nulls are dropped here because UpdateCullingBehaviours calls each behaviour without
            // a null check.
            behaviours.RemoveAllNulls();

            StartCoroutine(CheckFrustum());
            StartCoroutine(CheckTrigger());

            // Occludable is read only here, so changing it later does not start or stop the
            // occlusion check.
            if (occludable)
                StartCoroutine(CheckOcclusion());
        }

        public void AddCamera(Camera camera)
        {
            // Replaces any existing entry, so re-adding a camera resets its status.
            cameraCullingStatus[camera] = new CullingStatus();
        }

        IEnumerator CheckOcclusion()
        {
            // While occlusion is switched off in the settings, the loop only rechecks the flag
            // once per second.
            var disabledWait = new WaitForSeconds(1);
            while (true)
            {
                if (ocSettings.doOcclusion)
                {
                    yield return new WaitForSeconds(ocSettings.occlusionRate);

                    bool hasChanged = false;
                    foreach (Camera camera in cameraCullingStatus.Keys)
                    {
                        // Cameras that do not have the volume in frustum are skipped and keep
                        // their last occlusion result.
                        if (!cameraCullingStatus[camera].isFrustumVisible)
                            continue;

                        var prevOcclusionState = cameraCullingStatus[camera].isOccluded;
                        var position = camera.transform.position;
                        cameraCullingStatus[camera].isOccluded = IsOccluded(position);

                        if (prevOcclusionState != cameraCullingStatus[camera].isOccluded)
                            hasChanged = true;
                    }

                    if (!hasChanged)
                        continue;

                    UpdateStatus();
                }
                else
                {
                    yield return disabledWait;
                }
            }
        }

        IEnumerator CheckFrustum()
        {
            bool hasChanged = false;
            while (true)
            {
                // Waits a frame first, so the first check happens after the frame in which
                // Initialize ran.
                yield return null;

                hasChanged = false;
                foreach (Camera camera in cameraCullingStatus.Keys)
                {
                    var isPrevVisible = cameraCullingStatus[camera].isFrustumVisible;
                    cameraCullingStatus[camera].isFrustumVisible = IsInFrustum(camera);

                    if (isPrevVisible != cameraCullingStatus[camera].isFrustumVisible)
                    {
                        hasChanged = true;
                    }
                }

                // UpdateStatus runs only on frames where some camera's result flipped.
                if (!hasChanged) continue;

                UpdateStatus();
            }
        }

        IEnumerator CheckTrigger()
        {
            while (true)
            {
                var prevState = currentCullingStatus.isInsideVolume;
                currentCullingStatus.isInsideVolume = cullingTrigger.IsInsideTrigger;
                if (prevState != currentCullingStatus.isInsideVolume)
                {
                    UpdateStatus();
                }

                yield return null;
            }
        }

        bool IsInFrustum(Camera camera)
        {
            foreach (Vector3 point in bounds)
            {
                if(camera != null)
                    if (Utilities.PointIsInFrustum(camera.WorldToViewportPoint(point), camera))
                        return true;
            }

            return false;
        }

        bool IsOccluded(Vector3 camera)
        {
            // Beyond occludableDistance the volume counts as occluded without any raycast; with
            // the default of 0, any camera away from the volume's exact position counts as
            // occluded.
            if(Mathf.Abs(Vector3.Distance(camera, this.transform.position)) > occludableDistance)
                return true;

            // Inside that range, one unobstructed line from the camera to any test point makes the
            // volume visible. It is occluded only if every line hits something in the occluding
            // mask, and trigger colliders are ignored.
            foreach (Vector3 point in bounds)
            {
                if (!Physics.Linecast(camera, point, ocSettings.occludingMask, QueryTriggerInteraction.Ignore))
                {
                    return false;
                }
            }

            return true;
        }

        void UpdateStatus()
        {
            UpdateCullingStatus();
            UpdateCullingBehaviours();
        }

        void UpdateCullingStatus()
        {
            currentCullingStatus.isFrustumVisible = false;
            currentCullingStatus.isOccluded = false;
            // Volumes use no LOD, so the level is always reset to Invalid.
            currentCullingStatus.lodLevel = LodLevel.Invalid;
            bool anyCameraSees = false;
            foreach (var camera in cameraCullingStatus.Values)
            {
                currentCullingStatus.isFrustumVisible |= camera.isFrustumVisible;
                anyCameraSees |= camera.isFrustumVisible && !camera.isOccluded;
            }
            // Occluded means some camera has the volume in frustum but none has a clear view. If
            // camera A has it in frustum but blocked and camera B has it out of frustum,
            // isFrustumVisible and isOccluded are both true.
            currentCullingStatus.isOccluded = currentCullingStatus.isFrustumVisible && !anyCameraSees;
        }

        void UpdateCullingBehaviours()
        {
            // When hidden, every behaviour that is inside or visible is moved outside and
            // invisible, in that order, whatever the trigger says.
            if (!currentCullingStatus.IsVisible())
            {
                foreach (var behaviour in behaviours)
                {
                    if (behaviour.IsInsideVolume)
                    {
                        behaviour.OnSetOutsideBehaviour();
                    }

                    if (behaviour.IsVisible)
                    {
                        behaviour.OnSetInvisibleBehaviour();
                    }
                }

                return;
            }

            foreach (var behaviour in behaviours)
            {
                // When visible, behaviours become visible first, then follow the trigger's inside
                // state.
                if (!behaviour.IsVisible)
                {
                    behaviour.OnSetVisibleBehaviour();
                }

                if (currentCullingStatus.isInsideVolume)
                {
                    if (!behaviour.IsInsideVolume)
                    {
                        behaviour.OnSetInsideBehaviour();
                    }
                }
                else
                {
                    if (behaviour.IsInsideVolume)
                    {
                        behaviour.OnSetOutsideBehaviour();
                    }
                }
            }
        }
    }

    public class VolumePrecisionUtils
    {
        /// <summary>
        /// Levels are cumulative: Center gives 1 point, CenterXZ adds 4 face points for 5, Full
        /// adds 2 vertical points for 7, and any other precision adds the 8 corners for 15.
        /// </summary>
        public static void LoadBounds(List<Vector3> bounds, VolumePrecision precision, CullingTrigger trigger)
        {
            bounds.Clear();
            // Points are built around the trigger's transform position, offset by the components
            // of trigger.Half().
            Vector3 center = trigger.transform.position;

            AddCenter(bounds, center);
            if (precision == VolumePrecision.Center)
                return;

            AddXZ(bounds, trigger, center);
            if (precision == VolumePrecision.CenterXZ)
                return;

            AddY(bounds, trigger, center);
            if (precision == VolumePrecision.Full)
                return;

            AddDouble(bounds, trigger, center);
        }

        static void AddCenter(List<Vector3> bounds, Vector3 center)
        {
            bounds.Add(center);
        }

        static void AddXZ(List<Vector3> bounds, CullingTrigger trigger, Vector3 center)
        {
            bounds.Add(new Vector3(center.x + trigger.Half().x, center.y, center.z));
            bounds.Add(new Vector3(center.x - trigger.Half().x, center.y, center.z));
            bounds.Add(new Vector3(center.x, center.y, center.z + trigger.Half().z));
            bounds.Add(new Vector3(center.x, center.y, center.z - trigger.Half().z));
        }

        static void AddY(List<Vector3> bounds, CullingTrigger trigger, Vector3 center)
        {
            bounds.Add(new Vector3(center.x, center.y + trigger.Half().y, center.z));
            bounds.Add(new Vector3(center.x, center.y - trigger.Half().y, center.z));
        }

        static void AddDouble(List<Vector3> bounds, CullingTrigger trigger, Vector3 center)
        {
            bounds.Add(new Vector3(center.x + trigger.Half().x, center.y + trigger.Half().y, center.z + trigger.Half().z));
            bounds.Add(new Vector3(center.x - trigger.Half().x, center.y + trigger.Half().y, center.z - trigger.Half().z));
            bounds.Add(new Vector3(center.x + trigger.Half().x, center.y + trigger.Half().y, center.z - trigger.Half().z));
            bounds.Add(new Vector3(center.x - trigger.Half().x, center.y + trigger.Half().y, center.z + trigger.Half().z));

            bounds.Add(new Vector3(center.x + trigger.Half().x, center.y - trigger.Half().y, center.z + trigger.Half().z));
            bounds.Add(new Vector3(center.x - trigger.Half().x, center.y - trigger.Half().y, center.z - trigger.Half().z));
            bounds.Add(new Vector3(center.x + trigger.Half().x, center.y - trigger.Half().y, center.z - trigger.Half().z));
            bounds.Add(new Vector3(center.x - trigger.Half().x, center.y - trigger.Half().y, center.z + trigger.Half().z));
        }
    }
}
