/*
 * Builds an immediate-mode GUI window for inspecting and editing the scene's cameras.
 * ReloadCameras snapshots Camera.allCameras and sizes a set of parallel arrays to match, so index
 * i in every array refers to the same camera until the next reload. Each camera has a foldout for
 * its enable state, display, stereo eye, HDR, occlusion culling, field of view, clip planes, a
 * hand-built perspective projection and its post-processing antialiasing mode. Clip-plane and
 * projection edits are held in the arrays and reach the camera only through the Set buttons. A
 * companion LayersWindow is drawn alongside while one camera is chosen through SwapCamera.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

namespace FENVENIA.PerformanceDebugger.Windows {
    public class CamerasWindow : BaseWindow {

        Vector2 size = new Vector2(400,250);
        /// <summary>
        /// Kept between frames because GUILayout.BeginScrollView returns the updated position,
        /// which must be passed back on the next draw.
        /// </summary>
        Vector2 scrollPosition = Vector2.zero;

        /// <summary>
        /// Snapshot taken by ReloadCameras. Entries can later compare equal to null through Unity's
        /// overloaded equality once a camera is destroyed, so loops over it check each entry.
        /// </summary>
        Camera[] allCameras;
        /// <summary>
        /// These arrays are indexed like allCameras. nearClipPlane and farClipPlane hold text-box
        /// values waiting for Set, not the camera's live planes.
        /// </summary>
        bool[] camerasFoldouts;
        float[] nearClipPlane;
        float[] farClipPlane;

        //extras
        float[] expNearClipPlane;
        /// <summary>
        /// Inputs for the Experimental row, seeded from the camera's planes, fov and aspect.
        /// Matrix4x4.Perspective combines them into a projection matrix when that row's Set is
        /// pressed.
        /// </summary>
        float[] expFarClipPlane;
        float[] expFov;
        float[] expAspect;


        //PostLayerting
        PostProcessLayer[] postLayers;

        //Layers
        Camera cameraLayersInUse;
        /// <summary>
        /// Added as a component on this GameObject in DoStart.
        /// </summary>
        LayersWindow layersWindow;

        //postVolume
        PostProcessVolume postVolume;
        /// <summary>
        /// Enum names in declaration order. The selected toolbar index is cast straight back to the
        /// enum, so this relies on each value equalling its declaration position.
        /// </summary>
        string[] antialiasingNames;

        //GUI service
        GameObject guiServiceObject;

        protected override Vector2 WindowSize() {
            return size;
        }

        protected override void DoStart() {
            antialiasingNames = System.Enum.GetNames(typeof(PostProcessLayer.Antialiasing));
            // The component must exist before ReloadCameras runs, because ReloadCameras calls
            // CloseLayersWindow, and that calls layersWindow.SetCamera.
            layersWindow = gameObject.AddComponent<LayersWindow>();
            ReloadCameras();
        }

        protected override void DoOnGUI() {
            if(cameraLayersInUse == null) {
                return;
            }

            // The companion window is drawn only while some camera's layers are open. It uses this
            // window's position and an index offset from windowIndex.
            if (cameraLayersInUse) {
                layersWindow.Show(windowPosition, windowIndex + 101);
            }
        }

        protected override void PrintWindow() {
            scrollPosition = GUILayout.BeginScrollView(scrollPosition);

            // Destroyed cameras are skipped without reindexing, so the parallel arrays stay
            // aligned.
            for (int i = 0; i < allCameras.Length; i++) {
                if (allCameras[i] != null) {
                    PrintCamera(i);
                }
            }

            GUILayout.EndScrollView();

            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Reload Cameras")) {
                ReloadCameras();
            }

            if (GUILayout.Button("Disable Cameras")) {
                DisableCameras();
            }
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Disable GUI")) {
                if (guiServiceObject == null) {
                    // The reference is cached on first use. FindObjectOfType does not return
                    // inactive objects, so without the cache Enable GUI could not find the object
                    // after Disable GUI had deactivated it.
                    guiServiceObject = FindObjectOfType<PseudoSimescarGUIService>().gameObject;
                }
                guiServiceObject.SetActive(false);
            }
            if (GUILayout.Button("Enable GUI")) {
                if (guiServiceObject == null) {
                    guiServiceObject = FindObjectOfType<PseudoSimescarGUIService>().gameObject;
                }
                guiServiceObject.SetActive(true);
            }
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Enable PostProcess")) {
                EnablePostProccesing(true);
            }
            if (GUILayout.Button("Disable PostProcess")) {
                EnablePostProccesing(false);
            }
            GUILayout.EndHorizontal();
        }

        /// <summary>
        /// Sets enabled on the one cached PostProcessVolume and on every PostProcessLayer captured
        /// at the last reload. Null entries belong to cameras that have no layer.
        /// </summary>
        void EnablePostProccesing(bool set) {
            ReloadPostProcess();

            if (postVolume != null) {
                postVolume.enabled = set;
            }

            foreach(var postLayer in postLayers) {
                if (postLayer != null) {
                    postLayer.enabled = set;
                }
            }

        }

        void ReloadPostProcess() {
            // Searches only when nothing is cached, so only the first volume found is ever
            // controlled. A destroyed volume compares equal to null and is looked up again.
            if (postVolume == null) {

                postVolume = FindObjectOfType<PostProcessVolume>();
            }

        }

        void PrintCamera(int index) {
            GUILayout.BeginHorizontal();
            // The header row is always drawn. The body that follows appears only when this
            // camera's foldout is open.
            if (GUILayout.Button(camerasFoldouts[index] ? "▼" : "▶", GUILayout.Width(FoldoutSize))) {
                camerasFoldouts[index] = !camerasFoldouts[index];
            }

            GUILayout.Label(BuildCameraName(index));
            // EndHorizontal runs before the early return so that Begin and End calls stay
            // balanced.
            if (!camerasFoldouts[index]) {
                GUILayout.EndHorizontal();
                return;
            }

            // The label shows "<<" while this camera's layers are the ones shown in the companion
            // window.
            if (GUILayout.Button("Layers " + (IsThisCameraLayersOpen(index) ? "<<" : ">>"))) {
                SwapCamera(index);
            }

            GUILayout.EndHorizontal();

            //BODY

            GUILayout.BeginHorizontal();
            allCameras[index].enabled = GUILayout.Toggle(allCameras[index].enabled, "Enabled");
            GUILayout.EndHorizontal();
            
            GUILayout.BeginHorizontal();

            GUILayout.Label($"Display: {allCameras[index].targetDisplay}");
            // The slider returns a float that the cast truncates, so the display is picked from 0
            // to 8. For example, 3.7 becomes display 3.
            allCameras[index].targetDisplay = (int)GUILayout.HorizontalSlider(
                allCameras[index].targetDisplay,
                0, 8);

            GUILayout.Label($"Eyes: {allCameras[index].stereoTargetEye}");
            if (GUILayout.Button("Change Eyes")) {
                // Switches only between Both and None. A camera set to Left or Right is not Both,
                // so it becomes Both.
                allCameras[index].stereoTargetEye = allCameras[index].stereoTargetEye == StereoTargetEyeMask.Both ? StereoTargetEyeMask.None : StereoTargetEyeMask.Both;
            }

            GUILayout.EndHorizontal();
            
            GUILayout.BeginHorizontal();
            allCameras[index].allowHDR = GUILayout.Toggle(allCameras[index].allowHDR, "HDR");
            allCameras[index].useOcclusionCulling = GUILayout.Toggle(allCameras[index].useOcclusionCulling, "Occlusion Culling");
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            var display = allCameras[index].targetDisplay;
            var dActive = false;
            // targetDisplay can exceed the number of connected displays. With one display and
            // targetDisplay 2, no lookup is made and the label shows false.
            if (display < Display.displays.Length) {
                dActive = Display.displays[display].active;
            }
            GUILayout.Label($"Display: {allCameras[index].targetDisplay} - active? {dActive}");
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label($"Field of View: {allCameras[index].fieldOfView:0.00}");
            allCameras[index].fieldOfView = GUILayout.HorizontalSlider(
                allCameras[index].fieldOfView,
                1, 179);
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label($"ClipPlanes: Near: {allCameras[index].nearClipPlane} Far: {allCameras[index].farClipPlane}");
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label("Near: ");
            // The box is redrawn from the stored float every frame, so text that doesn't parse is
            // dropped and the previous value is shown again.
            nearClipPlane[index] = ParseOrKeep(GUILayout.TextArea(nearClipPlane[index].ToString()), nearClipPlane[index]);
            GUILayout.Label("Far: ");
            farClipPlane[index] = ParseOrKeep(GUILayout.TextArea(farClipPlane[index].ToString()), farClipPlane[index]);
            // Both planes are written together, and only on this press.
            if (GUILayout.Button("Set", GUILayout.Width(SetSize))) {
                allCameras[index].nearClipPlane = nearClipPlane[index];
                allCameras[index].farClipPlane = farClipPlane[index];
            }
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label($"Render to Texture: {allCameras[index].targetTexture != null}");
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label("Experimental");
            GUILayout.Label($"ClipPlanes: Near: {allCameras[index].nearClipPlane} Far: {allCameras[index].farClipPlane}");
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label("Near: ");
            expNearClipPlane[index] = ParseOrKeep(GUILayout.TextArea(expNearClipPlane[index].ToString()), expNearClipPlane[index]);
            GUILayout.Label("Far: ");
            expFarClipPlane[index] = ParseOrKeep(GUILayout.TextArea(expFarClipPlane[index].ToString()), expFarClipPlane[index]);
            GUILayout.Label("Fov: ");
            expFov[index] = ParseOrKeep(GUILayout.TextArea(expFov[index].ToString()), expFov[index]);
            GUILayout.Label("Aspect: ");
            expAspect[index] = ParseOrKeep(GUILayout.TextArea(expAspect[index].ToString()), expAspect[index]);
            if (GUILayout.Button("Set", GUILayout.Width(SetSize))) {
                // Assigning projectionMatrix replaces the projection Unity builds from fieldOfView
                // and the clip planes. Later edits to those in the rows above no longer shape the
                // projection until it is reset.
                allCameras[index].projectionMatrix = Matrix4x4.Perspective(expFov[index], expAspect[index], expNearClipPlane[index], expFarClipPlane[index]);
            }
            GUILayout.EndHorizontal();

            // Cameras without a PostProcessLayer get no antialiasing row. The return comes after
            // EndHorizontal, so the layout stays balanced.
            if (postLayers[index] == null) {
                return;
            }

            GUILayout.BeginHorizontal();
            GUILayout.Label("Antialiasing: ");
            postLayers[index].antialiasingMode = (PostProcessLayer.Antialiasing)GUILayout.Toolbar((int)postLayers[index].antialiasingMode, antialiasingNames);
            GUILayout.EndHorizontal();
        }

        /// <summary>
        /// float.TryParse uses the current culture. For example, "abc" with current 0.3 returns
        /// 0.3, and "12.5" returns 12.5 where the decimal separator is '.'.
        /// </summary>
        float ParseOrKeep(string text, float current) {
            float value;
            return float.TryParse(text, out value) ? value : current;
        }

        /// <summary>
        /// Only disables the cameras and leaves the arrays untouched. Camera.allCameras lists only
        /// enabled cameras, so a reload after this returns an empty list.
        /// </summary>
        void DisableCameras() {
            for(int i = 0; i < allCameras.Length; i++) {
                if(allCameras[i] != null) {
                    allCameras[i].enabled = false;
                }
            }
        }

        void ReloadCameras() {
            //first close layers (if opened)
            CloseLayersWindow();

            allCameras = Camera.allCameras;
            camerasFoldouts = new bool[allCameras.Length];
            nearClipPlane = new float[allCameras.Length];
            farClipPlane = new float[allCameras.Length];
            expNearClipPlane = new float[allCameras.Length];
            expFarClipPlane = new float[allCameras.Length];
            expFov = new float[allCameras.Length];
            expAspect = new float[allCameras.Length];
            postLayers = new PostProcessLayer[allCameras.Length];

            // Every array was just allocated with allCameras.Length, so one loop fills them all.
            // The foldouts start closed and the inputs start at the camera's current values.
            for (int i = 0; i < camerasFoldouts.Length; i++) {
                camerasFoldouts[i] = false;
                nearClipPlane[i] = allCameras[i].nearClipPlane;
                farClipPlane[i] = allCameras[i].farClipPlane;

                expNearClipPlane[i] = allCameras[i].nearClipPlane;
                expFarClipPlane[i] = allCameras[i].farClipPlane;
                expFov[i] = allCameras[i].fieldOfView;
                expAspect[i] = allCameras[i].aspect;

                postLayers[i] = allCameras[i].GetComponent<PostProcessLayer>();
            }
        }

        bool IsThisCameraLayersOpen(int index) {
            return allCameras[index] == cameraLayersInUse;
        }

        /// <summary>
        /// Produces "Parent.Camera", or ".Camera" when the camera has no parent transform.
        /// </summary>
        string BuildCameraName(int index) {
            Transform parentCamera = allCameras[index].gameObject.transform.parent;
            return $"{(parentCamera != null ? parentCamera.name : string.Empty)}.{allCameras[index].name}";
        }

        /// <summary>
        /// Acts as a toggle. Pressing the open camera again closes the view, and choosing another
        /// camera replaces the current one.
        /// </summary>
        void SwapCamera(int index) {
            if (IsThisCameraLayersOpen(index)) {
                CloseLayersWindow();
                return;
            }
            
            cameraLayersInUse = allCameras[index];
            layersWindow.SetCamera(cameraLayersInUse);
        }

        void CloseLayersWindow() {
            cameraLayersInUse = null;
            layersWindow.SetCamera(null);
        }

        /// <summary>
        /// Drops references to the camera arrays and the open camera when Unity destroys the
        /// component.
        /// </summary>
        void OnDestroy() {
            allCameras = null;
            camerasFoldouts = null;
            nearClipPlane = null;
            farClipPlane = null;
            cameraLayersInUse = null;
        }
    }
}
