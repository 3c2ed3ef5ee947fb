/*
 * Holds a list of spawn buttons, the front and back spawn buttons, and the instructor position
 * category's transform.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_PI_Spawn : AbstractHComponentDescriptor
    {
        public List<Selectable> SpawnButtons;

        public Selectable SpawnFrontSelectable;
        public Selectable SpawnBackSelectable;

        public RectTransform InstructorPositionCategory;
    }
}
