/*
 * Shows or hides a pedal guidance panel in response to HUD messages, and passes target ranges from
 * the optional driver target service to per-pedal handlers on the same GameObject. ShowComponent
 * collects the accelerator, clutch and brake handlers, then hides the panel until a
 * PedalIndicationMessageData arrives; other message types are ignored.
 */
using System.Collections.Generic;
using TellaDor.Services;
using Zenject;
using static TellaDor.Services.DriverTargetService;

namespace TellaDor.HUD
{
    public class HCOM_PedalIndicationPanel : AbstractHComponentWithMessagingSupport
    {
        [InjectOptional]
        private IDriverTargetService _driverTargetService;

        private Dictionary<TargetKey, HCOM_PedalHandler> _handlers = new Dictionary<TargetKey, HCOM_PedalHandler>();

        /// <summary>
        /// Without the optional service, no target updates ever reach the handlers.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            if(_driverTargetService != null)
            {
                _driverTargetService.OnTargetChange += DriverTargetServiceOnTargetChange;
            }
            base.InitializeComponent(screen, descriptor);
        }

        public override void ShowComponent(object screenData)
        {
            // The handler map is filled only here, so target changes before ShowComponent find no
            // handler and are dropped.
            _handlers[TargetKey.Accelerator] = GetComponent<HCOM_AcceleratorHandler>();
            _handlers[TargetKey.Clutch] = GetComponent<HCOM_ClutchHandler>();
            _handlers[TargetKey.Brake] = GetComponent<HCOM_BrakeHandler>();
            gameObject.SetActive(false);
        }

        public override void ShowMessage(IHUDMessage message)
        {
            if(message is PedalIndicationMessageData data)
            {
                HUDTools.SetActive(gameObject, true);
            }
        }

        public override void HideMessage(IHUDMessage message)
        {
            if(message is PedalIndicationMessageData data)
            {
                HUDTools.SetActive(gameObject, false);
            }
        }

        private void DriverTargetServiceOnTargetChange(TargetKey targetType, ITargetValue targetValue)
        {
            // Every target value is cast to RangeTargetValue, and any other type throws
            // InvalidCastException; target keys with no handler entry are ignored.
            RangeTargetValue value = (RangeTargetValue)targetValue;
            if(_handlers.TryGetValue(targetType, out HCOM_PedalHandler handler))
            {
                handler.SetObjetive(targetType, value.MinValue, value.MaxValue);
            }
        }
    }
}
