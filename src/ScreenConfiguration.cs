/*
 * Serializable settings for one display, defaulting to a 1920 by 1080 portrait resolution.
 */
using System;
using UnityEngine;

[Serializable]
public class ScreenConfiguration
{
    [SerializeField]
    public int displayIndex;
    [SerializeField]
    public string name = "Name";
    [SerializeField]
    public Vector2 resolution = new Vector2(1920, 1080);
    [SerializeField]
    public ScreenOrientation orientation = ScreenOrientation.Portrait;
    [SerializeField]
    public ScreenPosition screenPosition;

    /// <summary>
    /// Placement slots for screens; HudScreenConfiguration also uses this enum for HUD positions.
    /// </summary>
    public enum ScreenPosition
    {
        Main, Left, Right, Top, Bottom, TopLeft, TopRight, BottomLeft,
        BottomRight, Dashboard, Special, Eyes
    }
}
