/*
 * Records the user vehicle's windshield shader state into the replay stream. Init caches the mesh
 * descriptor and a reusable MaterialPropertyBlock, then registers a ready callback with the
 * vehicle service. On each pass, HasToRecord reads every glass property into nextData and compares
 * it with the last written snapshot. DoRecord then promotes that snapshot and writes it. DoRecord
 * writes whatever HasToRecord last built, so it relies on HasToRecord having run first in the same
 * pass.
 */
using TellaDor.Services.Replay.DataTypes;
using TellaDor.Vehicles;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Replay
{
    public class ReplayUserVehicleGlassRecorder : ReplayBaseRecorder
    {
        /// <summary>
        /// Last snapshot written to the stream, which HasToRecord compares against. It starts
        /// default-constructed, so the first comparison is against default values.
        /// </summary>
        private ReplayUserVehicleGlassData data;
        private VehicleMeshDescriptor descriptor;
        /// <summary>
        /// Snapshot built by the latest HasToRecord call and waiting for DoRecord to write it.
        /// </summary>
        private ReplayUserVehicleGlassData nextData;

        /// <summary>
        /// One block reused for every property read, so reads allocate no new block. Each getter
        /// refills it from the renderer before reading.
        /// </summary>
        private MaterialPropertyBlock _block;
        [Inject]
        private IVehicleService vehicleService;
        private string _brokenGlass = "";

        public override RecorderID ID => RecorderID.USERVEHICLE_GLASS;

        protected override void Init()
        {
            descriptor = GetComponent<VehicleMeshDescriptor>();
            data = new ReplayUserVehicleGlassData();
            nextData = new ReplayUserVehicleGlassData();

            _block = new MaterialPropertyBlock();
            vehicleService.SubscribeVehicleReady(OnVehicleReady);
        }

        private void OnVehicleReady()
        {
            if (descriptor.mainSkinnedMesh)
            {
                descriptor.mainSkinnedMesh.GetPropertyBlock(_block);
                _brokenGlass = !WindshieldManager.EnabledAmplify ? "_BrokenIntensity" : "_BrokenIntensity";
            }
            else { Debug.LogWarning("ReplayUserVehicleGlass", descriptor); }
        }

        protected override void WriteDefaultData()
        {
        }

        protected override void DoRecord()
        {
            // Assigns the reference without copying, so data and nextData share one instance until
            // the next HasToRecord. That is why HasToRecord allocates a fresh object on every
            // pass.
            data = nextData;
            data.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            // Builds twenty values: two booleans, seventeen floats and one colour. The broken and
            // mud entries become booleans through a 0.5 threshold. WindshieldIntensity is read as
            // a global shader float, not from the renderer's block.
            nextData = new ReplayUserVehicleGlassData(
                GetGlassStatusForProperty("_BrokenIntensity"),
                GetGlassStatusForProperty(GlassHelper.MudGlassShaderProperty),
                GetGlassFloatProperty("_RainRefractionIntensity"),
                GetGlassFloatProperty(SMKGlassHelper.StaticRainIntensityShaderProperty),
                GetGlassFloatProperty("_RainDropIntensity"),
                Shader.GetGlobalFloat("WindshieldIntensity"),
                GetGlassFloatProperty("_TimeSpeed"),
                GetGlassFloatProperty("_Distortion"),
                GetGlassFloatProperty("_DynamicDropsGrid"),
                GetGlassFloatProperty("_DynamicDropSize"),
                GetGlassFloatProperty("_Vaho"),
                GetGlassFloatProperty("_StaticDropsGrid"),
                GetGlassFloatProperty("_StaticDropSize"),
                GetGlassFloatProperty("_Blur"),
                GetGlassFloatProperty("_SpeedBlur"),
                GetGlassFloatProperty("_WiperRange"),
                GetGlassColorProperty("_MudColor"),
                GetGlassFloatProperty("_WiperPosition"),
                GetGlassFloatProperty("_WiperIntensityForward"),
                GetGlassFloatProperty("_WiperIntensityReverse")
            );

            // A new entry is written only when the fresh snapshot differs from the last written
            // one by the data type's Equals.
            return !data.Equals(nextData);
        }

        private bool GetGlassStatusForProperty(string property)
        {
            // Each getter re-fetches the block, so HasToRecord fetches it nineteen times. Each
            // value reflects the renderer at the moment of its own call.
            descriptor.mainSkinnedMesh.GetPropertyBlock(_block);
            // Threshold example: a stored 0.7 gives true, while exactly 0.5 gives false.
            return _block != null && _block.GetFloat(property) > 0.5f;
        }

        private float GetGlassFloatProperty(string property)
        {
            descriptor.mainSkinnedMesh.GetPropertyBlock(_block);
            return _block.GetFloat(property);
        }

        private Color GetGlassColorProperty(string property)
        {
            descriptor.mainSkinnedMesh.GetPropertyBlock(_block);
            return _block.GetColor(property);
        }

        public override bool ShouldAddRecorder()
        {
            // The recorder is added only when the descriptor exists and WindshieldManager finds a
            // glass material on its main skinned mesh.
            var mainSkinnedMesh = GetComponent<VehicleMeshDescriptor>();

            return ObjectUtil.IsNotNull(mainSkinnedMesh) &&
                ObjectUtil.IsNotNull(WindshieldManager.GetGlassMaterial(mainSkinnedMesh.mainSkinnedMesh));
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 6;
        }
    }
}
