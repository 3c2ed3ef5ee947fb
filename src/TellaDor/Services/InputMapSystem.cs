using Rewired;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

namespace TellaDor.Services
{
    /// <summary>
    /// Keeps which input maps of the input player are enabled: one layout (the maps of a way of using the
    /// simulator: "Driving", "Instructor", "Menu" ...), the maps by category ("Camera", "Rearviews" ...) and the
    /// keyboard and mouse maps. Lives on the input system's prefab, beside RewiredInputSystem.
    /// The maps of a category are enabled or disabled on the input player's controllers; the layouts and the
    /// keyboard and mouse maps are kept here only.
    /// </summary>
    public class InputMapSystem : MonoBehaviour, IInputMapService
    {
        private const string LogTag = "InputMapSystem";

        [Inject(Id = "InputPlayerName")]
        private string inputPlayerName;

        /// <summary>
        /// Layouts enabled so far, the current one last
        /// </summary>
        private readonly List<string> layouts = new List<string>();

        private string enabledLayout;

        /// <summary>
        /// Maps by category, enabled or not
        /// </summary>
        private readonly Dictionary<string, bool> maps = new Dictionary<string, bool>();

        public void Initialize()
        {
            Debug.Log(LogTag + " Input maps of player " + inputPlayerName);
        }

        public void SetLayoutEnabled(string layout)
        {
            // Remove then Add moves a known layout to the end without duplicating it. Enabling
            // Driving on [Driving, Menu] gives [Menu, Driving].
            layouts.Remove(layout);
            layouts.Add(layout);
            enabledLayout = layout;
            Debug.Log(LogTag + " Layout enabled: " + layout);
        }

        public bool IsLayoutEnabled(string layout)
        {
            // Before any layout is enabled, enabledLayout is null, and only a null layout compares
            // equal.
            return string.Equals(enabledLayout, layout);
        }

        /// <summary>
        /// Only the input player reads the controls (RewiredInputSystem disables the maps of the others)
        /// </summary>
        public bool IsPlayerEnabled(string player)
        {
            // Both conditions must hold: the player must be the input player, and Rewired must
            // also have a player of that name.
            return string.Equals(player, inputPlayerName) && ReInput.players.AllPlayers.Any(p => string.Equals(p.name, player));
        }

        public string[] GetAllLayouts()
        {
            return layouts.ToArray();
        }

        public void SetMapEnabled(string map, bool isEnabled)
        {
            // The category is recorded before Rewired is called, and First throws when the input
            // player is missing. Rewired enables or disables every map of that category on the
            // player's controllers.
            maps[map] = isEnabled;
            ReInput.players.AllPlayers.First(p => string.Equals(p.name, inputPlayerName)).controllers.maps.SetMapsEnabled(isEnabled, map);
            Debug.Log(LogTag + " Map " + map + (isEnabled ? " enabled" : " disabled"));
        }

        public void SetKeyboardMapEnabled(bool isEnabled)
        {
            // Only logs the change; no Rewired map is touched here.
            Debug.Log(LogTag + " Keyboard maps" + (isEnabled ? " enabled" : " disabled"));
        }

        public void SetMouseMapEnabled(bool isEnabled)
        {
            Debug.Log(LogTag + " Mouse maps" + (isEnabled ? " enabled" : " disabled"));
        }

        /// <summary>
        /// The maps enabled, by category
        /// </summary>
        public string[] GetAllAssignedMaps()
        {
            // Only categories last set to true; a disabled category stays in the dictionary with
            // false.
            return maps.Where(map => map.Value).Select(map => map.Key).ToArray();
        }
    }
}
