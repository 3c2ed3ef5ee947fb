using UnityEngine;

namespace FENVENIA.TreeSystem
{
    public class SphereCullingController : MonoBehaviour
    {
        /// <summary>
        /// GameObjects con los renderers de las instancias que queremos
        /// desactivar al salir de la esfera
        /// </summary>
        public GameObject objectsRoot;

        /// <summary>
        /// Radio de la esfera que veremos con el gizmo
        /// </summary>
        public float Radius;

        /// <summary>
        /// Indice de esta esfera en la lista de esferas a trackear
        /// </summary>
        public int index;

        /// <summary>
        /// Booleano para definir si se debe pintar el gizmo de debug
        /// </summary>
        public bool drawGizmo = false;

        private bool checking = false;
        private bool cleared = false;
        private bool forced = false;
        private bool occluded = false;

        /// <summary>
        /// Number of culling groups currently reporting this sphere as visible.
        /// </summary>
        private int nCameras = 0;

        /// <summary>
        /// Funcion para activar o desactivar el gameobject
        /// teniendo en cuenta las camaras que apuntan al mismo
        /// y la oclusion que le detectan
        /// </summary>
        public void SetActive(bool set)
        {
            if (set)
            {
                nCameras++;
            }
            else
            {
                nCameras--;
            }

            SetActive();
        }

        /// <summary>
        /// Función para activar o desactivar el gameobject
        /// se usa por defecto
        /// </summary>
        public void SetActive()
        {
            if (ObjectUtil.IsNull(objectsRoot))
            {
                return;
            }
            // drawGizmo mirrors ShouldBeActive. A null root returns early and leaves drawGizmo
            // unchanged.
            drawGizmo = ShouldBeActive();
            objectsRoot.SetActive(ShouldRender());
        }

        /// <summary>
        /// Función para determinar si el gameobject está
        /// ocluido
        /// </summary>
        public void SetOccluded(bool set)
        {
            occluded = set;
            SetActive();
        }

        /// <summary>
        /// Función que determina si se debe pintar o no
        /// teniendo en cuenta si está ocluido y si está limpio
        /// </summary>
        private bool ShouldRender()
        {
            // Renders when (nCameras > 0 and not occluded), or when cleared or forced.
            if (nCameras <= 0 || occluded)
            {
                if (!cleared)
                {
                    return forced;
                }
            }
            return true;
        }

        /// <summary>
        /// Función que determina si debe de estar activo el objeto
        /// teniendo en cuenta los criterios de forzado y limpieza, asi 
        /// como el numero de camaras que tiene que pintar
        /// </summary>
        private bool ShouldBeActive()
        {
            // Ignores occlusion, so occluded spheres keep requesting rechecks while a camera holds
            // them.
            return nCameras > 0 || cleared || forced;
        }

        /// <summary>
        /// Función para pedir una comprobación de visibilidad
        /// </summary>
        private void FixedUpdate()
        {
            // checking blocks re-requests until TreeSystemController calls Checked after
            // processing this sphere.
            if (!checking && ShouldBeActive())
            {
                TreeSystemController.instance.RequestVisibility(this);
                checking = true;
            }
        }

        public void Init()
        {
            // Resets cleared but keeps the camera count.
            cleared = false;
            SetActive();
        }

        public void Clear()
        {
            nCameras = 0;
            // A cleared sphere keeps rendering until Init resets it.
            cleared = true;
            SetActive();
        }

        public void ForceActive(bool b)
        {
            // The argument is ignored. Only ReleaseForce removes the force.
            forced = true;
            SetActive();
        }

        public void ReleaseForce(bool b)
        {
            forced = false;
            SetActive();
        }

        public void Checking()
        {
            checking = true;
        }

        public void Checked()
        {
            checking = false;
        }
    }
}
