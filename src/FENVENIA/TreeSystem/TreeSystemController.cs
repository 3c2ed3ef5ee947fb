/*
 * Decides which tree sphere controllers render by combining Unity CullingGroup visibility with a
 * per-camera raycast occlusion test. Init collects every SphereCullingController into a
 * bounding-sphere array indexed like the controllers, and each SetCullingGroupFor* call adds a
 * CullingGroup over it for one camera. Main-camera events add or remove a viewing camera on the
 * controller; rearview events force or release it. Controllers request occlusion checks from
 * FixedUpdate, and Update tests a few per frame and calls Checked so they can ask again. Init must
 * precede camera registration.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace FENVENIA.TreeSystem
{
    public class TreeSystemController : MonoBehaviour
    {
        /// <summary>
        /// Set by the first instance to run Awake; SphereCullingController reaches
        /// RequestVisibility through it.
        /// </summary>
        public static TreeSystemController instance;

        private List<CullingGroup> cullingGroups = new List<CullingGroup>();
        private List<CullingGroup> rearviewGroups = new List<CullingGroup>();

        /// <summary>
        /// Slot i holds the sphere of controllers[i], whose index is set to i, so culling event
        /// indices map back to controllers.
        /// </summary>
        private BoundingSphere[] boundingSpheres;
        private SphereCullingController[] controllers;

        private Ray ray;
        private RaycastHit hit;
        /// <summary>
        /// Main and rearview cameras share this list, each at most once, and all of them take part
        /// in occlusion tests.
        /// </summary>
        private List<Camera> _cameras = new List<Camera>();
        /// <summary>
        /// Pending checks in request order; a list lets Update read the first entries and drop them
        /// with one RemoveRange.
        /// </summary>
        private List<SphereCullingController> spheresToCheck = new List<SphereCullingController>();
        public int SpheresToCheckPerFrame = 3;
        private bool closed;
        private int layerMask;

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

            // Only P_Obstacle colliders are hit by the occlusion raycast.
            this.layerMask = 1 << LayerMask.NameToLayer("P_Obstacle");
        }

        public void Init()
        {
            controllers = FindObjectsOfType<SphereCullingController>();
            boundingSpheres = new BoundingSphere[controllers.Length];

            for (int i = 0; i < controllers.Length; i++)
            {
                // Each sphere takes the controller's position and Radius once; moving a controller
                // later does not update it.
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
        /// Each call adds a new CullingGroup, even for a camera already listed, and re-runs Init on
        /// every controller, which resets its cleared flag.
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
            cullingGroup.onStateChanged = OnStateChanged;

            cullingGroups.Add(cullingGroup);

            for (int i = 0; i < controllers.Length; i++)
            {
                controllers[i].Init();
            }
        }

        /// <summary>
        /// Rearview groups report to OnRearview, but the camera joins the same list as main
        /// cameras, so it also counts in occlusion tests.
        /// </summary>
        public void SetCullingGroupForRearview(Camera camera)
        {
            CullingGroup cullingGroup = new CullingGroup();
            cullingGroup.targetCamera = camera;

            if (!_cameras.Contains(camera))
            {
                _cameras.Add(camera);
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


        private void OnDisable()
        {
            // ClearSystem is skipped when Init never ran; the loop below still disposes any
            // rearview groups in that case.
            if (controllers != null) ClearSystem();
            StopAllCoroutines();
            foreach (var rearviewGroup in rearviewGroups)
            {
                rearviewGroup.Dispose();
            }
            rearviewGroups.Clear();

            boundingSpheres = null;
            controllers = null;
            cullingGroups = null;
            rearviewGroups = null;

            Destroy(this.gameObject);
        }


        private void Update()
        {
            if (spheresToCheck.Count == 0 || closed) return;

            // The first SpheresToCheckPerFrame entries are tested and released with Checked, then
            // removed together: with 3 per frame and seven waiting, three frames empty the list.
            for (int i = 0; i < SpheresToCheckPerFrame; i++)
            {
                if (i < spheresToCheck.Count)
                {
                    SphereCullingController sphere = spheresToCheck[i];
                    CheckCamerasVisibility(sphere);

                    sphere.Checked();
                }
            }

            spheresToCheck.RemoveRange(0, Mathf.Min(spheresToCheck.Count, SpheresToCheckPerFrame));
        }

        public void RequestVisibility(SphereCullingController scc)
        {
            if (!spheresToCheck.Contains(scc))
            {
                spheresToCheck.Add(scc);
                // Checking stops the sphere's FixedUpdate from requesting again until Update calls
                // Checked.
                scc.Checking();
            }
        }

        /// <summary>
        /// Counts the cameras for which the sphere is hidden and marks it occluded only when that
        /// count equals the camera total. With three cameras of which two are blocked, it stays
        /// unoccluded; with no cameras, 0 equals 0 and it is occluded. A null camera never counts
        /// as blocking.
        /// </summary>
        private void CheckCamerasVisibility(SphereCullingController cullingCont)
        {
            if (ObjectUtil.IsNull(cullingCont)) return;

            int numOccluded = 0;
            foreach (var camera in _cameras)
            {
                if (ObjectUtil.IsNotNull(camera))
                {
                    // Beyond the camera's G_Vegetation cull distance the sphere counts as hidden
                    // without a raycast.
                    float cullDistance = camera.layerCullDistances[LayerMask.NameToLayer("G_Vegetation")];
                    if (Vector3.Distance(camera.transform.position, cullingCont.transform.position) > cullDistance)
                    {
                        numOccluded++;
                    }
                    else
                    {
                        Vector3 offset = new Vector3(0, cullingCont.Radius / 2, 0);
                        // The ray runs from the camera through the point half a radius above the
                        // sphere centre and has no length limit, so an obstacle hit anywhere along
                        // it counts.
                        ray = camera.ViewportPointToRay(camera.WorldToViewportPoint(cullingCont.transform.position + offset));
                        // A hit counts only when the hit object's parent is not on the
                        // G_Vegetation layer.
                        if (Physics.Raycast(ray, out hit, Mathf.Infinity, layerMask)
                            && hit.transform.parent.gameObject.layer != LayerMask.NameToLayer("G_Vegetation"))
                        {
                            numOccluded++;
                        }
                    }
                }
            }
            cullingCont.SetOccluded(numOccluded == _cameras.Count);
        }

        /// <summary>
        /// Each main-camera transition adds or removes one viewing camera on the controller;
        /// rendering follows from that count together with occlusion.
        /// </summary>
        private void OnStateChanged(CullingGroupEvent cullingEvent)
        {
            SphereCullingController controller = controllers.First(s => s.index == cullingEvent.index);

            if (cullingEvent.hasBecomeVisible)
            {
                controller.SetActive(true); // add one camera which is seeing this object
            }
            if (cullingEvent.hasBecomeInvisible)
            {
                controller.SetActive(false); // remove one camera which is seeing this object
            }
        }

        /// <summary>
        /// Entering a rearview forces the controller to render whatever its camera count and
        /// occlusion; leaving releases it. SphereCullingController does not read the boolean
        /// arguments.
        /// </summary>
        private void OnRearview(CullingGroupEvent cullingEvent)
        {
            SphereCullingController controller = controllers.First(s => s.index == cullingEvent.index);

            if (cullingEvent.hasBecomeVisible)
            {
                controller.ForceActive(true);
            }
            if (cullingEvent.hasBecomeInvisible)
            {
                controller.ReleaseForce(false);
            }
        }

        /// <summary>
        /// With keepTrees, each controller is unoccluded and gains one camera through
        /// SetActive(true) while registration stays. Otherwise controllers are cleared, which makes
        /// them render, all groups are disposed and the camera list is emptied.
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

            int tam = controllers.Length;
            for (int i = 0; i < tam; i++)
            {
                controllers[i].Clear();
            }

            foreach (var cullingGroup in cullingGroups)
            {
                cullingGroup.Dispose();
            }
            foreach (var rearviewGroup in rearviewGroups)
            {
                rearviewGroup.Dispose();
            }

            _cameras.Clear();
            cullingGroups.Clear();
            rearviewGroups.Clear();
        }

        /// <summary>
        /// Stops Update from testing spheres; culling groups stay registered.
        /// </summary>
        public void Close()
        {
            closed = true;
            spheresToCheck.Clear();
            SpheresToCheckPerFrame = 0;
        }
    }
}
