/*
 * A HUD message with text, atlas and icon, plus a float hideAt.
 */
using TellaDor.Simulator.GUI;

namespace TellaDor.HUD
{
    public interface IHUDMessage
    {
        string message { get; set; }
        string atlas { get; set; }
        string icon { get; set; }
        float hideAt { get; set; }
    }
}
