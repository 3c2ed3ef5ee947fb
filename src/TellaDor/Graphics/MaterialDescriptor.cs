/*
 * Inspector data for a colour-mask material, which MaterialCreator reads. There are four channels,
 * each with an enabled flag and a list of mask colours. One colour index is shared by all
 * channels, and a flag allows that index to be picked at random. There are also the mask tiling
 * and offset, and a cached renderer found among the children when none is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Graphics
{
    /// <summary>
    /// Manager all Inspector parameters of a Model. Be able to access to every model´s renderer.
    /// </summary>
    public class MaterialDescriptor : BaseDescriptor
    {    
    /// <summary>
    /// One color channel. Its color list is created in the constructor, so ColorMask starts out
    /// empty rather than null.
    /// </summary>
    [Serializable]
    public class MaterialDescriptorChannel
        {
            [SerializeField]
            private bool _channelEnabled;

            /// <summary>
            /// These two fields stay serialized but are hidden in the Inspector and marked
            /// obsolete.
            /// </summary>
            [SerializeField, UnityEngine.HideInInspector]
	        [Obsolete]
            public bool _randomColorObsolete;

            [SerializeField, UnityEngine.HideInInspector]
	        [Obsolete]
            public int _blockColorElementObsolete;

            [SerializeField]
            private List<Color> _colorMask;

            public bool ChannelEnabled
            {
                get { return _channelEnabled; }
                set { _channelEnabled = value; }
            }

            public List<Color> ColorMask
            {
                get { return _colorMask; }
                set { _colorMask = value; }
            }

            ~MaterialDescriptorChannel()
            {
                _colorMask.Clear();
                _colorMask = null;
            }

            public MaterialDescriptorChannel()
            {
                // MaterialCreator calls Any() on this list, so it must not be null.
                _colorMask = new List<Color>();
            }
        }

        #region Public Variables

        [SerializeField]
        private MaterialDescriptorChannel _rChannel = new MaterialDescriptorChannel();
        public MaterialDescriptorChannel RChannel
        {
            get { return _rChannel; }
        }
        
        [SerializeField]
        private MaterialDescriptorChannel _gChannel = new MaterialDescriptorChannel();
        public MaterialDescriptorChannel GChannel
        {
            get { return _gChannel; }
        }
        
        [SerializeField]
        private MaterialDescriptorChannel _bChannel = new MaterialDescriptorChannel();
        public MaterialDescriptorChannel BChannel
        {
            get { return _bChannel; }
        }

        [SerializeField]
        private MaterialDescriptorChannel _aChannel = new MaterialDescriptorChannel();
        public MaterialDescriptorChannel AChannel
        {
            get { return _aChannel; }
        }

        [HideInInspector]
        [SerializeField]
        private bool _randomColor;
        /// <summary>
        /// MaterialCreator picks a random BlockColorElement only when this is true and the mode is
        /// Simulation or Editor.
        /// </summary>
        public bool RandomColor
        {
            get
            {
                return _randomColor;
            }

            set
            {
                _randomColor = value;
            }
        }

        [HideInInspector]
        [SerializeField]
        private int _blockColorElement;
        /// <summary>
        /// Index into each enabled channel's ColorMask. MaterialCreator falls back to index 0 for a
        /// channel whose list is too short.
        /// </summary>
        public int BlockColorElement
        {
            get { return _blockColorElement; }
            set { _blockColorElement = value; }
        }
        #endregion

        #region Private variables

        [HideInInspector]
        [SerializeField]
        private Vector2 _tilingColorMask = new Vector2(1, 1);
        public Vector2 TilingColorMask
        {
            get { return _tilingColorMask; }
            set { _tilingColorMask = value; }
        }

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
        /// Unity calls this when the component is added or reset in the editor, so a renderer gets
        /// cached from the start.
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
            // The search runs only while no renderer is cached. GetComponentInChildren also checks
            // this object itself and returns the first match.
            if(Renderer == null)
            _renderer = GetComponentInChildren<Renderer>();

            return Renderer;
        }
        

        /// <summary>
        /// Validation method to assign a renderer
        /// </summary>
        public override bool ValidateDescriptor()
        {
            // This checks the cached field without calling GetRenderer, so the check fails until a
            // renderer has been cached.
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
