/*
 * Moves an element to the back or the front; a second interface reports student panel background
 * visibility.
 */
using TellaDor.Services;

namespace TellaDor.HUD
{
    public interface IStackable
    {
        void GoBack();

        void GoFront();
    }
    
    public interface IStudentLayout{
        bool showStudentPanelBackground { get; }
    }
}
