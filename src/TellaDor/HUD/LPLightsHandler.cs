/*
 * Shows the lighting indicators: beam, front and rear work lights and hazard warning, each tied to
 * its bus key through the base sprite dictionary and ApplyOnPanel. The blinker icons are not in
 * that dictionary; the base CheckBlinkers updates them every frame from Update. DisplayIndicators
 * and ForceDisplayIndicators supply the real-value and all-on/all-off views to the base handler.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD {
    public class LPLightsHandler : MSPLightsHandler {
        private HDES_LP_Lights _descLights;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor) {
            _descLights = base.GetComponent<HDES_LP_Lights>();
            base.InitializeComponent(screen, descriptor);
        }

        /// <summary>
        /// Maps four bus keys to their icons; the blinkers are left out because CheckBlinkers
        /// drives them instead.
        /// </summary>
        protected override void InitDict() {
            base.InitDict();

            AddSprite(DataBusKey.FullBeamLights, _descLights.BeamLights);
            AddSprite(DataBusKey.FrontWorkLights, _descLights.FrontLights);
            AddSprite(DataBusKey.BackWorkLights, _descLights.RearLights);
            AddSprite(DataBusKey.WarningLights, _descLights.Warning);
        }

        protected override void SubscribeToBus() {
            base.SubscribeToBus();

            databus.SubscribeOnChangeValue(DataBusKey.FullBeamLights, new System.Action<DataBusObject>(ApplyOnPanel));
            databus.SubscribeOnChangeValue(DataBusKey.FrontWorkLights, new System.Action<DataBusObject>(ApplyOnPanel));
            databus.SubscribeOnChangeValue(DataBusKey.BackWorkLights, new System.Action<DataBusObject>(ApplyOnPanel));
            databus.SubscribeOnChangeValue(DataBusKey.WarningLights, new System.Action<DataBusObject>(ApplyOnPanel));

        }

        /// <summary>
        /// Must remove the same four change handlers that SubscribeToBus added.
        /// </summary>
        protected override void UnsubscribeToBus() {
            base.UnsubscribeToBus();

            databus.UnsubscribeOnChangeValue(DataBusKey.FullBeamLights, new System.Action<DataBusObject>(ApplyOnPanel));
            databus.UnsubscribeOnChangeValue(DataBusKey.FrontWorkLights, new System.Action<DataBusObject>(ApplyOnPanel));
            databus.UnsubscribeOnChangeValue(DataBusKey.BackWorkLights, new System.Action<DataBusObject>(ApplyOnPanel));
            databus.UnsubscribeOnChangeValue(DataBusKey.WarningLights, new System.Action<DataBusObject>(ApplyOnPanel));

        }

        /// <summary>
        /// Sets each icon from its bus key, passing state to GetValue as the fallback; unlike the
        /// dictionary keys, both blinkers are read here too.
        /// </summary>
        protected override void DisplayIndicators(bool state) {

            SetActive(_descLights.BeamLights, GetValue(DataBusKey.FullBeamLights, state));
            SetActive(_descLights.FrontLights, GetValue(DataBusKey.FrontWorkLights, state));
            SetActive(_descLights.RearLights, GetValue(DataBusKey.BackWorkLights, state));
            SetActive(_descLights.LeftBlinker, GetValue(DataBusKey.LeftBlinkerLights, state));
            SetActive(_descLights.RightBlinker, GetValue(DataBusKey.RightBlinkerLights, state));
            SetActive(_descLights.Warning, GetValue(DataBusKey.WarningLights, state));
        }

        protected override void ForceDisplayIndicators(bool state) {
            SetActive(_descLights.BeamLights, state);
            SetActive(_descLights.FrontLights, state);
            SetActive(_descLights.RearLights, state);
            SetActive(_descLights.LeftBlinker, state);
            SetActive(_descLights.RightBlinker, state);
            SetActive(_descLights.Warning, state);
        }

        /// <summary>
        /// Runs every frame so the blinker icons are refreshed even without a bus change.
        /// </summary>
        private void Update() {
            CheckBlinkers(_descLights.LeftBlinker, _descLights.RightBlinker);
        }
    }
}
