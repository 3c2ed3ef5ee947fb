/*
 * Sets up and runs culling for every CullingSphere and CullingVolume in the scene.
 * InitializeCulling prepares the shared CullingQueue, initializes spheres and volumes, and builds
 * one bounding-sphere array and the two event stacks. It then registers cameras that asked to join
 * before it ran. Each camera gets its own Unity CullingGroup over the same bounding spheres, and
 * its state-change callback only records events. Update later applies those events to the spheres,
 * so sphere logic runs in Update rather than inside the culling callback. FinalizeCulling and
 * RestartCullingCameras tear the groups down.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.Rendering;

namespace Core.CullingSystem
{
    [RequireComponent(typeof(CullingDebugger))]
    [RequireComponent(typeof(CullingQueue))]
    public class CullingManager : MonoBehaviour
    {
        public CullingSphere[] CullingSpheres
        {
            get { return cullingSpheres; }
        }

        [SerializeField] public float[] lodDistances = new float[7];
        [SerializeField] public OcclusionSettings ocSettings = new OcclusionSettings();

        public bool debug;
        
        [SerializeField] public int eventSize = 250;

        /// <summary>
        /// Cameras that called AddCamera before initialization; AddEarlyCameras replays them.
        /// </summary>
        private List<CullingCamera> notAddedCameras = new List<CullingCamera>();
        private List<CullingCamera> addedCameras = new List<CullingCamera>();
        private CullingEventStack eventStack;
        /// <summary>
        /// Overflow for events that arrive while eventStack is full; it is sized at twice the
        /// sphere count.
        /// </summary>
        private CullingEventStack secundaryEventStack;
        private List<CullingGroup> cullingGroups;
        private CullingSphere[] cullingSpheres;
        private CullingVolume[] cullingVolumes;
        private BoundingSphere[] boundingSpheres;

        private CullingDebugger debugger;

        private CullingQueue queue;

        private bool initialized;

        [ContextMenu("Initialize")]
        public void InitializeCulling()
        {
            cullingGroups = new List<CullingGroup>();
            queue = GetComponent<CullingQueue>();
            queue.Initialize();

            cullingSpheres = FindCullingSpheres();
            InitializeCullingSpheres(cullingSpheres);
            boundingSpheres = GenerateBoundingSpheres(cullingSpheres);

            cullingVolumes = FindCullingVolumes();
            InitializeCullingVolumes(cullingVolumes);
            eventStack = new CullingEventStack(cullingSpheres.Length);
            secundaryEventStack = new CullingEventStack(cullingSpheres.Length * 2);

            debugger = GetComponent<CullingDebugger>();
            debugger.InitializeDebugger();

            // Set before AddEarlyCameras so the replayed AddCamera calls are registered instead of
            // being queued again.
            initialized = true;
            AddEarlyCameras();
        }

        void AddEarlyCameras()
        {
            // Each CullingCamera.AddCamera call comes back into AddCamera below, which no longer
            // appends to this list once initialized, so the list is only cleared after the loop.
            foreach (CullingCamera cullingCamera in notAddedCameras)
            {
                cullingCamera.AddCamera();
            }

            notAddedCameras.Clear();
        }

        public void AddCamera(CullingCamera cullingCamera, Camera camera, float[] cameraLodDistances, bool overrideCullDistances)
        {
            if (!initialized)
            {
                notAddedCameras.Add(cullingCamera);
                return;
            }

            addedCameras.Add(cullingCamera);
            // A camera's own distances are used only when overrideCullDistances is set; otherwise
            // the manager-wide lodDistances apply.
            cullingGroups.Add(GenerateCullingGroup(boundingSpheres, camera, overrideCullDistances ? cameraLodDistances : lodDistances));
            AddCameraToVolumes(camera);

            StartCoroutine(InitializeCamera(camera));
        }

        void AddCameraToVolumes(Camera camera)
        {
            foreach (CullingVolume volume in cullingVolumes)
            {
                volume.AddCamera(camera);
            }
        }

        IEnumerator InitializeCamera(Camera camera)
        {
            camera.enabled = false;
            yield return null; //Wait for onStateChanged to run once
            camera.enabled = true;
        }

        void OnDestroy()
        {
            if (initialized)
                FinalizeCulling();
        }

        [ContextMenu("Finalize")]
        public void FinalizeCulling()
        {
            initialized = false;

            debugger.FinalizeDebugger();
            queue.Release();
            DisposeCullingGroups();
            notAddedCameras.Clear();
            addedCameras.Clear();
            addedCameras = null;
            cullingSpheres = null;
            boundingSpheres = null;
            notAddedCameras = null;
            cullingVolumes = null;
        }

        public void RestartCullingCameras()
        {
            DisposeCullingGroups();
            cullingGroups = new List<CullingGroup>();
            // Every registered camera is sent back through AddCamera, which gives each one a fresh
            // CullingGroup built with its current distance settings.
            notAddedCameras.AddRange(addedCameras);
            addedCameras.Clear();

            AddEarlyCameras();
        }

        void DisposeCullingGroups()
        {
            foreach (var cullingGroup in cullingGroups)
            {
                // Clearing the callback first stops the disposed group from pushing further
                // events.
                cullingGroup.onStateChanged = null;
                cullingGroup.Dispose();
            }

            cullingGroups.Clear();
            cullingGroups = null;
        }

        CullingSphere[] FindCullingSpheres()
        {
            return FindObjectsOfType<CullingSphere>();
        }

        CullingVolume[] FindCullingVolumes()
        {
            return FindObjectsOfType<CullingVolume>();
        }

        void InitializeCullingSpheres(CullingSphere[] spheres)
        {
            foreach (var sphere in spheres)
            {
                if (sphere == null)
                {
                    Debug.LogWarning("[Culling System] Null Sphere");
                    continue;
                }

                sphere.Initialize(queue, ocSettings);
            }
        }

        void InitializeCullingVolumes(CullingVolume[] volumes)
        {
            foreach (var volume in volumes)
            {
                if (volume == null)
                {
                    Debug.LogWarning("[Culling System] Null Volume");
                    continue;
                }

                volume.Initialize(queue, ocSettings);
            }
        }

        BoundingSphere[] GenerateBoundingSpheres(CullingSphere[] spheres)
        {
            BoundingSphere[] boundingSpheres = new BoundingSphere[spheres.Length];

            for (int i = 0; i < spheres.Length; i++)
            {
                // The bounding spheres keep the order of cullingSpheres, which lets
                // ApplyOnStateChanged map a CullingGroup event index straight back to its sphere.
                boundingSpheres[i] = new BoundingSphere(spheres[i].PackedSphere());
            }

            return boundingSpheres;
        }

        CullingGroup GenerateCullingGroup(BoundingSphere[] boundingSpheres, Camera camera, float[] distances)
        {
            var cullingGroup = new CullingGroup()
            {
                targetCamera = camera
            };

            cullingGroup.SetBoundingSpheres(boundingSpheres);
            cullingGroup.SetBoundingSphereCount(boundingSpheres.Length);
            cullingGroup.SetBoundingDistances(distances);
            cullingGroup.SetDistanceReferencePoint(camera.transform);
            // Each group's callback captures its own camera, so events from different cameras can
            // be told apart when they are applied.
            cullingGroup.onStateChanged += cullingEvent => { EnqueueOnStateChanged(camera, cullingEvent); };

            return cullingGroup;
        }

        void EnqueueOnStateChanged(Camera camera, CullingGroupEvent cullingEvent)
        {
            // Events spill into the secondary stack only while the primary is full.
            if (!eventStack.IsFull())
            {
                eventStack.Push(camera, cullingEvent);
            }
            else
            {
                secundaryEventStack.Push(camera, cullingEvent);
            }
        }

        void ApplyOnStateChanged(CullingEvent cullingEvent)
        {
            // currentDistance is the distance band index set by SetBoundingDistances and is read
            // as the LOD level; with lodDistances of 10 and 20, a sphere 15 units away reports
            // band 1.
            cullingSpheres[cullingEvent.@event.index].OnStateChanged(cullingEvent.camera, cullingEvent.@event.isVisible,
                (LodLevel) cullingEvent.@event.currentDistance);

            if (debug)
            {
                debugger.OnChangeSphere(cullingSpheres[cullingEvent.@event.index]);
            }
        }

        void Update()
        {
            if (!initialized)
                return;

            // All pending events in the primary stack are applied this frame.
            while (eventStack.Any())
                ApplyOnStateChanged(eventStack.Pop());

            // The primary is then refilled from the secondary until it is full or the secondary is
            // empty, so overflow waits for later frames; with 100 spheres and 150 overflow events,
            // 100 move up now and 50 wait.
            while (!eventStack.IsFull())
            {
                if (secundaryEventStack.Any())
                {
                    eventStack.Push(secundaryEventStack.Pop());
                    continue;
                }

                break;
            }
        }
    }
}
