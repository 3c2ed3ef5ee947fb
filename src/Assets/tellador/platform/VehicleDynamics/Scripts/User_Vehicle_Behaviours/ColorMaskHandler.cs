/*
 * Collects a material creator for every MaterialDescriptor under a vehicle model at construction.
 * Create then initializes them all in simulation mode, and the per-frame hooks do nothing.
 */
using Assets.tellador.platform.Graphics.Scripts.Descriptors;
using Assets.tellador.services.FloorService.Scripts;
using TellaDor.Graphics;
using TellaDor.SimulatorModes;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Assets.tellador.platform.SimulatorInitialization.Scripts;
using Assets.tellador.platform.VehicleDynamics.Scripts.UserVehiclesControllers;
using Assets.tellador.services.FloorService.Scripts.Loaders;
using TellaDor.Vehicles;

namespace Assets.tellador.platform.VehicleDynamics.Scripts.User_Vehicle_Behaviours
{
    public class ColorMaskHandler : IUserVehicleBehaviourDeprecated
    {
        List<MaterialCreator> creator = new List<MaterialCreator>();
        public ColorMaskHandler(GameObject model3D)
        {
            // GetComponentsInChildren includes the model's own components but skips inactive
            // children by default.
            var descriptors = model3D.GetComponentsInChildren<MaterialDescriptor>().ToList();
            foreach (var descriptor in descriptors)
            {
                // One creator is made per descriptor GameObject, in the order the descriptors are
                // found.
                creator.Add(DescriptorCreators<MaterialDescriptor, MaterialCreator>.Create(descriptor.gameObject));
            }
        }

        public void Create()
        {
            foreach (var materialResolver in creator)
            {
                // A null creator is logged and skipped, so the remaining creators still get
                // initialized.
                if (ObjectUtil.IsNotNull(materialResolver))
                {
                    materialResolver.InitializeCreator(Mode.Simulation);
                }
                else
                {
                    Debug.LogError("MaterialHandler is null");
                }
            }
        }

        public void OnUpdate(){}
        public void OnFixedUpdate(){ }
    }
}
