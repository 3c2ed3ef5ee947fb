/*
 * Maps between recorder and player types for the replay system. On the recording side each method
 * hands a fixed list of recorder component types to ReplayBaseRecorder.AddRecorder for one
 * GameObject, passing the DI container along; on the playback side PlayerResolve turns a
 * RecorderID read from a replay file into a player component on the clone. Whatever layout a
 * recorder writes under its ID, the player that ReplayCompatibility returns for that ID has to
 * read back in the same order.
 */
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Replay
{
    public class ReplayResolver
    {
        /// <summary>
        /// Full list of 50 recorder types used for normal recording, and the same types are offered
        /// to every object; the rotary lights recorder, for one, exposes ShouldAddRecorder, which
        /// is true only when the object has a VehicleLightsDescriptor with at least one rotating
        /// light. A new recorder type added here needs a RecorderID that ReplayCompatibility can
        /// map to a player.
        /// </summary>
        public static void RecordResolve(GameObject go, DiContainer container)
        {
            ReplayBaseRecorder.AddRecorder<ReplayTransformRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayCameraPivotRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayUserVehicleWheelRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayUserVehicleWipersRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayWipersRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayUserVehicleGlassRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayUserVehicleBellowRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayUserVehicleDoorRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayUserVehicleLightsRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayUserVehicleOptionalGoRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayVehicleSkinRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayPedestrianAnimationRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayCyclistAnimationRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayCrossingEntityRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayMaterialRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayTrafficVehicleLightsRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayTrafficVehicleWheelsRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayTrafficCrashRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayTrafficBusStopsRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayTrafficLightRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayEnvironmentRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayParticleSystemRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayRearviewsRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayUserVehicleMotorBikeRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayPlatesRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayWheelsPivotRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayMultiplePlatesRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayMultipleWheelsPivotRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayGraphicVehicleRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayAttachToGraphicVehicleRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayPoliceLightsRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplaySnowplowBladesRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplaySnowPlowRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayUserVehicleRotaryLightsRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplaySnowplowParticleSystemRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayWheelLoaderRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayDumperRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayExcavatorRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplaySandCargoAnimationRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayDeformableMeshRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayExcavatorTracksAnimationRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayUserVehicleChainsRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayAGXForkliftRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayAGXTransformsRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayPassengerAnimationRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayPassengerPiecesRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayRampRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayPassengerTypeRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayPassengerActiveRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayOptionalCargoRecorder>(go, container);
        }

        /// <summary>
        /// Reduced list used when ReplayRecordController is built with PI set: transform, user
        /// vehicle wheels, lights and optional objects, graphic vehicle and material, six types
        /// that are all also in the full list.
        /// </summary>
        public static void RecordResolvePI(GameObject go, DiContainer container)
        {
            ReplayBaseRecorder.AddRecorder<ReplayTransformRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayUserVehicleWheelRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayUserVehicleLightsRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayUserVehicleOptionalGoRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayGraphicVehicleRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayMaterialRecorder>(go, container);
        }

        /// <summary>
        /// Called once per Int16 ID while a clone's sections are read; InstantiateComponent creates
        /// the component through the container so its [Inject] fields are filled, and the as cast
        /// gives null if the resolved type is not an IReplayPlayer.
        /// </summary>
        public static IReplayPlayer PlayerResolve(GameObject go, RecorderID player, DiContainer container)
        {
            return container.InstantiateComponent(ReplayCompatibility.GetPlayerForRecorder(player), go) as IReplayPlayer;
        }
    }
}
