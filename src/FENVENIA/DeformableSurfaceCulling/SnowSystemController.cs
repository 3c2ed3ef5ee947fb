/*
 * Tracks which deformable-surface spheres a registered camera can see and switches them through
 * their SphereCullingFromBundleController. Init gathers every controller into a bounding-sphere
 * array whose slot i matches controller index i. Each SetCullingGroupFor* call builds a Unity
 * CullingGroup over that shared array for one camera. Culling callbacks adjust per-kind visibility
 * counters and queue the sphere index, and a coroutine started in Init drains those queues a few
 * entries per frame, running a line-of-sight check and then activating the controller. Init must
 * run before any camera is registered.
 */
using TellaDor.Services;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace FENVENIA.DeformableSurfaceCulling
{
    public class SnowSystemController : MonoBehaviour
    {
        /// <summary>
        /// Set by the first instance to run Awake; a later instance destroys its own GameObject.
        /// </summary>
        public static SnowSystemController instance;

        /// <summary>
        /// One CullingGroup per registration, kept in three lists by camera kind so
        /// ClearSystemPivotChanged can drop only the main-camera groups while rearview and
        /// additional groups keep running.
        /// </summary>
        private List<CullingGroup> cullingGroups = new List<CullingGroup>();
        private List<CullingGroup> rearviewGroups = new List<CullingGroup>();
        private List<CullingGroup> _additionalCamerasGroups = new List<CullingGroup>();

        /// <summary>
        /// Cameras by kind, each listed once; CheckCamerasVisibility walks all three lists for
        /// line-of-sight tests.
        /// </summary>
        private List<Camera> _cameras = new List<Camera>();
        private List<Camera> _rearviews = new List<Camera>();
        private List<Camera> _additionalCameras = new List<Camera>();

        /// <summary>
        /// Shared by every culling group; slot i holds the sphere of controllers[i], whose index is
        /// set to i, so callback indices map back to controllers.
        /// </summary>
        private BoundingSphere[] boundingSpheres;
        private SphereCullingFromBundleController[] controllers;

        private Ray ray;
        private RaycastHit hit;

        /// <summary>
        /// Spheres waiting for a check requested through RequestVisibility, served by Update in
        /// request order.
        /// </summary>
        private Queue<SphereCullingFromBundleController> spheresToCheck = new Queue<SphereCullingFromBundleController>();
        public int SpheresToCheckPerFrame = 2;

        /// <summary>
        /// Sphere indices with a pending culling event, one queue per camera kind; an index is
        /// queued at most once until it is taken.
        /// </summary>
        private Queue<int> queueCamera = new Queue<int>();
        private Queue<int> queueRearview = new Queue<int>();
        private Queue<int> queueAdditional = new Queue<int>();

        /// <summary>
        /// Latest event per sphere index; a newer event overwrites an older one, so only the most
        /// recent state is acted on when the index is dequeued.
        /// </summary>
        private Dictionary<int, CullingGroupEvent> eventsCamera = new Dictionary<int, CullingGroupEvent>();
        private Dictionary<int, CullingGroupEvent> eventsRearview = new Dictionary<int, CullingGroupEvent>();
        private Dictionary<int, CullingGroupEvent> eventsAdditional = new Dictionary<int, CullingGroupEvent>();

        /// <summary>
        /// Set by Close so Update stops serving requests.
        /// </summary>
        private bool closed;

        private int layerMask;

        public event Action<DeformableSurface> OnSpawn;
        public event Action<DeformableSurface> OnDestroy;

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
            else if (instance != this)
            {
                Destroy(this.gameObject);
            }

            closed = false;
            // Linecast mask for occlusion tests: only the P_Ground and P_GroundTerrain layers can
            // block a sphere.
            this.layerMask = 1 << LayerMask.NameToLayer("P_Ground");
            this.layerMask |= 1 << LayerMask.NameToLayer("P_GroundTerrain");
        }

        public void Init(IBundleService bundleService)
        {
            // The queue-draining loop starts here, so culling events are only processed after
            // Init.
            StartCoroutine(CheckVisibilityOnStateChanged());

            controllers = FindObjectsOfType<SphereCullingFromBundleController>();
            boundingSpheres = new BoundingSphere[controllers.Length];

            for (int i = 0; i < controllers.Length; i++)
            {
                // Adds the handlers attached to this controller's events at this moment; handlers
                // subscribed after Init are not forwarded to the sphere controllers, so
                // subscribers must attach first.
                controllers[i].OnSpawn += OnSpawn;
                controllers[i].OnDestroy += OnDestroy;

                controllers[i].SetBundle(bundleService);

                // Each sphere takes the controller's position and Radius once; moving a controller
                // later does not update its sphere.
                boundingSpheres[i] = new BoundingSphere(controllers[i].transform.position, controllers[i].Radius);
                controllers[i].index = i;
                controllers[i].SetActive();
            }
        }

        public int GetNumCameras()
        {
            return _cameras.Count;
        }

        /// <summary>
        /// Each call adds a new CullingGroup even if the camera is already listed, then re-runs
        /// Init on every controller.
        /// </summary>
        public void SetCullingGroupForCamera(Camera camera)
        {
            CullingGroup cullingGroup = new CullingGroup();
            cullingGroup.targetCamera = camera;

            if (!_cameras.Contains(camera))
            {
                _cameras.Add(camera);
            }

            cullingGroup.SetBoundingSpheres(boundingSpheres);
            cullingGroup.SetBoundingSphereCount(boundingSpheres.Length);
            // Callbacks from this group update nHoldingCameras and use the main-camera queue.
            cullingGroup.onStateChanged = OnStateChanged;

            cullingGroups.Add(cullingGroup);

            for (int i = 0; i < controllers.Length; i++)
            {
                controllers[i].Init();
            }
        }

        /// <summary>
        /// Same as SetCullingGroupForCamera, but events go to the rearview counter and queue, which
        /// the coroutine serves after the main queue.
        /// </summary>
        public void SetCullingGroupForRearview(Camera camera)
        {
            CullingGroup cullingGroup = new CullingGroup();
            cullingGroup.targetCamera = camera;

            if (!_rearviews.Contains(camera))
            {
                _rearviews.Add(camera);
            }

            cullingGroup.SetBoundingSpheres(boundingSpheres);
            cullingGroup.SetBoundingSphereCount(boundingSpheres.Length);
            cullingGroup.onStateChanged = OnRearview;

            rearviewGroups.Add(cullingGroup);

            for (int i = 0; i < controllers.Length; i++)
            {
                controllers[i].Init();
            }
        }

        /// <summary>
        /// Same pattern for additional cameras, whose queue is served last.
        /// </summary>
        public void SetCullingGroupForAdditional(Camera camera)
        {
            CullingGroup cullingGroup = new CullingGroup();
            cullingGroup.targetCamera = camera;

            if (!_additionalCameras.Contains(camera))
            {
                _additionalCameras.Add(camera);
            }

            cullingGroup.SetBoundingSpheres(boundingSpheres);
            cullingGroup.SetBoundingSphereCount(boundingSpheres.Length);
            cullingGroup.onStateChanged = OnAdditionalCameras;

            _additionalCamerasGroups.Add(cullingGroup);

            for (int i = 0; i < controllers.Length; i++)
            {
                controllers[i].Init();
            }
        }

        private void OnDisable()
        {
            // ClearSystem is skipped when Init never ran, since it walks the controller array.
            if (controllers != null)
            {
                ClearSystem();
            }
            StopAllCoroutines();

            if (controllers != null)
            {
                foreach (var controller in controllers)
                {
                    controller.OnSpawn -= OnSpawn;
                    controller.OnDestroy -= OnDestroy;
                }
            }

            // References are dropped and the GameObject destroyed, so a disabled system is not
            // reused.
            boundingSpheres = null;
            controllers = null;

            cullingGroups = null;
            rearviewGroups = null;
            _additionalCamerasGroups = null;

            Destroy(this.gameObject);
        }

        private void Update()
        {
            // Once Close has set closed, requests are no longer served even if some remain.
            if (spheresToCheck.Count == 0 || closed) return;

            // At most SpheresToCheckPerFrame spheres per frame: with the default 2 and five
            // waiting, the queue takes three frames to empty.
            for (int i = 0; i < SpheresToCheckPerFrame; i++)
            {
                if (spheresToCheck.Count > 0)
                {
                    SphereCullingFromBundleController sphere = spheresToCheck.Dequeue();
                    CheckCamerasVisibility(sphere);
                }
            }
        }

        public void RequestVisibility(SphereCullingFromBundleController scc)
        {
            // Contains is a linear scan; a sphere already waiting is not queued twice.
            if (!spheresToCheck.Contains(scc))
            {
                spheresToCheck.Enqueue(scc);
            }
        }

        /// <summary>
        /// A sphere counts as visible as soon as one camera of any kind has a clear line to it; it
        /// is marked occluded only when every camera in all three lists reports occlusion, which
        /// includes the case of no registered cameras.
        /// </summary>
        public void CheckCamerasVisibility(SphereCullingFromBundleController cullingCont)
        {
            foreach (var camera in _cameras)
            {
                if (!OcludedByCamera(camera, cullingCont))
                {
                    cullingCont.SetOccluded(false);
                    return;
                }
            }
            foreach (var rearview in _rearviews)
            {
                if (!OcludedByCamera(rearview, cullingCont))
                {
                    cullingCont.SetOccluded(false);
                    return;
                }
            }
            foreach (var additionalCamera in _additionalCameras)
            {
                if (!OcludedByCamera(additionalCamera, cullingCont))
                {
                    cullingCont.SetOccluded(false);
                    return;
                }
            }
            cullingCont.SetOccluded(true);
        }

        /// <summary>
        /// Returns true when the camera cannot see the sphere. A null camera, or one whose culling
        /// mask lacks the Water layer and whose name is not CameraDS(Clone), is treated as seeing
        /// it. Otherwise a sphere farther than the camera's Water-layer cull distance is occluded,
        /// and nearer ones are decided by a linecast against the ground layers.
        /// </summary>
        private bool OcludedByCamera(Camera camera, SphereCullingFromBundleController sphere)
        {
            if (camera != null)
            {
                bool isCameraDS = LayerMaskExtensions.IsLayerInLayerMask(camera.cullingMask, LayerMask.NameToLayer("Water"));
                if (!isCameraDS && camera.name != "CameraDS(Clone)")
                {
                    return false;
                }

                float cullDistance = camera.layerCullDistances[LayerMask.NameToLayer("Water")];
                if (Vector3.Distance(camera.transform.position, sphere.transform.position) > cullDistance)
                {
                    return true;
                }

                // The linecast aims half a radius above the centre: with Radius 4 the target is 2
                // units above the sphere's position.
                Vector3 offset = new Vector3(0, sphere.Radius / 2, 0);
                if (Physics.Linecast(camera.transform.position, sphere.transform.position + offset, out hit, layerMask))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Main-camera culling callback; the event index is the bounding-sphere slot, mapped back
        /// to its controller.
        /// </summary>
        private void OnStateChanged(CullingGroupEvent cullingEvent)
        {
            SphereCullingFromBundleController controller = GetController(cullingEvent.index);

            // Visible and invisible transitions move the count of main cameras holding the sphere
            // up or down by one.
            if (cullingEvent.hasBecomeVisible)
            {
                controller.nHoldingCameras++;
            }
            if (cullingEvent.hasBecomeInvisible)
            {
                controller.nHoldingCameras--;
            }

            // The event is only stored and queued here; the line-of-sight check and activation
            // happen later in CheckVisibilityOnStateChanged.
            eventsCamera[cullingEvent.index] = cullingEvent;
            if (!queueCamera.Contains(cullingEvent.index))
            {
                queueCamera.Enqueue(cullingEvent.index);
            }
        }

        /// <summary>
        /// Rearview counterpart of OnStateChanged, with its own counter, event map and queue.
        /// </summary>
        private void OnRearview(CullingGroupEvent cullingEvent)
        {
            SphereCullingFromBundleController controller = GetController(cullingEvent.index);

            if (cullingEvent.hasBecomeVisible)
            {
                controller.nHoldingRearview++;
            }
            if (cullingEvent.hasBecomeInvisible)
            {
                controller.nHoldingRearview--;
            }

            eventsRearview[cullingEvent.index] = cullingEvent;
            if (!queueRearview.Contains(cullingEvent.index))
            {
                queueRearview.Enqueue(cullingEvent.index);
            }
        }

        /// <summary>
        /// Additional-camera counterpart of OnStateChanged.
        /// </summary>
        private void OnAdditionalCameras(CullingGroupEvent cullingEvent)
        {
            SphereCullingFromBundleController controller = GetController(cullingEvent.index);

            if (cullingEvent.hasBecomeVisible)
            {
                controller.nHoldingCamerasAdditional++;
            }
            if (cullingEvent.hasBecomeInvisible)
            {
                controller.nHoldingCamerasAdditional--;
            }

            eventsAdditional[cullingEvent.index] = cullingEvent;
            if (!queueAdditional.Contains(cullingEvent.index))
            {
                queueAdditional.Enqueue(cullingEvent.index);
            }
        }

        /// <summary>
        /// Number of queued events handled per frame across all three queues.
        /// </summary>
        public int groupsToCheck = 4;
        /// <summary>
        /// Every frame takes up to groupsToCheck events, each from the first non-empty queue in the
        /// order main, rearview, additional. With six main and three rearview indices queued and
        /// groupsToCheck 4, the first frame handles four main events, the second two main and two
        /// rearview.
        /// </summary>
        private IEnumerator CheckVisibilityOnStateChanged()
        {
            while (true)
            {
                yield return null;
                for (int i = 0; i < groupsToCheck; i++)
                {
                    if (queueCamera.Count > 0)
                    {
                        CheckVisibility(eventsCamera[queueCamera.Dequeue()], Mode.Main);
                    }
                    else if (queueRearview.Count > 0)
                    {
                        CheckVisibility(eventsRearview[queueRearview.Dequeue()], Mode.Rearview);
                    }
                    else if (queueAdditional.Count > 0)
                    {
                        CheckVisibility(eventsAdditional[queueAdditional.Dequeue()], Mode.Additional);
                    }
                }
            }
        }

        private SphereCullingFromBundleController GetController(int index)
        {
            // Linear search by index; First throws if no controller has that index.
            return controllers.First(s => s.index == index);
        }

        private enum Mode
        {
            Main,
            Rearview,
            Additional
        }

        /// <summary>
        /// Line-of-sight check first, then activation through the method for the camera kind:
        /// SetActive for main, ForceActive for rearview, SetActiveAdditional for additional.
        /// </summary>
        private void CheckVisibility(CullingGroupEvent cullingEvent, Mode mode)
        {
            SphereCullingFromBundleController controller = GetController(cullingEvent.index);
            CheckCamerasVisibility(controller);

            if (mode == Mode.Main) controller.SetActive(true);
            if (mode == Mode.Rearview) controller.ForceActive(true);
            if (mode == Mode.Additional) controller.SetActiveAdditional(true);
        }

        /// <summary>
        /// With keepTrees, every controller is marked unoccluded and activated while groups and
        /// cameras stay registered. Otherwise controllers are cleared, every culling group is
        /// disposed and all camera lists are emptied, so cameras must be registered again.
        /// </summary>
        public void ClearSystem(bool keepTrees = false)
        {
            if (keepTrees)
            {
                for (int i = 0; i < controllers.Length; i++)
                {
                    controllers[i].SetOccluded(false);
                    controllers[i].SetActive(true);
                }

                return;
            }

            ClearControllers();
            ClearCullingGroups();

            _cameras.Clear();
            _rearviews.Clear();
            _additionalCameras.Clear();
        }

        /// <summary>
        /// Drops only the main cameras and their groups, leaving rearview and additional groups
        /// running; controllers reset their camera state first.
        /// </summary>
        public void ClearSystemPivotChanged()
        {
            foreach (var controller in controllers)
            {
                controller.ResetCameras();
            }

            foreach (var cullingGroup in cullingGroups)
            {
                cullingGroup.Dispose();
            }

            cullingGroups.Clear();
            _cameras.Clear();
        }

        public void ClearControllers()
        {
            foreach (var controller in controllers)
            {
                controller.Clear();
            }
        }

        public void ClearCullingGroups()
        {
            foreach (var cullingGroup in cullingGroups)
            {
                cullingGroup.Dispose();
            }
            foreach (var rearviewGroup in rearviewGroups)
            {
                rearviewGroup.Dispose();
            }
            foreach (var additionalCamerasGroup in _additionalCamerasGroups)
            {
                additionalCamerasGroup.Dispose();
            }

            cullingGroups.Clear();
            rearviewGroups.Clear();
            _additionalCamerasGroups.Clear();
        }

        /// <summary>
        /// Halts all visibility processing: the request queue is emptied, the coroutine stopped,
        /// and the event maps and queues cleared and released.
        /// </summary>
        public void Close()
        {
            spheresToCheck.Clear();
            SpheresToCheckPerFrame = 0;
            closed = true;
            StopAllCoroutines();

            eventsCamera.Clear();
            eventsRearview.Clear();
            eventsAdditional.Clear();
            eventsCamera = null;
            eventsRearview = null;
            eventsAdditional = null;

            queueCamera.Clear();
            queueRearview.Clear();
            queueAdditional.Clear();
            queueCamera = null;
            queueRearview = null;
            queueAdditional = null;
        }
    }
}
