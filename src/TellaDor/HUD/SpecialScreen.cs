using UnityEngine;

namespace TellaDor.HUD
{
    /// <summary>
    /// Base of the special screens (screens outside the HUD, such as the results screen) that the special screen
    /// service shows: the service hands them the optional data it was given.
    /// </summary>
    public abstract class SpecialScreen : MonoBehaviour
    {
        public abstract void SetParams(params object[] optionals);
    }
}
