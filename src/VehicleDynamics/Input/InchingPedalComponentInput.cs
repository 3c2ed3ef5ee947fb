/*
 * Copies the inching pedal axis onto the vehicle's IInchingPedal component each frame once the
 * module is ready.
 */
using UnityEngine;
using TellaDor.Services;
using Rewired;

namespace VehicleDynamics.Input
{
    [System.Serializable]
    public class InchingPedalComponentInput : VehicleComponentInput<IInchingPedal>
    {
        [ActionIdProperty(typeof(RewiredActions))]
        public int InchingPedalInput = 439;
        public override void Init(IVehicle v, IInputService input)
        {
            base.Init(v, input);
        }

        public override void Update()
        {
            // isReady is set by VehicleComponentInput.Init and is false there without an input
            // service or when the module is disabled.
            if (!isReady) return;            
            component.InchingPedalValue = inputService.GetAxis(InchingPedalInput);            
        }

        
    }
}
