/*
 * Builds a vehicle's interior components once the physics body is assigned, and serves them by
 * interface type. SetVehiclePhysics stores the VehiclePhysics base and runs Init. Init creates the
 * lookup, then fills it in three overridable stages: components with no dependencies, those
 * needing the physics base, and those needing this vehicle. GetInteriorComponent returns default
 * until both the physics base and the lookup exist. Components that need their internal object
 * refreshed are kept in a list that RefreshInternalDependencies walks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using VehicleDynamics.Breakdown;
using VehicleDynamics.ComponentBasedModel;
using VehicleDynamics.Components;

namespace VehicleDynamics
{
    [DisallowMultipleComponent]
    public abstract class Vehicle : ConfigurableVehicle
    {
        protected CargoManager cargoManager;
        protected VehicleSize vehicleSize;
        protected VehicleDragForce dragForce;
        protected VehicleTransform vehicleTransform;
        protected VehicleInput vehicleInput;
        protected VehicleRigidbody vehicleRigidbody;
        protected Wheels wheels;
        protected Vehicle vehicleBehind;
        protected Vehicle vehicleAhead;
        protected VehiclePhysics.VehicleBase vehicleBase;

        /// <summary>
        /// Keyed by the interface type a component is registered under, not its concrete type, so
        /// lookups must use that interface.
        /// </summary>
        private Dictionary<Type, object> interiorComponents;
        private List<IInternalObjectReliant> componentsWithInternalDependencies;
        
        public override bool IsReady()
        {
            // Both are needed: the physics base comes from SetVehiclePhysics and the dictionary
            // from Init.
            return vehicleBase != null && interiorComponents != null;
        }

        public override void SetVehiclePhysics(VehiclePhysics.VehicleBase v)
        {
            vehicleBase = v;
            Init();
        }

        public override void Init()
        {
            // Init recreates both collections, so calling it again drops every earlier
            // registration before the stages add components back.
            interiorComponents = new Dictionary<Type, object>();
            componentsWithInternalDependencies = new List<IInternalObjectReliant>();

            InitComponentsWithoutDependencies();
            InitVehiclePhysicsDependencyComponents();
            InitVehicleDependencyComponents();
        }

        protected virtual void InitComponentsWithoutDependencies()
        {
        }

        protected virtual void InitVehiclePhysicsDependencyComponents()
        {
            // Requires the physics base to carry a VPPIntegration component with a layer changer.
            vehicleSize = new VehicleSize(VehicleBase, VehicleBase.GetComponent<VPPIntegration>().layerChanger.LayerMask);
            AddInteriorComponent(typeof(IVehicleSizeQuery), vehicleSize);

            vehicleTransform = new VehicleTransform();
            InjectVehiclePhysics(vehicleTransform);
            AddInteriorComponent(typeof(IVehicleTransform), vehicleTransform);
            
            vehicleInput = new VehicleInput();
            InjectVehiclePhysics(vehicleInput);
            AddInteriorComponent(typeof(IVehicleInput), vehicleInput);
            
            vehicleRigidbody = new VehicleRigidbody();
            InjectVehiclePhysics(vehicleRigidbody);
            AddInteriorComponent(typeof(IVehicleRigidbody), vehicleRigidbody);
            
            // Wheels is registered before it receives the physics base, and it is also listed for
            // RefreshInternalDependencies.
            wheels = new Wheels();
            AddInteriorComponent(typeof(IWheels), wheels);
            AddToInternalDependencies(wheels);
            InjectVehiclePhysics(wheels);
            
            // Cargo and drag force are looked up among children and injected as optional. When
            // absent, nothing is registered and injection is skipped.
            cargoManager = GetComponentInChildren<CargoManager>();
            AddInteriorComponent(typeof(ICargo), cargoManager);
            InjectVehiclePhysics(cargoManager, optional: true);

            var vehicleBrakes = new VehicleBrakes();
            AddInteriorComponent(typeof(IVehicleBrakes), vehicleBrakes);
            InjectVehiclePhysics(vehicleBrakes);
            
            var vehicleThrotle = new VehicleThrotle();
            AddInteriorComponent(typeof(IVehicleThrotle), vehicleThrotle);
            InjectVehiclePhysics(vehicleThrotle);
        }

        protected virtual void InitVehicleDependencyComponents()
        {
            dragForce = GetComponentInChildren<VehicleDragForce>();
            AddInteriorComponent(typeof(IDragForce), dragForce);
            InjectVehicle(dragForce, optional: true);
        }

        /// <summary>
        /// Null components are skipped; registering the same type twice makes Dictionary.Add throw.
        /// </summary>
        protected void AddInteriorComponent(Type type, object o)
        {
            if (o == null)
            {
                return;
            }
            
            interiorComponents.Add(type, o);
        }

        protected void AddToInternalDependencies(IInternalObjectReliant o)
        {
            componentsWithInternalDependencies.Add(o);
        }
        
        /// <summary>
        /// Links both ways: v records this vehicle as the one ahead of it.
        /// </summary>
        public virtual void SetVehicleBehind(Vehicle v)
        {
            vehicleBehind = v;
            vehicleBehind.vehicleAhead = this;
        }

        /// <summary>
        /// A null required component throws; an optional null one is ignored.
        /// </summary>
        protected void InjectVehiclePhysics(IVehiclePhysicsReliant component, bool optional = false)
        {
            if (!optional && component == null)
            {
                throw new NullReferenceException("Injecting Vehicle Physics at a null component");
            }

            component?.SetVehiclePhysics(vehicleBase);
        }

        protected void InjectVehicle(IVehicleReliant component, bool optional = false)
        {
            if (!optional && component == null)
            {
                throw new NullReferenceException("Injecting Vehicle at a null component");
            }

            component?.SetVehicle(this);
        }
       
        public override VehiclePhysics.VehicleBase VehicleBase => vehicleBase;

        public virtual void Reposition(Vector3 position, Quaternion rot)
        {
            vehicleBase.Reposition(position, rot);
            
            if (cargoManager != null)
            {
                cargoManager.Reposition(position, rot);
            }
        }

        /// <summary>
        /// Calls GetInternalObject on each listed component in registration order.
        /// </summary>
        public override void RefreshInternalDependencies()
        {
            foreach (var componentWithInternalDependencies in componentsWithInternalDependencies)
            {
                componentWithInternalDependencies.GetInternalObject();
            }
        }
        
        #region Deprecated Methods
        
        [Obsolete("Use GetInteriorComponent<IVehicleSizeQuery>()")]
        public override IVehicleSizeQuery VehicleSizeQuery => vehicleSize;
        [Obsolete("Use GetInteriorComponent<IVehicleTransform>()")]
        public override IVehicleTransform VehicleTransform => vehicleTransform;
        [Obsolete("Use GetInteriorComponent<IVehicleRigidbody>()")]
        public override IVehicleRigidbody VehicleRigidbody => vehicleRigidbody;
        [Obsolete("Use GetInteriorComponent<IWheels>()")]
        public override IWheels Wheels => wheels;

        #endregion

        #region IVehicle implementation

        /// <summary>
        /// Returns default both before the vehicle is ready and when nothing is registered for T.
        /// </summary>
        public override T GetInteriorComponent<T>()
        {
            if (!IsReady())
            {
                return default(T);
            }
            
            if (interiorComponents.TryGetValue(typeof(T), out object component))
            {
                return (T) component;
            }

            return default(T);
        }

        /// <summary>
        /// Unlike GetInteriorComponent, this needs only the dictionary, not the physics base.
        /// </summary>
        public override bool HasInteriorComponent<T>()
        {
            return interiorComponents != null && interiorComponents.ContainsKey(typeof(T));
        }

        public override bool TryGetInteriorComponent<T>(out T component)
        {
            component = GetInteriorComponent<T>();
            // A null result, whether from a missing component or a vehicle that is not ready,
            // reports false.
            return component != null;
        }

        #endregion
    }
}
