/*
 * Common base for vehicle input modules. Init stores the vehicle and input service, and subclasses
 * override FixedUpdate, Update, SetValue and Dispose to map input actions onto vehicle values. The
 * nested serializable classes pair one action id, or several, with a name; two of them also carry
 * a value to write when that action fires.
 */
namespace VehicleDynamics.Input
{
    using System;
    using System.Collections.Generic;
    using Rewired;
    using TellaDor.Services;
    using UnityEngine;

    public abstract class BaseInputModule
    {
        [Serializable]
        public class InputToValue
        {
            public string name;
            [ActionIdProperty(typeof(RewiredActions))]
            public int actionId;
            public int value;

            public InputToValue(string name, int value, int actionId)
            {
                this.name = name;
                this.value = value;
                this.actionId = actionId;
            }
        }

        [Serializable]
        public class SeveralInputToValue
        {
            public string name;
            [ActionIdProperty(typeof(RewiredActions))]
            public int[] actionsId;
            public int value;
        }

        [Serializable]
        public class InputToDefaultValue
        {
            public string name;
            [ActionIdProperty(typeof(RewiredActions))]
            public int actionId;

            public InputToDefaultValue(string name, int actionId)
            {
                this.name = name;
                this.actionId = actionId;
            }
        }

        public bool enabled;

        protected IVehicle vehicle;
        protected IInputService inputService;

        protected bool isReady;

        public virtual void Init(IVehicle v, IInputService inputService)
        {
            vehicle = v;
            this.inputService = inputService;
        }

        public virtual void FixedUpdate()
        {
        }

        public virtual void Update()
        {
        }

        /// <summary>
        /// Latches: once the input service has been seen non-null the check is not repeated, while
        /// a false result is retried on every call.
        /// </summary>
        public virtual bool IsReady()
        {
            if (!isReady)
                isReady = ObjectUtil.IsNotNull(inputService);
            return isReady;
        }

        /// <summary>
        /// Scans in list order and writes only the value of the first entry whose button went down
        /// this frame. Later matches are ignored, and nothing is written when no button went down.
        /// For example, if the first and third entries are both pressed, only the first entry's
        /// value is written.
        /// </summary>
        protected void SetListValue(List<InputToValue> inputList, int id)
        {
            foreach (var input in inputList)
            {
                if (IsButtonDown(input.actionId))
                {
                    SetValue(id, input.value);
                    return;
                }
            }
        }

        /// <summary>
        /// Same first-match rule, but hands the value to a callback instead of SetValue.
        /// </summary>
        protected void SetListValue(List<InputToValue> inputList, Action<int> doWithValue)
        {
            foreach (var input in inputList)
            {
                if (IsButtonDown(input.actionId))
                {
                    doWithValue(input.value);
                    return;
                }
            }
        }

        /// <summary>
        /// Empty here, so the id-based SetListValue has no effect unless a subclass overrides it.
        /// </summary>
        protected virtual void SetValue(int idValue, int value)
        {
        }

        protected bool IsButtonDown(int actionId)
        {
            return inputService.GetButtonDown(actionId);
        }

        protected bool IsButton(int actionId)
        {
            return inputService.GetButton(actionId);
        }

        public virtual void Dispose()
        {
        }
    }
}
