/*
 * Describes the cargo panel for loader, dumper and backhoe loader vehicles. Each vehicle kind has
 * its own serializable struct holding a cargo percentage and the tons unloaded at each
 * destination. The Vehicle enum field names which kind the panel is for.
 */
using TellaDor.Vehicle;
using System;
using UnityEngine;
using UnityEngine.UI;
using static TellaDor.HUD.AbstractHComponentDescriptor;

namespace TellaDor.HUD
{
    public class HDES_IG_LoadPanel : AbstractHComponentDescriptor
    {
        /// <summary>
        /// IsLoader is the first member and so has the value 0, which means a Vehicle field that is
        /// never set reads IsLoader.
        /// </summary>
        public enum VehicleType
        {
            IsLoader,
            IsDumper,
            IsBackhoeLoader
        }
        public VehicleType Vehicle;

        /// <summary>
        /// These are structs, so they are copied on assignment: editing a local copy of a panel
        /// field leaves the component's own field unchanged.
        /// </summary>
        [Serializable]
        public struct LoaderIGPanel
        {
            public Percent LoaderCargoPercent;
            public TonsCargo SandUnloadedOnDumper;
            public TonsCargo RocksUnloadedOnDumper;
            public TonsCargo SandUnloadedOnGround;
            public TonsCargo RocksUnloadedOnGround;
        }
        public LoaderIGPanel LoaderInGamePanel;

        [Serializable]
        public struct DumperIGPanel
        {
            public Percent DumperCargoPercent;
            public TonsCargo MaterialUnloadedOnCrusher;
        }
        public DumperIGPanel DumperInGamePanel;

        [Serializable]
        public struct BackhoeLoaderIGPanel
        {
            public Percent BackhoeLoaderCargoPercent;
            public TonsCargo SandUnloadedOnDumper;
            public TonsCargo SandUnloadedOnGround;
        }
        public BackhoeLoaderIGPanel BackhoeLoaderInGamePanel;
    }
}
