using Rewired;
using TellaDor.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

namespace TellaDor.Services
{

    /// <summary>
    /// Manage all the inputs of the system
    /// </summary>
    public class RewiredInputSystem : MonoBehaviour, IInputService, IInitializable
    {
        #region Members

        /// <summary>
        /// Name of the player. The player is the controller that gets information from the real world
        /// </summary>
        [Inject(Id = "InputPlayerName")]
        private string inputPlayerName;

        /// <summary>
        /// List of the mappers that generate virtual inputs in real time
        /// </summary>
        [InjectOptional]
        private List<IMapper> mapperList;

        /// <summary>
        /// Rewired player
        /// </summary>
        private Player player;

        /// <summary>
        /// Manage the events system.
        /// Launch a signal when a button has been pressed or axis moved.
        /// </summary>
        private InputEventSystem inputEventSystem;

        #endregion

        #region IService Implementation

        /// <summary>
        /// Notifier to inform everyone when the service has finish its initilization
        /// </summary>
        public event ServiceReady OnServiceReady;

        /// <summary>
        /// Notifier to inform the system when the service has not created successfully
        /// </summary>
        public event ServiceInitializationFailed OnServiceFailed;

        /// <summary>
        /// Name of the service
        /// </summary>
        public string ServiceName
        {
            get
            {
                return "Rewired Input System";
            }
        }

        #endregion

        #region Members

        /// <summary>
        /// List of all ready axis
        /// </summary>
        private List<InputAction> axis = new List<InputAction>();

        /// <summary>
        /// List of all ready buttons
        /// </summary>
        private List<InputAction> buttons = new List<InputAction>();

        /// <summary>
        /// Maps the axis and buttons names to its corresponding ids
        /// </summary>
        private Dictionary<string, int> nameToId = new Dictionary<string, int>();

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor 
        /// </summary>
        public RewiredInputSystem()
        {
            // IsServiceReady stays false until Initialize has completed every step.
            IsServiceReady = false;
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Is the initialization finished successfully
        /// </summary>
        public bool IsServiceReady { get; private set; }

        /// <summary>
        /// Launch the initialization
        /// </summary>
        public void GlobalInitialization()
        {
            // Same path as the IInitializable entry point Zenject calls.
            Initialize();
        }

        /// <summary>
        /// Initialize the service
        /// </summary>
        public void Initialize()
        {
            // Order matters: player must be found before the event system and joysticks use it,
            // and the name map must exist before GetActionId. If any step throws, IsServiceReady
            // stays false and OnServiceReady is never raised.
            GetPlayer();
            axis = GetActionsByType(InputActionType.Axis);
            buttons = GetActionsByType(InputActionType.Button);
            CreateDictionary();
            inputEventSystem = new InputEventSystem(player);
            AddJosticks();
            InitMappers();

            IsServiceReady = true;
            if (OnServiceReady != null)
            {
                OnServiceReady(this);
            }
        }

        /// <summary>
        /// mapperList is injected optionally, so it is null when no mappers are bound.
        /// </summary>
        private void InitMappers()
        {
            if (mapperList.IsNull())
            {
                return;
            }
            foreach (IMapper mapper in mapperList)
            {
                mapper.Initilize(this);
            }
        }

        /// <summary>
        /// Get the player by the editor name
        /// </summary>
        private void GetPlayer()
        {
            // Every player except the named one has all its maps disabled, so only that player
            // reacts to input. If several share the name, the last one is kept; if none match,
            // player stays null and the later steps that use it fail.
            for (int i = 0; i < ReInput.players.allPlayerCount; i++)
            {
                Player p = ReInput.players.AllPlayers[i];
                if (string.Equals(p.name, inputPlayerName))
                {
                    player = p;
                    continue;
                }
                p.controllers.maps.SetAllMapsEnabled(false);
            }
        }

        /// <summary>
        /// Add all the joysticks to the player
        /// </summary>
        private void AddJosticks()
        {
            // Only joysticks no player owns yet are added, so existing assignments are kept.
            foreach (Joystick joystick in ReInput.controllers.Joysticks)
            {
                if (!ReInput.controllers.IsJoystickAssigned(joystick))
                {
                    player.controllers.AddController(joystick, false);
                }
            }
        }

        #endregion

        /// <summary>
        /// Checks the mappers every frame
        /// </summary>
        private void Update()
        {
            // Runs every frame; with no mappers bound there is nothing to check.
            if (mapperList.IsNull())
            {
                return;
            }
            foreach (IMapper mapper in mapperList)
            {
                mapper.MapCheck();
            }
        }

        #region IInputService Implementation

        /// <summary>
        /// To know is there is some button pressed down from any controller
        /// </summary>
        /// <returns>If any button from any controller is pressed down in the actual frame</returns>
        public bool GetAnyButton()
        {
            // All input queries go to the player found in Initialize and fail before it runs.
            return player.GetAnyButton();
        }

        /// <summary>
        /// To know is a button is pressed down
        /// </summary>
        /// <returns>If the button is pressed down in the actual frame</returns>
        public bool GetButton(int actionButton)
        {
            return player.GetButton(actionButton);
        }

        /// <summary>
        /// To know is a button is released
        /// </summary>
        /// <returns>If the button is released in the actual frame</returns>
        public bool GetButtonUp(int actionButton)
        {
            return player.GetButtonUp(actionButton);
        }

        /// <summary>
        /// To know is a button is pressed down
        /// </summary>
        /// <returns>If the button is pressed down in the actual frame</returns>
        public bool GetButtonDown(int actionButton)
        {
            return player.GetButtonDown(actionButton);
        }

        /// <summary>
        /// To know how many seconds the button is been pressed
        /// </summary>
        /// <returns>Time in seconds pressed</returns>
        public float GetButtonTimePressed(int actionButton)
        {
            return player.GetButtonTimePressed(actionButton);
        }

        /// <summary>
        /// To know is a button is released bu only if it has been pressed for a set time
        /// </summary>
        /// <returns>If the button is released in the actual frame and it has been pressed for a between time and maxtime</returns>
        public bool GetButtonTimedPressUp(int actionId, float time, float maxTime)
        {
            return player.GetButtonTimedPressUp(actionId, time, maxTime);
        }

        public bool GetButtonTimedPressDown(int actionId, float pressedTime)
        {
            return player.GetButtonTimedPressDown(actionId, pressedTime);
        }

        public bool GetButtonTimedPress(int actionId, float pressedTime)
        {
            return player.GetButtonTimedPress(actionId, pressedTime);
        }

        /// <summary>
        /// To know how far is the axis from 0 point.
        /// </summary>
        /// <returns>Position of the axis between 0 and -1 or 1. Depends in the axis type, linear or signed</returns>
        public float GetAxis(int actionAxisName)
        {
            return player.GetAxis(actionAxisName);
        }

        /// <summary>
        /// Subscribe to an axis event
        /// </summary>
        /// <param name="callback">Callback to be launch when the axis change</param>
        /// <param name="actionId">Id of the axis to subscibe</param>
        public void SubscribeAxis(Action<InputEventData> callback, int actionId)
        {
            // The id must belong to a known axis or button action before it is forwarded to the
            // event system.
            CheckActionNameInSystemInt(actionId);
            inputEventSystem.SubscribeAxis(callback, actionId);
        }

        /// <summary>
        /// Subscribe to an button pressed event
        /// </summary>
        /// <param name="callback">Callback to be launch when the button change</param>
        /// <param name="actionId">Id of the button to subscibe</param>
        public void SubscribeButtonPressed(Action<InputEventData> callback, int actionId)
        {
            CheckActionNameInSystemInt(actionId);
            inputEventSystem.SubscribeButtonPressed(callback, actionId);
        }

        /// <summary>
        /// Subscribe to an button released event
        /// </summary>
        /// <param name="callback">Callback to be launch when the button change</param>
        /// <param name="actionId">Id of the button to subscibe</param>
        public void SubscribeButtonReleased(Action<InputEventData> callback, int actionId)
        {
            CheckActionNameInSystemInt(actionId);
            inputEventSystem.SubscribeButtonReleased(callback, actionId);
        }

        /// <summary>
        /// Unsubscribe to an axis event
        /// </summary>
        /// <param name="callback">Callback to be unsubcribe</param>
        /// <param name="actionId">Id of the axis to unsubscibe</param>
        public void UnsubscribeAxis(Action<InputEventData> callback, int actionId)
        {
            CheckActionNameInSystemInt(actionId);
            inputEventSystem.UnsubscribeAxis(callback, actionId);
        }

        /// <summary>
        /// Unsubscribe to an button pressed event
        /// </summary>
        /// <param name="callback">Callback to be unsubscribe</param>
        /// <param name="actionId">Id of the button to unsubscibe</param>
        public void UnsubscribeButtonPressed(Action<InputEventData> callback, int actionId)
        {
            CheckActionNameInSystemInt(actionId);
            inputEventSystem.UnsubscribeButtonPressed(callback, actionId);
        }

        /// <summary>
        /// Subscribe to an button released event
        /// </summary>
        /// <param name="callback">Callback to be unsubscribe</param>
        /// <param name="actionId">Id of the button to unsubscibe</param>
        public void UnsubscribeButtonReleased(Action<InputEventData> callback, int actionId)
        {
            CheckActionNameInSystemInt(actionId);
            inputEventSystem.UnsubscribeButtonReleased(callback, actionId);
        }

        /// <summary>
        /// Get the action from the Rewired editor given its name
        /// </summary>
        /// <param name="actionName">Action name to get the action id from</param>
        /// <returns>the id that represent the action in the system</returns>
        public int GetActionId(string actionName)
        {
            // Throws KeyNotFoundException for an unknown or differently cased name, and for any
            // name before Initialize fills the map.
            return nameToId[actionName];
        }

        /// <summary>
        /// Actions of types other than axis or button are rejected too. A failure is logged twice
        /// and then thrown as InputActionException carrying the id.
        /// </summary>
        private void CheckActionNameInSystemInt(int actionId)
        {
            var isAxis = IsAxis(actionId);
            var isButton = IsButton(actionId);
            if (!isAxis && !isButton)
            {
                InputActionException e = new InputActionException(actionId.ToString());
                Debug.LogException(e);
                Debug.LogError(e.ToString());
                throw e;
            }
        }

        /// <summary>
        /// Is the actionId an axis
        /// </summary>
        /// <param name="actionId"></param>
        /// <returns>true if it is an axis</returns>
        private bool IsAxis(int actionId)
        {
            // Builds a new id array on every call, so each check scans all axis actions.
            int[] axisIds = GetActionAxis();
            return axisIds.Contains(actionId);
        }

        /// <summary>
        /// Is the actionId a button
        /// </summary>
        /// <param name="actionId"></param>
        /// <returns>true if it is a button</returns>
        private bool IsButton(int actionId)
        {
            // This local shadows the buttons field and holds ids, not actions.
            var buttons = GetActionButtons();
            var isButton = buttons.Contains(actionId);
            return isButton;
        }

        /// <summary>
        /// Gets a list of all axis
        /// </summary>
        /// <returns>the ids</returns>
        public int[] GetActionAxis()
        {
            return axis.Select((InputAction inputAction) => inputAction.id).ToArray();
        }

        /// <summary>
        /// Gets a list of all buttons
        /// </summary>
        /// <returns>the ids</returns>
        public int[] GetActionButtons()
        {

            return buttons.Select((InputAction inputAction) => inputAction.id).ToArray();
        }

        #endregion

        #region Actions

        /// <summary>
        /// Get all axis from Rewire Mapping
        /// </summary>
        /// <returns>the axis list</returns>
        private List<InputAction> GetActionsByType(InputActionType actionType)
        {

            // Taken once during Initialize; actions added to the Rewired mapping later are not
            // seen.
            var actionsInternalAxis = from inputAccion in ReInput.mapping.Actions
                                      where inputAccion.type == actionType
                                      select inputAccion;

            return actionsInternalAxis.ToList<InputAction>();
        }

        private void CreateDictionary()
        {
            // ToDictionary throws ArgumentException if two actions share a name.
            nameToId = ReInput.mapping.Actions.ToDictionary(action => action.name, action => action.id);
        }

        #endregion

        public string[] GetEventsInfo()
        {
            // inputEventSystem is null until Initialize has run.
            return inputEventSystem.GetEventsInfo();
        }
    }
}
