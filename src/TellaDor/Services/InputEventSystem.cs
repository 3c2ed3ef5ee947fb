using MovementEffects;
using Rewired;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TellaDor.Services
{
    /// <summary>
    /// Launches the subscribed callbacks when the player's buttons are pressed or released or its axis move.
    /// The player's actions are checked once a frame.
    /// </summary>
    public class InputEventSystem
    {
        /// <summary>
        /// Player whose actions are checked
        /// </summary>
        private readonly Player player;

        private readonly Dictionary<int, List<Action<InputEventData>>> axisCallbacks = new Dictionary<int, List<Action<InputEventData>>>();
        private readonly Dictionary<int, List<Action<InputEventData>>> pressedCallbacks = new Dictionary<int, List<Action<InputEventData>>>();
        private readonly Dictionary<int, List<Action<InputEventData>>> releasedCallbacks = new Dictionary<int, List<Action<InputEventData>>>();

        /// <summary>
        /// Last value of each subscribed axis, to know when it moves
        /// </summary>
        private readonly Dictionary<int, float> axisValues = new Dictionary<int, float>();

        public InputEventSystem(Player player)
        {
            this.player = player;
            // The checking loop starts with the object and runs on the Update segment, once a
            // frame.
            Timing.Instance.RunCoroutineOnInstance(CheckEvents(), Segment.Update);
        }

        public void SubscribeAxis(Action<InputEventData> callback, int actionId)
        {
            // The current value becomes the baseline, so the callbacks fire only once the axis
            // moves from it. Subscribing again resets the baseline.
            axisValues[actionId] = player.GetAxis(actionId);
            Add(axisCallbacks, callback, actionId);
        }

        public void SubscribeButtonPressed(Action<InputEventData> callback, int actionId)
        {
            Add(pressedCallbacks, callback, actionId);
        }

        public void SubscribeButtonReleased(Action<InputEventData> callback, int actionId)
        {
            Add(releasedCallbacks, callback, actionId);
        }

        public void UnsubscribeAxis(Action<InputEventData> callback, int actionId)
        {
            Remove(axisCallbacks, callback, actionId);
        }

        public void UnsubscribeButtonPressed(Action<InputEventData> callback, int actionId)
        {
            Remove(pressedCallbacks, callback, actionId);
        }

        public void UnsubscribeButtonReleased(Action<InputEventData> callback, int actionId)
        {
            Remove(releasedCallbacks, callback, actionId);
        }

        /// <summary>
        /// One line for each subscribed callback: the event, the action and the method
        /// </summary>
        public string[] GetEventsInfo()
        {
            return Info("Axis", axisCallbacks)
                .Concat(Info("ButtonPressed", pressedCallbacks))
                .Concat(Info("ButtonReleased", releasedCallbacks))
                .ToArray();
        }

        /// <summary>
        /// Lines follow the dictionary's order of actions, then the order of subscription.
        /// </summary>
        private static IEnumerable<string> Info(string eventName, Dictionary<int, List<Action<InputEventData>>> callbacks)
        {
            return from pair in callbacks
                   from callback in pair.Value
                   select string.Format("{0} {1}: {2}.{3}", eventName, pair.Key, callback.Method.DeclaringType.Name, callback.Method.Name);
        }

        /// <summary>
        /// The same callback may be added twice for one action and is then launched twice per
        /// event.
        /// </summary>
        private static void Add(Dictionary<int, List<Action<InputEventData>>> callbacks, Action<InputEventData> callback, int actionId)
        {
            List<Action<InputEventData>> list;
            if (!callbacks.TryGetValue(actionId, out list))
            {
                list = new List<Action<InputEventData>>();
                callbacks.Add(actionId, list);
            }
            list.Add(callback);
        }

        /// <summary>
        /// List.Remove drops only the first occurrence. An emptied list stays in the dictionary, so
        /// its action is still checked.
        /// </summary>
        private static void Remove(Dictionary<int, List<Action<InputEventData>>> callbacks, Action<InputEventData> callback, int actionId)
        {
            List<Action<InputEventData>> list;
            if (callbacks.TryGetValue(actionId, out list))
            {
                list.Remove(callback);
            }
        }

        private IEnumerator<float> CheckEvents()
        {
            while (true)
            {
                // An exception from a callback skips the remaining callbacks and checks of that
                // frame only.
                try
                {
                    // Within one frame, pressed events go first, then released, then axes.
                    CheckButtons(pressedCallbacks, player.GetButtonDown);
                    CheckButtons(releasedCallbacks, player.GetButtonUp);
                    CheckAxis();
                }
                catch (Exception e)
                {
                    // As an exception in an Update: logged, and the events are checked again next frame
                    Debug.LogException(e);
                }
                yield return 0f;
            }
        }

        private void CheckButtons(Dictionary<int, List<Action<InputEventData>>> callbacks, Func<int, bool> happened)
        {
            // The keys are copied so that a callback can subscribe a new action without breaking
            // the loop.
            foreach (var actionId in callbacks.Keys.ToList())
            {
                if (happened(actionId))
                {
                    Launch(callbacks[actionId], actionId);
                }
            }
        }

        private void CheckAxis()
        {
            foreach (var actionId in axisCallbacks.Keys.ToList())
            {
                var value = player.GetAxis(actionId);
                float last;
                // The exact float comparison means any change, however small, launches the
                // callbacks.
                if (axisValues.TryGetValue(actionId, out last) && last == value)
                {
                    continue;
                }
                // The value is stored before launching, so a throwing callback does not get the
                // same change again next frame.
                axisValues[actionId] = value;
                Launch(axisCallbacks[actionId], actionId);
            }
        }

        /// <summary>
        /// Launches the callbacks of the action. A callback may subscribe or unsubscribe others
        /// </summary>
        private void Launch(List<Action<InputEventData>> callbacks, int actionId)
        {
            // For axis events the button state is read from the axis action too.
            var data = new InputEventData(actionId, player.GetButton(actionId));
            // The copy means a callback that is unsubscribed during the launch still gets this
            // event. A callback that is added during the launch waits for the next one.
            foreach (var callback in callbacks.ToList())
            {
                callback(data);
            }
        }
    }
}
