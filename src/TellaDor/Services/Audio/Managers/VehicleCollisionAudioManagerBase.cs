/*
 * Shared setup for collision managers. It builds a three-entry material-to-switch dictionary,
 * picks Metal or Wood as the default from the exercise charge type, and sets that switch on the
 * vehicle model through the global audio service. SwitchToSet ignores the collision data and
 * returns that default. FinalizeManager stops collisionEvent and releases the dictionary.
 */
using System.Collections.Generic;
using VehicleDynamics;
using Zenject;


namespace TellaDor.Services.Audio.Managers
{
    /// <summary>
    /// Simple crash manager for the vehicle collisions
    /// </summary>
    public class VehicleCollisionAudioManagerBase : BaseAudioManager
    {
        [Inject]
        protected IVehicleService vehicleService;
        [Inject]
        protected IContextService context;

        protected CollisionMaterial defaultCollisionMaterial = CollisionMaterial.Metal;

        protected Dictionary<CollisionMaterial, AudioGroupID> collisionsAudioMaterials;
        protected PlayingAudioId collisionEvent;

        protected override void InitManager()
        {
            // Order matters: the dictionary must exist before DefaultCollisionMaterial indexes it.
            InitMaterialsDict();
            SetDefaultCollisionMaterial();
            globalAudioService.SetSwitch(DefaultCollisionMaterial(), vehicleService.MainVehicle.Model3D);
        }

        protected AudioGroupID SwitchToSet(CollisionData colData)
        {
            return DefaultCollisionMaterial();
        }

        /// <summary>
        /// Only Metal, Wood and Concrete are keys; this lookup succeeds because the default is
        /// always Metal or Wood.
        /// </summary>
        protected AudioGroupID DefaultCollisionMaterial()
        {
            return collisionsAudioMaterials[defaultCollisionMaterial];
        }

        protected void InitMaterialsDict()
        {
            collisionsAudioMaterials = new Dictionary<CollisionMaterial, AudioGroupID>
            {
                { CollisionMaterial.Metal, AudioConstants.Switch.Collisions_Materials_Metal },
                { CollisionMaterial.Wood, AudioConstants.Switch.Collisions_Materials_Wood },
                { CollisionMaterial.Concrete, AudioConstants.Switch.Collisions_Materials_Concrete}
            };
        }

        private void SetDefaultCollisionMaterial()
        {
            defaultCollisionMaterial = CollisionMaterial.Metal;
            string chargeType = string.Empty;
            // A missing key or any other value leaves the Metal default set above.
            context.OriginalExerciseParameteres.TryGetValue("CHARGE_TYPE", out chargeType);

            if (chargeType == "INDIVISIBLE_SOLID")
            {
                defaultCollisionMaterial = CollisionMaterial.Wood;
            }
        }

        protected override void FinalizeManager()
        {
            StopEvent(ref collisionEvent, true);
            collisionsAudioMaterials.Clear();
            collisionsAudioMaterials = null;
        }
    }
}
