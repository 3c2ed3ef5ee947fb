// Stand-in for Rewired.ReInput (Rewired): the input manager's players, controllers and actions. There is
// no hardware here: the host or a test creates the players, actions and joysticks and sets what each
// player's actions read through ReInput.Device, as a device would.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Rewired.Dev;

namespace Rewired
{
    public static class ReInput
    {
        private static readonly List<Player> allPlayers = new List<Player>();
        private static readonly List<InputAction> allActions = new List<InputAction>();
        private static readonly List<Joystick> allJoysticks = new List<Joystick>();

        public static PlayerHelper players { get; } = new PlayerHelper();
        public static ControllerHelper controllers { get; } = new ControllerHelper();
        public static MappingHelper mapping { get; } = new MappingHelper();

        public sealed class PlayerHelper
        {
            public int allPlayerCount
            {
                get { return allPlayers.Count; }
            }

            public IList<Player> AllPlayers
            {
                get { return allPlayers.AsReadOnly(); }
            }
        }

        public sealed class ControllerHelper
        {
            public IList<Joystick> Joysticks
            {
                get { return allJoysticks.AsReadOnly(); }
            }

            public bool IsJoystickAssigned(Joystick joystick)
            {
                return allPlayers.Any(p => p.controllers.HasController(joystick));
            }

            // A virtual controller whose element values the code sets; the players it is given read them.
            public CustomController CreateCustomController(int sourceId)
            {
                return new CustomController(sourceId, "Custom Controller " + sourceId);
            }
        }

        public sealed class MappingHelper
        {
            public IList<InputAction> Actions
            {
                get { return allActions.AsReadOnly(); }
            }
        }

        // Host side, not a Rewired API: what the Rewired Input Manager's editor data would hold.
        public static Player AddPlayer(int id, string name)
        {
            var player = new Player(id, name);
            allPlayers.Add(player);
            return player;
        }

        public static InputAction AddAction(int id, string name, InputActionType type, string categoryName = "Default")
        {
            var action = new InputAction(id, name, type, categoryName);
            allActions.Add(action);
            return action;
        }

        // Adds an action for each [ActionIdFieldInfo] constant of a class such as the project's RewiredActions:
        // the id is the constant, the name what follows the category prefix ("Vehicle_Throttle" -> "Throttle"), the
        // category the attribute's.
        public static void AddActions(Type actionIdConstants, Func<string, InputActionType> typeOfAction)
        {
            foreach (var field in actionIdConstants.GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (!field.IsLiteral || field.GetCustomAttribute<ActionIdFieldInfoAttribute>() == null)
                {
                    continue;
                }
                var name = field.Name.Substring(field.Name.IndexOf('_') + 1);
                AddAction((int)field.GetRawConstantValue(), name, typeOfAction(name), field.GetCustomAttribute<ActionIdFieldInfoAttribute>().categoryName);
            }
        }

        // Forgets every player, action and joystick (between tests).
        public static void Reset()
        {
            allPlayers.Clear();
            allActions.Clear();
            allJoysticks.Clear();
        }

        internal static InputAction FindAction(int id)
        {
            return allActions.FirstOrDefault(a => a.id == id);
        }

        // Host side, not a Rewired API: the devices. A change made between two frames is seen by the next
        // frame; GetButtonDown/GetButtonUp hold for that frame only (UnityEngine.Time.frameCount).
        public static class Device
        {
            public static Joystick ConnectJoystick(string name)
            {
                var joystick = new Joystick(allJoysticks.Count, name);
                allJoysticks.Add(joystick);
                return joystick;
            }

            public static void SetButton(int playerId, int actionId, bool pressed)
            {
                Set(FindPlayer(playerId), actionId, pressed ? 1f : 0f);
            }

            public static void SetButton(string playerName, string actionName, bool pressed)
            {
                Set(FindPlayer(playerName), FindActionId(actionName), pressed ? 1f : 0f);
            }

            public static void SetAxis(int playerId, int actionId, float value)
            {
                Set(FindPlayer(playerId), actionId, value);
            }

            public static void SetAxis(string playerName, string actionName, float value)
            {
                Set(FindPlayer(playerName), FindActionId(actionName), value);
            }

            private static void Set(Player player, int actionId, float value)
            {
                if (FindAction(actionId) == null)
                {
                    throw new ArgumentException("Rewired: no action with id " + actionId);
                }
                player.State(actionId).Set(value);
            }

            private static Player FindPlayer(int id)
            {
                var player = allPlayers.FirstOrDefault(p => p.id == id);
                if (player == null)
                {
                    throw new ArgumentException("Rewired: no player with id " + id);
                }
                return player;
            }

            private static Player FindPlayer(string name)
            {
                var player = allPlayers.FirstOrDefault(p => p.name == name);
                if (player == null)
                {
                    throw new ArgumentException("Rewired: no player named " + name);
                }
                return player;
            }

            private static int FindActionId(string name)
            {
                var action = allActions.FirstOrDefault(a => a.name == name);
                if (action == null)
                {
                    throw new ArgumentException("Rewired: no action named " + name);
                }
                return action.id;
            }
        }
    }
}
