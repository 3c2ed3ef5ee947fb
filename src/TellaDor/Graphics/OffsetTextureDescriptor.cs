/*
 * Holds a texture offset and a cached renderer for OffsetTextureCreator. When no renderer has been
 * assigned, one is found among the children. Validation fails until a renderer is cached.
 */
using UnityEngine;
using TellaDor.Graphics;

namespace TellaDor.Graphics
{
    public class OffsetTextureDescriptor : BaseDescriptor
    {
        #region Private variables

        [HideInInspector]
        [SerializeField]
        private Vector2 _offsetColorMask = new Vector2(0, 0);
        public Vector2 OffsetColorMask
        {
            get { return _offsetColorMask; }
            set { _offsetColorMask = value; }
        }

        [SerializeField, HideInInspector]
        private Renderer _renderer;
        public Renderer Renderer
        {
            get { return _renderer; }
            set { _renderer = value; }
        }
        #endregion

        /// <summary>
        /// Unity calls this when the component is added or reset in the editor, which caches a
        /// renderer right away.
        /// </summary>
        void Reset() 
        {
            GetRenderer();
        }


        /// <summary>
        /// Method to Get Renderer from child.
        /// </summary>
        public Renderer GetRenderer()
        {
            // The lookup runs only when no renderer is cached. It checks this object before its
            // children.
            if(Renderer == null)
            _renderer = GetComponentInChildren<Renderer>();

            return Renderer;
        }


        /// <summary>
        /// Validation method to assign a renderer
        /// </summary>
        public override bool ValidateDescriptor()
        {
            // This reads the field directly, so it fails until a renderer has been cached.
            if (ObjectUtil.IsNull(_renderer))
            {
                ValidateMsg = "There is no renderer attached to ColorMaskDescriptor. Please fill";
                return false;
            }
            return base.ValidateDescriptor();
        }

        void OnDestroy() {
        }
    }
}
