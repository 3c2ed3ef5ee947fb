/*
 * Works out the user vehicle's menu key, looks that vehicle up in the vehicle database, and builds
 * its factories. It makes one VehicleFactory from the user-vehicle and motor-vehicle piece
 * collections and one TrailerFactory per trailer id. It then injects them through the scene's
 * DiContainer, sets IsServiceReady and raises OnServiceReady. Each lookup failure raises
 * OnServiceFailed with a vehicle-factory error code and returns without setting IsServiceReady.
 * FinalizeInScene clears the vehicle, the factories and the ready flag for the next scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TellaDor;
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.SimulatorModes;
using UnityEngine;
using VehicleDatabase;
using Zenject;

namespace VehicleFactory
{
    /// <summary>
    /// Finds the user vehicle of the exercise in the vehicle database (by the menu key that the exercise parameter
    /// VEHICLE_TYPE gives, or the instructor's vehicle on the instructor post) and prepares the factories of its motor
    /// vehicle and of its trailers from the database's piece collections. The factories instantiate the pieces with the
    /// scene's container, so that they are injected.
    /// </summary>
    public class VehicleFactoryService : IVehicleFactoryService
    {
        /// <summary>
        /// Key of the exercise parameter, looked up first in the context's parameters, then in the
        /// exercise configuration.
        /// </summary>
        private const string VehicleTypeParameter = "VEHICLE_TYPE";

        [Inject] private IVehicleDatabaseService databaseService;
        [Inject] private IContextService context;
        [Inject] private ISimulatorModes simMode;
        [Inject] private IConfiguration configuration;
        [Inject] private DiContainer container;

        private readonly string logTag = typeof(VehicleFactoryService).Name;

        public string ServiceName { get { return GetType().ToString(); } }
        public bool IsServiceReady { get; private set; }

        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        public UserVehicleHelper UserVehicleStaticInfo { get; private set; }
        public VehicleFactory MotorVehicleFactory { get; private set; }
        public List<TrailerFactory> TrailerFactories { get; private set; }

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            string menuKey = VehicleMenuKey(exerciseConfiguration);
            // A null or empty key skips the database lookup, so it ends in the not-found failure
            // with an empty name in the message.
            UserVehicleStaticInfo = string.IsNullOrEmpty(menuKey) ? null : databaseService.GetByMenuKey(menuKey);
            if (ObjectUtil.IsNull(UserVehicleStaticInfo))
            {
                Fail(ErrorCodes.CODE_VEHICLEFACTORY_DATABASE_NOT_FOUND, string.Format("User vehicle [{0}] not found in the vehicle database", menuKey));
                return;
            }

            VehiclePiecesCollection pieces = databaseService.PiecesCollection;
            if (ObjectUtil.IsNull(pieces))
            {
                Fail(ErrorCodes.CODE_VEHICLEFACTORY_DATABASE_NOT_FOUND, "No vehicle pieces collection in the vehicle database");
                return;
            }

            // Only InvalidOperationException is turned into the prefab-not-found failure; any
            // other exception from the lookups propagates. ToList runs the lazy Select here, so
            // every trailer lookup happens inside the try.
            try
            {
                MotorVehicleFactory = new VehicleFactory(pieces.GetUserVehiclePieceCollection(UserVehicleStaticInfo.Id), pieces.GetMotorVehiclePieceCollection(UserVehicleStaticInfo.MotorVehicle.Id));
                TrailerFactories = UserVehicleStaticInfo.TrailerIds.Select(id => new TrailerFactory(pieces.GetTrailerPieceCollection(id))).ToList();
            }
            catch (InvalidOperationException)
            {
                Fail(ErrorCodes.CODE_VEHICLEFACTORY_PREFAB_NOT_FOUND, string.Format("Pieces of user vehicle [{0}] not found in the vehicle pieces collection", menuKey));
                return;
            }
            // Injection comes after every factory is built, so nothing is injected when a piece
            // collection is missing.
            container.Inject(MotorVehicleFactory);
            TrailerFactories.ForEach(container.Inject);

            Debug.Log(logTag + " User vehicle [" + menuKey + "] (id " + UserVehicleStaticInfo.Id + ", motor vehicle " + MotorVehicleFactory.Id + ", " + TrailerFactories.Count + " trailers)");
            // Set before the event is raised, so handlers already read IsServiceReady as true.
            IsServiceReady = true;
            if (ObjectUtil.IsNotNull(OnServiceReady))
            {
                OnServiceReady(this);
            }
        }

        public void FinalizeInScene()
        {
            UserVehicleStaticInfo = null;
            MotorVehicleFactory = null;
            // Event subscribers are not cleared, so they also receive the next scene's ready or
            // failure events.
            TrailerFactories = null;
            IsServiceReady = false;
        }

        public void OnExerciseEndInScene()
        {
        }

        /// <summary>
        /// The menu key of the user vehicle: the instructor's vehicle on the instructor post, else the exercise parameter
        /// VEHICLE_TYPE (of the context, else of the exercise configuration).
        /// </summary>
        private string VehicleMenuKey(IExerciseConfiguration exerciseConfiguration)
        {
            // On the instructor post the configured vehicle wins, and the exercise parameters are
            // not read.
            if (simMode.IsInstructorMode())
            {
                return configuration.ConfigurationInstructor.ProductInstructorVehicle;
            }

            string menuKey;
            // The context's value wins even when it is null. The exercise configuration is read
            // only when the key is absent from the context and a configuration was passed. With
            // neither source, menuKey stays null from TryGetValue.
            if (!context.OriginalExerciseParameteres.TryGetValue(VehicleTypeParameter, out menuKey) && ObjectUtil.IsNotNull(exerciseConfiguration))
            {
                // When the key appears more than once, only the first parameter counts.
                Param parameter = exerciseConfiguration.Parameters.FirstOrDefault(param => param.key == VehicleTypeParameter);
                menuKey = ObjectUtil.IsNull(parameter) ? null : parameter.value;
            }
            return menuKey;
        }

        /// <summary>
        /// Only reports the failure; with no subscriber nothing happens, and the caller still has
        /// to return.
        /// </summary>
        private void Fail(int errorCode, string reason)
        {
            if (ObjectUtil.IsNotNull(OnServiceFailed))
            {
                OnServiceFailed(this, ErrorCodes.GROUP_VEHICLE_FACTORY, errorCode, reason);
            }
        }
    }
}
