/*
 * Plays a positioned crash sound for each collision that the main vehicle's rigidbody reports.
 * Collisions with a null collider or on the ground and terrain layers are dropped. For the rest, a
 * shared pivot GameObject moves to the contact point, a material switch is set from the collider's
 * tags, and a hard, low or mid event plays. When the tags give no material, the switch falls back
 * to a default chosen from the exercise charge type. The material dictionary must exist before
 * that default is read, which fixes the order of calls in InitManager.
 */
using System.Collections.Generic;
using UnityEngine;
using VehicleDynamics;
using Zenject;


namespace TellaDor.Services.Audio.Managers
{
    /// <summary>
    /// Simple crash manager for the vehicle collisions
    /// </summary>
    public class VehicleCollisionAudioManager : BaseAudioManager
    {
        [Inject]
        private IVehicleService vehicleService;

        [Inject]
        private IContextService context;

        private CollisionMaterial defaultCollisionMaterial = CollisionMaterial.Metal;

        private Dictionary<CollisionMaterial, AudioGroupID> collisionsAudioMaterials;

        private PlayingAudioId collisionEvent;

        private GameObject collisionSoundPivot;

        /// <summary>
        /// Bitmask of the layers whose collisions are ignored; built in InitManager.
        /// </summary>
        private LayerMask layerMask = 0;

        protected override void InitManager()
        {
            // InitMaterialsDict must run first, since both following calls index the dictionary.
            InitMaterialsDict();
            SetDefaultCollisionMaterial();
            SetSwitch(DefaultCollisionMaterial(), vehicleService.MainVehicle.Model3D);
            vehicleService.MainVehicle.Dynamics.VehicleRigidbody.OnVehicleCollision += OnCollisionDetected;
            // One pivot is created here and moved for every collision rather than creating one per
            // hit.
            collisionSoundPivot = new GameObject("Collision Sound Pivot");
            // Each layer index becomes one bit; OR-ing them gives a mask with three bits set.
            layerMask = 1 << LayerMask.NameToLayer("P_Ground");
            layerMask |= 1 << LayerMask.NameToLayer("P_SandTerrain");
            layerMask |= 1 << LayerMask.NameToLayer("P_GroundTerrain");
        }

        private void OnCollisionDetected(CollisionData colData)
        {
            if (ObjectUtil.IsNull(colData.LastContactedCollider))
                return;
            if (IsValidCollision(colData) == false)
                return;

            collisionSoundPivot.transform.position = colData.ContactPoint;
            SetSwitch(SwitchToSet(colData), collisionSoundPivot);
            // Hard collisions ignore speed; otherwise a speed under 20 km/h picks the low event,
            // e.g. 19.9 gives low and 20 gives mid.
            if (colData.Type == CollisionData.CollisionType.Hard)
            {
                // collisionEvent keeps only the latest event, so FinalizeManager stops that one.
                collisionEvent = PlayEvent(AudioConstants.Event.Collision_Hard, collisionSoundPivot);
            }
            else
            {
                if (colData.SpeedInKmPerHour < 20)
                {
                    collisionEvent = PlayEvent(AudioConstants.Event.Collision_Low, collisionSoundPivot);
                }
                else
                {
                    collisionEvent = PlayEvent(AudioConstants.Event.Collision_Mid, collisionSoundPivot);
                }
            }
        }

        private bool IsValidCollision(CollisionData colData)
        {
            // True when the collider's layer bit is not in the mask: for a layer in the mask, mask
            // AND bit equals the bit, so the result is false and the collision is skipped.
            return (layerMask.value & 1 << colData.LastContactedCollider.gameObject.layer) != 1 << colData.LastContactedCollider.gameObject.layer;
        }

        private AudioGroupID SwitchToSet(CollisionData colData)
        {
            AudioGroupID switchToSet = DefaultCollisionMaterial();
            // Tags are checked in a fixed order and the first match wins, e.g. a collider tagged
            // both Metal and Concrete gives Metal; no MultiTag or no matching tag keeps the
            // default.
            MultiTag tagRef = colData.LastContactedCollider.GetComponent<MultiTag>();
            if (ObjectUtil.IsNotNull(tagRef))
            {
                if (tagRef.ContainsTag(Tags.Wood_Collider))
                {
                    switchToSet = collisionsAudioMaterials[CollisionMaterial.Wood];
                }
                else if (tagRef.ContainsTag(Tags.Metal_Collider))
                {
                    switchToSet = collisionsAudioMaterials[CollisionMaterial.Metal];
                }
                else if (tagRef.ContainsTag(Tags.Concrete_Collider))
                {
                    switchToSet = collisionsAudioMaterials[CollisionMaterial.Concrete];
                }
                else if (tagRef.ContainsTag(Tags.Meat_Collider))
                {
                    switchToSet = collisionsAudioMaterials[CollisionMaterial.Meat];
                }
                else if (tagRef.ContainsTag(Tags.Plastic_Collider))
                {
                    switchToSet = collisionsAudioMaterials[CollisionMaterial.Plastic];
                }
            }

            return switchToSet;
        }

        protected override void FinalizeManager()
        {
            // Unsubscribes so the rigidbody no longer calls back into this manager after it ends.
            vehicleService.MainVehicle.Dynamics.VehicleRigidbody.OnVehicleCollision -= OnCollisionDetected;
            StopEvent(ref collisionEvent, true);
            collisionsAudioMaterials?.Clear();
            collisionsAudioMaterials = null;
        }

        private void SetDefaultCollisionMaterial()
        {
            defaultCollisionMaterial = CollisionMaterial.Metal;
            string chargeType = string.Empty;
            // If the key is missing or holds another value, the Metal default set above stays;
            // only an exact match switches it to Wood.
            context.OriginalExerciseParameteres.TryGetValue("CHARGE_TYPE", out chargeType);

            if (chargeType == "INDIVISIBLE_SOLID")
            {
                defaultCollisionMaterial = CollisionMaterial.Wood;
            }
        }

        private AudioGroupID DefaultCollisionMaterial()
        {
            return collisionsAudioMaterials[defaultCollisionMaterial];
        }

        private void InitMaterialsDict()
        {
            collisionsAudioMaterials = new Dictionary<CollisionMaterial, AudioGroupID>
            {
                { CollisionMaterial.Metal, AudioConstants.Switch.Collisions_Materials_Metal },
                { CollisionMaterial.Wood, AudioConstants.Switch.Collisions_Materials_Wood },
                { CollisionMaterial.Concrete, AudioConstants.Switch.Collisions_Materials_Concrete},
                { CollisionMaterial.Meat, AudioConstants.Switch.Collisions_Materials_Meat },
                { CollisionMaterial.Plastic, AudioConstants.Switch.Collisions_Materials_Plastic },
                { CollisionMaterial.None, AudioConstants.Switch.Collisions_Materials_No_Material }
            };
        }
    }
}
