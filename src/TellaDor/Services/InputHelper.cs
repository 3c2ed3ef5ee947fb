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
        /// The virtual controller of the input player (a Rewired custom controller, whose map gives each element the
        /// action of its id)
        /// </summary>
        private CustomController controller;

        /// <summary>
        /// Presses or releases the button of the action for the input player, as a virtual controller.
        /// </summary>
        public void SetButton(int actionId, bool pressed)
        {
            // The controller is created on the first SetButton, attached to the input player and
            // reused afterwards. First throws when no Rewired player has the input player's name.
            if (ObjectUtil.IsNull(controller))
            {
                controller = ReInput.controllers.CreateCustomController(0);
                ReInput.players.AllPlayers.First(p => string.Equals(p.name, inputPlayerName)).controllers.AddController(controller, false);
            }
            // The element id is the action id, as the custom controller's map gives it.
            controller.SetButtonValueById(actionId, pressed);
        }
    }
}
