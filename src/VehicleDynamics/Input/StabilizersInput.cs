/*
 * Turns up and down buttons for the left and right stabilizers into commands of -1, 0 or 1 on the
 * vehicle's IStabilizers component every frame, right side first.
 */
using UnityEngine;
using Rewired;

namespace VehicleDynamics.Input
{
    [System.Serializable]
    public class StabilizersInput : VehicleComponentInput<IStabilizers>
    {
        [ActionIdProperty(typeof(RewiredActions))]
        public int stabilizerLeftUpInputID = 271;

        [ActionIdProperty(typeof(RewiredActions))]
        public int stabilizerLeftDownInputID = 272;


        [ActionIdProperty(typeof(RewiredActions))]
        public int stabilizerRightUpInputID = 276;

        [ActionIdProperty(typeof(RewiredActions))]
        public int stabilizerRightDownInputID = 277;

        public override void Update()
        {
            float right = GetInput(stabilizerRightUpInputID, stabilizerRightDownInputID);
            component.SetRightInput(right);
            float left = GetInput(stabilizerLeftUpInputID, stabilizerLeftDownInputID);
            component.SetLeftInput(left);
        }

        /// <summary>
        /// Up gives -1 and down gives 1, and neither gives 0; when both are held the up check comes
        /// first and wins.
        /// </summary>
        private float GetInput(int actionIdUp, int actionIdDown)
        {
            if (inputService.GetButton(actionIdUp))
            {
                return -1;
            }
            else if (inputService.GetButton(actionIdDown))
            {
                return 1;
            }
            return 0;
        }
    }
}
