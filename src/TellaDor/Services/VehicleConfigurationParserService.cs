using System;
using System.Collections.Generic;
using System.Linq;
using TellaDor.Configuration;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services
{
    /// <summary>
    /// Comes before the vehicles are created: it reads the on-board systems that the exercise's parameters switch on
    /// (ABS, ASR, ESP, SPEED_LIMITER, CRUISE_SPEED and BRAKE_ASSISTANT, "ACTIVATE" or not; of the context, else of the
    /// exercise configuration) and, once the user vehicle is ready, enables them in it: its aids (active as enabled),
    /// the modes of its speed control device and its brake assistant device, where it has them; and the type of its
    /// gearbox that the exercise's TRANSMISSION_TYPE gives (MANUAL or AUTOMATIC; a vehicle keeps its own without it).
    /// </summary>
    public class VehicleConfigurationParserService : IVehicleConfigurationParserService
    {
        private const string Activate = "ACTIVATE";

        [Inject] private IContextService context;
        [Inject] private IVehicleService vehicleService;

        private Dictionary<string, bool> onBoardSystems;
        private string transmissionType;

        public string ServiceName { get { return GetType().ToString(); } }
        public bool IsServiceReady { get; private set; }

        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            onBoardSystems = new[] { "ABS", "ASR", "ESP", "SPEED_LIMITER", "CRUISE_SPEED", "BRAKE_ASSISTANT" }
                .ToDictionary(key => key, key => ParameterValue(exerciseConfiguration, key) == Activate);
            transmissionType = ParameterValue(exerciseConfiguration, "TRANSMISSION_TYPE");
            vehicleService.SubscribeVehicleReady(ApplyToUserVehicle);

            IsServiceReady = true;
            if (ObjectUtil.IsNotNull(OnServiceReady))
            {
                OnServiceReady(this);
            }
        }

        public void FinalizeInScene()
        {
            IsServiceReady = false;
        }

        public void OnExerciseEndInScene()
        {
        }

        private string ParameterValue(IExerciseConfiguration exerciseConfiguration, string key)
        {
            string value;
            if (!context.OriginalExerciseParameteres.TryGetValue(key, out value) && ObjectUtil.IsNotNull(exerciseConfiguration))
            {
                Param parameter = exerciseConfiguration.Parameters.FirstOrDefault(param => param.key == key);
                value = ObjectUtil.IsNull(parameter) ? null : parameter.value;
            }
            return value;
        }

        private void ApplyToUserVehicle()
        {
            VehiclePhysics.Gearbox.Type type;
            VehiclePhysics.Gearbox gearbox = ObjectUtil.IsNull(vehicleService.MainVehicle.Dynamics.VehicleBase) ? null
                : vehicleService.MainVehicle.Dynamics.VehicleBase.GetInternalObject(typeof(VehiclePhysics.Gearbox)) as VehiclePhysics.Gearbox;
            if (ObjectUtil.IsNotNull(gearbox) && Enum.TryParse(transmissionType, true, out type))
            {
                gearbox.settings.type = type;
            }

            IAids aids = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IAids>();
            if (ObjectUtil.IsNotNull(aids))
            {
                aids.SetAbsEnabled(onBoardSystems["ABS"]);
                aids.SetAbsActive(onBoardSystems["ABS"]);
                aids.SetAsrEnabled(onBoardSystems["ASR"]);
                aids.SetAsrActive(onBoardSystems["ASR"]);
                aids.SetEspEnabled(onBoardSystems["ESP"]);
                aids.SetEspActive(onBoardSystems["ESP"]);
            }

            ISpeedControlDevice speedControl = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<ISpeedControlDevice>();
            if (ObjectUtil.IsNotNull(speedControl))
            {
                speedControl.SetSpeedLimiterEnabled(onBoardSystems["SPEED_LIMITER"]);
                speedControl.SetCruiseControlEnabled(onBoardSystems["CRUISE_SPEED"]);
            }

            IBrakeAssistantDevice brakeAssistant = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IBrakeAssistantDevice>();
            if (ObjectUtil.IsNotNull(brakeAssistant))
            {
                brakeAssistant.Init(onBoardSystems["BRAKE_ASSISTANT"]);
            }
        }
    }
}
