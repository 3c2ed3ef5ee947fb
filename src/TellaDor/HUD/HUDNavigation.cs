using System.Collections.Generic;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    /// The up and down navigation of the buttons that a menu makes in code, as HCOM_FreePracticeMenu links its own: the
    /// menu actions go from each button down to the next and up to the one before.
    /// </summary>
    public static class HUDNavigation
    {
        public static void LinkVertically(IList<Selectable> selectables)
        {
            for (int i = 0; i < selectables.Count; i++)
            {
                Navigation navigation = selectables[i].navigation;
                navigation.mode = Navigation.Mode.Explicit;
                navigation.selectOnUp = i > 0 ? selectables[i - 1] : null;
                navigation.selectOnDown = i < selectables.Count - 1 ? selectables[i + 1] : null;
                selectables[i].navigation = navigation;
            }
        }
    }
}
