/*
 * Records an object's world position and rotation. A sample is written only when the object has
 * moved and is either within 500 units of the main vehicle, at the origin, or at the configured
 * unused-assets position. On the first frame, objects not tagged as dynamic scene elements are
 * written at the unused position instead of their real one. Dispose appends a final entry that
 * parks the object there.
 */
using System.Linq;
using TellaDor.Configuration;
using TellaDor.Services.Replay.DataTypes;
using TellaDor.Services.SceneryService;
using TellaDor.Vehicles;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Replay
{
    public class ReplayTransformRecorder : ReplayBaseRecorder
    {
        public override RecorderID ID => RecorderID.TRANSFORM;

        [Inject]
        IVehicleService vehicleService;
        [Inject]
        IConfiguration _configuration;

        DataTypes.ReplayTransformData data;

        BasicScenerySetting _basicScenerySetting;
        /// <summary>
        /// Fetches the scenery setting from configuration on first access and caches it for later
        /// calls.
        /// </summary>
        public BasicScenerySetting Setting
        {
            get
            {
                if (_basicScenerySetting != null)
                    return _basicScenerySetting;

                return _basicScenerySetting=_configuration.GetSetting<BasicScenerySetting>();
            }
        }

        /// <summary>
        /// Distance from the main vehicle, in world units, within which movement is recorded.
        /// </summary>
        private const int MaxRecordDistance = 500;
        
        protected override void WriteDefaultData()
        {
            
        }

        protected override void Init()
        {
            data = new ReplayTransformData(transform);
        }

        protected override void Dispose()
        {
            // Writes an index one Rate step after the last recorded one, followed by a sample at
            // the unused position with zero rotation. This parks the object after the final
            // recorded frame.
            Writer.Write(lastIndex + Rate);
            data = new ReplayTransformData(Setting.unusedAssetsPosition, Vector3.zero);
            data.Write(Writer);
        }

        protected override void DoRecord()
        {
            // On the first frame, only objects tagged DynamicSceneElement keep their real
            // transform. All others start parked at the unused position.
            data = FirstFrame && !MultiTagUtils.HasTag(gameObject, Tags.DynamicSceneElement) 
                ? new ReplayTransformData(Setting.unusedAssetsPosition, Vector3.zero) 
                : new ReplayTransformData(transform);
            data.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            // Movement is required in every case. A moving object 600 units away is skipped, but
            // it is still recorded if it lands at the origin or the unused position, so a move
            // into parking is never lost.
            return ReplayUtils.HasMoved(transform) && (IsCloseToVehicle() || IsAtZero() || IsAtUnusedPosition());
        }

        bool IsAtZero()
        {
            return Vector3.Distance(Vector3.zero, transform.position) < 0.00001f;
        }

        bool IsAtUnusedPosition()
        {
            return Vector3.Distance(transform.position, Setting.unusedAssetsPosition) < 0.00001f;
        }

        bool IsCloseToVehicle()
        {
            return Vector3.Distance(vehicleService.MainVehicle.Dynamics.VehicleTransform.Position, transform.position) <
                   MaxRecordDistance;
        }

        public override bool ShouldAddRecorder()
        {
            // Skips objects whose name contains "TrafficCrash" and objects that carry vehicle
            // light or police light components.
            return !name.Contains("TrafficCrash")
                   && GetComponent<VehicleLightsDescriptor>() == null
                   && GetComponent<PoliceLightHandler>() == null;
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            MemoryReservationInKiloBytes = 6000;

            // Traffic vehicles get rate 7 and a 2000 KB reservation instead of the 6000 KB set
            // above.
            if (ObjectUtil.IsNotNull(GetComponent<JALTALORTrafficVehicleGraphicsDescriptor>()))
            {
                Rate = 7;
                MemoryReservationInKiloBytes = 2000;
            }
        }
    }
}
