/*
 * Maps two transfer buttons, a differential-lock button and a chains button onto the vehicle's
 * ITransfer component every frame.
 */
using UnityEngine;
using Rewired;
namespace VehicleDynamics.Input
{
    [System.Serializable]
    public class Pickup4x4Input : VehicleComponentInput<ITransfer>
    {
        [ActionIdProperty(typeof(RewiredActions))]
        public int trans1 = 264;

        [ActionIdProperty(typeof(RewiredActions))]
        public int trans2 = 265;

        [ActionIdProperty(typeof(RewiredActions))]
        public int rdlock = 67;

        [ActionIdProperty(typeof(RewiredActions))]
        public int rotaryLights = 447;

        [ActionIdProperty(typeof(RewiredActions))]
        public int chains = 266;

        public override void Update()
        {
            component.SetTransferInput(GetTransferStatus());
            // The lock follows the button level and stays on only while the button is held.
            component.SetDifferentialBlock(inputService.GetButton(rdlock));
            // SetChains runs once per press, not on every frame the button is held.
            if (inputService.GetButtonDown(chains))
            {
                SetChains();
            }
        }

        private TransferState GetTransferStatus()
        {
            bool normal = inputService.GetButton(trans1);
            bool locked = inputService.GetButton(trans2);

            // Neither button gives TwoH, only trans2 gives FourL, and trans1 held, with or without
            // trans2, falls through to FourH. The matching flag is set and the other two cleared
            // before the state is returned.
            if (!normal && !locked)
            {
                component.SetTwoH(true);
                component.SetFourH(false);
                component.SetFourL(false);
                return TransferState.TwoH;
            }
            else if (!normal && locked)
            {
                component.SetTwoH(false);
                component.SetFourH(false);
                component.SetFourL(true);
                return TransferState.FourL;
            }
            component.SetTwoH(false);
            component.SetFourH(true);
            component.SetFourL(false);
            return TransferState.FourH;
        }

        private void SetChains()
        {
            component.SetChains();
        }
    }
}
