/*
 * Screen data objects that a screen receives when it is shown. The abstract base adds nothing to
 * ScriptableObject and IScreenData. Each of the two concrete types carries an event name, a string
 * container name and a student flag, and its constructor sets the first two.
 */
using UnityEngine;

namespace TellaDor.HUD.DataObject
{
    public abstract class ScreenData : ScriptableObject, IScreenData
    {
        
    }

    public class CPFScreenData : ScreenData
    {
        public string CpfReadFsmEventName { get; set; }
        public string CpfStringContainer { get; set; }
        /// <summary>
        /// Not set by the constructor, so it stays false unless set afterwards.
        /// </summary>
        public bool IsStudent = false;


        public CPFScreenData(string cpfReadFsmEventName, string cpfStringContainer)
        {
            CpfReadFsmEventName = cpfReadFsmEventName;
            CpfStringContainer = cpfStringContainer;
        }
    }

    public class InfoScreenData : ScreenData
    {
        public string InfoReadFsmEventName { get; set; }
        public string InfoStringContainer { get; set; }
        /// <summary>
        /// Stays false unless set after construction, as in CPFScreenData.
        /// </summary>
        public bool IsStudent = false;


        public InfoScreenData(string infoReadFsmEventName, string infoStringContainer)
        {
            InfoReadFsmEventName = infoReadFsmEventName;
            InfoStringContainer = infoStringContainer;
        }
    }
}
