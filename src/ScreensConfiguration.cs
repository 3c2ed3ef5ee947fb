/*
 * Asset listing display settings, one ScreenConfiguration entry per screen.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

[Serializable]
public class ScreensConfiguration : ScriptableObject
{
    [SerializeField]
    public List<ScreenConfiguration> screens = new List<ScreenConfiguration>();
}
