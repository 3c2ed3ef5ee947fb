/*
 * Maps each recorder id found in a replay file to the player component type that plays its data
 * back, and names the marker that ends a file. The static constructor builds the table once,
 * before the class is first used, and GetPlayerForRecorder is a plain lookup into it. For example,
 * data from the recorder whose ID is RecorderID.WHEELS is played by ReplayWheelsPivotPlayer, and
 * data for RecorderID.WIPERS by ReplayWipersPlayer.
 */
using System;
using System.Collections.Generic;
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay
{
    public static class ReplayCompatibility
    {
        /// <summary>
        /// Filled once and only read afterwards, with exactly one player type per recorder id.
        /// </summary>
        private static Dictionary<RecorderID, Type> idToPlayer;

        /// <summary>
        /// Matches the string RecordService writes after the last controller's data.
        /// </summary>
        public const string EndOfFile = "@EF";
        static ReplayCompatibility()
        {
            Init();
        }

        /// <summary>
        /// A new recorder id needs an entry here, or GetPlayerForRecorder throws for files that
        /// contain it. The initializer uses Add, so listing an id twice makes the static
        /// constructor throw, which appears as a TypeInitializationException on first use of the
        /// class.
        /// </summary>
        private static void Init()
        {
            idToPlayer = new Dictionary<RecorderID, Type>()
            {
                {RecorderID.TRANSFORM    , typeof(ReplayTransformPlayer)},
                {RecorderID.CAMERAPIVOT  , typeof(ReplayCameraPivotPlayer)},
                {RecorderID.UVWHEEL      , typeof(ReplayUserVehicleWheelPlayer)},
                {RecorderID.UVWIPERS     , typeof(ReplayUserVehicleWipersPlayer)},
                {RecorderID.UVGLASS      , typeof(ReplayUserVehicleGlassPlayer)},
                {RecorderID.UVBELLOW     , typeof(ReplayUserVehicleBellowPlayer)},
                {RecorderID.UVDOOR       , typeof(ReplayUserVehicleDoorPlayer)},
                {RecorderID.UVLIGHT      , typeof(ReplayUserVehicleLightsPlayer)},
                {RecorderID.UVOPTGO      , typeof(ReplayUserVehicleOptionalGoPlayer)},
                {RecorderID.PEDANIM      , typeof(ReplayPedestrianAnimationPlayer)},
                {RecorderID.BICYANIM     , typeof(ReplayCyclistAnimationPlayer)},
                {RecorderID.MATERIALS    , typeof(ReplayMaterialPlayer)},
                {RecorderID.TVEHLIGHT    , typeof(ReplayTrafficVehicleLightsPlayer)},
                {RecorderID.TVEHWHEEL    , typeof(ReplayTrafficVehicleWheelsPlayer)},
                {RecorderID.TVEHPART     , typeof(ReplayTrafficVehicleParticlesPlayer)},
                {RecorderID.TVEHBUSS     , typeof(ReplayTrafficBusStopsPlayer)},
                {RecorderID.TLIGHT       , typeof(ReplayTrafficLightPlayer)},
                {RecorderID.TVEHCOLL     , typeof(ReplayTrafficCrashPlayer)},
                {RecorderID.ENVIRON      , typeof(ReplayEnvironmentPlayer)},
                {RecorderID.VEHSKIN      , typeof(ReplayVehicleSkinPlayer)},
                {RecorderID.PARTICLE     , typeof(ReplayParticleSystemPlayer)},
                {RecorderID.SPVPARTICLE  , typeof(ReplaySnowplowParticleSystemPlayer)},
                {RecorderID.TTREARVIEW   , typeof(ReplayRearviewsPlayer)},
                {RecorderID.UVBARBAR     , typeof(ReplayUserVehicleHandleBar)},
                {RecorderID.SPVBLADE     , typeof(ReplaySnowplowBladesPlayer)},
                {RecorderID.XENTITY      , typeof(ReplayCrossingEntityPlayer)},
                {RecorderID.GRPVEH       , typeof(ReplayGraphicVehiclePlayer)},
                {RecorderID.SPVEHGEN     , typeof(ReplaySnowPlowPlayer)},
                {RecorderID.UVROTLIG     , typeof(ReplayUserVehicleRotaryLightsPlayer)},
                {RecorderID.EXCAVTRACKS  , typeof(ReplayExcavatorTracksAnimationPlayer)},
                {RecorderID.UVCHAINS     , typeof(ReplayUserVehicleChainsPlayer)},
                {RecorderID.PLATE        , typeof(ReplayPlatesPlayer)},
                {RecorderID.WHEELS       , typeof(ReplayWheelsPivotPlayer)},
                {RecorderID.PLATES       , typeof(ReplayMultiplePlatesPlayer)},
                {RecorderID.WHEELSV2     , typeof(ReplayMultipleWheelsPivotPlayer)},
                {RecorderID.PASAN        , typeof(ReplayPassengerAnimationPlayer)},
                {RecorderID.PRESSURE     , typeof(ReplayPassengerPiecesPlayer)},
                {RecorderID.PROPRAMP     , typeof(ReplayRampPlayer)},
                {RecorderID.PASPROP      , typeof(ReplayPassengerTypePlayer)},
                {RecorderID.PASACTIVE    , typeof(ReplayPassengerActivePlayer)},
                {RecorderID.CARGO        , typeof(ReplayOptionalCargoPlayer)},                
                {RecorderID.RTATTACH     , typeof(ReplayAttachToGraphicVehiclePlayer)},
                {RecorderID.POLICELIGHTS , typeof(ReplayPoliceLightsPlayer)},
                {RecorderID.UVFORKLIFT   , typeof(ReplayAGXForkliftPlayer)},
                {RecorderID.AGXTRANSFORMS, typeof(ReplayAGXTransformsPlayer)},
                {RecorderID.WIPERS       , typeof(ReplayWipersPlayer)},                
                {RecorderID.WHEELLOADER_TRANSFORMS, typeof(ReplayWheelLoaderPlayer)},
                {RecorderID.SANDCARGO_ANIMATION, typeof(ReplaySandCargoAnimationPlayer)},
                {RecorderID.DUMPER       , typeof(ReplayDumperPlayer)},
                {RecorderID.EXCAVATOR    , typeof(ReplayExcavatorPlayer)},
                {RecorderID.DEFORMABLEMESH, typeof(ReplayDeformableMeshPlayer)},
            };
        }

        /// <summary>
        /// Throws KeyNotFoundException for an id with no entry. Callers receive a Type, not an
        /// instance.
        /// </summary>
        public static Type GetPlayerForRecorder(RecorderID recorder)
        {
            return idToPlayer[recorder];
        }
    }
}
