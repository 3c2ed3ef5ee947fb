/*
 * Applies an OffsetTextureDescriptor's offset to four texture scale-offset properties through a
 * MaterialPropertyBlock that all descriptors share. InitializeCreator runs once per descriptor and
 * then calls SetProperties, which reads the renderer's current block, sets the offset, and writes
 * the block back.
 */
using UnityEngine;

namespace TellaDor.Graphics
{
    public class OffsetTextureCreator : DescriptorCreators<OffsetTextureDescriptor, OffsetTextureCreator>, IDescriptorCreators
    {
        /// <summary>
        /// Tiling stays at (1,1). Only z and w, the offset, are overwritten for each descriptor.
        /// </summary>
        private static Vector4 _tilingOffset = new Vector4(1, 1, 0, 0);
        private static MaterialPropertyBlock _block = new MaterialPropertyBlock();

        public bool Validate { get; set; }

        public override void InitializeCreator(TellaDor.SimulatorModes.Mode mode) 
        {
            // If either the creator or the descriptor is already marked, it logs a warning and
            // returns without applying anything again.
            if (_initialized || Descriptor.IsInitialized)
            {
                Debug.LogWarning(string.Format("El descriptor {0} de {1} se está intentando inicializar y ya está inicializado", Descriptor, Descriptor.gameObject));
                return;
            }

            _initialized = true;
            Descriptor.IsInitialized = true;

            SetProperties(Descriptor, mode); 
        }

        public static void SetProperties(OffsetTextureDescriptor descriptor, TellaDor.SimulatorModes.Mode mode) 
        {
            // The block is cleared and then reloaded from this renderer, so nothing from the
            // previous descriptor remains.
            _block.Clear(); 
            descriptor.GetRenderer().GetPropertyBlock(_block);

            SetOffset(descriptor, _block);

            descriptor.Renderer.SetPropertyBlock(_block); 
        }
        private static void SetOffset(OffsetTextureDescriptor descriptor, MaterialPropertyBlock block)
        {
            // An offset of (0.5, 0.25) gives (1, 1, 0.5, 0.25). In an _ST vector, xy is the tiling
            // and zw is the offset.
            _tilingOffset.z = descriptor.OffsetColorMask.x;
            _tilingOffset.w = descriptor.OffsetColorMask.y;

            block.SetVector("_BaseColorMap_ST", _tilingOffset);
            block.SetVector("_MAOHSMap_ST", _tilingOffset);
            block.SetVector("_NormalMap_ST", _tilingOffset);
            block.SetVector("_EmissionMap_ST", _tilingOffset);
        }
    }
}
