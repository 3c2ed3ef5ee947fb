/*
 * Drives a forklift info panel from data-bus values: load mass and cargo count as text, lift
 * height as text scaled by 1000 with a "--" cutoff, and a turtle-mode fill on the speed mask.
 * InitializeComponent caches the descriptor before base initialization and asks the vehicle
 * service to call GetVehicleInfo once the main vehicle is ready. Engine-running changes show or
 * hide the gauge images together. Ignition changes only update the stored key state that
 * ApplyOnPanel and DisplayIndicators test.
 */
using TellaDor.Kernel.ExtensionMethods;
using VehicleDynamics;

namespace TellaDor.HUD
{
    public class HCOM_FennorioLSP_ForkInfo : GenericPanelHandler
    {
        #region Fields

        private bool _isEngineRunning;
        private HDES_FennorioLSP_ForkInfo _descForkInfo;

        /// <summary>
        /// Starts at Off, so the indicator images stay hidden until an ignition value has been
        /// handled.
        /// </summary>
        IgnitionState _keyState = IgnitionState.Off;
        
        private int _failuresActive;
        private float _vehicleMaxSpeed;
        private ILifter _lifter;

        #endregion

        #region Initialization Methods
        
        /// <summary>
        /// Runs from the vehicle-ready callback, so the main vehicle exists when its components are
        /// read.
        /// </summary>
        private void GetVehicleInfo()
        {
            _vehicleMaxSpeed = vehicleService.MainVehicle.GetComponentInVehicle<IStaticInfo>().MaxSpeed;
            _lifter = vehicleService.MainVehicle.GetComponentInVehicle<ILifter>();
        }
        
        
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descForkInfo = GetComponent<HDES_FennorioLSP_ForkInfo>();
            base.InitializeComponent(screen, descriptor);
            vehicleService.SubscribeVehicleReady(GetVehicleInfo);
        }

        protected override void SubscribeToBus()
        {
            databus.SubscribeOnChangeValue(DataBusKey.TurtleMode, HandleSpeed);
            // Lift uses the write subscription, so the text refreshes on every write, even when
            // the height has not changed.
            databus.SubscribeOnWriteValue(DataBusKey.Lift, HandleLift);
            databus.SubscribeOnChangeValue(DataBusKey.MassLoaded, HandleMass);
            databus.SubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
            databus.SubscribeOnChangeValue(DataBusKey.IgnitionKey, HandleIgnition);
            databus.SubscribeOnChangeValue(DataBusKey.CargosMoved, SetCargos);
        }

        private void SetCargos(DataBusObject obj)
        {
            _descForkInfo.SuccessfullLoadsText.text = obj.Value.ToString();
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            databus.UnsubscribeOnChangeValue(DataBusKey.TurtleMode, HandleSpeed);
            databus.UnsubscribeOnWriteValue(DataBusKey.Lift, HandleLift);
            databus.UnsubscribeOnChangeValue(DataBusKey.MassLoaded, HandleMass);
            databus.UnsubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
            databus.UnsubscribeOnChangeValue(DataBusKey.IgnitionKey, HandleIgnition);
            databus.UnsubscribeOnChangeValue(DataBusKey.CargosMoved, SetCargos);
        }

        private void HandleMass(DataBusObject obj) { _descForkInfo.MassText.text = obj.Value.ToString(); }
        private void HandleSpeed(DataBusObject obj) 
        {
            var turbo = (bool) obj.Value;
            // There are only two fill levels: 0.6 while turtle mode is on and empty while it is
            // off.
            _descForkInfo.SpeedMask.fillAmount = turbo ? 0.6f : 0f;
        }
        private void HandleLift(DataBusObject obj)
        {
            // Scales the bus value by 1000 before comparing and printing. For example, with a
            // MinHeightShowed of 50, a value of 0.25 becomes 250 and shows "250", while 0.02
            // becomes 20 and shows "--".
            var val = ((float)obj.Value) * 1000;
            
            _descForkInfo.LiftText.text = val >= _descForkInfo.MinHeightShowed ? val.ToString() : "--";
        }
        
        protected override void SetInitialValues()
        {
            base.SetInitialValues();
            DisplayIndicators(false);
        }
        #endregion

        private void HandleIgnition(DataBusObject dataBusObject)
        {
            // The bus carries the key position as an int, which is cast to IgnitionState and kept
            // for the visibility checks.
            var keyState = (int) dataBusObject.Value;
            _keyState = (VehicleDynamics.IgnitionState) keyState;
        }

        private void IsEngineRunning(DataBusObject dataBusObject)
        {
            _isEngineRunning = (bool) dataBusObject.Value;
            SetActive(_descForkInfo.SpeedIcon, _isEngineRunning);
            SetActive(_descForkInfo.LifterIcon, _isEngineRunning);
            SetActive(_descForkInfo.SpeedMask, _isEngineRunning);
            SetActive(_descForkInfo.LifterMask, _isEngineRunning);
            SetActive(_descForkInfo.SpeedBar, _isEngineRunning);
            SetActive(_descForkInfo.LifterBar, _isEngineRunning);
            SetActive(_descForkInfo.MassMask, _isEngineRunning);
            SetActive(_descForkInfo.MilimetersMask, _isEngineRunning);
            SetActive(_descForkInfo.LiftText, _isEngineRunning);
            SetActive(_descForkInfo.MassText, _isEngineRunning);
        }

        /// <summary>
        /// Shows the two icons only when state is true and the key is not Off. SetInitialValues
        /// passes false, which hides both icons.
        /// </summary>
        private void DisplayIndicators(bool state)
        {
            bool enabled = state && _keyState != IgnitionState.Off;
            
            SetActive(_descForkInfo.SpeedIcon, enabled);
            SetActive(_descForkInfo.LifterIcon, enabled);
        }

        protected override void ApplyOnPanel(DataBusObject dataBusObject)
        {
            // Each image registered for the changed bus id is shown only while the value, which
            // must be a bool, is true and the key is not Off.
            foreach (var image in sprites[dataBusObject.Id])
            {
                SetActive(image, (bool)dataBusObject.Value && _keyState != IgnitionState.Off);
            }
        }
    }
}
