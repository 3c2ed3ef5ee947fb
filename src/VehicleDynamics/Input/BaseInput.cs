/*
 * Drives a set of input modules for a user vehicle. Zenject calls Init first, which gathers the
 * modules, injects their dependencies and runs the DetermineEnabled hook. SetUserVehicle later
 * binds the vehicle, runs the InternalInit and DetermineEnabled hooks again and initialises every
 * module with the vehicle and the input service. Unity's Update and FixedUpdate are then forwarded
 * to each module in array order, and OnDestroy disposes them.
 */
using TellaDor.Services;
using TellaDor.Vehicles;
using System.Linq;
using UnityEngine;
using Zenject;
using TellaDor;

namespace VehicleDynamics.Input
{
    public abstract class BaseInput : MonoBehaviour, IUserVehicleReliant
    {
        protected IVehicle vehicle;

        protected IInputService inputService;

        BaseInputModule[] inputModules;
        int inputModuleCount;

        [Inject]
        public virtual void Init(DiContainer container, IInputService input)
        {
            inputService = input;
            // The module list and its count are fixed here, so modules disabled at this point are
            // never updated, initialised or disposed by this component.
            inputModules = GetInputModules();
            inputModuleCount = inputModules.Length;
            for (int i = 0; i < inputModuleCount; i++)
            {
                container.Inject(inputModules[i]);
            }
            DetermineEnabled();
        }

        protected virtual BaseInputModule[] GetInputModules()
        {
            // Collects this object's BaseInputModule fields through ReflectionUtils, so a subclass
            // registers a module just by declaring a field of a module type; only modules enabled
            // at injection time are kept.
            return ReflectionUtils.GetAllFields<BaseInputModule>(this).Where(inputModule => inputModule.enabled).ToArray();
        }

        public void SetUserVehicle(IUserVehicle userVehicle)
        {
            vehicle = userVehicle.Dynamics;
            InternalInit(userVehicle.Dynamics);
            DetermineEnabled();
            for (int i = 0; i < inputModuleCount; i++)
            {
                inputModules[i].Init(vehicle, inputService);
            }
        }

        protected virtual void InternalInit(IVehicle vehicle)
        {

        }

        protected virtual void DetermineEnabled()
        {

        }

        protected virtual void Update()
        {
            for (int i = 0; i < inputModuleCount; i++)
            {
                inputModules[i].Update();
            }
        }

        protected virtual void FixedUpdate()
        {
            for (int i = 0; i < inputModuleCount; i++)
            {
                inputModules[i].FixedUpdate();
            }
        }

        void OnDestroy()
        {
            for (int i = 0; i < inputModuleCount; i++)
            {
                inputModules[i].Dispose();
            }
        }
    }
}
