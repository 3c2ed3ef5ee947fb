using Rewired;
using System.Linq;
using Zenject;

namespace TellaDor.Services
{
    /// <summary>
    /// Helper of the input mappers and controllers: gives values to the actions of the Rewired player
    /// that reads the simulator's controls (the "InputPlayerName" of the product)
    /// </summary>
    public class InputHelper
    {
        [Inject(Id = "InputPlayerName")]
        private string inputPlayerName;

        /// <summary>
        /// Presses or releases the button of the action for the input player, as a virtual controller.
        /// In this build the value goes in through the Rewired stand-in's device side (ReInput.Device).
        /// </summary>
        public void SetButton(int actionId, bool pressed)
        {
            var player = ReInput.players.AllPlayers.First(p => string.Equals(p.name, inputPlayerName));
            ReInput.Device.SetButton(player.id, actionId, pressed);
        }
    }
}
