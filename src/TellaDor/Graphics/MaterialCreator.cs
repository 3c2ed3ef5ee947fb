/*
 * Pushes a MaterialDescriptor's settings into its renderer's MaterialPropertyBlock.
 * InitializeCreator runs once per descriptor and then calls SetProperties. SetProperties reads the
 * renderer's current block into a single static block, picks a random color index in Simulation or
 * Editor mode when RandomColor is on, and writes the channel flags, the mask colors, and the
 * tiling and offset. It then applies the block to the renderer. The mode and the block are static,
 * so every descriptor shares them.
 */
using System.Linq;
using UnityEngine;

namespace TellaDor.Graphics
{
    /// <summary>
    /// This class its the connection between Descriptos and Material.
    /// This class has an method to update descriptos and update propertyBlock.
    /// Also updates the tiling and offset of the color mask.
    /// </summary>
    public class MaterialCreator : DescriptorCreators<MaterialDescriptor, MaterialCreator>, IDescriptorCreators
    {
        private static TellaDor.SimulatorModes.Mode _mode;

        /// <summary>
        /// Method to initialize MaterialDescriptor and change values.
        /// </summary>
        /// <param name="mode">Simulation or Editor</param>
        public override void InitializeCreator(TellaDor.SimulatorModes.Mode mode)
        {
            // If either the creator or the descriptor is already marked, it logs a warning that
            // the descriptor is already initialized and returns, so its properties are never
            // applied twice.
            if (_initialized || Descriptor.IsInitialized)
            {
                Debug.LogWarning(string.Format("El descriptor {0} de {1} se está intentando inicializar y ya está inicializado", Descriptor, Descriptor.gameObject));
                return;
            }

            _initialized = true;
            Descriptor.IsInitialized = true;

            SetProperties(Descriptor, mode);
        }

        public bool Validate { get; set; }
        public static void SetProperties(MaterialDescriptor descriptor, TellaDor.SimulatorModes.Mode mode)
        {
            // SetColor reads this static field, so it has to be set before SetColor runs.
            _mode = mode;
            // The block is shared across descriptors. It is cleared and then refilled from this
            // renderer, so values from the previous descriptor do not carry over and the
            // renderer's other properties are kept.
            _block.Clear();
            // GetRenderer looks up and caches the renderer when none is set yet, which is what
            // lets the Renderer property be used when the block is written back.
            descriptor.GetRenderer().GetPropertyBlock(_block);

            SetColor(descriptor, _block);
            SetOffset(descriptor, _block);

            descriptor.Renderer.SetPropertyBlock(_block); //Method to Set MaterialPropertyBlock and apply the values in shader.
        }
        private static void SetColor(MaterialDescriptor descriptor, MaterialPropertyBlock block)
        {
            // A random color is picked only in these two modes; in any other mode the stored
            // BlockColorElement is used.
            if (_mode == TellaDor.SimulatorModes.Mode.Simulation || _mode == TellaDor.SimulatorModes.Mode.Editor)
            {
                if (descriptor.RandomColor)
                {
                    SetRandomColor(descriptor);

                }
            }

            SetEnabledVariables(descriptor, block);
            SetChannels(descriptor, block);
        }
        private static void SetRandomColor(MaterialDescriptor descriptor)
        {
            // The index is drawn from the color count of the first enabled channel, checked in the
            // order R, G, B, A, and then used by every channel. Random.Range with integers
            // excludes the maximum, so a count of 3 gives 0, 1 or 2.
            if (descriptor.RChannel.ChannelEnabled)
            {
                descriptor.BlockColorElement = Random.Range(0, descriptor.RChannel.ColorMask.Count);
            }
            else if (descriptor.GChannel.ChannelEnabled)
            {
                descriptor.BlockColorElement = Random.Range(0, descriptor.GChannel.ColorMask.Count);
            }
            else if (descriptor.BChannel.ChannelEnabled)
            {
                descriptor.BlockColorElement = Random.Range(0, descriptor.BChannel.ColorMask.Count);
            }
            else if (descriptor.AChannel.ChannelEnabled)
            {
                descriptor.BlockColorElement = Random.Range(0, descriptor.AChannel.ColorMask.Count);
            }
        }
        private static void SetEnabledVariables(MaterialDescriptor descriptor, MaterialPropertyBlock block)
        {
            // The shader receives each enabled flag as a float: 1 when the channel is enabled, 0
            // when it is not.
            block.SetFloat("_ChannelR", descriptor.RChannel.ChannelEnabled ? 1 : 0);
            block.SetFloat("_ChannelG", descriptor.GChannel.ChannelEnabled ? 1 : 0);
            block.SetFloat("_ChannelB", descriptor.BChannel.ChannelEnabled ? 1 : 0);
            block.SetFloat("_ChannelA", descriptor.AChannel.ChannelEnabled ? 1 : 0);
        }
        private static void SetChannels(MaterialDescriptor descriptor, MaterialPropertyBlock block)
        {
            // A channel with no colors is skipped. If the index is past the end of the list, color
            // 0 is used instead: with BlockColorElement 2 and two colors, _ColorMask0 gets
            // ColorMask[0].
            if (descriptor.RChannel.ChannelEnabled && descriptor.RChannel.ColorMask.Any())
            {
                block.SetColor("_ColorMask0", descriptor.RChannel.ColorMask[descriptor.RChannel.ColorMask.Count > descriptor.BlockColorElement ? descriptor.BlockColorElement : 0]);
            }
            if (descriptor.GChannel.ChannelEnabled && descriptor.GChannel.ColorMask.Any())
            {
                block.SetColor("_ColorMask1", descriptor.GChannel.ColorMask[descriptor.GChannel.ColorMask.Count > descriptor.BlockColorElement ? descriptor.BlockColorElement : 0]);
            }
            if (descriptor.BChannel.ChannelEnabled && descriptor.BChannel.ColorMask.Any())
            {
                block.SetColor("_ColorMask2", descriptor.BChannel.ColorMask[descriptor.BChannel.ColorMask.Count > descriptor.BlockColorElement ? descriptor.BlockColorElement : 0]);
            }
            if (descriptor.AChannel.ChannelEnabled && descriptor.AChannel.ColorMask.Any())
            {
                block.SetColor("_ColorMask3", descriptor.AChannel.ColorMask[descriptor.AChannel.ColorMask.Count > descriptor.BlockColorElement ? descriptor.BlockColorElement : 0]);
            }
        }
        private static void SetOffset(MaterialDescriptor descriptor, MaterialPropertyBlock block)
        {
            // The Vector2 values widen to Vector4 with z and w set to 0.
            block.SetVector("_TilingCM", descriptor.TilingColorMask);
            block.SetVector("_OffsetCM", descriptor.OffsetColorMask);
        }

        /// <summary>
        /// This one block is reused for every call in place of a new block per descriptor.
        /// </summary>
        private static MaterialPropertyBlock _block = new MaterialPropertyBlock();
    }
}
