using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TellaDor.Services
{
    /// <summary>
    /// Makes dials of push buttons (a keyboard's keys). A dial is a selector whose positions are buttons, one
    /// held at a time: pressing the button of a position leaves that position held until another one is pressed;
    /// pressing the held one again leaves the dial at none. GetButtonDown and GetButtonUp give the positions' own
    /// edges. The dials are the controls that the simulator reads as held positions: the wipers (slow, mid, fast).
    /// </summary>
    public class DialFilter : InputFilter
    {
        private static readonly int[][] Dials =
        {
            new[] { RewiredActions.Vehicle_WiperSlow, RewiredActions.Vehicle_WiperMid, RewiredActions.Vehicle_WiperFast }
        };

        /// <summary>
        /// Positions that are held, one at most for each dial
        /// </summary>
        private readonly HashSet<int> held = new HashSet<int>();

        /// <summary>
        /// Frame in which each position changed last
        /// </summary>
        private readonly Dictionary<int, int> changedFrames = new Dictionary<int, int>();

        protected override void UpdateState()
        {
            foreach (var dial in Dials)
            {
                var pressed = dial.Where(input.GetButtonDown).ToArray();
                if (pressed.Length == 0)
                {
                    continue;
                }
                var position = pressed[0];
                var wasHeld = held.Contains(position);
                foreach (var other in dial.Where(held.Contains).ToArray())
                {
                    Change(other, false);
                }
                if (!wasHeld)
                {
                    Change(position, true);
                }
            }
        }

        private void Change(int position, bool isHeld)
        {
            if (isHeld)
            {
                held.Add(position);
            }
            else
            {
                held.Remove(position);
            }
            changedFrames[position] = Time.frameCount;
        }

        public override bool GetButton(int actionButton)
        {
            if (!IsPosition(actionButton))
            {
                return base.GetButton(actionButton);
            }
            UpdateFrame();
            return held.Contains(actionButton);
        }

        public override bool GetButtonDown(int actionButton)
        {
            if (!IsPosition(actionButton))
            {
                return base.GetButtonDown(actionButton);
            }
            UpdateFrame();
            return held.Contains(actionButton) && ChangedNow(actionButton);
        }

        public override bool GetButtonUp(int actionButton)
        {
            if (!IsPosition(actionButton))
            {
                return base.GetButtonUp(actionButton);
            }
            UpdateFrame();
            return !held.Contains(actionButton) && ChangedNow(actionButton);
        }

        private static bool IsPosition(int actionId)
        {
            return Dials.Any(dial => dial.Contains(actionId));
        }

        private bool ChangedNow(int actionId)
        {
            int frame;
            return changedFrames.TryGetValue(actionId, out frame) && frame == Time.frameCount;
        }
    }
}
