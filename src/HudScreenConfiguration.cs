using System.Collections.Generic;

using UnityEngine;

public class HudScreenConfiguration : ScriptableObject
{
    /// <summary>
    /// Placement config of the huds on the screens
    /// </summary>
    [SerializeField]
    public List<ScreenConfiguration.ScreenPosition> hudPositions = new List<ScreenConfiguration.ScreenPosition>();
}
