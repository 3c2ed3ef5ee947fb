/*
 * Breaks the windshield interior glass on hard collisions and restores it on repair. Setup caches
 * the ground layer indices, subscribes to the vehicle rigidbody's collision event and finds the
 * windshield. Dispose unsubscribes that handler, so Setup and Dispose need to run in pairs.
 */
using System;
using TellaDor.Vehicles;
using UnityEngine;

namespace VehicleDynamics.Breakdown
{
    [System.Serializable]
    public class GlassBroken : global::VehicleDynamics.Breakdown.Breakdown
    {
        private IWindshield windshield;
        private int pGroundLayer;
        private int pGroundTerrainLayer;
        private Renderer _renderer;

        public override Id Id => Id.GlassBroken;
        public override string Locution => "Locution_0048";

        public override void Setup(IUserVehicle userVehicle)
        {
            base.Setup(userVehicle);
            
            pGroundLayer = LayerMask.NameToLayer("P_Ground");
            pGroundTerrainLayer = LayerMask.NameToLayer("P_GroundTerrain");
            vehicle.VehicleRigidbody.OnVehicleCollision += OnVehicleCollision;
            windshield = userVehicle.GetComponentInVehicle<IWindshield>();
            _renderer = userVehicle.Model3D.GetComponentInChildren<VehicleMeshDescriptor>().mainSkinnedMesh;
        }

        private void OnVehicleCollision(CollisionData collisionData)
        {
            // Only hard hits count, and contacts with the two ground layers are ignored, so hard
            // contacts with the ground or terrain do not break the glass.
            if (collisionData.Type == CollisionData.CollisionType.Hard && 
                collisionData.LastContactedCollider.gameObject.layer != pGroundLayer &&
                collisionData.LastContactedCollider.gameObject.layer != pGroundTerrainLayer)
                Break();
        }

        public override void Break()
        {
            // Each qualifying collision calls Break again even when the glass is already broken,
            // since no broken-state check guards it.
            windshield.SetInteriorGlassState(GLASS_STATE.BROKEN);
            base.Break();
        }

        public override void Repair()
        {
            windshield.SetInteriorGlassState(GLASS_STATE.NORMAL);
            base.Repair();
        }

        public override void Dispose()
        {
            vehicle.VehicleRigidbody.OnVehicleCollision -= OnVehicleCollision;
        }
    }
}
