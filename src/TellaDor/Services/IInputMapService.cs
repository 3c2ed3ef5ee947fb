/*
 * Initializable input-map contract in which layouts, players and maps are all named by strings.
 * They can be enabled or queried one at a time and listed as arrays, and keyboard and mouse maps
 * have their own toggles.
 */
using UnityEngine;
using Zenject;

namespace TellaDor.Services
{
    /// <summary>
    /// Interface asociated with the input service
    /// </summary>
    public interface IInputMapService : IInitializable
    {       
        void SetLayoutEnabled(string layout);

        bool IsLayoutEnabled(string layout);

        bool IsPlayerEnabled(string player);

        string[] GetAllLayouts();

        void SetMapEnabled( string map, bool isEnabled);
        
        void SetKeyboardMapEnabled( bool isEnabled);

        void SetMouseMapEnabled( bool isEnabled);

        string[] GetAllAssignedMaps();
    }
}
