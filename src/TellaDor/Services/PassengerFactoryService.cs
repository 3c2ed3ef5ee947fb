/*
 * Creates passengers through a PassengerFactory that is built when the scene initializes, and
 * serves them to other code. InitializeInScene builds the factory from the common and handicapped
 * logic prefabs and then waits for its pool. Once the pool is created, compositions are built and
 * OnServiceReady is raised. Prop passengers are created and destroyed as descriptors, and dynamic
 * passengers are acquired and released as IPassenger, all through that same factory instance.
 */
using System;
using System.Collections.Generic;
using TellaDor.Services.Passengers;
using UnityEngine;
using UnityEngine.Serialization;
using Zenject;

namespace TellaDor.Services
{
    public class PassengerFactoryService : MonoService, IPassengerFactoryService
    {        
        /// <summary>
        /// Serialized data stored under the name passengerLogic still loads into this field.
        /// </summary>
        [FormerlySerializedAs("passengerLogic")]
        [SerializeField]
        private Passenger commonLogic;
        [SerializeField]
        private Passenger handicappedLogic;
        
        [SerializeField] 
        public List<string> _passengerNames;
        
        [SerializeField]
        public GameObject _wheelChair;
        
        [Inject]
        private IGameObjectCreationService _gameObjectCreationService;
        [Inject]
        private IBundleService _bundleService;

        [Inject]
        private Configuration.IConfiguration _configuration;
        
        public override event ServiceReady OnServiceReady;
        public override event ServiceInitializationFailed OnServiceFailed;
        
        public PassengerFactory _passengerFactory { get; private set; }
        public PassengerFactory PassengerFactory {get { return _passengerFactory; }}

        /// <summary>
        /// IsServiceReady becomes true as soon as Setup returns, while OnServiceReady waits for the
        /// pool. The handler is attached before Setup, so a pool created during Setup still
        /// triggers it.
        /// </summary>
        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            _passengerFactory = new PassengerFactory(_gameObjectCreationService, _bundleService, this, commonLogic.gameObject, handicappedLogic.gameObject);
            _passengerFactory.OnPoolCreated += _passengerFactory_OnPoolCreated;
            _passengerFactory.Setup();

            IsServiceReady = true;
        }

        private void _passengerFactory_OnPoolCreated()
        {
            _passengerFactory.CreateCompositions();
            
            if (ObjectUtil.IsNotNull(OnServiceReady))
            {
                OnServiceReady(this);
            }
        }
        
        public PassengerDescriptor AcquirePropPassenger(PassengerType type)
        {
            return _passengerFactory.Create(type);
        }

        public void DestroyPassenger(PassengerDescriptor passenger)
        {
            _passengerFactory.Destroy(passenger);
        }

        /// <summary>
        /// When Country equals BH, this returns a new list holding only the names that contain
        /// Male. Otherwise it returns the serialized list itself, so a caller that changes it
        /// changes the service's list.
        /// </summary>
        public List<string> GetPassengers()
        {
            if (_configuration.Country.Equals("BH"))
            {
                return _passengerNames.FindAll(x => x.Contains("Male"));
            }
            else
            {
                return _passengerNames;
            }
        }

        public List<PassengerDescriptor> GetAllPassengers()
        {
            return _passengerFactory.GetAllPassengers();
        }

        public GameObject GetWheelchair()
        {
            return _wheelChair;
        }

        public IPassenger AcquirePassenger(PassengerType type)
        {
            return _passengerFactory.CreateDynamicPassenger(type);
        }

        public void ReleasePassenger(IPassenger passenger)
        {
            _passengerFactory.ReleasePassenger(passenger);
        }

        public void FinalizeInScene()
        {
        }

        public void OnExerciseEndInScene()
        {
            IsServiceReady = false;
        }
    }
}
