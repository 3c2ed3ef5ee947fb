/*
 * Base for scene markers that say which dynamic object prefab to spawn and where. Subclasses name
 * their prefab through `PrefabName`. The dynamic objects manager reads that name, spawns the
 * prefab at the marker's transform, and hides the marker's icon. The constants are prefab and
 * placeholder names that subclasses can return. In the editor, the marker draws a short vertical
 * line so it can be found in the scene.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Tellador.DynamicObject.Descriptors
{
    public abstract class BaseDynamicObjectDescriptor : MonoBehaviour
    {


        /// ///////////////////////////////////////
        /// /// Static values
        public const string PALLET_SPLIT_8BOXES_NAME = "Pallet Of Packages (Splitted) 8 Boxes";

        public const string PALLET_NORMAL_BARRELS_NAME = "Pallet Of Barrels (Normal Weight)";

        public const string PALLET_HEAVY_BARRELS_NAME = "Pallet Of Barrels (Heavy Weight)";

        public const string PALLET_NORMAL_MERGEDBOXES_NAME = "Pallet Of Packages (Merged) (Normal Weight)";

        public const string PALLET_NORMAL_MERGEDBOXES_WRAPPED_NAME = "Pallet Of Packages (Merged) (Normal Weight) Wrapped";

        public const string PALLET_HEAVY_MERGEDBOXES_NAME = "Pallet Of Packages (Merged) (Heavy Weight)";

        public const string PALLET_HEAVY_MERGEDBOXES_WRAPPED_NAME = "Pallet Of Packages (Merged) (Heavy Weight) Wrapped";

        public const string PALLET_TALL_WRAPPED_NAME = "Pallet Of Packages Tall (Merged) (Heavy Weight) Wrapped";

        public const string PALLET_TALL_NAME = "Pallet Of Packages_Tall (Merged)";

        public const string PALLET_TUBES_NAME = "Pallet Of Tubes";

        public const string PALLET_REEL_NAME = "Reel_Pallet_PF";

        public const string PALLETAGX_NAME = "Pallet Empty AGX";

        public const string CONEAGX_NAME = "ConeAGX_PF";

        public const string POSTAGX_NAME = "Post_AGX";

        public const string PALLET_SPLIT_8BOXES_NAME_TM = "Pallet Of Packages (Splitted) 8 Boxes_TM";

        public const string PALLET_NORMAL_BARRELS_NAME_TM = "Pallet Of Barrels (Normal Weight)_TM";

        public const string PALLET_HEAVY_BARRELS_NAME_TM = "Pallet Of Barrels (Heavy Weight)_TM";

        public const string PALLET_NORMAL_MERGEDBOXES_NAME_TM = "Pallet Of Packages (Merged) (Normal Weight)_TM";

        public const string PALLET_NORMAL_MERGEDBOXES_WRAPPED_NAME_TM = "Pallet Of Packages (Merged) (Normal Weight)_TM";

        public const string PALLET_HEAVY_MERGEDBOXES_NAME_TM = "Pallet Of Packages (Merged) (Heavy Weight)_TM";

        public const string PALLET_HEAVY_MERGEDBOXES_WRAPPED_NAME_TM = "Pallet Of Packages (Merged) (Heavy Weight)_TM";

        public const string PALLET_TALL_WRAPPED_NAME_TM = "Pallet Of Packages Tall (Merged) (Heavy Weight) Wrapped_TM";

        public const string PALLET_TALL_NAME_TM = "Pallet Of Packages Tall (Merged) (Heavy Weight) Wrapped_TM";

        public const string PALLET_TUBES_NAME_TM = "Pallet Of Tubes_TM";

        public const string PALLET_REEL_NAME_TM = "Reel_Pallet_PF_TM";

        public const string PALLETAGX_NAME_TM = "Pallet Empty AGX_TM";

        public const string CONEAGX_NAME_TM = "Cone_PF";

        public const string POSTAGX_NAME_TM = "SMB_Exercise_PF_TM";

        /// <summary>
        /// The gizmo line runs from one unit above the marker down to its position.
        /// </summary>
        private static readonly Vector3 _offSet = new Vector3(0f, 1f, 0f);

        /// ///////////////////////////////////////////
        /// ///////////////////////////////////////////
        /// ///// Unity Editor inspector properties
        [SerializeField]
        private Image image;

        /// ///////////////////////////////////////////
        /// ///////////////////////////////////////////
        /// ///// Overridable properties
        public virtual string PrefabName
        {
            // An empty name matches no prefab, so the manager drops a descriptor that does not
            // override this.
            get { return string.Empty; }
        }
        public virtual string TMPlaceholderName
        {
            // Defaults to the empty-pallet placeholder.
            get { return PALLETAGX_NAME_TM; }
        }



        /// ///////////////////////////////////////////
        /// ///////////////////////////////////////////
        /// ///// Methods

        private void OnDrawGizmos()
        {
            // Gray when unselected; `OnDrawGizmosSelected` draws the same line in green.
            Gizmos.color = Color.gray;
            Gizmos.DrawLine(this.transform.position + _offSet, this.transform.position);
        }

        private void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.green;
            Gizmos.DrawLine(this.transform.position + _offSet, this.transform.position);
        }

        public void IconVisibility(bool activate)
        {
            // Requires the `image` reference to be assigned in the inspector. The manager hides
            // the icon once the object is spawned, or when no prefab is found.
            image.gameObject.SetActive(activate);
        }
    }

}
