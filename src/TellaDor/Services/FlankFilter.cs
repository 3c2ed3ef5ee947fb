using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TellaDor.Services
{
    /// <summary>
    /// Makes switches of push buttons (a keyboard's keys): each rising edge (flank) of the button of a switch
    /// flips the switch, which then reads as held until its button is pressed again. GetButtonDown and GetButtonUp
    /// give the switch's own edges. The switches are the controls that the simulator reads as held states:
    /// seat belt, low gas, turtle mode and rotary lights.
    /// </summary>
    public class FlankFilter : InputFilter
    {
        private static readonly int[] Switches =
        {
            RewiredActions.Vehicle_Belt,
            RewiredActions.LogSim_LowGas,
            RewiredActions.LogSim_Turtle,
            RewiredActions.Lights_RotaryLights
        };

        /// <summary>
        /// Switches that are on
        /// </summary>
        private readonly HashSet<int> on = new HashSet<int>();

        /// <summary>
        /// Frame in which each switch changed last
        /// </summary>
        private readonly Dictionary<int, int> changedFrames = new Dictionary<int, int>();

        protected override void UpdateState()
        {
            foreach (var actionId in Switches)
            {
                if (!input.GetButtonDown(actionId))
                {
                    continue;
                }
                if (!on.Remove(actionId))
                {
                    on.Add(actionId);
                }
                changedFrames[actionId] = Time.frameCount;
            }
        }

        public override bool GetButton(int actionButton)
        {
            if (!Switches.Contains(actionButton))
            {
                return base.GetButton(actionButton);
            }
            UpdateFrame();
            return on.Contains(actionButton);
        }

        public override bool GetButtonDown(int actionButton)
        {
            if (!Switches.Contains(actionButton))
            {
                return base.GetButtonDown(actionButton);
            }
            UpdateFrame();
            return on.Contains(actionButton) && ChangedNow(actionButton);
        }

        public override bool GetButtonUp(int actionButton)
        {
            if (!Switches.Contains(actionButton))
            {
                return base.GetButtonUp(actionButton);
            }
            UpdateFrame();
            return !on.Contains(actionButton) && ChangedNow(actionButton);
        }

        private bool ChangedNow(int actionId)
        {
            int frame;
            return changedFrames.TryGetValue(actionId, out frame) && frame == Time.frameCount;
        }
    }
}
