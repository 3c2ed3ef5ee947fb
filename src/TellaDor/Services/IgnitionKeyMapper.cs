using System.Linq;
using UnityEngine;

namespace TellaDor.Services
{
    /// <summary>
    /// Maps the ignition key button (action Key) to the positions of the key switch that the vehicles read
    /// (action Key1, contact, and Key2, start). Pressing Key with the key off turns it to contact and, while Key
    /// stays held, on to start; releasing Key lets it back from start to contact. Pressing Key at contact turns it off.
    /// The positions are written only when Key moves them, so a real key switch keeps its own.
    /// </summary>
    public class IgnitionKeyMapper : IMapper
    {
        private const string LogTag = "IgnitionKeyMapper";

        private readonly InputHelper inputHelper;

        private IInputService inputService;

        /// <summary>
        /// Whether the input has the actions of the key
        /// </summary>
        private bool hasKey;

        /// <summary>
        /// The key is being turned on by the held Key button
        /// </summary>
        private bool turningOn;

        /// <summary>
        /// The key is at start
        /// </summary>
        private bool starting;

        public IgnitionKeyMapper(InputHelper inputHelper)
        {
            this.inputHelper = inputHelper;
        }

        public void Initilize(IInputService inputService)
        {
            this.inputService = inputService;
            var buttons = inputService.GetActionButtons();
            hasKey = buttons.Contains(RewiredActions.Vehicle_Key)
                && buttons.Contains(RewiredActions.Vehicle_Key1)
                && buttons.Contains(RewiredActions.Vehicle_Key2);
            if (!hasKey)
            {
                Debug.LogWarning(LogTag + " The input has no Key, Key1 and Key2 buttons: the ignition key is not mapped");
            }
        }

        public void MapCheck()
        {
            if (!hasKey)
            {
                return;
            }

            if (inputService.GetButtonDown(RewiredActions.Vehicle_Key))
            {
                var isOn = inputService.GetButton(RewiredActions.Vehicle_Key1);
                inputHelper.SetButton(RewiredActions.Vehicle_Key1, !isOn);
                if (isOn)
                {
                    inputHelper.SetButton(RewiredActions.Vehicle_Key2, false);
                }
                turningOn = !isOn;
                return;
            }

            var keyHeld = inputService.GetButton(RewiredActions.Vehicle_Key);
            if (turningOn && keyHeld && !starting)
            {
                starting = true;
                inputHelper.SetButton(RewiredActions.Vehicle_Key2, true);
            }
            else if (!keyHeld && (turningOn || starting))
            {
                if (starting)
                {
                    inputHelper.SetButton(RewiredActions.Vehicle_Key2, false);
                }
                turningOn = false;
                starting = false;
            }
        }
    }
}
