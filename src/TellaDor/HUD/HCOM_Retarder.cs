/*
 * Shows the retarder level bars and torque icon from data-bus change events, delegating drawing to
 * a RetarderHandler. Both handlers show values only while the engine runs or KeyState is 0, and
 * otherwise shut the display off.
 */
using TellaDor.Services;
using Zenject;
using TellaDor.Vehicles;

namespace TellaDor.HUD
{
    public class HCOM_Retarder : GenericPanelHandler
    {
        private HDES_TP_Retarder _descriptor;
        private RetarderHandler _handler;
        [Inject] private IVehicleWiperManager _vehicleWiperManager;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_TP_Retarder)descriptor;
            _handler = new RetarderHandler(_descriptor);
            base.InitializeComponent(screen, descriptor);
            Initialized = true;
        }
        
        protected override void InitDict()
        {
            if (ObjectUtil.IsNotNull(_descriptor.RetarderTorque))
            {
                AddSprite(DataBusKey.RetarderTorque, _descriptor.RetarderTorque);
            }
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();
            databus.SubscribeOnChangeValue(DataBusKey.Retarder, OnRetarder);
            databus.SubscribeOnChangeValue(DataBusKey.RetarderTorque, OnRetarderTorque);
        }

        /// <summary>
        /// Removes exactly the key and handler pairs that SubscribeToBus added.
        /// </summary>
        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            databus.UnsubscribeOnChangeValue(DataBusKey.Retarder, OnRetarder);
            databus.UnsubscribeOnChangeValue(DataBusKey.RetarderTorque, OnRetarderTorque);
        }

        /// <summary>
        /// Only the retarder level is redrawn here; GetValue gets 0 as its second argument, and the
        /// torque icon is left unchanged.
        /// </summary>
        protected override void DisplayIndicators(bool state)
        {
            OnRetarder(new DataBusObject(DataBusKey.Retarder, GetValue(DataBusKey.Retarder, 0)));
        }

        protected override void ForceDisplayIndicators(bool state)
        {
            // True lights all five levels, and false clears them.
            OnRetarder(new DataBusObject(DataBusKey.Retarder, state ? 5 : 0));
        }

        private void OnRetarder(DataBusObject obj)
        {
            if (IsEngineRunning || (KeyState == 0 && !IsEngineRunning))
            {
                // Unboxing requires an int on the bus; a value of 3 lights three levels.
                int ret = (int)obj.Value;
                _handler.SetRetarder(ret);
            }
            else
            {
                _handler.ShutDownRetarder();
            }
        }

        private void OnRetarderTorque(DataBusObject obj)
        {
            if (IsEngineRunning || (KeyState == 0 && !IsEngineRunning))
            {
                int retarderTorque = (int)obj.Value;
                // Any positive torque shows the icon.
                _handler.SetRetarderTorque(retarderTorque > 0);
            }
            else
            {
                _handler.SetRetarderTorque(false);
            }
        }
    }
}
