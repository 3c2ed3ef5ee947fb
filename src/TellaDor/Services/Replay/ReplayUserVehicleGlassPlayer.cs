/*
 * Replays the state of a vehicle's windshield glass on the main skinned mesh: broken and mud
 * flags, many rain, blur, vapour and wiper floats, and the mud colour. One value, the dynamic rain
 * intensity, goes to a global shader float. InitPlayer caches the mesh descriptor and a property
 * block, initialises a WindshieldManager if one is in the scene, and subscribes to vehicle
 * readiness. OnVehicleReady then refreshes the block and picks the property name used for the
 * broken effect. Each setter re-reads the renderer's block before writing, so values from earlier
 * setters in the same Play call are kept.
 */
using System.IO;
using TellaDor.Services.Replay.DataTypes;
using TellaDor.Vehicles;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Replay
{
    public class ReplayUserVehicleGlassPlayer : ReplayBasePlayer<ReplayUserVehicleGlassData>
    {
        ReplayUserVehicleGlassData data;
        VehicleMeshDescriptor descriptor;
        /// <summary>
        /// Shared property block, filled from the mesh before each write and then written back.
        /// </summary>
        MaterialPropertyBlock _block;
        /// <summary>
        /// Property name for the broken effect. It is set only in OnVehicleReady, when the skinned
        /// mesh exists.
        /// </summary>
        string _brokenGlass = "";

        [Inject] IVehicleService vehicleService;
        private WindshieldManager _windshieldManager;

        public override void InitPlayer()
        {
            descriptor = GetComponent<VehicleMeshDescriptor>();
            data = new ReplayUserVehicleGlassData();
            _block = new MaterialPropertyBlock();
            descriptor.mainSkinnedMesh.GetPropertyBlock(_block);
            
            // The manager is looked up in the scene and given this GameObject; without one, only a
            // log message is written.
            _windshieldManager = FindObjectOfType<WindshieldManager>();
            if (_windshieldManager)
                _windshieldManager.Init(gameObject);
            else
                Debug.Log("No existe windshieldManager en la simulación. Puede ser causa de configuración del prefab que no esté metido en replay.");

            // OnVehicleReady runs through the vehicle service's ready subscription instead of
            // directly here.
            vehicleService.SubscribeVehicleReady(OnVehicleReady);
        }

        void OnVehicleReady()
        {
            // Unity's bool conversion makes a destroyed or missing mesh count as absent, so only
            // the warning path runs.
            if (descriptor.mainSkinnedMesh)
            {
                descriptor.mainSkinnedMesh.GetPropertyBlock(_block);

                _brokenGlass = WindshieldManager.EnabledAmplify ? 
                "_BrokenIntensity" : "_BrokenIntensity";
            }
            else
            {
                Debug.LogWarning("ReplayUserVehicleGlass", descriptor);
            }
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
        }

        public override void Play(int index)
        {
            // Stops before any shader write if the block was never created.
            if (ObjectUtil.IsNull(_block))
                return;

            data = RecordData.Get(index);

            // The broken flag is written to two properties, the name chosen in OnVehicleReady and
            // the helper's broken property. Each is set to 1 for broken and 0 otherwise.
            SetGlassStatusForProperty(_brokenGlass, data.Broken);
            SetGlassStatusForProperty(GlassHelper.BrokenGlassShaderProperty, data.Broken);
            SetGlassStatusForProperty(GlassHelper.MudGlassShaderProperty, data.Mud);
            SetGlassFloatForProperty(GlassHelper.RainRefractionIntensityShaderProperty, data.RainRefractionIntensity);
            SetGlassFloatForProperty(SMKGlassHelper.StaticRainIntensityShaderProperty, data.StaticRainIntensity);
            SetGlassFloatForProperty(GlassHelper.RainDropIntensityShaderProperty, data.RainDropIntensity);
            // Goes through Shader.SetGlobalFloat, so it affects every material that reads this
            // property, not just this mesh.
            Shader.SetGlobalFloat(GlassHelper.GlobalDynamicRainIntensityShaderProperty, data.WindshieldIntensity);
            SetGlassFloatForProperty(GlassHelper.TimeSpeedShaderProperty, data.TimeSpeed);
            SetGlassFloatForProperty(GlassHelper.DistortionShaderProperty, data.Distortion);
            SetGlassFloatForProperty(GlassHelper.DynamicDropsGridShaderProperty, data.DynamicDropsGrid);
            SetGlassFloatForProperty(GlassHelper.DynamicDropSizeShaderProperty, data.DynamicDropSize);
            SetGlassFloatForProperty(GlassHelper.VahoShaderProperty, data.Vaho);
            SetGlassFloatForProperty(GlassHelper.StaticDropsGridShaderProperty, data.StaticDropsGrid);
            SetGlassFloatForProperty(GlassHelper.StaticDropSizeShaderProperty, data.StaticDropsSize);
            SetGlassFloatForProperty(GlassHelper.BlurShaderProperty, data.Blur);
            SetGlassFloatForProperty(GlassHelper.SpeedBlurShaderProperty, data.SpeedBlur);
            SetGlassFloatForProperty(GlassHelper.WiperRangeShaderProperty, data.WiperRange);
            SetGlassColorForProperty(GlassHelper.MudColorShaderProperty, data.MudColor);
            SetGlassFloatForProperty(GlassHelper.WiperPositionShaderProperty, data.WiperPosition);
            SetGlassFloatForProperty(GlassHelper.WiperIntensityForwardShaderProperty, data.WiperIntensityForward);
            SetGlassFloatForProperty(GlassHelper.WiperIntensityReverseShaderProperty, data.WiperIntensityReverse);
        }

        /// <summary>
        /// Booleans are stored as floats: true writes 1 and false writes 0.
        /// </summary>
        void SetGlassStatusForProperty(string property, bool set)
        {
            descriptor.mainSkinnedMesh.GetPropertyBlock(_block);
            _block.SetFloat(property, set ? 1 : 0);
            descriptor.mainSkinnedMesh.SetPropertyBlock(_block);
        }
        
        void SetGlassFloatForProperty(string property, float set)
        {
            descriptor.mainSkinnedMesh.GetPropertyBlock(_block);
            _block.SetFloat(property, set);
            descriptor.mainSkinnedMesh.SetPropertyBlock(_block);
        }

        /// <summary>
        /// Same read-modify-write pattern as the float setter, but for a colour property.
        /// </summary>
        void SetGlassColorForProperty(string property, Color set)
        {
            descriptor.mainSkinnedMesh.GetPropertyBlock(_block);
            _block.SetColor(property, set);
            descriptor.mainSkinnedMesh.SetPropertyBlock(_block);
        }
    }
}
