using TellaDor.Services;
using System;
using UnityEngine;

namespace FENVENIA.DeformableSurfaceCulling
{
    /// <summary>
    /// A culling sphere of the snow system: while the cameras that SnowSystemController tracks see it (and it is not
    /// occluded), the DeformableSurface prefab named assetName is loaded from the bundles and instantiated under it;
    /// when they stop seeing it, the surface is destroyed.
    /// </summary>
    public class SphereCullingFromBundleController : MonoBehaviour
    {
        /// <summary>
        /// Nombre del asset (prefab con el DeformableSurface) a cargar de los bundles
        /// </summary>
        public string assetName;

        /// <summary>
        /// Radio de la esfera
        /// </summary>
        public float Radius;

        /// <summary>
        /// Indice de esta esfera en la lista de esferas a trackear
        /// </summary>
        public int index;

        /// <summary>
        /// Camaras principales, retrovisores y camaras adicionales que ven la esfera
        /// </summary>
        [HideInInspector] public int nHoldingCameras;
        [HideInInspector] public int nHoldingRearview;
        [HideInInspector] public int nHoldingCamerasAdditional;

        public event Action<DeformableSurface> OnSpawn;
        public event Action<DeformableSurface> OnDestroy;

        private IBundleService bundleService;
        private DeformableSurface surface;

        private bool loading = false;
        private bool cleared = false;
        private bool occluded = false;
        private bool mainActive = false;
        private bool forced = false;
        private bool additionalActive = false;

        public void SetBundle(IBundleService bundleService)
        {
            this.bundleService = bundleService;
        }

        /// <summary>
        /// Activa o desactiva la superficie segun las camaras que la ven y la oclusion
        /// </summary>
        public void SetActive()
        {
            if (ShouldRender())
            {
                Spawn();
            }
            else
            {
                Despawn();
            }
        }

        public void SetActive(bool set)
        {
            mainActive = set;
            SetActive();
        }

        public void ForceActive(bool b)
        {
            forced = b;
            SetActive();
        }

        public void SetActiveAdditional(bool b)
        {
            additionalActive = b;
            SetActive();
        }

        public void SetOccluded(bool set)
        {
            occluded = set;
            SetActive();
        }

        public void Init()
        {
            cleared = false;
            SetActive();
        }

        public void Clear()
        {
            nHoldingCameras = 0;
            nHoldingRearview = 0;
            nHoldingCamerasAdditional = 0;
            cleared = true;
            SetActive();
        }

        public void ResetCameras()
        {
            nHoldingCameras = 0;
            SetActive();
        }

        /// <summary>
        /// Los retrovisores miran hacia atras: no se tiene en cuenta la oclusion para ellos
        /// </summary>
        private bool ShouldRender()
        {
            if (cleared)
            {
                return false;
            }

            return (mainActive && nHoldingCameras > 0 && !occluded) ||
                   (forced && nHoldingRearview > 0) ||
                   (additionalActive && nHoldingCamerasAdditional > 0 && !occluded);
        }

        private bool ShouldBeActive()
        {
            return !cleared && (nHoldingCameras > 0 || nHoldingRearview > 0 || nHoldingCamerasAdditional > 0);
        }

        /// <summary>
        /// Pide una comprobacion de oclusion mientras alguna camara vea la esfera
        /// </summary>
        private void FixedUpdate()
        {
            if (ShouldBeActive() && ObjectUtil.IsNotNull(SnowSystemController.instance))
            {
                SnowSystemController.instance.RequestVisibility(this);
            }
        }

        private void Spawn()
        {
            if (ObjectUtil.IsNotNull(surface) || loading || ObjectUtil.IsNull(bundleService))
            {
                return;
            }

            loading = true;
            bundleService.LoadAsset(assetName, OnAssetLoaded);
        }

        private void OnAssetLoaded(UnityEngine.Object asset)
        {
            loading = false;

            GameObject prefab = asset as GameObject;
            if (this == null || ObjectUtil.IsNull(prefab))
            {
                Debug.LogWarning("[SnowSystem] Deformable surface " + assetName + " not loaded");
                return;
            }

            if (!ShouldRender() || ObjectUtil.IsNotNull(surface))
            {
                return;
            }

            GameObject instance = Instantiate(prefab, transform);
            surface = instance.GetComponent<DeformableSurface>();

            if (OnSpawn != null)
            {
                OnSpawn(surface);
            }
        }

        private void Despawn()
        {
            if (ObjectUtil.IsNull(surface))
            {
                return;
            }

            if (OnDestroy != null)
            {
                OnDestroy(surface);
            }

            Destroy(surface.gameObject);
            surface = null;
        }
    }
}
