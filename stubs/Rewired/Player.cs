// Stand-in for Rewired.Player (Rewired): a player's actions read the values that the host or a test sets
// (ReInput.Device) or that its custom controllers hold; with its maps disabled a player reads nothing, as in Rewired,
// and with the maps of a category disabled, nothing of that category's actions.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rewired
{
    public sealed class Player
    {
        private readonly Dictionary<int, ActionState> states = new Dictionary<int, ActionState>();

        internal Player(int id, string name)
        {
            this.id = id;
            this.name = name;
            controllers = new ControllerHelper();
        }

        public int id { get; }
        public string name { get; }
        public ControllerHelper controllers { get; }

        public sealed class ControllerHelper
        {
            private readonly List<Controller> assigned = new List<Controller>();

            internal ControllerHelper()
            {
                maps = new MapHelper();
            }

            public MapHelper maps { get; }

            public void AddController(Controller controller, bool removeFromOtherPlayers)
            {
                if (removeFromOtherPlayers)
                {
                    foreach (var other in ReInput.players.AllPlayers)
                    {
                        other.controllers.assigned.Remove(controller);
                    }
                }
                if (!assigned.Contains(controller))
                {
                    assigned.Add(controller);
                }
            }

            internal bool HasController(Controller controller)
            {
                return assigned.Contains(controller);
            }

            public sealed class MapHelper
            {
                internal bool Enabled = true;
                internal readonly HashSet<string> DisabledCategories = new HashSet<string>();

                public void SetAllMapsEnabled(bool state)
                {
                    Enabled = state;
                    DisabledCategories.Clear();
                }

                /// <summary>
                /// Enabling a category here does not undo SetAllMapsEnabled(false), since Reads
                /// also needs Enabled; in Rewired, where each map has its own enabled flag, it
                /// turns that category's maps back on.
                /// </summary>
                public void SetMapsEnabled(bool state, string categoryName)
                {
                    if (state)
                    {
                        DisabledCategories.Remove(categoryName);
                    }
                    else
                    {
                        DisabledCategories.Add(categoryName);
                    }
                }
            }
        }

        public bool GetAnyButton()
        {
            return states.Any(s => Reads(s.Key) && s.Value.Pressed);
        }

        public bool GetButton(int actionId)
        {
            return Reads(actionId) && State(actionId).Pressed;
        }

        public bool GetButtonDown(int actionId)
        {
            return Reads(actionId) && State(actionId).DownFrame == Time.frameCount;
        }

        public bool GetButtonUp(int actionId)
        {
            return Reads(actionId) && State(actionId).UpFrame == Time.frameCount;
        }

        public float GetButtonTimePressed(int actionId)
        {
            var state = State(actionId);
            return Reads(actionId) && state.Pressed ? Time.unscaledTime - state.PressTime : 0f;
        }

        public bool GetButtonTimedPress(int actionId, float time)
        {
            return GetButton(actionId) && GetButtonTimePressed(actionId) >= time;
        }

        // True for the one frame in which the button has been held for time seconds.
        public bool GetButtonTimedPressDown(int actionId, float time)
        {
            var held = GetButtonTimePressed(actionId);
            return GetButton(actionId) && held >= time && held - Time.unscaledDeltaTime < time;
        }

        // True in the frame the button is released after being held for time seconds, and no longer than
        // time + expireIn (an expireIn of 0 never expires).
        public bool GetButtonTimedPressUp(int actionId, float time, float expireIn)
        {
            var state = State(actionId);
            return GetButtonUp(actionId) && state.LastPressDuration >= time && (expireIn <= 0f || state.LastPressDuration <= time + expireIn);
        }

        public float GetAxis(int actionId)
        {
            return Reads(actionId) ? State(actionId).Value : 0f;
        }

        private bool Reads(int actionId)
        {
            var action = ReInput.FindAction(actionId);
            // A map category is matched against the action's category name; Rewired keeps map
            // categories and action categories apart, and a disabled map category silences only
            // the maps in it.
            return controllers.maps.Enabled && (action == null || !controllers.maps.DisabledCategories.Contains(action.categoryName));
        }

        internal ActionState State(int actionId)
        {
            ActionState state;
            if (!states.TryGetValue(actionId, out state))
            {
                state = new ActionState();
                states[actionId] = state;
            }
            return state;
        }

        internal sealed class ActionState
        {
            internal float Value;
            internal bool Pressed;
            internal int DownFrame = -1;
            internal int UpFrame = -1;
            internal float PressTime;
            internal float LastPressDuration;

            // A button reads 1 or 0; an axis is pressed as a button while it is not 0, as in Rewired.
            internal void Set(float value)
            {
                Value = value;
                var pressed = value != 0f;
                if (pressed == Pressed)
                {
                    return;
                }
                Pressed = pressed;
                if (pressed)
                {
                    DownFrame = Time.frameCount;
                    PressTime = Time.unscaledTime;
                }
                else
                {
                    UpFrame = Time.frameCount;
                    LastPressDuration = Time.unscaledTime - PressTime;
                }
            }
        }
    }
}
